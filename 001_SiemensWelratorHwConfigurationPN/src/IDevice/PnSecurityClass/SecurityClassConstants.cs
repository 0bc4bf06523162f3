namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.PnSecurityClass
{
    /// <summary>
    /// Constants of values needed for pn io security class support.
    /// </summary>
    internal static class SecurityClassConstants
    {
        /// <summary>DCP Property value editable.</summary>
        internal const int DCP_EDITABLE = 2;

        /// <summary>DCP Property value not editable.</summary>
        internal const int DCP_NOT_EDITABLE = 1;

        /// <summary>The PN IO security class feedback service id.</summary>
        internal const string PnSecurityClassFeedbackServiceId = "PnSecurityClassFeedback";

        #region PN IO Security Classes dx export ids

        /// <summary>dx export hint id descriptor Dcpreadonly is lost.</summary>
        internal const string DCPREADONLY_WILL_BE_LOST = "DCPREADONLY_WILL_BE_LOST";

        /// <summary>dx export hint id descriptor Dcpreadonly is gained.</summary>
        internal const string DCPREADONLY_WILL_BE_GAINED = "DCPREADONLY_WILL_BE_GAINED";     

        /// <summary>dx export hint id descriptor DcpSynccheckbox is lost. </summary>
        internal const string DCPSYNC_WILL_BE_LOST = "DCPSYNC_WILL_BE_LOST";

        /// <summary>dx export hint id descriptor DcpSynccheckbox is gained. </summary>
        internal const string DCPSYNC_WILL_BE_GAINED = "DCPSYNC_WILL_BE_GAINED";

        #endregion
    }
}
