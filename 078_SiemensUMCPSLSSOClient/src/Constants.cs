namespace Siemens.UMC.PSLSSO.Client
{
    /// <summary>
    /// Constants
    /// </summary>
    internal static class Constants 
    {
        /// <summary>
        /// Umc DSSO Pipe Name
        /// </summary>
        internal const string UmcDSSOPipeName = "umc_dsso";
        
        /// <summary>
        /// "." names the local machine, so the pipe never leaves this host.
        /// </summary>
        internal const string UmcDSSOServer = ".";

        /// <summary>
        /// Read Time OutIn MilliSeconds
        /// </summary>
        internal const int ReadTimeOutInMilliSeconds = 4000;

        /// <summary>
        /// Server Timeout Period
        /// </summary>
        internal const int ServerTimeoutPeriod = 2000;
    }
}
