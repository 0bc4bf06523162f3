// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface header of an IOamBlock, as the PLC
// languages read it.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public interface IOamBlockHeader
    {
        /// <summary>The time of the block's last change of code (classic time format).</summary>
        byte[] Timestamp1 { get; }

        /// <summary>The time of the block's last change of interface (classic time format).</summary>
        byte[] Timestamp2 { get; }

        /// <summary>The length of the block's code.</summary>
        int CodeLength { get; }

        /// <summary>The length of the block's local data.</summary>
        uint LocalDataLength { get; }

        /// <summary>The length of the whole block (its loadable binary).</summary>
        int TotalLength { get; }

        /// <summary>The attribute bits of the block header (bit 6: the block is fail-safe).</summary>
        uint Attribute { get; }
    }
}
