/*
 * Contract for producing the complete cancel command record as a byte list on each read.
 */
using Siemens.Welrator.Safety.F_AL.BL.DataRecords.DataRecordHeaders;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrCancelDataRecords
{
    public interface IFAddrCancelDataRecordBuilder
    {
        List<byte> DataRecord { get; }
    }
}
