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
        ForSoftwareFull
    }
}
