/*
 * Inputs a LED-flash builder reads: station serial number, bus address, source and destination
 * F-addresses, session ID, module index and count, sign of life and base ID.
 */
using System;

namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrLedFlashDataRecords
{
    public interface IFAddrLedFlashData
    {
        UInt16 SignOfLife { get; }
        string BackplaneBusMasterSerialNumber { get; }
        byte BackplaneBusAddress { get; }
        UInt16 FSourceAddress { get; }
        UInt16 FDestinationAddress { get; }
        UInt32 SessionId { get; }
        byte NumberOfAllFModules { get; }
        byte FModuleIndex { get; }
        Int64 BaseId { get; }
    }
}
