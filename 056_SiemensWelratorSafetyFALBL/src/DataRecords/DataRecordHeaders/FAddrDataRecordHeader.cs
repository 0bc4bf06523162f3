/*
 * Encodes an F-address record header in its constructor by appending command ID, block length and
 * command version in that order, which gives the layout DataRecordHeaderParser reads at offsets 0,
 * 2 and 4. Builders check their output length against BlockLength plus 4.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.F_AL.BL.Implementations;

namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.DataRecordHeaders
{
    public class FAddrDataRecordHeader : IDataRecordHeader
    {
        public UInt16 BlockLength { get; private set; }
        public List<byte> Header { get; private set; } = new List<byte>();

        public FAddrDataRecordHeader(UInt16 commandId,
                                     UInt16 blockLength,
                                     UInt16 commandVersion)
        {
            BlockLength = blockLength;
            Header.AddRange(RecordTools.GetDataRecordFromNumericValue(commandId));
            Header.AddRange(RecordTools.GetDataRecordFromNumericValue(BlockLength));
            Header.AddRange(RecordTools.GetDataRecordFromNumericValue(commandVersion));
        }
    }
}
