/*
 * Read-only holder for the tag-area and data-block entries that OpcUaCheckDataProvider collects
 * and OpcUaChecker reads to decide on an OPC UA server restart.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    internal class OpcUaCheckData : IOpcUaCheckData
    {
        public OpcUaCheckData(IEnumerable<OpcUaCheckTagAreaData> downloadTagAreas, IEnumerable<OpcUaCheckDataBlockData> downloadDataBlocks)
        {
            // Both sequences are required, but either may be empty, and an empty one simply adds
            // nothing to the check.
            DownloadDataBlocks = downloadDataBlocks ?? throw new ArgumentNullException("downloadDataBlocks");
            DownloadTagAreas = downloadTagAreas ?? throw new ArgumentNullException("downloadTagAreas");
        }

        public IEnumerable<OpcUaCheckTagAreaData> DownloadTagAreas { get; }

        public IEnumerable<OpcUaCheckDataBlockData> DownloadDataBlocks { get; }
    }
}
