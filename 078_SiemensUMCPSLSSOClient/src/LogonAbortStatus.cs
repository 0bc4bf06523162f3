namespace Siemens.UMC.PSLSSO.Client
{
    /// <summary>
    /// Logon Abort Status
    /// </summary>
    public enum LogonAbortStatus
    {
        /// <summary>
        /// Success
        /// </summary>
        Success = 0, //Operation completed successfully.

        /// <summary>
        /// No Connection
        /// </summary>
        NoConnection = 1, //Indicates the new session failed because of connection error with server.
    }
}
