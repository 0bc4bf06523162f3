// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface extended header of an IOamBlock, as
// the PLC languages read it (the texts are zero-terminated); the CFC filter takes it as the extended online block header.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public interface IOamBlockExtHeader : IExtOnlineBlockHeader
    {
        string Name { get; }

        string Family { get; }

        string Producer { get; }

        /// <summary>The block's version (one byte: major and minor).</summary>
        byte Version { get; }

        /// <summary>The type of PLC the block was made for.</summary>
        ushort PlcType { get; }
    }
}
