// Stand-in for the host framework: Siemens.Automation.Utilities.IBinaryWriter, which appends values to a run of bytes.
namespace Siemens.Automation.Utilities
{
    public interface IBinaryWriter
    {
        void AppendInt32(int value);

        void AppendInt16(short value);

        void AppendUInt16(ushort value);

        void AppendByte(byte value);

        void AppendBytes(byte[] values);

        /// <summary>The bytes appended so far.</summary>
        Binary ToBinary();
    }
}
