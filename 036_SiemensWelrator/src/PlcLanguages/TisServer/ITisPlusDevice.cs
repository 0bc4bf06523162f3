namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// The tis device of a PLUS controller: its capabilities, taken from the MDD description.
    /// </summary>
    public interface ITisPlusDevice : ITisDevice
    {
        ITisPlusCapabilities TisCapabilities { get; }

        /// <summary>The service of the device's stored trace measurements (null where the device keeps none).</summary>
        IMeasurementService MeasurementService { get; }

        /// <summary>
        /// Tells the device whether the PLCSIM adjustment (big-endian controller on a PLCSIM board) applies.
        /// </summary>
        void UpdatePlcSimFixNeeded(bool plcSimFixNeeded);
    }
}
