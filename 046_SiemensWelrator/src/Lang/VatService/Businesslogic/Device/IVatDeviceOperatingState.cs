namespace Siemens.Welrator.Lang.VatService.Businesslogic.Device
{
    /// <summary>
    /// Operating state of the device. Several flags can be true at once: IsStoppedOrHalted covers
    /// both IsStopped and IsHalted, and IsActive covers both IsStarting and IsRunning.
    /// </summary>
    internal interface IVatDeviceOperatingState
    {
        /// <summary>
        /// Determines if the device is in startup.
        /// </summary>
        bool IsStarting { get; }


        /// <summary>
        /// Determine if the device is currently in run.
        /// </summary>
        bool IsRunning { get; }

        /// <summary>
        /// Determine if the device is currently in stop.
        /// </summary>
        bool IsStopped { get; }

        /// <summary>
        /// Determine if the device is currently in halted state.
        /// </summary>
        bool IsHalted { get; }

        /// <summary>
        /// Determine if the device is currently in stopped or in halted state.
        /// </summary>
        bool IsStoppedOrHalted { get; }


        /// <summary>
        /// Determine if the device is currently in an operational state (least in startup or in run).
        /// </summary>
        bool IsActive { get; }
    }
}
