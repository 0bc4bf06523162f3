namespace Siemens.Welrator.Safety.Common.FEngineDlc
{
    /// <summary>
    /// Sets how wide a periphery update reaches.
    /// </summary>
    public enum PeripheryUpdateType
    {
        /// <summary>
        /// The update is triggered by a hardware change.
        /// </summary>
        ForHardware,
        /// <summary>
        /// Only the changes are updated.
        /// </summary>
        ForSoftwareDelta,
        /// <summary>
        /// Everything is regenerated.
        /// </summary>
        ForSoftwareFull,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Mandatory = 3,
        None = 4,
        NoneMandatory = 5,
        Startup = 6,
        UpdateIoAddresses = 7,
    }
}
