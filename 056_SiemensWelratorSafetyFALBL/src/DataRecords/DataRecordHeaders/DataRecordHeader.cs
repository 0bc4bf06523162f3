/*
 * Builds a record header once, in the constructor, by appending the encoded block type, block
 * length and command version in that order. This is the order DataRecordHeaderParser reads back
 * from offsets 0, 2 and 4.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.F_AL.BL.Implementations;

namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.DataRecordHeaders
{
    public class DataRecordHeader : IDataRecordHeader
    {
        public UInt16 BlockLength { get; private set; }
        /// <summary>
        /// Every read returns the same list instance, so an edit to it reaches every record built
        /// later from this header.
        /// </summary>
        public List<byte> Header { get; private set; } = new List<byte>();

        public DataRecordHeader(UInt16 blockType,
                                UInt16 blockLength,
                                UInt16 commandVersion)
        {
            BlockLength = blockLength;
            Header.AddRange(RecordTools.GetDataRecordFromNumericValue(blockType));
            Header.AddRange(RecordTools.GetDataRecordFromNumericValue(BlockLength));
            Header.AddRange(RecordTools.GetDataRecordFromNumericValue(commandVersion));
        }
    }
}
