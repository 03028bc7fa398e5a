/*
 * A WinForms user control that collects electronic-check payment data and sends an account
 * validation request. Most public properties read and write one ECKPaymentData object. Their
 * setters push new values into bound child controls with Binding.ReadValue, or rebuild every
 * binding when a whole sub-object is replaced. The Show and CheckFormat properties switch which
 * group boxes, panels and labels are visible, so the same control can serve check, events and
 * batch screens. SendAcctVal passes the payment data and the PaymentSolution to ECKProcessor,
 * records the success arguments or errors in fields, and then calls ProcessResults.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom;
using System.Security;
using SecurePayments.Framework.Exceptions;
using QuavaNor.Common;
using System.Drawing;
using SecurePayments.Framework;
using QuavaNor.TransactionProcessing.ECKProcessing;
using System.IO;
using Ptls.XmlDataValidator.Engine;

namespace QuavaNor.TransactionProcessing.ECKProcessing
{
    public partial class ECKControl : UserControl
    {
        #region Variables

        /// <summary>
        /// Held as object and cast to SecurePayments.Framework.PaymentSolution only when
        /// SendAcctVal runs. A value of the wrong type therefore fails at send time with an
        /// InvalidCastException, not when it is assigned.
        /// </summary>
        private object _paymentSolution;
        public event SuccessEventHandler OnSuccess;
        public event QuavaNor.Common.ErrorEventHandler OnError;
        /// <summary>
        /// Last value given to ShowEventsInfo; the getter returns this field rather than reading
        /// any control's visibility.
        /// </summary>
        private EventsDataType _eventsData;

        /// <summary>
        /// These three fields are static, so their values are shared by every ECKControl instance
        /// in the process; one control's send errors, validation result or check format are what
        /// every other instance sees.
        /// </summary>
        private static List<string> __sendErrors;
        private static ValidationResult __validationErrors;
        private static CheckFormatType _checkFormatType;

        #endregion Variables


        #region Properties

        /// <summary>
        /// Single backing object for the Payment Data properties; the field itself is never
        /// reassigned here, only its members.
        /// </summary>
        private ECKPaymentData _paymentData = new ECKPaymentData();

        #region Data
        [System.ComponentModel.Category("Payment Data")]
        public SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.Address Address
        {
            // Address, PersonalInfo, NetworkInfo, ContactInfo, EchoBack and OwnerType pass
            // straight through to _paymentData, with no null check and no control refresh.
            get { return _paymentData.Address; }
            set { _paymentData.Address = value; }
        }

        [System.ComponentModel.Category("Payment Data")]
        public SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.PersonalInfo PersonalInfo
        {
            get { return _paymentData.PersonalInfo; }
            set { _paymentData.PersonalInfo = value; }
        }

        [System.ComponentModel.Category("Payment Data")]
        public SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.Name CustomerName
        {
            get { return _paymentData.Name; }
            set
            {
                // A null Name is stored as well, but only a non-null one triggers the rebind
                // below; the ReadValue calls run in both cases.
                _paymentData.Name = value;
                // The bindings are rebuilt onto the new Name object.
                if (value != null)
                {
                    ClearControlBindings();
                    SetupControlBindings();
                }
                // Binding.ReadValue copies the data source value into the control's Text; the
                // Count check skips a box that has no binding yet.
                if (firstNameTxtBox.DataBindings.Count > 0) firstNameTxtBox.DataBindings["Text"].ReadValue();
                if (lastNameTxtBox.DataBindings.Count > 0) lastNameTxtBox.DataBindings["Text"].ReadValue();
            }
        }

        [System.ComponentModel.Category("Payment Data")]
        public SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.NetworkInfo NetworkInfo
        {
            get { return _paymentData.NetworkInfo; }
            set { _paymentData.NetworkInfo = value; }
        }

        [System.ComponentModel.Category("Payment Data")]
        public SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.ContactInfo ContactInfo
        {
            get { return _paymentData.ContactInfo; }
            set { _paymentData.ContactInfo = value; }
        }

        [System.ComponentModel.Category("Payment Data")]
        public string EchoBack
        {
            get { return _paymentData.EchoBack; }
            set { _paymentData.EchoBack = value; }
        }

        [System.ComponentModel.Category("Payment Data")]
        public SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.UseType AccountType
        {
            get { return _paymentData.UseType; }
            set
            {
                // UseType is written before the combo box selection changes. If the list has no
                // matching item, the stored value still holds; if it does match,
                // SelectedIndexChanged parses the same member back.
                _paymentData.UseType = value;
                // Enum.GetName returns the bare member name, or null for a value that UseType does
                // not define.
                string accttype = Enum.GetName(typeof(UseType), value);
                acctUserType.SelectedItem = accttype;
            }
        }

        [System.ComponentModel.Category("Payment Data")]
        public decimal Amount
        {
            get { return _paymentData.Amt; }
            set
            {
                // Zero counts as no value. Setting 25.00 and then 0 leaves Amt at 25.00, so the
                // amount cannot be cleared through this property.
                if (value == 0) return;
                _paymentData.Amt = value;
                // Refreshes the amount box so the new value shows at once.
                if (eckCheckAmount.DataBindings.Count > 0) eckCheckAmount.DataBindings["Text"].ReadValue();
            }
        }

        [System.ComponentModel.Category("Payment Data")]
        public SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.MICRLines MICRLines
        {
            get { return _paymentData.MICRLines; }
            set
            {
                // A null assignment is ignored entirely, so the existing MICR lines and the
                // bindings to them stay in place.
                if (value == null) return;
                _paymentData.MICRLines = value;
                // The bindings are rebuilt onto the new object.
                ClearControlBindings();
                SetupControlBindings();
            }
        }

        [System.ComponentModel.Category("Payment Data")]
        public SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.MICRFields MICRFields
        {
            get { return _paymentData.MICRFields; }
            set
            {
                // As with MICRLines, null leaves both the stored fields and the bindings
                // unchanged.
                if (value == null) return;
                _paymentData.MICRFields = value;
                // The bindings are rebuilt onto the new object.
                ClearControlBindings();
                SetupControlBindings();
            }
        }

        [System.ComponentModel.Category("Payment Data")]
        public string CheckNumber
        {
            get { return _paymentData.CheckNumber; }
            set
            {
                // Null or empty strings are ignored, so the check number cannot be cleared here;
                // TransactionId, InvoiceNumber and EventId follow the same rule.
                if (string.IsNullOrEmpty(value)) return;
                _paymentData.CheckNumber = value;
                if (checkNum.DataBindings.Count > 0) checkNum.DataBindings["Text"].ReadValue();
            }
        }

        [System.ComponentModel.Category("Payment Data")]
        public string TransactionId
        {
            get { return _paymentData.TransactionId; }
            // Unlike the neighbouring string setters, this one refreshes no control.
            set { if (string.IsNullOrEmpty(value)) return; _paymentData.TransactionId = value; }
        }

        [System.ComponentModel.Category("Payment Data")]
        public string InvoiceNumber
        {
            get { return _paymentData.InvoiceNumber; }
            set
            {
                if (string.IsNullOrEmpty(value)) return;
                _paymentData.InvoiceNumber = value;
                if (eckInvoiceNum.DataBindings.Count > 0) eckInvoiceNum.DataBindings["Text"].ReadValue();
            }
        }

        [System.ComponentModel.Category("Payment Data")]
        public SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.CheckCntryCode CheckCountryCode
        {
            get { return _paymentData.CheckCntryCode; }
            // The enum's zero value is ignored, so CheckCntryCode cannot be set back to it through
            // this property.
            set { if (value == 0) return; _paymentData.CheckCntryCode = value; }
        }

        [System.ComponentModel.Category("Payment Data")]
        public SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.OwnerType OwnerType
        {
            get { return _paymentData.OwnerType; }
            set { _paymentData.OwnerType = value; }
        }

        [System.ComponentModel.Category("Payment Data")]
        public DateTime StartDate
        {
            get { return _paymentData.StartDate; }
            set
            {
                _paymentData.StartDate = value;
                // Date pickers are bound on Value rather than Text, so the binding is looked up by
                // that name.
                if (startDate.DataBindings.Count > 0) startDate.DataBindings["Value"].ReadValue();
            }
        }

        [System.ComponentModel.Category("Payment Data")]
        public DateTime EndDate
        {
            get { return _paymentData.EndDate; }
            set
            {
                _paymentData.EndDate = value;
                if (endDate.DataBindings.Count > 0) endDate.DataBindings["Value"].ReadValue();
            }
        }

        [System.ComponentModel.Category("Payment Data")]
        public string EventId
        {
            get { return _paymentData.EventId; }
            set
            {
                if (string.IsNullOrEmpty(value)) return;
                _paymentData.EventId = value;
                if (eventId.DataBindings.Count > 0) eventId.DataBindings["Text"].ReadValue();
            }
        }

        [System.ComponentModel.Category("Payment Processing")]
        public object PaymentSolution
        {
            get { return _paymentSolution; }
            set { _paymentSolution = value; }
        }
        #endregion Data

        
        #region Appearance

        [System.ComponentModel.Category("Payment Appearance")]
        public EventsDataType ShowEventsInfo
        {
            get { return _eventsData; }
            set
            {
                // Each call first applies the shared events layout: check info and amount hidden,
                // events group shown, labels retitled. The branch then picks which search inputs
                // appear.
                _eventsData = value;
                checkInfo.Visible = false;
                eventIdLabel.Text = "Event ID";
                amtLabel.Text = "EVENTS Information";
                eckCheckAmount.Visible = false;
                eventsInfo.Visible = true;
                if (_eventsData == EventsDataType.ShowDateOnly)
                {
                    datePanel.Visible = true;
                    eventPanel.Visible = false;
                    searchByDateOrIdlbl.Visible = false;
                    // Date-only search: the event ID checkbox is hidden and forced off.
                    useEventId.Checked = false;
                    useEventId.Visible = false;
                }
                else if (_eventsData == EventsDataType.ShowIDonly)
                {
                    eckCheckAmount.Visible = false;
                    datePanel.Visible = false;
                    eventPanel.Visible = true;
                    searchByDateOrIdlbl.Visible = false;
                    useEventId.Visible = false;
                    // ID-only search: the hidden checkbox is forced on, so the event ID is used
                    // without the user choosing it.
                    useEventId.Checked = true;
                }
                else if (_eventsData == EventsDataType.ShowDateAndId)
                {
                    checkInfo.Visible = false;
                    datePanel.Visible = true;
                    eventPanel.Visible = true;
                    searchByDateOrIdlbl.Visible = true;
                    // Both inputs are shown and the choice is left to the user; the checkbox
                    // starts unchecked.
                    useEventId.Checked = false;
                    useEventId.Visible = true;
                }
                else
                {
                    // Fallback for any other value: undoes the retitling and visibility changes
                    // made above and restores the plain check layout.
                    eventsInfo.Visible = false;
                    checkInfo.Visible = true;
                    amtLabel.Text = "Amount";
                    eckCheckAmount.Visible = true;
                    datePanel.Visible = false;
                    eventPanel.Visible = false;
                    searchByDateOrIdlbl.Visible = false;
                    useEventId.Checked = false;
                    useEventId.Visible = false;
                }

            }
        }

        [System.ComponentModel.Category("Payment Appearance")]
        public bool ShowInvoiceNumber
        {
            // Visibility is read straight from the group box; no separate flag is stored.
            get { return invoiceNumber.Visible; }
            set
            {
                invoiceNumber.Visible = value;
            }
        }

        [System.ComponentModel.Category("Payment Appearance")]
        public bool ShowCheck
        {
            get { return checkImgs.Visible; }
            set
            {
                checkImgs.Visible = value;
            }
        }

        [System.ComponentModel.Category("Payment Appearance")]
        public bool ShowBatchDescription
        {
            get { return batchDescription.Visible; }
            set
            {
                // Batch mode shares amtLabel and the batchDescription box with ShowVoidBatch.
                // Setting either property to false restores the same amount and check layout, and
                // both getters report the same box, so reading them cannot tell the two modes
                // apart.
                if (value)
                {
                    amtLabel.Text = "BATCH Information";
                    eckCheckAmount.Visible = false;
                    checkInfo.Visible = false;
                    batchDescription.Visible = true;
                    batchDescLbl.Text = "Enter a description for the BATCH transaction:";
                    // Pulls any description already in the payment data into the text box as the
                    // batch view opens.
                    if (batchDesc.DataBindings.Count > 0) batchDesc.DataBindings["Text"].ReadValue();
                }
                else
                {
                    amtLabel.Text = "Amount";
                    eckCheckAmount.Visible = true;
                    checkInfo.Visible = true;
                    batchDescription.Visible = false;
                }
            }
        }

        [System.ComponentModel.Category("Payment Appearance")]
        public bool ShowVoidBatch
        {
            get { return batchDescription.Visible; }
            set
            {
                if (value)
                {
                    // Void batch reuses the batch description box and changes only the prompt
                    // text.
                    amtLabel.Text = "VOIDBATCH Information";
                    eckCheckAmount.Visible = false;
                    checkInfo.Visible = false;
                    batchDescription.Visible = true;
                    batchDescLbl.Text = "Here is the description of the last BATCH transaction sent:";
                }
                else
                {
                    amtLabel.Text = "Amount";
                    eckCheckAmount.Visible = true;
                    checkInfo.Visible = true;
                    batchDescription.Visible = false;
                }
            }
        }
        
        
        [System.ComponentModel.Category("Payment Data")]
        public string BatchDescription
        {
            get { return _paymentData.BatchDescription; }
            set
            {
                _paymentData.BatchDescription = value;
                // DataBindings[0] is the box's first binding, whatever property it targets, unlike
                // the lookups by "Text" elsewhere.
                if (batchDesc.DataBindings.Count > 0) batchDesc.DataBindings[0].ReadValue();
            }
        }

        [System.ComponentModel.Category("Payment Appearance")]
        public CheckFormatType CheckFormat
        {
            get { return _checkFormatType; }
            set
            {
                // The backing field is static, so this choice is also what CheckFormat returns on
                // every other instance.
                _checkFormatType = value;
                // ShowMICRFields shows separate routing and account boxes; any other value shows
                // the single MICR line box instead. Only the boxes made visible are refreshed from
                // their bindings.
                if (_checkFormatType == CheckFormatType.ShowMICRFields)
                {
                    micrF_acctNum.Visible = true;
                    micrF_acctNumLbl.Visible = true;
                    micrF_routingNum.Visible = true;
                    micrF_routingNumLbl.Visible = true;
                    micrL_lbl.Visible = false;
                    micrL_Line.Visible = false;
                    if(micrF_routingNum.DataBindings.Count > 0) micrF_routingNum.DataBindings[0].ReadValue();
                    if(micrF_acctNum.DataBindings.Count > 0) micrF_acctNum.DataBindings[0].ReadValue();
                }
                else
                {
                    micrF_acctNum.Visible = false;
                    micrF_acctNumLbl.Visible = false;
                    micrF_routingNum.Visible = false;
                    micrF_routingNumLbl.Visible = false;
                    micrL_lbl.Visible = true;
                    micrL_Line.Visible = true;
                    if(micrL_Line.DataBindings.Count > 0) micrL_Line.DataBindings[0].ReadValue();
                }
            }
        }

        public bool SendImgViews
        {
            get { return _paymentData.SendImgViews; }
            set { _paymentData.SendImgViews = value; }
        }

        #endregion Appearance

        #endregion Properties


        #region Methods

        public ECKControl()
        {
            // Creates the child controls, which the property setters above use, so those setters
            // can only work after this has run.
            InitializeComponent();
        }

        #endregion METHODS


        #region Methods

        /// <summary>
        /// Child controls used by the setters and methods in this class; the public ones can also
        /// be reached by any code that holds the control.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Label label7;
        private ComboBox acctUserType;
        private TextBox checkNum;
        private Label micrF_acctNumLbl;
        private TextBox micrF_acctNum;
        private TextBox micrF_routingNum;
        private Label micrF_checkNumLbl;
        private Label micrF_routingNumLbl;
        private ErrorProvider errorProvider1;
        private Label label12;
        private Label label13;
        private TextBox firstNameTxtBox;
        public TextBox eventId;
        public DateTimePicker endDate;
        public TextBox eckCheckAmount;
        public GroupBox eventsInfo;
        public GroupBox checkInfo;
        public GroupBox groupBox1;
        public DateTimePicker dateTimePicker2;
        private DateTimePicker dateTimePicker3;
        private Label label2;
        public TextBox textBox1;
        private Label label4;
        private Label label6;
        public Label eventIdLabel;
        public DateTimePicker startDate;
        public Label startDateLbl;
        public Label endDateLbl;
        public CheckBox useEventId;
        public Label searchByDateOrIdlbl;
        public Panel datePanel;
        public Panel eventPanel;
        public Label amtLabel;
        private GroupBox invoiceNumber;
        private TextBox eckInvoiceNum;
        private Label label8;
        private GroupBox checkImgs;
        private Label checkImgLbl;
        public PictureBox checkBackImg;
        public PictureBox checkFrontImg;
        private TextBox batchDesc;
        private Label batchDescLbl;
        public GroupBox batchDescription;
        public GroupBox MICRFieldsBx;
        private TextBox lastNameTxtBox;
        private TextBox micrL_Line;
        private Label micrL_lbl;


  
        /// <summary>
        /// Alternate check image
        /// </summary>
        /// <param name="scannedCheckFront">Image data to display, null to hide control</param>
        /// <param name="front">Front or not front?</param>
        public void SetCheckImage(byte[] scannedCheckFront, bool front)
        {
            //If there is not an image specified to display, change the control view if needed and return immediately
            if (scannedCheckFront == null)
            {
                // Only the requested side is cleared and hidden; the other side's image is left as
                // it is.
                if (front)
                {
                    checkFrontImg.Image = null;
                    checkFrontImg.Visible = false;
                }
                else
                {
                    checkBackImg.Image = null;                    
                    checkBackImg.Visible = false;
                }
                return;
            }

            //Convert the bytes to a displayable image
            try
            {
                MemoryStream ms = new MemoryStream(scannedCheckFront, 0, scannedCheckFront.Length);
                ms.Write(scannedCheckFront, 0, scannedCheckFront.Length);
                // Write leaves the position at the end of the data, so it is rewound to 0;
                // otherwise Image.FromStream would fail to read an image.
                ms.Position = 0;
                // The stream is not closed afterwards, and GDI+ images created from a stream need
                // that stream open for the image's lifetime. The true argument turns on embedded
                // colour management.
                Image toDisplay = Image.FromStream(ms, true);
                if (front)
                {
                    checkFrontImg.Image = toDisplay;
                    checkFrontImg.Visible = true;
                }
                else
                {
                    checkBackImg.Image = toDisplay;
                    checkBackImg.Visible = true;
                }
            }
            catch (Exception ex)
            {
                // Undecodable bytes are reported to the user and that side is hidden; the picture
                // box's previous Image is not cleared.
                MessageBox.Show(ex.Message, "Error displaying scanned check", MessageBoxButtons.OK, MessageBoxIcon.Error);
                (front ? checkFrontImg : checkBackImg).Visible = false;
            }
        }

        private void acctUserType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The item is parsed without its hyphen: "Two-Party" is the UseType member TwoParty.
            // No selection (AccountType given a value the list lacks) leaves UseType as set.
            if (acctUserType.SelectedIndex < 0) return;
            // Enum.Parse throws ArgumentException if the text, once its hyphens are removed, names
            // no UseType member.
            _paymentData.UseType = (UseType)Enum.Parse(typeof(UseType), ((ComboBox)sender).SelectedItem.ToString().Replace("-", ""));
        }

        /// <summary>
        /// Submit an AcctVal using information from this control
        /// </summary>
        public void SendAcctVal()
        {
            ClearStatusArgs();
            try
            {
                Cursor = Cursors.WaitCursor;
                // Results come back through the out parameters __successArgs and
                // __serviceProviderErrors. A PaymentSolution of the wrong type throws at this
                // cast, and the general catch below turns that into a send error.
                ECKProcessor.ProcessAcctVal(_paymentData, (SecurePayments.Framework.PaymentSolution)_paymentSolution, out __successArgs, out __serviceProviderErrors);
                Cursor = Cursors.Default;
                // This path only sets success and never clears it; a null __successArgs leaves
                // __transactionSuccessful as it was before the call.
                if (__successArgs != null) __transactionSuccessful = true;
            }
            catch (SecurePaymentMessageValidationException valEx)
            {
                // There is no finally block, so each catch resets the cursor itself.
                Cursor = Cursors.Default;
                __transactionSuccessful = false;
                __successArgs = null;
                // A validation failure keeps the validator's structured result in the static
                // __validationErrors instead of adding to a message list.
                __validationErrors = valEx.Result;
            }
            catch (Exception ex)
            {
                Cursor = Cursors.Default;
                __transactionSuccessful = false;
                // A new list holds only this exception's message and replaces any earlier list.
                __sendErrors = new List<string>();
                __sendErrors.Add(ex.Message);
                __successArgs = null;
            }
            // Sits outside the try, so it runs on every path: success, validation failure or any
            // other caught exception.
            ProcessResults("ACCTVAL");
        }
        #endregion Methods
    }
}
