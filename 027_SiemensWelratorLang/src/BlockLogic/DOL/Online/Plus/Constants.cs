namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus
{
    /// <summary>
    /// Names and numbers the upload of organization blocks (ASOM transformators) reads OMS+ objects with, and the error
    /// codes it reports.
    /// </summary>
    internal static class Constants
    {
        // The attribute names in the model that the uploaded values are written to: those of ISynchronousCycleEventData
        // and the expando attributes of OrganisationBlockConstants.
        public const string SynchronousCycleEvent_AutomaticMinimum_String = "AutomaticMinimum";
        public const string SynchronousCycleEvent_DataCyclFactor_String = "DataCycleFactor";
        public const string SynchronousCycleEvent_IOsystem_String = "IOsystemNumber";
        public const string SynchronousCycleEvent_TCA_Start_String = "TCA_Start";
        public const string SynchronousCycleEvent_TCA_Valid_String = "TCA_Valid";
        public const string SynchronousCycleOB_CACF_String = "SyncCycleObCacf";
        public const string SynchronousCycleOB_AllowedPIP_String = "SyncCycleObAllowedPIP";
        // The start-up event's CACF attribute is named nowhere else; it takes the name the synchronous cycle OB's has.
        public const string StartupOB_CACF_String = "SyncCycleObCacf";

        // OMS+ attribute ids of the synchronous cycle event and OB, as the ASOM v03 upload reads the same attributes.
        public const uint SynchronousCycle_TSY = 7568u;
        public const uint SynchronousCycle_IOS = 7740u;
        public const uint SynchronousCycle_TCA_Start = 7569u;
        public const uint SynchronousCycle_TCA_Valid = 7570u;
        public const uint ASOM_THRESHOLD = 2076u;
        public const uint SynchronousCycleOB_PIP = 7739u;
        public const uint SynchronousCycleOB_CACF = 7571u;

        // OMS+ complete codes the upload sets or compares with. The skip code and the unknown-class code are those the
        // ASOM v03 upload uses; the null-handle code is named nowhere else (v02 tells it from -105 and -3), so it keeps
        // a free number.
        public const int cc_InvalidNullHandle = 9201;
        public const int cc_ACCES_NOT_REQUIRED_SPL = 10;
        public const int cc_UnkownClassInSystem = -14;
    }
}
