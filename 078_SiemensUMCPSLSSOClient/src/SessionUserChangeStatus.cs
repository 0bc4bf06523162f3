namespace Siemens.UMC.PSLSSO.Client
{
    /// <summary>
    /// Session User Change Status
    /// </summary>
    public enum SessionUserChangeStatus
    {
        /// <summary>
        /// User session changed with new user login
        /// </summary>
        NewSession = 0,

        /// <summary>
        /// User session has been logged out
        /// </summary>
        Logout = 1,

        /// <summary>
        /// Connection lost with server
        /// </summary>
        NoConnection = 2,
    }
}
