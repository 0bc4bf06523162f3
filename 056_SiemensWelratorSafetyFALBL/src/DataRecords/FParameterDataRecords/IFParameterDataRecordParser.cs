/*
 * Online source and destination addresses and CRC decoded from an F-parameter record.
 */
using System;

namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.FParameterDataRecords
{
    public interface IFParameterDataRecordParser
    {
        UInt16 OnlineFSourceAddress { get; }
        UInt16 OnlineFDestinationAddress { get; }
        UInt32 OnlineFParCrc { get; }
    }
}
