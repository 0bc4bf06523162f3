namespace Siemens.Welrator.HwConfiguration.Model
{
    /// <summary>The attribute set of a device (station).</summary>
    public interface IDeviceData
    {
        /// <summary>Whether the device is a central one (its modules sit in the racks of the PLC's station).</summary>
        bool IsCentral { get; }
    }
}
