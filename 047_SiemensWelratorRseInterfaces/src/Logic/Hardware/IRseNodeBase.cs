/*
 * One node of a hardware diagnosis tree. It exposes child nodes, the geographic address and
 * parameters, OB, SFC and OB3x range lists, identification strings, analog and digital channel
 * counts, addresses, text list IDs, versions and alarm modes. DnnId is the only settable property,
 * and AddInstanceParameter adds data.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.RSE.Interfaces.Logic.Hardware;
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Rse.Interfaces.Logic.Hardware
{
    public interface IRSENodeBase
    {
        IReadOnlyCollection<IRSENodeBase> ChildNodes { get; }
        UInt64 PhysicalAddressAddressInfo { get; }

        IRSEGeoAddress GeoAddress { get; }
        IRSENodeParameters NodeParameters { get; }
        IReadOnlyCollection<RSERangeEntry> OBListRangeEntries { get; }
        IReadOnlyCollection<RSERangeEntry> SFCListRangeEntries { get; }
        IReadOnlyCollection<RSERangeEntry> ExecutionOB3xRangeEntries { get; }
        bool IsOBListNotNull { get; }

        /// <summary>
        /// The one setter on this interface; a UInt16 id ranges from 0 to 65535.
        /// </summary>
        UInt16 DnnId { get; set; }
        String IdentDataShortName { get; }
        String IdentDataOrderId { get; }
        String Name { get; }
        /// <summary>
        /// A Byte, so at most 255.
        /// </summary>
        Byte IdentDataMaxChannelDiagnostics { get; }
        RSESignalType SignalType { get; }

        /// <summary>
        /// An IEnumerator, not an IEnumerable, so foreach cannot consume it directly. Call MoveNext
        /// before reading Current; once an enumerator has reached its end, it yields no more items.
        /// </summary>
        IEnumerator<IVirtualAddress> VirtualCollection { get; }
        UInt16 CountInputChannelsAnalog { get; }
        UInt16 CountOutputChannelsAnalog { get; }
        UInt16 CountInputChannelsDigital { get; }
        UInt16 CountOutputChannelsDigital { get; }
        ILogicalAddress LogicalAddress { get; }
        Int32 LogicalAddress0 { get; }
        Int32 PBPhysicalAddress { get; }
        Boolean IsDpSubModule { get; }
        Int32 AsiAddress { get; }

        Int32 ErrorTextListId { get; }
        String ErrorTextListName { get; }
        RSEDeviceItemTypes DeviceItemTypes { get; }
        Boolean IsSDiagPNIOChannelErrorsFlat { get; }
        Int32 NormalTextListId { get; }
        Int64 Version { get; }
        Int64 SubVersion { get; }
        /// <summary>
        /// Bitweise Oder der einzelnen AlarmModes
        /// </summary>
        SlaveAlarmModes AlarmModes { get; }

        Int32 LogicalAddressWith(RSEIOType ioType);
        ABN GetABN(Int32 iAdditonalTextListId);

        void AddInstanceParameter(object instanceParameter);

        String GetLineData();
    }
}
