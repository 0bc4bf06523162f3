/*
 * Contract for LED-flash builders: the record bytes plus the version's block length and
 * sign-of-life ceiling.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrLedFlashDataRecords
{
    public interface IFAddrLedFlashDataRecordBuilder
    {
        List<byte> DataRecord { get; }
        int SignOfLifeMaximumValue { get; }
        int DataRecordBlockLength { get; }
    }
}
