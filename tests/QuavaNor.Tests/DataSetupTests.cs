using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using QuavaNor.Common;
using QuavaNor.CommonConfiguration;
using QuavaNor.TransactionProcessing.CreditCardProcessing;
using SecurePayments.Framework;
using SecurePayments.Framework.Configuration;
using Xunit;

namespace QuavaNor.Tests
{
    public class DataSetupTests
    {
        /// <summary>The tab as an application shows it: panel on, in a shown form, then the solution.</summary>
        private static DataSetup NewTab(PaymentSolution solution, Form form)
        {
            DataSetup control = new DataSetup { ShowControlPanel = true };
            form.Controls.Add(control);
            form.Show();
            control.PaymentSolution = solution;
            return control;
        }

        private static List<string> Labels(DataSetup control)
        {
            return control.dataGrid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["LabelCol"].Value).ToList();
        }

        /// <summary>Types a value into the grid's table, as the user does in the "Current Value" column.</summary>
        private static void Enter(DataSetup control, string nodeName, string value)
        {
            ((DataView)control.dataGrid.DataSource).Table.Select("NodeName = '" + nodeName + "'")[0]["DefaultValue"] = value;
        }

        [Fact]
        public void TabShowsRequiredMerchantDataOfFirstClassAndReloadsOnDataType()
        {
            using (Form form = new Form())
            {
                PaymentSolution solution = TestSession.LogOn();
                DataSetup control = NewTab(solution, form);
                Assert.Equal(solution.SupportedTransactions[0].TxnClass, control.txnClassProvData.Items[0]);
                Assert.Equal(new[] { "Merchant Name", "Merchant Id", "Industry Type", "Merchant Phone", "Customer Service Phone" }, Labels(control));
                Assert.Equal(new[] { "Retail", "Restaurant", "MOTO", "Ecommerce" }, ((DataGridViewComboBoxCell)control.dataGrid.Rows[2].Cells["ValueList"]).Items.Cast<string>());

                Enter(control, "MerchName", "Acme Books");
                control.SaveData("CREDIT", DataType.MerchantData);
                Enter(control, "MerchName", "not saved");
                control.txnClassProvData.SelectedItem = "CREDIT";
                Assert.Equal("Acme Books", control.dataGrid.Rows[0].Cells["DefaultValue"].Value);

                ((ComboBox)control.Controls.Find("dataTypeCombo", true)[0]).SelectedIndex = 1;
                Assert.Equal(new[] { "Socket Id" }, Labels(control));
                control.ClearData();
                Assert.Empty(control.dataGrid.Rows);
            }
        }

        [Fact]
        public void SaveRefusesAnEmptyRequiredItemThenSavesWhatTheBuildersRead()
        {
            using (Form form = new Form())
            {
                PaymentSolution solution = TestSession.LogOn();
                Settings settings = solution.ApplicationSession.Settings;
                DataSetup control = NewTab(solution, form);
                Button save = (Button)control.Controls.Find("SaveButton", true)[0];
                string txnClass = (string)control.txnClassProvData.SelectedItem;
                Enter(control, "MerchId", "M-1001");
                Enter(control, "MerchPhone", "555-0100");
                Enter(control, "CustServicePhone", "555-0199");
                Assert.Equal("MerchName - a value is required", TestSession.MessageBoxes(save.PerformClick)[0].Split('\n')[1].Trim());
                Assert.Empty(settings.GetCommonConfigurationData(txnClass));

                Enter(control, "MerchName", "Acme Books");
                Assert.Empty(TestSession.MessageBoxes(() =>
                {
                    save.PerformClick();
                    for (DateTime end = DateTime.Now.AddSeconds(10); control.Cursor != Cursors.Default && DateTime.Now < end; )
                        Application.DoEvents();
                }));
                Assert.NotEmpty(settings.GetCommonConfigurationData(txnClass));
                TxnClassTypePair pair = solution.SupportedTransactions.Last();
                Assert.Equal("Acme Books", settings.GetSavedValue(pair.TxnClass, pair.TxnType, "MerchName"));

                SuccessArgs success;
                SPErrorArgs error;
                CCPaymentProcessor.ProcessAuth(new CCPaymentData { PAN = "4111111111111111", Amt = 12m, Expiration = "1230", TransactionId = Guid.NewGuid().ToString("N").Substring(0, 12) },
                    solution, out success, out error);
                Assert.Contains("<MerchName>Acme Books</MerchName>", success.Transaction);
                Assert.Contains("<MerchId>M-1001</MerchId>", success.Transaction);
            }
        }

        [Fact]
        public void IndustryProfilesClassCopyAndSocketData()
        {
            using (Form form = new Form())
            {
                PaymentSolution solution = TestSession.LogOn();
                Settings settings = solution.ApplicationSession.Settings;
                DataSetup control = NewTab(solution, form);
                string txnClass = (string)control.txnClassProvData.SelectedItem;
                Enter(control, "MerchName", "Acme Books");
                Enter(control, "CustServicePhone", "555-0199");
                Enter(control, "CustServiceInternet", "www.acme.example");
                control.SupportsRestaurant = false;
                control.CreateIndustryTypeProfiles(txnClass);

                Func<string, string, string> saved = (profile, node) => { settings.CommonConfigDataProfile = profile; return settings.GetSavedValue(txnClass, "", node); };
                Assert.Equal(new[] { "Ecommerce", "www.acme.example", "555-0199" }, new[] { saved("Ecommerce", "IndustryType"), saved("Ecommerce", "CustServiceInternet"), saved("Ecommerce", "CustServicePhone") });
                Assert.Equal(new[] { "MOTO", "", "555-0199" }, new[] { saved("MOTO", "IndustryType"), saved("MOTO", "CustServiceInternet"), saved("MOTO", "CustServicePhone") });
                Assert.Equal(new[] { "Retail", "", "Acme Books", "0" }, new[] { saved("Retail", "IndustryType"), saved("Retail", "CustServicePhone"), saved("Retail", "MerchName"), saved("Retail", "TimeZoneDifferential") });
                Assert.Null(saved("Restaurant", "IndustryType"));

                control.CopySavedCommonConfigData(txnClass, "CREDIT", "MOTO");
                Assert.Equal("MOTO", settings.GetSavedValue("CREDIT", "AUTH", "IndustryType"));

                control.SaveCommonSocketData(txnClass, solution.SupportedTransactions);
                Assert.Null(saved("", "SocketId"));
                control.SocketData = new CommonConfigurationSocketData { { "SocketId", TestSession.SocketId } };
                control.SaveCommonSocketData(txnClass, solution.SupportedTransactions);
                Assert.Equal(TestSession.SocketId, saved("", "SocketId"));

                DataSetupProcessor.SaveConfigurationData(settings.GetConfigurationData(txnClass, DataType.Merchant), DataType.Merchant, txnClass, solution.SupportedTransactions, solution, "MOTO");
                Assert.Equal("", settings.CommonConfigDataProfile);
            }
        }
    }
}
