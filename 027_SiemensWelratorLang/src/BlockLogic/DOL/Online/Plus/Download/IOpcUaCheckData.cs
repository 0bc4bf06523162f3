/*
 * Supplies the tag areas and the data blocks that the OPC UA download checks go through.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    internal interface IOpcUaCheckData
    {
        IEnumerable<OpcUaCheckTagAreaData> DownloadTagAreas { get; }
        IEnumerable<OpcUaCheckDataBlockData> DownloadDataBlocks { get; }
    }
}
