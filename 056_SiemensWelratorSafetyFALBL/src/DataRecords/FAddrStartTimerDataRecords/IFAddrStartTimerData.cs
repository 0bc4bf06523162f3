/*
 * Inputs for a start-timer record: station serial number, source and destination F-addresses,
 * session ID and base ID.
 */
using System;

namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrStartTimerDataRecords
{
    public interface IFAddrStartTimerData
    {
        string BackplaneBusMasterSerialNumber { get; }
        UInt16 FSourceAddress { get; }
        UInt16 FDestinationAddress { get; }
        UInt32 SessionId { get; }
        Int64 BaseId { get; }
    }
}
