namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic
{
    public static class FailsafeNoDilConstants
    {
        public const string FailsafeNoDilServiceDlc = "Siemens.Simatic.Safety.Hwcn.BusinessLogic.Dlc.FailsafeNoDilService";
        public const string NoDilFactoryProvider = "Siemens.Simatic.Safety.Hwcn.BusinessLogic.Dlc.NoDilFactoryProvider";
        /// <summary>
        /// Upper bound in bytes for one dataset.
        /// </summary>
        public const int MaxDataSetLength = 238;
        public const string FeedbackServiceID = "Simatic-Safety-Hwcn-BusinessLogic-Feedback";
    }

    /// <summary>
    /// none is the default value before any connect or disconnect.
    /// </summary>
    public enum FailsafeNoDilOnlineState
    {
        none,
        connected,
        disconnected,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Found = 3,
        NotReachable = 4,
        Unknown = 5,
    }
}
