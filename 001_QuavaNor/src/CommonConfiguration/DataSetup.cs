/*
 * A WinForms user control that shows one transaction class's configuration data in a grid, lets
 * the user edit it, and hands it to DataSetupProcessor to load, validate, copy and save against a
 * PaymentSolution. Every load or save goes through the shared _configData table. Each rebind goes
 * through SetDataSource, which adds the value-list combo column and hides the metadata columns.
 * With the control panel shown, setting PaymentSolution fills the transaction-class and data-type
 * combos, and changing their selection reloads the grid. Save validates on the UI thread, then
 * writes on a BackgroundWorker using selections copied into static fields beforehand.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;

using System.Windows.Forms;

using SecurePayments.Framework;
using SecurePayments.Framework.Configuration;

using SecurePayments.Framework.Schemas.SPS.SetTransaction.Request;
using SecurePayments.Schema.Messaging.Service;
using SecurePayments.Framework.Schemas.SPS.SetTransaction.Response;
using System.Collections;

namespace QuavaNor.CommonConfiguration
{
    public class DataSetup : UserControl
    {
        /// <summary>
        /// Only assigned through the PaymentSolution property, whose setter also refills the
        /// combos, so callers should set it rather than rely on a later refresh.
        /// </summary>
        private PaymentSolution _paymentSolution;
        /// <summary>
        /// The four Supports flags all default to true and are read only by
        /// CreateIndustryTypeProfiles.
        /// </summary>
        public bool SupportsRetail { get { return _supportsRetail; } set { _supportsRetail = value; } }
        public bool SupportsRestaurant { get { return _supportsRestaurant; } set { _supportsRestaurant = value; } }
        public bool SupportsEcommerce { get { return _supportsEcommerce; } set { _supportsEcommerce = value; } }
        public bool SupportsMOTO { get { return _supportsMOTO; } set { _supportsMOTO = value; } }
        public string ProfileName { get { return _profileName; } set { _profileName = value; } }
        public DataType DataTypeSet { get { return _dataType; } set { _dataType = value; } }

        /// <summary>
        /// Only SaveCommonSocketData reads this, and it does nothing while the value is null.
        /// </summary>
        public CommonConfigurationSocketData SocketData { get { return _commonSocketData; } set { _commonSocketData = value; } }
        /// <summary>
        /// Proxies the control's own Font, so setting it restyles the whole control.
        /// </summary>
        public Font controlFont { get { return this.Font; } set { this.Font = value; } }

        private bool _supportsRetail = true;
        private bool _supportsRestaurant = true;
        private bool _supportsMOTO = true;
        private bool _supportsEcommerce = true;
        private CommonConfigurationSocketData _commonSocketData;

        /// <summary>
        /// Chooses which data ShowData and CopySavedCommonConfigData load; dataTypeCombo and the
        /// background save overwrite it.
        /// </summary>
        private DataType _dataType = DataType.MerchantData;

        /// <summary>
        /// Working table shared by every load, save, validate and filter step; the filtered
        /// DataView wraps this same table, so edits made while filtered still land in it.
        /// </summary>
        private DataTable _configData = new DataTable();
        private string _profileName = "";

        BindingList<CommonConfigurationDataItem> items = new BindingList<CommonConfigurationDataItem>();
        /// <summary>
        /// These two statics carry the selected class and data type text from SaveButton_Click to
        /// backgroundWorker1_DoWork.
        /// </summary>
        private static String __configDataTxnClass;
        private static String __dataType;

        private System.ComponentModel.IContainer components = null;

        private DataGridViewTextBoxColumn PathCol;
        private DataGridViewCheckBoxColumn IsRequired;
        private DataGridViewTextBoxColumn IsConditionalRequired;
        private DataGridViewTextBoxColumn ConditionalRequiredMessage;
        private DataGridViewTextBoxColumn MinLength;
        private DataGridViewTextBoxColumn MaxLength;
        private DataGridViewTextBoxColumn Pattern;
        private DataGridViewTextBoxColumn DataRule;
        private DataGridViewTextBoxColumn DataTypeCol;
        private DataGridViewTextBoxColumn IsEnumeration;
        private DataGridViewTextBoxColumn NodeName;
        private DataGridViewTextBoxColumn RootAggregateCol;
        private DataGridViewTextBoxColumn ScopeCol;
        private DataGridViewTextBoxColumn LabelCol;
        private DataGridViewTextBoxColumn Description;
        private DataGridViewTextBoxColumn IsReadOnly;
        private DataGridViewTextBoxColumn DefaultValue;
        private DataGridViewComboBoxColumn Values;
        public DataGridView dataGrid;
        private CheckBox showMinimum;
        private Panel ControlPanel;
        private ComboBox dataTypeCombo;
        public ComboBox txnClassProvData;
        private Label instructionLabel;
        private Label StatusMessage;
        private Button SaveButton;
        private BackgroundWorker backgroundWorker1;

        public DataSetup()
        {
            InitializeComponent();
        }


        public void ClearData()
        {
            // Rows are removed from last to first so each RemoveAt index stays valid; the table
            // keeps its columns, so rebinding shows an empty grid with the same layout.
            for (int i = _configData.Rows.Count - 1; i >= 0; i--)
                _configData.Rows.RemoveAt(i);

            SetDataSource(_configData);
        }

        /// <summary>
        /// Updates the config data table with provisioned config data retrieved from the server.
        /// </summary>
        /// <param name="txnClass">The transaciton class.</param>
        public void UpdateConfigurationDataWithProvisionedData(string txnClass)
        {
            try
            {
                // The table is passed by ref, so the processor may replace _configData as well as
                // change its rows; the rebind below picks up whichever table results.
                DataSetupProcessor.UpdateCommonConfigurationDataWithProvisionedData(ref _configData, txnClass, _paymentSolution);

                if (showMinimum.Checked)
                {
                    // Keeps the required-only filter in step with the showMinimum checkbox after
                    // the table changes.
                    DataView dataView = new DataView(_configData);
                    dataView.RowFilter = "IsRequired = true";
                    SetDataSource(dataView);
                }
                else
                    SetDataSource(_configData);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error:  " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Populates the grid with data from the payment solution for the specified transaction class and the current data type.
        /// </summary>
        /// <param name="txnClass">The transaction class.</param>
        /// <param name="resetProvisionedData">The variable which indicates whether this call will get provisioned data.</param>
        public void ShowData(string txnClass, bool resetProvisionedData)
        {
            try
            {
                for (int i = dataGrid.Rows.Count - 1; i >= 0 ; i--)
                    dataGrid.Rows.RemoveAt(i);

                // Replaces _configData with a freshly built table for the current _dataType and
                // _profileName; edits not yet saved to the old table are dropped.
                _configData = DataSetupProcessor.GetConfigurationDataTable(txnClass, _dataType, _paymentSolution, _profileName, true, true);

                
                // The same filter rule as showMinimum_CheckedChanged: when checked, only rows
                // whose IsRequired column is true are shown.
                if (showMinimum.Checked)
                {
                    DataView dataView = new DataView(_configData);
                    dataView.RowFilter = "IsRequired = true";
                    SetDataSource(dataView);
                }
                else
                    SetDataSource(_configData);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error:  " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        
        /// <summary>
        /// Serializes the data to the payment solution.
        /// </summary>
        /// <param name="txnClass">The transaction class.</param>
        /// <param name="type">The data type.</param>
        /// <param name="actualTransactionsSupported">The list of transaction classes/transaction types for the transaction class to copy
        /// the set data to.  For example, an auth may include auth, auth2, and trans.  All transactions supported by the auth only need auth.
        /// This field must not be null.</param>
        /// <returns></returns>
        public bool SaveData(string txnClass, DataType type, List<TxnClassTypePair> actualTransactionsSupported)
        {
            // Delegates with an empty profile name rather than the ProfileName property.
            return SaveData(txnClass, type, actualTransactionsSupported, "");
        }

        /// <summary>
        /// Serializes the data to the payment solution.
        /// </summary>
        /// <param name="txnClass">The transaction class.</param>
        /// <param name="type">The data type.</param>
        /// <param name="actualTransactionsSupported">The list of transaction classes/transaction types for the transaction class to copy
        /// the set data to.  For example, an auth may include auth, auth2, and trans.  All transactions supported by the auth only need auth.
        /// This field must not be null.</param>
        /// <returns></returns>
        public bool SaveData(string txnClass, DataType type, List<TxnClassTypePair> actualTransactionsSupported, string profileName)
        {
            try
            {
                // Only merchant data is copied to the listed transaction class/type pairs; any
                // other type uses the overload without the list, so actualTransactionsSupported is
                // ignored for it.
                if (type == DataType.MerchantData)
                {
                    DataSetupProcessor.SaveConfigurationDataTable(_configData, type, txnClass, actualTransactionsSupported, _paymentSolution, profileName);
                    return true;
                }
                DataSetupProcessor.SaveConfigurationDataTable(_configData, type, txnClass, _paymentSolution, profileName);

                return true;
            }
            catch (Exception ex)
            {
                // Failures are reported to the user and turned into a false return instead of
                // being rethrown.
                MessageBox.Show("Error:  " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
        }

        /// <summary>
        /// Serializes the data to the payment solution.
        /// </summary>
        /// <param name="txnClass">The transaction class.</param>
        /// <param name="type">The data type.</param>
        /// <returns></returns>
        public bool SaveData(string txnClass, DataType type)
        {
            // Delegates with an empty profile name.
            return SaveData(txnClass, type,"");
        }

        /// <summary>
        /// Serializes the data to the payment solution.
        /// </summary>
        /// <param name="txnClass">The transaction class.</param>
        /// <param name="type">The data type.</param>
        /// <returns></returns>
        public bool SaveData(string txnClass, DataType type, string profileName)
        {
            try
            {
                DataSetupProcessor.SaveConfigurationDataTable(_configData, type, txnClass, _paymentSolution, profileName);
                return true;
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("Error:  " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
        }

        public void CreateIndustryTypeProfiles(string txnClass)
        {
            // Builds profiles from the current table for each industry flag; the table should
            // already hold the data to copy, because no load happens here.
            DataSetupProcessor.CreateIndustryTypeProfiles(txnClass, _supportsEcommerce,_supportsMOTO, _supportsRetail, _supportsRestaurant,_paymentSolution, _configData);
        }

        /// <summary>
        /// Saves the common socket data.  Only saved once, not per transaction class.
        /// </summary>
        /// <param name="txnClass">The transaction class..</param>
        /// <param name="actualTransactionsSupported">The list of transaction classes/transaction types for the transaction class to copy
        /// the set data to.  For example, an auth may include auth, auth2, and trans.  All transactions supported by the auth only need auth.
        /// This field must not be null.</param>
        public void SaveCommonSocketData(string txnClass, List<TxnClassTypePair> actualTransactionsSupported)
        {
            try
            {
                // Nothing to save until SocketData has been assigned.
                if (_commonSocketData == null)
                    return;
                    
                // Unlike SaveData, this always uses the ProfileName property.
                DataSetupProcessor.SaveCommonConfigurationSocketData(txnClass, _commonSocketData, actualTransactionsSupported, _paymentSolution, _profileName);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error:  " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        public bool ValidateData()
        {
            try
            {
                // Maps a field key to its error messages.
                Dictionary<string, List<string>> msgList;

                // Always validates as merchant data, whatever _dataType currently is.
                if (!DataSetupProcessor.IsValid(_configData, DataType.MerchantData, out msgList))
                {
                    string msg = "";
                    // Builds one line per error, key first: a key with two errors yields two
                    // lines, such as "Key - first error" and "Key - second error".
                    foreach (KeyValuePair<string, List<string>> valid in msgList)
                    {
                        foreach (string error in valid.Value)
                            msg = msg + valid.Key + " - " + error + Environment.NewLine;

                    }

                    MessageBox.Show(msg);

                    return false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error:  " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            return true;
        }

        /// <summary>
        /// Copies the saved common configuration data.
        /// </summary>
        /// <param name="fromTxnClass">From txn class.</param>
        /// <param name="toTxnClass">To txn class.</param>
        public void CopySavedCommonConfigData(string fromTxnClass, string toTxnClass)
        {
            // Delegates with an empty profile name.
            CopySavedCommonConfigData(fromTxnClass, toTxnClass,"");
        }

        public void CopySavedCommonConfigData(string fromTxnClass, string toTxnClass, string profileName)
        {
            try
            {
                // Works on saved data for the current _dataType; it does not touch the grid or
                // _configData.
                DataSetupProcessor.CopyFromSavedCommonConfigData(fromTxnClass, toTxnClass, _dataType, _paymentSolution, profileName);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error:  " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Accepts either the DataTable or a DataView over it. The order matters: bind first so
        /// rows exist, then fill their value lists, then hide columns.
        /// </summary>
        private void SetDataSource(object data)
        {
            dataGrid.DataSource = data;
            AddComboBoxPDValues();
            FormatGrid();
            dataGrid.Refresh();
        }

        /// <summary>
        /// Rebuilds the "Available Data Values" combo column for the rows now bound.
        /// </summary>
        private void AddComboBoxPDValues()
        {
            // Removed first so repeated rebinds do not stack duplicate ValueList columns.
            if (dataGrid.Columns.Contains("ValueList"))
                dataGrid.Columns.Remove("ValueList");
            DataGridViewComboBoxColumn combocol = new DataGridViewComboBoxColumn();
            combocol.HeaderText = "Available Data Values";

            combocol.Name = "ValueList";
            combocol.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            combocol.ReadOnly = false;
            dataGrid.Columns.Add(combocol);

            for (int i = 0; i < dataGrid.Rows.Count; i++)
            {
                try
                {
                    // Each grid row is backed by a DataRowView, whether the source is the table or
                    // a filtered view, so the underlying DataRow is reached the same way in both
                    // cases.
                    DataRow row = ((DataRowView)dataGrid.Rows[i].DataBoundItem).Row;

                    // Column index 3 of the bound table is expected to hold a List<string> of
                    // allowed values. A row whose cell cannot be cast is skipped by the empty
                    // catch and gets no choices.
                    List<string> vParms = (List<string>)row.ItemArray[3];

                    // A list of ["A", "B"] adds both items and preselects "A"; an empty list
                    // leaves the cell blank.
                    if (vParms.Count > 0)
                    {
                        foreach (string value in (List<string>)vParms)
                            ((DataGridViewComboBoxCell)dataGrid.Rows[i].Cells["ValueList"]).Items.Add(value);
                        if (((DataGridViewComboBoxCell)dataGrid.Rows[i].Cells["ValueList"]).Items.Count > 0)
                            ((DataGridViewComboBoxCell)dataGrid.Rows[i].Cells["ValueList"]).Value = ((DataGridViewComboBoxCell)dataGrid.Rows[i].Cells["ValueList"]).Items[0];
                    }
                }
                catch { }
            }

            dataGrid.Refresh();
        }

        private void FormatGrid()
        {
            dataGrid.Columns["IsEnumeration"].Visible = false;
            dataGrid.Columns["ScopeCol"].Visible = false;
            dataGrid.Columns["Description"].Visible = false;
            dataGrid.Columns["IsEnum"].Visible = false;
            dataGrid.Columns["IsReadOnly"].Visible = false;
            dataGrid.Columns["ReadOnly"].Visible = false;
            dataGrid.Columns["RootAggregateCol"].Visible = false;
            dataGrid.Columns["IsRequired"].Visible = false;
            dataGrid.Columns["IsConditionalRequired"].Visible = false;
            dataGrid.Columns["ConditionalRequiredMessage"].Visible = false;
            dataGrid.Columns["MinLength"].Visible = false;
            dataGrid.Columns["MaxLength"].Visible = false;
            dataGrid.Columns["Pattern"].Visible = false;
            dataGrid.Columns["DataRule"].Visible = false;
            dataGrid.Columns["DataTypeCol"].Visible = false;
            dataGrid.Columns["NodeName"].Visible = false;
            dataGrid.Columns["SpecificLabel"].Visible = false;
            dataGrid.Columns["ValidationDataRetrieved"].Visible = false;
            dataGrid.Columns["Values"].Visible = false;
            dataGrid.Columns["LabelCol"].HeaderText = "Data";
            dataGrid.Columns["DefaultValue"].HeaderText = "Current Value";
            dataGrid.Refresh();
        }
        
        /// <summary>
        /// The grid reuses its editing ComboBox between cells, so the handler is detached before it
        /// is attached to keep one subscription per control.
        /// </summary>
        private void dataGrid_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            ComboBox comboBox = e.Control as ComboBox;
            if (comboBox != null)
            {
                comboBox.DropDownClosed -= new EventHandler(combo_DropDownClosed);
                comboBox.DropDownClosed += new EventHandler(combo_DropDownClosed);
            }
        }

        /// <summary>
        /// Picking an entry in the ValueList dropdown writes it into the current row's DefaultValue
        /// cell, shown as "Current Value", and this is the value that gets saved.
        /// </summary>
        void combo_DropDownClosed(object sender, EventArgs e)
        {
            if (((ComboBox)sender).SelectedItem != null)
            {
                dataGrid.CurrentRow.Cells["DefaultValue"].Value = ((ComboBox)sender).SelectedItem.ToString();
                // Forces the edited row to repaint so the copied value shows at once.
                dataGrid.InvalidateRow(dataGrid.CurrentRow.Index);
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Messsage's WParam: "9" is "Tab" 
            if (msg.WParam.ToInt32() == 9)
            {
                // Tab is turned into a Down arrow, so it moves to the next row in the grid instead
                // of the next cell or control; the key is marked as handled.
                SendKeys.Send("{Down}");
                return true;
            }
            else
                return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Rebinding rebuilds the ValueList column, so values chosen in it but not yet copied are
        /// lost. Edits already in DefaultValue stay in _configData.
        /// </summary>
        private void showMinimum_CheckedChanged(object sender, EventArgs e)
        {
            if (showMinimum.Checked)
            {
                DataView dataView = new DataView(_configData);
                dataView.RowFilter = "IsRequired = true";
                SetDataSource(dataView);
            }
            else
            {
                SetDataSource(_configData);
            }
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            // Without a selected transaction class there is nothing to save; validation failure
            // also stops the save before any state is changed.
            if (txnClassProvData.SelectedIndex < 0) return;
            if (!ValidateData()) return;

            // The combo selections are copied here on the UI thread for the worker to read.
            __configDataTxnClass = txnClassProvData.SelectedItem.ToString();
            __dataType = dataTypeCombo.SelectedItem.ToString();

            this.Cursor = Cursors.WaitCursor;

            instructionLabel.Visible = false;

            IDictionary<string, SecurePayments.Schema.Messaging.Service.XPathDataCopier.DataItem> serverData = _paymentSolution.ApplicationSession.Settings.GetCommonConfigurationData(txnClassProvData.Items[0].ToString());
            // An empty result for the first listed class makes the worker save socket data first,
            // so the longer "Updating..." status message is shown.
            if (serverData.Count == 0)
            {
                StatusMessage.Visible = true;
            }

            // The cursor and status message are reset in backgroundWorker1_RunWorkerCompleted, not
            // here.
            backgroundWorker1.RunWorkerAsync();

            txnClassProvData.Visible = true;
            dataTypeCombo.Visible = true;
        }

        public void FillCommonConfigurationDataComboBoxes()
        {
            // Returns early while the panel is hidden, so ShowControlPanel must be set to true
            // before PaymentSolution for the combos to be filled.
            if (!ControlPanel.Visible)
                return;

            ///////////////////////////////////////////////////////
            // Remove and then Add txn classes to the combo box...
            ///////////////////////////////////////////////////////
            txnClassProvData.Items.Clear();

            // Several pairs can share a class; each class name is added only once.
            foreach (TxnClassTypePair pair in _paymentSolution.SupportedTransactions)
            {
                if (!(txnClassProvData.Items.Contains(pair.TxnClass)))
                    txnClassProvData.Items.Add(pair.TxnClass);
            }

            // BANKCARD is preferred when present, otherwise the first class. Setting SelectedIndex
            // raises SelectedIndexChanged, which loads the grid through ShowData.
            if (txnClassProvData.Items.Contains("BANKCARD"))
                txnClassProvData.SelectedIndex = txnClassProvData.Items.IndexOf("BANKCARD");
            else
            {
                if (txnClassProvData.Items.Count > 0)
                    txnClassProvData.SelectedIndex = 0;
            }

            // A change of index raises dataTypeCombo_SelectedIndexChanged, which clears and
            // reloads the grid as merchant data.
            dataTypeCombo.SelectedIndex = 0;

            IDictionary<string, SecurePayments.Schema.Messaging.Service.XPathDataCopier.DataItem> serverData = _paymentSolution.ApplicationSession.Settings.GetCommonConfigurationData(txnClassProvData.Items[0].ToString());
            // The combos are shown only when the first listed class already has common
            // configuration data on the server.
            if (serverData.Count == 0)
            {
                txnClassProvData.Visible = false;
                dataTypeCombo.Visible = false;
            }
            else
            {
                txnClassProvData.Visible = true;
                dataTypeCombo.Visible = true;
            }
        }

        /// <summary>
        /// Runs the save chosen in SaveButton_Click using the copied static fields.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            IDictionary<string, SecurePayments.Schema.Messaging.Service.XPathDataCopier.DataItem> serverData = _paymentSolution.ApplicationSession.Settings.GetCommonConfigurationData(txnClassProvData.Items[0].ToString());
            if (serverData.Count == 0)
            {
                // With no server data yet, socket data is saved once for all supported
                // transactions before the selected data is saved.
                DataTypeSet = DataType.SocketData;
                SaveCommonSocketData(__configDataTxnClass, _paymentSolution.SupportedTransactions);
            }

            #region "DataTypeSet"
            // Compares against the display text of the first dataTypeCombo item; any other text is
            // treated as socket data.
            if (__dataType.Equals("Merchant Data"))
                DataTypeSet = DataType.MerchantData;
            else
                DataTypeSet = DataType.SocketData;
            #endregion

            // Saves _configData for every supported transaction; for merchant data the list
            // decides which class/type pairs receive it.
            SaveData(__configDataTxnClass, DataTypeSet, _paymentSolution.SupportedTransactions);
        }

        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs after the worker finishes and restores the status label and cursor set in
            // SaveButton_Click.
            StatusMessage.Visible = false;
            this.Cursor = Cursors.Default;
            this.Invalidate();
        }

        private void txnClassProvData_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            // Passes true for resetProvisionedData, which ShowData currently does not read.
            ShowData(txnClassProvData.SelectedItem.ToString(), true);
            this.Cursor = Cursors.Default;
        }

        private void dataTypeCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            #region "DataTypeSet"
            // Index 0 is "Merchant Data" and index 1 is "Socket Data", matching the designer's
            // item order.
            if (dataTypeCombo.SelectedIndex == 0)
                DataTypeSet = DataType.MerchantData;
            else
                DataTypeSet = DataType.SocketData;
            #endregion

            // Reloads only when a class is selected, so changing the type before the class combo
            // is filled changes _dataType without loading anything.
            if (txnClassProvData.SelectedItem != null)
            {
                ClearData();
                ShowData(txnClassProvData.SelectedItem.ToString(), false);
            }
        }

        public bool ShowControlPanel
        {
            get 
            {
                return ControlPanel.Visible;
            }
            set
            {
                // The panel is collapsed to zero size when hidden and given 471 by 34 when shown,
                // so it takes up no room below the grid unless it is in use.
                ControlPanel.Visible = value;
                if (value)
                    ControlPanel.Size = new Size(471, 34);
                else
                    ControlPanel.Size = new Size(0, 0);

            }
        }

        public PaymentSolution PaymentSolution
        {
            get
            {
                return _paymentSolution;
            }

            set
            {
                // The field is set before the combos are filled, because filling them triggers
                // ShowData, which needs the payment solution.
                _paymentSolution = value;

                FillCommonConfigurationDataComboBoxes();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Only designer-created components are disposed here; the base class disposes child
            // controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the designer layout. The grid's designer columns bind by DataPropertyName to the
        /// table's columns, and most of them start hidden. showMinimum starts checked, so the grid
        /// shows required rows only by default. ControlPanel starts hidden and zero-sized until
        /// ShowControlPanel is set. The event handlers for the grid, combos, checkbox, Save button
        /// and background worker are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle headerCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle defaultCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle rowHeaderCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle labelCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle descriptionCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle readOnlyCellStyle = new DataGridViewCellStyle();
            this.dataGrid = new DataGridView();
            this.PathCol = new DataGridViewTextBoxColumn();
            this.IsRequired = new DataGridViewCheckBoxColumn();
            this.IsConditionalRequired = new DataGridViewTextBoxColumn();
            this.ConditionalRequiredMessage = new DataGridViewTextBoxColumn();
            this.MinLength = new DataGridViewTextBoxColumn();
            this.MaxLength = new DataGridViewTextBoxColumn();
            this.Pattern = new DataGridViewTextBoxColumn();
            this.DataRule = new DataGridViewTextBoxColumn();
            this.DataTypeCol = new DataGridViewTextBoxColumn();
            this.IsEnumeration = new DataGridViewTextBoxColumn();
            this.NodeName = new DataGridViewTextBoxColumn();
            this.RootAggregateCol = new DataGridViewTextBoxColumn();
            this.ScopeCol = new DataGridViewTextBoxColumn();
            this.LabelCol = new DataGridViewTextBoxColumn();
            this.Description = new DataGridViewTextBoxColumn();
            this.IsReadOnly = new DataGridViewTextBoxColumn();
            this.DefaultValue = new DataGridViewTextBoxColumn();
            this.Values = new DataGridViewComboBoxColumn();
            this.showMinimum = new CheckBox();
            this.ControlPanel = new Panel();
            this.SaveButton = new Button();
            this.dataTypeCombo = new ComboBox();
            this.txnClassProvData = new ComboBox();
            this.instructionLabel = new Label();
            this.StatusMessage = new Label();
            this.backgroundWorker1 = new BackgroundWorker();
            ((ISupportInitialize)(this.dataGrid)).BeginInit();
            this.ControlPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGrid
            // 
            this.dataGrid.AllowUserToAddRows = false;
            this.dataGrid.AllowUserToDeleteRows = false;
            this.dataGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            headerCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            headerCellStyle.BackColor = SystemColors.Control;
            headerCellStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            headerCellStyle.ForeColor = SystemColors.WindowText;
            headerCellStyle.SelectionBackColor = SystemColors.Highlight;
            headerCellStyle.SelectionForeColor = SystemColors.HighlightText;
            headerCellStyle.WrapMode = DataGridViewTriState.True;
            this.dataGrid.ColumnHeadersDefaultCellStyle = headerCellStyle;
            this.dataGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGrid.Columns.AddRange(new DataGridViewColumn[] {
                this.PathCol,
                this.IsRequired,
                this.IsConditionalRequired,
                this.ConditionalRequiredMessage,
                this.MinLength,
                this.MaxLength,
                this.Pattern,
                this.DataRule,
                this.DataTypeCol,
                this.IsEnumeration,
                this.NodeName,
                this.RootAggregateCol,
                this.ScopeCol,
                this.LabelCol,
                this.Description,
                this.IsReadOnly,
                this.DefaultValue,
                this.Values});
            defaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            defaultCellStyle.BackColor = SystemColors.Window;
            defaultCellStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            defaultCellStyle.ForeColor = SystemColors.ControlText;
            defaultCellStyle.SelectionBackColor = SystemColors.Highlight;
            defaultCellStyle.SelectionForeColor = SystemColors.HighlightText;
            defaultCellStyle.WrapMode = DataGridViewTriState.False;
            this.dataGrid.DefaultCellStyle = defaultCellStyle;
            this.dataGrid.Location = new Point(3, 2);
            this.dataGrid.Name = "dataGrid";
            rowHeaderCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            rowHeaderCellStyle.BackColor = SystemColors.Control;
            rowHeaderCellStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            rowHeaderCellStyle.ForeColor = SystemColors.WindowText;
            rowHeaderCellStyle.SelectionBackColor = SystemColors.Highlight;
            rowHeaderCellStyle.SelectionForeColor = SystemColors.HighlightText;
            rowHeaderCellStyle.WrapMode = DataGridViewTriState.True;
            this.dataGrid.RowHeadersDefaultCellStyle = rowHeaderCellStyle;
            this.dataGrid.Size = new Size(469, 177);
            this.dataGrid.TabIndex = 8;
            this.dataGrid.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(this.dataGrid_EditingControlShowing);
            // 
            // PathCol
            // 
            this.PathCol.DataPropertyName = "Path";
            this.PathCol.HeaderText = "Path";
            this.PathCol.Name = "PathCol";
            this.PathCol.Visible = false;
            // 
            // IsRequired
            // 
            this.IsRequired.DataPropertyName = "IsRequired";
            this.IsRequired.HeaderText = "Required";
            this.IsRequired.Name = "IsRequired";
            this.IsRequired.Visible = false;
            // 
            // IsConditionalRequired
            // 
            this.IsConditionalRequired.DataPropertyName = "IsConditionalRequired";
            this.IsConditionalRequired.HeaderText = "IsConditionalRequired";
            this.IsConditionalRequired.Name = "IsConditionalRequired";
            this.IsConditionalRequired.Visible = false;
            // 
            // ConditionalRequiredMessage
            // 
            this.ConditionalRequiredMessage.DataPropertyName = "ConditionalRequiredMessage";
            this.ConditionalRequiredMessage.HeaderText = "ConditionalRequiredMessage";
            this.ConditionalRequiredMessage.Name = "ConditionalRequiredMessage";
            this.ConditionalRequiredMessage.Visible = false;
            // 
            // MinLength
            // 
            this.MinLength.DataPropertyName = "MinLength";
            this.MinLength.HeaderText = "MinLength";
            this.MinLength.Name = "MinLength";
            this.MinLength.Visible = false;
            // 
            // MaxLength
            // 
            this.MaxLength.DataPropertyName = "MaxLength";
            this.MaxLength.HeaderText = "MaxLength";
            this.MaxLength.Name = "MaxLength";
            this.MaxLength.Visible = false;
            // 
            // Pattern
            // 
            this.Pattern.DataPropertyName = "Pattern";
            this.Pattern.HeaderText = "Pattern";
            this.Pattern.Name = "Pattern";
            this.Pattern.Visible = false;
            // 
            // DataRule
            // 
            this.DataRule.DataPropertyName = "DataRule";
            this.DataRule.HeaderText = "DataRule";
            this.DataRule.Name = "DataRule";
            this.DataRule.Visible = false;
            // 
            // DataTypeCol
            // 
            this.DataTypeCol.DataPropertyName = "DataType";
            this.DataTypeCol.HeaderText = "DataTypeCol";
            this.DataTypeCol.Name = "DataTypeCol";
            this.DataTypeCol.Visible = false;
            // 
            // IsEnumeration
            // 
            this.IsEnumeration.DataPropertyName = "IsEnumeration";
            this.IsEnumeration.HeaderText = "IsEnumeration";
            this.IsEnumeration.Name = "IsEnumeration";
            this.IsEnumeration.Visible = false;
            // 
            // NodeName
            // 
            this.NodeName.DataPropertyName = "NodeName";
            this.NodeName.HeaderText = "NodeName";
            this.NodeName.Name = "NodeName";
            this.NodeName.Visible = false;
            // 
            // RootAggregateCol
            // 
            this.RootAggregateCol.DataPropertyName = "RootAggregate";
            this.RootAggregateCol.HeaderText = "RootAggregate";
            this.RootAggregateCol.Name = "RootAggregateCol";
            this.RootAggregateCol.Visible = false;
            // 
            // ScopeCol
            // 
            this.ScopeCol.DataPropertyName = "Scope";
            this.ScopeCol.HeaderText = "Scope";
            this.ScopeCol.Name = "ScopeCol";
            this.ScopeCol.Visible = false;
            // 
            // LabelCol
            // 
            this.LabelCol.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.LabelCol.DataPropertyName = "Label";
            labelCellStyle.BackColor = Color.FromArgb(224, 224, 224);
            labelCellStyle.ForeColor = SystemColors.ControlText;
            labelCellStyle.SelectionBackColor = Color.FromArgb(224, 224, 224);
            labelCellStyle.SelectionForeColor = SystemColors.ControlText;
            this.LabelCol.DefaultCellStyle = labelCellStyle;
            this.LabelCol.HeaderText = "Label";
            this.LabelCol.MinimumWidth = 100;
            this.LabelCol.Name = "LabelCol";
            // 
            // Description
            // 
            this.Description.DataPropertyName = "Description";
            descriptionCellStyle.BackColor = Color.FromArgb(224, 224, 224);
            descriptionCellStyle.ForeColor = SystemColors.ControlText;
            descriptionCellStyle.SelectionBackColor = Color.FromArgb(224, 224, 224);
            descriptionCellStyle.SelectionForeColor = SystemColors.ControlText;
            this.Description.DefaultCellStyle = descriptionCellStyle;
            this.Description.HeaderText = "Description";
            this.Description.Name = "Description";
            this.Description.Visible = false;
            // 
            // IsReadOnly
            // 
            this.IsReadOnly.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.IsReadOnly.DataPropertyName = "IsReadOnly";
            readOnlyCellStyle.BackColor = Color.FromArgb(224, 224, 224);
            readOnlyCellStyle.ForeColor = SystemColors.ControlText;
            readOnlyCellStyle.SelectionBackColor = Color.FromArgb(224, 224, 224);
            readOnlyCellStyle.SelectionForeColor = SystemColors.ControlText;
            this.IsReadOnly.DefaultCellStyle = readOnlyCellStyle;
            this.IsReadOnly.HeaderText = "Read Only";
            this.IsReadOnly.Name = "IsReadOnly";
            this.IsReadOnly.Width = 82;
            // 
            // DefaultValue
            // 
            this.DefaultValue.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.DefaultValue.DataPropertyName = "DefaultValue";
            this.DefaultValue.HeaderText = "Default Value";
            this.DefaultValue.Name = "DefaultValue";
            this.DefaultValue.Resizable = DataGridViewTriState.True;
            // 
            // Values
            // 
            this.Values.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.Values.HeaderText = "Values";
            this.Values.Name = "Values";
            this.Values.Sorted = true;
            this.Values.SortMode = DataGridViewColumnSortMode.Automatic;
            this.Values.Width = 64;
            // 
            // showMinimum
            // 
            this.showMinimum.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.showMinimum.AutoSize = true;
            this.showMinimum.Checked = true;
            this.showMinimum.CheckState = CheckState.Checked;
            this.showMinimum.Location = new Point(4, 185);
            this.showMinimum.Name = "showMinimum";
            this.showMinimum.Size = new Size(149, 17);
            this.showMinimum.TabIndex = 10;
            this.showMinimum.Text = "Show Required Data Only";
            this.showMinimum.UseVisualStyleBackColor = true;
            this.showMinimum.CheckedChanged += new EventHandler(this.showMinimum_CheckedChanged);
            // 
            // ControlPanel
            // 
            this.ControlPanel.Controls.Add(this.SaveButton);
            this.ControlPanel.Controls.Add(this.dataTypeCombo);
            this.ControlPanel.Controls.Add(this.txnClassProvData);
            this.ControlPanel.Controls.Add(this.instructionLabel);
            this.ControlPanel.Controls.Add(this.StatusMessage);
            this.ControlPanel.Location = new Point(0, 182);
            this.ControlPanel.Name = "ControlPanel";
            this.ControlPanel.Size = new Size(0, 0);
            this.ControlPanel.TabIndex = 11;
            this.ControlPanel.Visible = false;
            // 
            // SaveButton
            // 
            this.SaveButton.Location = new Point(396, -3);
            this.SaveButton.Name = "SaveButton";
            this.SaveButton.Size = new Size(75, 23);
            this.SaveButton.TabIndex = 113;
            this.SaveButton.Text = "Save";
            this.SaveButton.UseVisualStyleBackColor = true;
            this.SaveButton.Click += new EventHandler(this.SaveButton_Click);
            // 
            // dataTypeCombo
            // 
            this.dataTypeCombo.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.dataTypeCombo.FormattingEnabled = true;
            this.dataTypeCombo.Items.AddRange(new object[] {
                "Merchant Data",
                "Socket Data"});
            this.dataTypeCombo.Location = new Point(130, -35);
            this.dataTypeCombo.Name = "dataTypeCombo";
            this.dataTypeCombo.Size = new Size(107, 21);
            this.dataTypeCombo.TabIndex = 112;
            this.dataTypeCombo.SelectedIndexChanged += new EventHandler(this.dataTypeCombo_SelectedIndexChanged);
            // 
            // txnClassProvData
            // 
            this.txnClassProvData.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.txnClassProvData.FormattingEnabled = true;
            this.txnClassProvData.Location = new Point(3, -35);
            this.txnClassProvData.Name = "txnClassProvData";
            this.txnClassProvData.Size = new Size(121, 21);
            this.txnClassProvData.TabIndex = 111;
            this.txnClassProvData.SelectedIndexChanged += new EventHandler(this.txnClassProvData_SelectedIndexChanged);
            // 
            // instructionLabel
            // 
            this.instructionLabel.Anchor = AnchorStyles.Bottom;
            this.instructionLabel.AutoSize = true;
            this.instructionLabel.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.instructionLabel.ForeColor = Color.DarkRed;
            this.instructionLabel.Location = new Point(-252, -14);
            this.instructionLabel.Name = "instructionLabel";
            this.instructionLabel.Size = new Size(363, 15);
            this.instructionLabel.TabIndex = 110;
            this.instructionLabel.Text = "Enter data for required fields.  Click on 'Save' to validate and save.";
            // 
            // StatusMessage
            // 
            this.StatusMessage.Anchor = AnchorStyles.Bottom;
            this.StatusMessage.AutoSize = true;
            this.StatusMessage.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.StatusMessage.ForeColor = Color.DarkRed;
            this.StatusMessage.Location = new Point(-251, -13);
            this.StatusMessage.Name = "StatusMessage";
            this.StatusMessage.Size = new Size(503, 15);
            this.StatusMessage.TabIndex = 109;
            this.StatusMessage.Text = "Updating Common Configuration Data for all supported transaction classes.  Please wait...";
            this.StatusMessage.Visible = false;
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.DoWork += new DoWorkEventHandler(this.backgroundWorker1_DoWork);
            this.backgroundWorker1.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
            // 
            // DataSetup
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Transparent;
            this.Controls.Add(this.ControlPanel);
            this.Controls.Add(this.showMinimum);
            this.Controls.Add(this.dataGrid);
            this.Name = "DataSetup";
            this.Size = new Size(475, 206);
            ((ISupportInitialize)(this.dataGrid)).EndInit();
            this.ControlPanel.ResumeLayout(false);
            this.ControlPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
