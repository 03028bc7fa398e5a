namespace QuavaNor.TransactionProcessing.ECKProcessing
{
    /// <summary>
    /// Indicates the ECK index to be dispalyed by the event viewer.
    /// </summary>
    public enum EventsDataType
    {
        /// <summary>
        /// Show the date only.
        /// </summary>
        ShowDateOnly,

        /// <summary>
        /// Show the logged in users id only.
        /// </summary>
        ShowIDonly,

        /// <summary>
        /// Show date and logged in user id.
        /// </summary>
        ShowDateAndId,

        /// <summary>
        /// Show date w/o current user id.
        /// </summary>
        None

    }
}
