/*
 * Reads a system diagnostics graph: one method turns the graph stream into node info, and the
 * getters take a node to return its channel count, address, device item type, ids, text list data
 * or vendor diagnostic blocks.
 */
using System.Collections.Generic;
using System.IO;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.Rse.Interfaces.StlStructures;

namespace Siemens.Welrator.Rse.Interfaces.Logic.Services
{
    public interface ISysDiagGraphReader
    {
        void Init(System.IServiceProvider serviceProvider);
        INodeBaseInfo GetDiagNodeInfosFromGraphDescription(MemoryStream sysdiagGraphDescription);

        int GetNumberOfChannels(INodeBaseInfo nodeBaseInfo);

        /// <summary>
        /// The I/O type selects which of the node's addresses is returned.
        /// </summary>
        int GetAddress(INodeBaseInfo nodeBaseInfo, RSEIOType ioType);

        RSEDeviceItemTypes GetDeviceItemType(INodeBaseInfo nodeBaseInfo);

        int GetSystemId(INodeBaseInfo nodeBaseInfo);

        int GetVendorTextListId(INodeBaseInfo nodeBaseInfo);

        string GetVendorTextListName(INodeBaseInfo nodeBaseInfo);

        List<VendorSpecificDiagnosticBlockInfo> GetVendorSpecificDiagnosticInformation(INodeBaseInfo cpuNodeInfo);

        int GetDnnId(INodeBaseInfo nodeBaseInfo);

        int GetNormalTextListId(INodeBaseInfo nodeBaseInfo);
    }
}
