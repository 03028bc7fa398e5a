/*
 * Tests check the merchant data setup tab, which a user fills in per transaction class and profile
 * and then saves into the session's settings. NewTab puts the control on a shown form and sets the
 * solution last. Values are typed straight into the grid's backing table through Enter, saved
 * through the control or DataSetupProcessor, and read back through Saved or a fresh credit sale.
 * Each test logs on a new session, and within a test the order of saves matters: later steps check
 * that profile saves, copies and socket saves leave the default profile's merchant name untouched.
 */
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
using SecurePayments.Framework.Messaging.Service.BCP.BankCard;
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
            // The panel flag and the form's controls are already in place when setting the
            // solution takes effect.
            control.PaymentSolution = solution;
            return control;
        }

        private static List<string> Labels(DataSetup control)
        {
            // Reads the LabelCol cell of every grid row in display order, so the list compares
            // directly against the expected labels.
            return control.dataGrid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["LabelCol"].Value).ToList();
        }

        /// <summary>Types a value into the grid's table, as the user does in the "Current Value" column.</summary>
        private static void Enter(DataSetup control, string nodeName, string value)
        {
            ((DataView)control.dataGrid.DataSource).Table.Select("NodeName = '" + nodeName + "'")[0]["DefaultValue"] = value;
        }

        /// <summary>A saved value of the class under a profile, read back as the tab reads it.</summary>
        private static string Saved(PaymentSolution solution, string txnClass, string profile, string node, DataType type = DataType.Merchant)
        {
            // First throws if the class, type and profile give no item with that node name, so a
            // missing node fails the test instead of reading as blank.
            return DataSetupProcessor.GetConfigurationData(txnClass, type, solution, profile, false, false).First(i => i.NodeName == node).DefaultValue;
        }

        /// <summary>A new credit sale; its stored transaction holds the merchant data the builder took.</summary>
        private static string Sale(PaymentSolution solution)
        {
            SuccessArgs success;
            SPErrorArgs error;
            // The id is the first 12 of the 32 hex digits of a new GUID, so each sale is a
            // separate transaction; the error is ignored, and if success stays null the return
            // line throws.
            CCPaymentProcessor.ProcessAuth(new CCPaymentData { PAN = "4111111111111111", Amt = 12m, Expiration = "1230", TransactionId = Guid.NewGuid().ToString("N").Substring(0, 12) },
                solution, out success, out error);
            return success.Transaction;
        }

        [Fact]
        public void TabShowsRequiredMerchantDataOfFirstClassAndReloadsOnDataType()
        {
            using (Form form = new Form())
            {
                PaymentSolution solution = TestSession.LogOn();
                DataSetup control = NewTab(solution, form);
                // The class list opens with the solution's first supported class, and the grid
                // holds exactly these five labels in this order.
                Assert.Equal(solution.SupportedTransactions[0].TxnClass, control.txnClassProvData.Items[0]);
                Assert.Equal(new[] { "Merchant Name", "Merchant Id", "Industry Type", "Merchant Phone", "Customer Service Phone" }, Labels(control));
                // Row 2 is Industry Type, whose combo cell offers the four industries in this
                // order.
                Assert.Equal(new[] { "Retail", "Restaurant", "MOTO", "Ecommerce" }, ((DataGridViewComboBoxCell)control.dataGrid.Rows[2].Cells["ValueList"]).Items.Cast<string>());

                Enter(control, "MerchName", "Acme Books");
                control.SaveData("CREDIT", DataType.MerchantData);
                // This edit is never saved; selecting CREDIT reloads the grid from settings, so
                // row 0 must show the saved name, not this one.
                Enter(control, "MerchName", "not saved");
                control.txnClassProvData.SelectedItem = "CREDIT";
                Assert.Equal("Acme Books", control.dataGrid.Rows[0].Cells["DefaultValue"].Value);

                ((ComboBox)control.Controls.Find("dataTypeCombo", true)[0]).SelectedIndex = 1;
                // Index 1 of the data type box switches the grid to socket data, which has the
                // single Socket Id item.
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
                // Find with true searches nested child controls; indexing 0 throws if no button of
                // that name exists.
                Button save = (Button)control.Controls.Find("SaveButton", true)[0];
                string txnClass = (string)control.txnClassProvData.SelectedItem;
                Enter(control, "MerchId", "M-1001");
                Enter(control, "MerchPhone", "555-0100");
                Enter(control, "CustServicePhone", "555-0199");
                // With MerchName still empty the click raises a message box whose second line
                // names the missing node, and nothing is stored for the class.
                Assert.Equal("MerchName - a value is required", TestSession.MessageBoxes(save.PerformClick)[0].Split('\n')[1].Trim());
                Assert.Empty(settings.GetCommonConfigurationData(txnClass));

                Enter(control, "MerchName", "Acme Books");
                Assert.Empty(TestSession.MessageBoxes(() =>
                {
                    save.PerformClick();
                    // The loop pumps messages until the control's cursor is back to the default or
                    // 10 seconds pass, so the checks below run after the save finishes.
                    for (DateTime end = DateTime.Now.AddSeconds(10); control.Cursor != Cursors.Default && DateTime.Now < end; )
                        Application.DoEvents();
                }));
                Assert.NotEmpty(settings.GetCommonConfigurationData(txnClass));
                // The builder takes the saved merchant data, so the stored sale carries both typed
                // values.
                string sale = Sale(solution);
                Assert.Contains("<MerchName>Acme Books</MerchName>", sale);
                Assert.Contains("<MerchId>M-1001</MerchId>", sale);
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
                Enter(control, "MerchName", "Kestrel Cafe");
                // Saves the default profile, with an empty name, for every supported class.
                control.SaveData(txnClass, DataType.MerchantData, solution.SupportedTransactions);
                Enter(control, "MerchName", "Acme Books");
                Enter(control, "CustServicePhone", "555-0199");
                Enter(control, "CustServiceInternet", "www.acme.example");
                // The profiles are built from the current grid, including unsaved edits; with
                // restaurant support off no Restaurant profile is filled.
                control.SupportsRestaurant = false;
                control.CreateIndustryTypeProfiles(txnClass);
                // Building profiles leaves the default profile alone, so a sale still carries the
                // first saved name.
                Assert.Contains("<MerchName>Kestrel Cafe</MerchName>", Sale(solution));

                Func<string, string, string> saved = (profile, node) => Saved(solution, txnClass, profile, node);
                // Each profile gets its own industry type; Ecommerce keeps both the internet
                // address and the customer service phone.
                Assert.Equal(new[] { "Ecommerce", "www.acme.example", "555-0199" }, new[] { saved("Ecommerce", "IndustryType"), saved("Ecommerce", "CustServiceInternet"), saved("Ecommerce", "CustServicePhone") });
                // MOTO blanks the internet address but keeps the phone, while Retail blanks the
                // phone and keeps the merchant name.
                Assert.Equal(new[] { "MOTO", "", "555-0199" }, new[] { saved("MOTO", "IndustryType"), saved("MOTO", "CustServiceInternet"), saved("MOTO", "CustServicePhone") });
                Assert.Equal(new[] { "Retail", "", "Acme Books" }, new[] { saved("Retail", "IndustryType"), saved("Retail", "CustServicePhone"), saved("Retail", "MerchName") });
                // The Retail profile also has settlement data, with a time zone differential of 0.
                Assert.Equal("0", Saved(solution, txnClass, "Retail", "TimeZoneDifferential", DataType.Settlement));
                Assert.Equal("", saved("Restaurant", "MerchName"));

                Enter(control, "MerchName", "Retail Shop");
                control.SaveData(txnClass, DataType.MerchantData, "Retail");
                // Saving under Retail changes only that profile; the default profile still holds
                // Kestrel Cafe.
                Assert.Equal(new[] { "Retail Shop", "Kestrel Cafe" }, new[] { saved("Retail", "MerchName"), saved("", "MerchName") });

                control.CopySavedCommonConfigData(txnClass, "PINDEBIT", "MOTO");
                // The copy carries the MOTO profile of this class over to PINDEBIT, industry type
                // included.
                Assert.Equal("MOTO", Saved(solution, "PINDEBIT", "MOTO", "IndustryType"));

                control.SaveCommonSocketData(txnClass, solution.SupportedTransactions);
                // With no socket data set the saved Socket Id is empty; setting SocketData and
                // saving again stores the session's id.
                Assert.Equal("", Saved(solution, txnClass, "", "SocketId", DataType.Socket));
                control.SocketData = new CommonConfigurationSocketData { { "SocketId", TestSession.SocketId } };
                control.SaveCommonSocketData(txnClass, solution.SupportedTransactions);
                Assert.Equal(TestSession.SocketId, Saved(solution, txnClass, "", "SocketId", DataType.Socket));

                DataSetupProcessor.SaveConfigurationData(settings.GetConfigurationData(txnClass, DataType.Merchant), DataType.Merchant, txnClass, solution.SupportedTransactions, solution, "MOTO");
                // A processor save under the MOTO profile leaves the settings' current profile
                // name empty.
                Assert.Equal("", settings.CommonConfigDataProfile);
            }
        }

        [Fact]
        public void AfterAProfileCopySocketDataAndAnIndustrySettlementASaleCarriesTheDefaultProfile()
        {
            using (Form form = new Form())
            {
                PaymentSolution solution = TestSession.LogOn();
                DataSetup control = NewTab(solution, form);
                Enter(control, "MerchName", "Kestrel Cafe");
                control.SaveData("CREDIT", DataType.MerchantData);
                Enter(control, "MerchName", "Moto Shop");
                // BANKCARD gets only a MOTO profile; CREDIT keeps its default profile with Kestrel
                // Cafe.
                control.SaveData("BANKCARD", DataType.MerchantData, "MOTO");

                control.CopySavedCommonConfigData("BANKCARD", "CREDIT", "MOTO");
                // Each of the three steps that follow, profile copy, socket save with ProfileName
                // set to MOTO, and a settlement, is followed by a sale that must still carry the
                // default profile's merchant name.
                Assert.Contains("<MerchName>Kestrel Cafe</MerchName>", Sale(solution));
                control.ProfileName = "MOTO";
                control.SocketData = new CommonConfigurationSocketData { { "SocketId", TestSession.SocketId } };
                control.SaveCommonSocketData("CREDIT", solution.SupportedTransactions);
                Assert.Contains("<MerchName>Kestrel Cafe</MerchName>", Sale(solution));

                BankCardSettlement settlement;
                // A fresh sale is settled as batch S1 before the last check.
                Dictionary<string, List<SettlementTxn>> groups = CCSettlementProcessor.CreateSettlement(new List<string> { Sale(solution) }, "S1", solution, out settlement);
                CCSettlementProcessor.SettleTransactions(groups, solution, settlement, "", null, true, 0);
                Assert.Contains("<MerchName>Kestrel Cafe</MerchName>", Sale(solution));
            }
        }
    }
}
