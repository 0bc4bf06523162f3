/*
 * Online F-base ID and CRC as decoded from a parameter record.
 */
using System;

namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.FBaseIdParameterDataRecords
{
    public interface IFBaseIdParameterDataRecordParser
    {
        Int64 OnlineFBaseId { get; }
        UInt32 OnlineFBaseIdCrc { get; }
    }
}
