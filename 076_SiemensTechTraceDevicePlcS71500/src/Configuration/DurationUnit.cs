namespace Siemens.TechTrace.Device.Plc.S71500.Configuration
{
    /// <summary>
    /// The duration can be represented by either the number of samples or in (tenths of a) second.
    /// </summary>
    internal enum DurationUnit
    {
        /// <summary>
        /// The duration counts either samples or seconds.
        /// </summary>
        Sample,
        Second
    }
}
