namespace QuavaNor.AuthenticationAndSetup
{
    /// <summary>
    /// The mode for the log on control and dialog.
    /// </summary>
    public enum ControlMode
    {
        /// <summary>
        /// The logon mode
        /// </summary>
        Logon,

        /// <summary>
        /// The configure mode.
        /// </summary>
        Configure,

        /// <summary>
        /// The logon mode.
        /// </summary>
        LogonNewPassword
    }
}
