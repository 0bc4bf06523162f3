// Stand-in for the host framework: Siemens.Automation.Utilities.IBinaryReader, which reads the values of a Binary
// (little-endian) from its start on.
namespace Siemens.Automation.Utilities
{
    public interface IBinaryReader
    {
        int ReadInt32();

        byte ReadByte();

        /// <summary>The bytes not read yet.</summary>
        byte[] ReadBytes();
    }
}
