// Stands in for the host framework's object frame: the blob of a byte array, as the PLC languages store binaries in
// attributes.
namespace Siemens.Automation.ObjectFrame
{
    public static class CoreBlobExtensions
    {
        public static CoreBlob ToCoreBlob(this byte[] data)
        {
            return new CoreBlob(data);
        }
    }
}
