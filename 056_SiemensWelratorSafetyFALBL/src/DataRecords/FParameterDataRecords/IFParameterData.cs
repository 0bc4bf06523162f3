/*
 * Online and offline F-source address, F-destination address and F-parameter CRC; the record
 * parser supplies only the online values.
 */
using System;

namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.FParameterDataRecords
{
    public interface IFParameterData
    {
        UInt16 OnlineFSourceAddress { get; }
        UInt16 OfflineFSourceAddress { get; }
        UInt16 OnlineFDestinationAddress { get; }
        UInt16 OfflineFDestinationAddress { get; }
        UInt32 OnlineFParCrc { get; }
        UInt32 OfflineFParCrc { get; }
    }
}
