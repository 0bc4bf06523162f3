// Stand-in for the host framework: Siemens.Automation.Utilities.IBinaryWriter, which appends values to a run of bytes.
namespace Siemens.Automation.Utilities
{
    public interface IBinaryWriter
    {
        void AppendInt32(int value);

        /// <summary>The bytes appended so far.</summary>
        Binary ToBinary();
    }
}
