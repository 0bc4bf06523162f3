/*
 * Contract for producing the complete start-timer record bytes.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrStartTimerDataRecords
{
    public interface IFAddrStartTimerDataRecordBuilder
    {
        List<byte> DataRecord { get; }
    }
}
