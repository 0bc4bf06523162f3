namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Names of the expando attributes a block keeps for know-how protection and call patching; the same names
    /// are read and written as plain text elsewhere (compilers, make, consistency checks), so they must match.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Set (true) when a protected block was found out of date (e.g. switched to protection after a compile all),
        /// so it is compiled after the protection is taken off.
        /// </summary>
        public const string AttributeOriginalOutOfDate = "KHP_OutOfDate";

        /// <summary>
        /// The DLC that serves the BRIVOBEX facade of fail-safe code blocks (PLInterface's ISCLFailsafeFacade).
        /// </summary>
        public const string DLC_SCLFAILSAFEFACADE = "Siemens.Welrator.PlcLanguages.PLInterface.SCLFailsafeFacade";

        /// <summary>
        /// The model version of the block type the protected data was written with.
        /// </summary>
        public const string AttributeOriginalKhpBlockModelVersion = "KHP_BLOCK_MODEL_VERSION";

        /// <summary>
        /// Set (true) when the interface offsets must be rebuilt, e.g. after a compile all on a tag table.
        /// </summary>
        public const string AttributeForceRebuildOffsets = "ForceRebuildOffsets";

        /// <summary>
        /// The code modified time (ticks) a call patch run left; a change at exactly that time is no user change.
        /// </summary>
        public const string CallPatchCompileTimeSafety = "CallPatchTimeBeeingUpToDate";

        /// <summary>
        /// The IO system (bus number) chosen for an OB that is not a synchronous cycle OB.
        /// </summary>
        public const string SelectedIOsystem = "SelectedIOsystem";

        /// <summary>
        /// The application cycle of a synchronous cycle OB.
        /// </summary>
        public const string SyncCycleObApplCycle = OrganisationBlockConstants.SyncCycleObApplCycle;

        /// <summary>
        /// The CACF entry of a synchronous cycle OB.
        /// </summary>
        public const string SyncCycleObCacf = OrganisationBlockConstants.SyncCycleObCacf;
    }
}
