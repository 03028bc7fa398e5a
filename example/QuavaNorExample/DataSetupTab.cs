using System;
using System.Linq;
using System.Windows.Forms;
using QuavaNor.CommonConfiguration;
using SecurePayments.Framework;
using SecurePayments.Framework.Configuration;

namespace QuavaNorExample
{
    public partial class MainForm
    {
        /// <summary>
        /// A "Data setup" tab: DataSetup with its class, data type and Save controls (the credit tab's
        /// sales then carry the saved merchant data), industry profiles, a copy to CREDIT and the
        /// socket data.
        /// </summary>
        partial void AddDataSetupTab(TabControl tabs, PaymentSolution solution)
        {
            DataSetup control = new DataSetup { ShowControlPanel = true };
            // The panel is shown at its design width, which a larger font (Mono's) outgrows.
            control.Controls["ControlPanel"].Width = control.Width;
            TextBox results = new TextBox { Dock = DockStyle.Bottom, Height = 120, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 35 };
            Func<string> txnClass = () => (string)control.txnClassProvData.SelectedItem;
            MethodInvoker show = () => results.AppendText(txnClass() + ": " + string.Join(", ", DataSetupProcessor.GetConfigurationData(txnClass(), DataType.Merchant, solution, "", true, true)
                .Select(i => i.NodeName + "=" + i.DefaultValue)) + Environment.NewLine);

            AddButton(buttons, "Show saved", show);
            AddButton(buttons, "Industry profiles", () => { control.CreateIndustryTypeProfiles(txnClass()); results.AppendText("Profiles Ecommerce, MOTO, Retail, Restaurant saved." + Environment.NewLine); });
            AddButton(buttons, "Copy to CREDIT", () => { control.CopySavedCommonConfigData(txnClass(), "CREDIT"); results.AppendText("Copied " + txnClass() + " to CREDIT." + Environment.NewLine); });
            AddButton(buttons, "Save socket data", () =>
            {
                control.SocketData = new CommonConfigurationSocketData { { "SocketId", solution.ApplicationSession.Settings.IppfSocketId } };
                control.SaveCommonSocketData(txnClass(), solution.SupportedTransactions);
                results.AppendText("Socket data saved." + Environment.NewLine);
            });

            TabPage page = new TabPage("Data setup");
            Panel grid = new Panel { Dock = DockStyle.Fill };
            grid.Controls.Add(control);
            page.Controls.Add(grid);
            page.Controls.Add(buttons);
            page.Controls.Add(results);
            tabs.TabPages.Add(page);
            // DataSetup fills its selectors only while shown, so it gets the solution when the tab is.
            page.VisibleChanged += (sender, e) =>
            {
                if (control.ShowControlPanel && control.PaymentSolution == null)
                    control.PaymentSolution = solution;
            };
        }
    }
}
