namespace QuavaNor.TransactionProcessing.ACHProcessing
{
    /// <summary>
    /// The CheckType.
    /// </summary>
    public enum CheckType
    {
        /// <summary>
        /// Debit.
        /// </summary>
        Debit,

        /// <summary>
        /// Credit.
        /// </summary>
        Credit
    }
}
