namespace Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector
{
    /// <summary>
    /// Enumeration to describe event types for data type subset.
    /// </summary>
    internal enum EventTypeSubsetFor
    {
        /// <summary>
        /// Explicit values, because they may be stored or compared as numbers.
        /// </summary>
        None = 0,
        Bool = 1,
        BitPattern = 2,
        Integer = 3,
        Float = 4,
        DateTime = 5,
    }
}
