/*
 * Abstract base that keeps a record header and set-valid data for subclasses. Subclasses turn
 * these into bytes through DataRecord.
 */
using Siemens.Welrator.Safety.F_AL.BL.DataRecords.DataRecordHeaders;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrSetValidDataRecords
{
    public abstract class FAddrSetValidDataRecordBuilder : IFAddrSetValidDataRecordBuilder
    {
        protected IDataRecordHeader _header;
        protected IFAddrSetValidData _fAddrSetValidData;

        /// <summary>
        /// Each subclass decides the byte layout and how _header and _fAddrSetValidData are
        /// combined. The base builds nothing itself.
        /// </summary>
        public abstract List<byte> DataRecord
        {
            get;
        }

        public FAddrSetValidDataRecordBuilder(IDataRecordHeader header, IFAddrSetValidData fAddrSetValidData)
        {
            _header = header;
            _fAddrSetValidData = fAddrSetValidData;
        }
    }
}
