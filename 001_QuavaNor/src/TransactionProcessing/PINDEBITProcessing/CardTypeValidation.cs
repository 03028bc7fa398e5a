namespace QuavaNor.TransactionProcessing.PINDEBITProcessing
{
    /// <summary>
    /// The validation mode for valid card types.
    /// </summary>
    public enum CardTypeValidation
    {
        /// <summary>
        /// Allow entry but validate
        /// </summary>
        AllowEntryAndValidate,

        /// <summary>
        /// Calc but do not show.
        /// </summary>
        CalculateOnly,

        /// <summary>
        /// Calc and show.
        /// </summary>
        CalculateAndShow
    }
}
