/*
 * Pairs Classic block access checks by BlockClass and number with a reader over an
 * IOamBlockDirectory that reads one header, one block, all headers or all blocks. The reader
 * methods return an int, where the Plus reader returns an Error.
 */
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.OnlineReader;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online.OnlineReader
{
    internal interface IOnlineClassicBlockAccess : IOnlineBlockAccess
    {
        bool AccessHeader(BlockClass type, int number);
        bool AccessBlock(BlockClass type, int number);
    }

    internal interface IOnlineClassicReader : IOnlineReader
    {
        int ReadAllHeader(IOamBlockDirectory blockList);
        int ReadHeader(IOamBlockDirectory blockList, BlockClass type, int number);
        int ReadBlock(IOamBlockDirectory blockList, BlockClass type, int number);
        int ReadAllBlocks(IOamBlockDirectory blockList);
    }
}
