namespace Siemens.Welrator.HwConfiguration.Connections.Block.Base
{
    /// <summary>
    /// The connection service of the hardware configuration (connections of a device and their end points).
    /// </summary>
    public interface IConnService
    {
    }
}
