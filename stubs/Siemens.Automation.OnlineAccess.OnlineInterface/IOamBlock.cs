// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface interface IOamBlock, as the PLC languages name it.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public interface IOamBlock
    {
        /// <summary>The type of the block.</summary>
        OamBlockType Type { get; }

        /// <summary>The number of the block.</summary>
        int Number { get; }

        /// <summary>The language the block is written in.</summary>
        OamBlockLanguage Language { get; }

        /// <summary>The block's header (null where it was not read).</summary>
        IOamBlockHeader Header { get; }

        /// <summary>The block's extended header (null where it was not read).</summary>
        IOamBlockExtHeader ExtHeader { get; }

        /// <summary>The block as the controller loads it.</summary>
        byte[] LoadableBinary { get; }

        /// <summary>Where the controller keeps the block (RAM, EPROM ...).</summary>
        OamBlockLocation Location { get; }
    }
}
