/*
 * Splits the start of a received record into command ID, block length and command version by
 * reading 16-bit values at offsets 0, 2 and 4, once, in the constructor.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.F_AL.BL.Implementations;

namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.DataRecordHeaders
{
    public class DataRecordHeaderParser : IDataRecordHeaderParser
    {
        public UInt16 CommandId { get; private set; }
        public UInt16 BlockLength { get; private set; }
        public UInt16 CommandVersion { get; private set; }

        public DataRecordHeaderParser(List<byte> dataRecord)
        {
            CommandId = dataRecord.GetNumericValueFromDataRecord<UInt16>(0);
            BlockLength = dataRecord.GetNumericValueFromDataRecord<UInt16>(2);
            CommandVersion = dataRecord.GetNumericValueFromDataRecord<UInt16>(4);
        }
    }
}
