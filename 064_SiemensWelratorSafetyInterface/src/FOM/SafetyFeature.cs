namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Features of the safety program.
    /// </summary>
    public enum SafetyFeature
    {
        /// <summary>
        /// The values are fixed explicitly; do not renumber them.
        /// </summary>
        FlexibleFLink = 0,
        VariableCommunicationIds = 1,
        DisabledSafetyModeTimeout = 2,
        ConsistentDownloadInRun = 3,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        ConsistentOfflineDownload = 4,
        ControlSafetyMode = 5,
        DP = 6,
        ExtendedSafetyOdtMonitoringTime = 7,
        FCommunication = 8,
        FastCommissioningCompileKind = 9,
        GlobalReadWrite = 10,
        InformationSecurityLevel = 11,
        ManualSafetyModeDisablingWithTimeout = 12,
        RemoteSafetyProgramDownload = 13,
        SafetyMode = 14,
        SmTimeout = 15,
        Ssv21001 = 16,
        TargetSecurityConfiguration = 17,
        TimeStampSupport = 18,
        TimeoutBehaviorCodeGeneration = 19,
        VariableCommunication = 20,
        VariableIds = 21,
    }
}
