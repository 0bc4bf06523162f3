/*
 * Declares reads on an online connection: blocks looked up by RID for download, serial numbers,
 * and an F-base id.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms
{
    internal interface IOmspConnection
    {
        IDictionary<uint, IFOnlineBlock> GetBlocksByRidForDownload(IEnumerable<uint> requiredRidsToUpdate);
        IEnumerable<string> GetSerialNumbers();
        bool TryGetFBaseId(out long fBaseId);
    }
}
