/*
 * Contract for producing the complete set-valid record bytes.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrSetValidDataRecords
{
    public interface IFAddrSetValidDataRecordBuilder
    {
        List<byte> DataRecord { get; }
    }
}
