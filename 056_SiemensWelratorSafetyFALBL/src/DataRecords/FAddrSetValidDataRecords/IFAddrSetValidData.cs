/*
 * Inputs for a set-valid record: station serial number and bus address, source and destination
 * F-addresses, session ID, module count and index, and base ID.
 */
using System;

namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrSetValidDataRecords
{
    public interface IFAddrSetValidData
    {
        string BackplaneBusMasterSerialNumber { get; }
        Byte BackplaneBusAddress { get; }
        UInt16 FSourceAddress { get; }
        UInt16 FDestinationAddress { get; }
        UInt32 SessionId { get; }
        Byte NumberOfAllFModules { get; }
        Byte FModuleIndex { get; }
        Int64 BaseId { get; }
    }
}
