// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class Blob, as the safety hardware configuration
// names it: the binary data of a value written to a device.
namespace Siemens.Automation.OMSPlus.Managed
{
    public class Blob : System.IDisposable
    {
        /// <summary>The bytes the blob holds.</summary>
        public byte[] Data { get; private set; }

        public Error SetData(byte[] data)
        {
            Data = data;
            return new Error();
        }

        public void Dispose()
        {
        }
    }
}
