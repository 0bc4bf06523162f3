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
    }
}
