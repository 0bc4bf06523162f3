// Stand-in for the host framework: Siemens.Automation.OnlineAccess.OnlineInterface interface IOnlineBlockHeader, as the
// PLC languages name it: the header of a block read from a classic controller.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public interface IOnlineBlockHeader
    {
        /// <summary>The language the block is written in.</summary>
        OamBlockLanguage Language { get; }
    }
}
