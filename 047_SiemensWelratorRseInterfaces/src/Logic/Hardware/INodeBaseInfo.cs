/*
 * Wraps an IRSENodeBase with tree links, namely Parent, Children, HostNodeInfo and a top-level
 * node given through SetToplevelNode. It also holds per-node data such as the geographic address,
 * slot, subslot, device item type and hierarchy level.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.RSE.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.StlStructures;

namespace Siemens.Welrator.Rse.Interfaces.Logic.Hardware
{
    public interface INodeBaseInfo
    {
        IRSEGeoAddress GeoAddress { get; }
        IComponent AssociatedComponent { get; }
        AdapterType ExpectedAdapterType { get; set; }

        /// <summary>
        /// The two-argument Init takes no parent. The three-argument one adds parentNode, next to
        /// the settable Parent property.
        /// </summary>
        void Init(IRSENodeBase nodeBase, INodeBaseInfo hostNodeInfo);

        void Init(IRSENodeBase diagNode,
            INodeBaseInfo hostNodeBase,
            INodeBaseInfo parentNode);

        IRSEDeviceItemType DeviceItemType { get; set; }

        ISubtype Subtype { get; set; }

        Boolean IsIE { get; set; }

        Int32 SubstAddress
        {
            get;
            set;
        }

        String Id { get; }
        Guid UniqueId { get; }

        String GetSdb3400TlvParameters();

        INodeBaseInfo Parent { get; set; }
        List<INodeBaseInfo> Children { get; }
        HierarchyLevel HierarchyLevel { get; set; }
        Peripherie Peripherie { get; set; }
        INodeBaseInfo HostNodeInfo { get; }
        IRSENodeBase NodeBase { get; }

        Int32 Slot { get; }
        Int32 SubSlot { get; }
        bool Behind300erCP { get; set; }
        /// <summary>
        /// Int64, wider than the UInt16 DnnId of IRSENodeBase, so any id from 0 to 65535 fits
        /// without loss.
        /// </summary>
        Int64 ParentDnnId { get; }
        String GetLineData();
        void SetToplevelNode(INodeBaseInfo toplevelNode);
        IModuleContainer GetContainer();
    }
}
