namespace QuavaNor.TransactionProcessing.ECKProcessing
{
    /// <summary>
    /// The format types for the CashDrawer control.
    /// </summary>
    public enum CheckFormatType
    {
        /// <summary>
        /// Shows the Micr fields of the validator.
        /// </summary>
        ShowMICRFields,

        /// <summary>
        /// Shows the Micr lines of the validator.
        /// </summary>
        ShowMICRLines
    }
}
