namespace QuavaNor.UserManagement
{
    /// <summary>
    /// The type of user control to be displayed.
    /// </summary>
    public enum UsersControlType
    {
        /// <summary>
        /// The reset password tab of the user control.
        /// </summary>
        ResetPassword,

        /// <summary>
        /// The add user tab of the user control.
        /// </summary>
        AddUser,

        /// <summary>
        /// The change password tab of the user control.
        /// </summary>
        ChangePassword
    }
}
