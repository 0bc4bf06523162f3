/*
 * Abstract base for the cancel record builders. It holds the header given at construction so that
 * subclasses can use it when they produce DataRecord.
 */
using Siemens.Welrator.Safety.F_AL.BL.DataRecords.DataRecordHeaders;
using Siemens.Welrator.Safety.F_AL.BL.Implementations;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrCancelDataRecords
{
    public abstract class FAddrCancelDataRecordBuilder : IFAddrCancelDataRecordBuilder
    {
        protected IDataRecordHeader _header;

        public abstract List<byte> DataRecord { get; }

        public FAddrCancelDataRecordBuilder(IDataRecordHeader header)
        {
            _header = header;
        }
    }
}
