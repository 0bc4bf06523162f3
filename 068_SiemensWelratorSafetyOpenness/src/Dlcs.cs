namespace Siemens.Welrator.Safety.Openness
{
    // Centralized container for all dynamic link-ids (dlcId) for the safety openness module
    public static class Dlcs
    {
        /// <summary>
        /// A dlcId to get a FailsafeGlobalOpennessFacade from the MapperSession.
        /// </summary>
        public const string FailsafeGlobalOpennessFacade = "Siemens.Simatic.Safety.Openness.FailsafeGlobalOpennessFacade";

        /// <summary>
        /// A dlcId to get the import state.
        /// </summary>
        public const string ImportState = "Siemens.Automation.Openness.ObjectModel.DataExchange.ImportState";

        // Ids this part names that stand in another part's Dlcs (the same service).
        public static readonly string FailsafeLicenseService = global::Siemens.Welrator.Safety.Interface.Dlcs.FailsafeLicenseService;
        public static readonly string SafetyGlobalSettings = global::Siemens.Welrator.Safety.Interface.Dlcs.SafetyGlobalSettings;
        public static readonly string SettingsService = global::Siemens.Welrator.Safety.Interface.Dlcs.SettingsService;
        public static readonly string RuntimegroupLogic = global::Siemens.Welrator.Safety.Interface.Dlcs.RuntimegroupLogic;
        public static readonly string FailsafeAccessControl = global::Siemens.Welrator.Safety.Interface.Dlcs.FailsafeAccessControl;
        public static readonly string FailsafePasswordService = global::Siemens.Welrator.Safety.Interface.Dlcs.FailsafePasswordService;
        public static readonly string CommandProcessor = global::Siemens.Welrator.Safety.Interface.Dlcs.CommandProcessor;
        public static readonly string SafetyUmacAuthorizationServiceDlc = global::Siemens.Welrator.Safety.Interface.Dlcs.SafetyUmacAuthorizationServiceDlc;
        public static readonly string PEOnlineService = global::Siemens.Welrator.Safety.Interface.Dlcs.PEOnlineService;
    }
}
