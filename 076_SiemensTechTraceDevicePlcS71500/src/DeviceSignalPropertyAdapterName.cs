/*
 * Holds the hosted property names used both to build the signal descriptors and in UpdateField
 * calls; each value matches the name of the corresponding DeviceConfigurationSignal property.
 */
namespace Siemens.TechTrace.Device.Plc.S71500
{
    /// <summary>
    /// Names of the hosted properties of a device configuration signal.
    /// </summary>
    internal static class DeviceSignalPropertyAdapterName
    {
        public static readonly string Name = "Name";
        public static readonly string Address = "Address";
        public static readonly string DataType = "DataType";
        public static readonly string DataTypeCode = "DataTypeCode";
        public static readonly string DisplayColor = "DisplayColor";
        public static readonly string BitSize = "BitSize";
        public static readonly string BitOffset = "BitOffset";
        public static readonly string Comment = "Comment";
    }
}
