/*
 * Reads the online uint-to-uint mapping, creates a byte mapping table from such a map, and lists
 * the blocks to load by OnlineID.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator
{
    internal interface ICreateTypeInstanceMappingTable
    {
        byte[] CreateMappingTable(Dictionary<uint, uint> onlineMappingTable);

        Dictionary<uint, uint> GetOnlineMappingTable();

        IEnumerable<KeyValuePair<OnlineID, IPlusDownloadItem>> GetBlocksToLoad();
    }
}
