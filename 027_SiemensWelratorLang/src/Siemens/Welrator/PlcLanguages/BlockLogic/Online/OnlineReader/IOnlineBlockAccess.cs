/*
 * Declares two bool queries, AllHeaders and AllBlocks, that both the Classic and Plus block access
 * interfaces inherit.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online.OnlineReader
{
    internal interface IOnlineBlockAccess
    {
        bool AllHeaders();
        bool AllBlocks();
    }
}
