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
    }
}
