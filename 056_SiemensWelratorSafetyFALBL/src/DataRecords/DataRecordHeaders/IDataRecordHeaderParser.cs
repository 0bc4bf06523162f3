/*
 * Read-only view of the three 16-bit fields decoded from a record header.
 */
using System;

namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.DataRecordHeaders
{
    public interface IDataRecordHeaderParser
    {
        UInt16 CommandId { get; }
        UInt16 BlockLength { get; }
        UInt16 CommandVersion { get; }
    }
}
