/*
 * Geographic address of a node: subsystem, station, rack, slot and subslot as UInt16 values from 0
 * to 65535, plus DTI type, station type, peripherie and hierarchy level.
 */
using System;
using Siemens.Welrator.Rse.Interfaces.StlStructures;

namespace Siemens.Welrator.Rse.Interfaces.Logic.Hardware
{
    public interface IRSEGeoAddress
    {
        RSEDtiType DtiType { get; }
        UInt16 RackId { get; }
        UInt16 SlotId { get; }
        UInt16 StationId { get; }
        UInt16 SubSlotId { get; }
        UInt16 SubSystemId { get; }
        RSEStationType StationType { get; }
        /// <summary>
        /// Gibt die Peripherie unseres iNodeId zurück
        /// </summary>
        Peripherie Peripherie { get; }
        HierarchyLevel HierarchyLevel { get; }
    }
}
