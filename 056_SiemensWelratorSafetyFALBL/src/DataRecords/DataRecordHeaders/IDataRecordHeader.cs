/*
 * What a record builder needs from a header: its encoded bytes and its declared block length.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.DataRecordHeaders
{
    public interface IDataRecordHeader
    {
        UInt16 BlockLength { get; }
        List<byte> Header { get; }
    }
}
