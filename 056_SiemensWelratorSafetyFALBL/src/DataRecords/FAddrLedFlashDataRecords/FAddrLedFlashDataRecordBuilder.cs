/*
 * Common base for the LED-flash record builders. It keeps the header and the flash data given to
 * the constructor in protected fields, and leaves the record bytes, the block length and the
 * sign-of-life ceiling to each derived version.
 */
using Siemens.Welrator.Safety.F_AL.BL.DataRecords.DataRecordHeaders;
using Siemens.Welrator.Safety.F_AL.BL.Implementations;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrLedFlashDataRecords
{
    public abstract class FAddrLedFlashDataRecordBuilder : IFAddrLedFlashDataRecordBuilder
    {
        protected IDataRecordHeader _header;
        protected IFAddrLedFlashData _fAddrLedFlashData;

        public abstract List<byte> DataRecord { get; }
        public abstract int DataRecordBlockLength { get; }
        public abstract int SignOfLifeMaximumValue { get; }

        public FAddrLedFlashDataRecordBuilder(IDataRecordHeader header, IFAddrLedFlashData fAddrLedFlashData)
        {
            _header = header;
            _fAddrLedFlashData = fAddrLedFlashData;
        }
    }
}
