// Stand-in for the host framework: Siemens.Automation.OnlineAccess.OnlineInterface interface IOnlineBlockHeader, as the
// PLC languages name it: the header of a block read from a classic controller.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public interface IOnlineBlockHeader
    {
        /// <summary>The language the block is written in.</summary>
        OamBlockLanguage Language { get; }

        /// <summary>When the block's code was last changed (a classic timestamp).</summary>
        byte[] Timestamp1 { get; }

        /// <summary>When the block's interface was last changed (a classic timestamp).</summary>
        byte[] Timestamp2 { get; }

        /// <summary>The length of the block's whole binary.</summary>
        int TotalLength { get; }
    }
}
