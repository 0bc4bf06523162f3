namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Constant values for Organisation blocks
    /// </summary>
    public static class OrganisationBlockConstants
    {
        /// <summary>
        /// Value for unsupported PIP (Program Invocation Parameter) for organisation blocks.
        /// </summary>
        public const uint NoPip = 0xFFFF;

        /// <summary>
        /// Is used, when PIP is set to a value, which is not supported.
        /// </summary>
        public const uint InvalidPip = 0xFFFE;
        
        /// <summary>
        /// Value for no supported PIP (Program Invocation Parameter) for the ProfiDrive.
        /// </summary>
        public const uint MCServoPIP = 0x8000;

        /// <summary>
        /// Special offer for Dynamic kernel clock blocks.
        /// Original definition: FlashBlockConstants.InvalidBaseCACFEntry
        /// </summary>
        public const string SyncCycleObCacf = "SyncCycleObCacf";

        /// <summary>
        /// Default index in cacf flash entry.
        /// </summary>
        public const string SyncCycleObApplCycle = "SyncCycleObApplCycle";

        /// <summary>
        /// Is used, when MinVersionProperties are not set.
        /// </summary>
        public const string SyncCycleObAllowedPIP = "SyncCycleObAllowedPIP";

        /// <summary>
        /// Used for BUSNR property when no valid value is set
        /// </summary>
        public const uint InvalidBusNumber = 0xFFFFFFFF;

        /// <summary>
        /// Used for delayTime properties when no valid value is set
        /// </summary>
        public const ulong InvalidDelayTime = 0xFFFFFFFFFFFFFFFF;
     }
}
