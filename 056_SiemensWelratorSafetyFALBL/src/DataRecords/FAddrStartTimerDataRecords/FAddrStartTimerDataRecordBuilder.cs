/*
 * Abstract base that keeps a record header and start-timer data for subclasses. Subclasses produce
 * the bytes through DataRecord.
 */
using Siemens.Welrator.Safety.F_AL.BL.DataRecords.DataRecordHeaders;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrStartTimerDataRecords
{
    public abstract class FAddrStartTimerDataRecordBuilder : IFAddrStartTimerDataRecordBuilder
    {
        protected IDataRecordHeader _header;
        protected IFAddrStartTimerData _fAddrStartTimerData;

        /// <summary>
        /// Layout and header use are left to each subclass. The base neither checks nor builds
        /// anything.
        /// </summary>
        public abstract List<byte> DataRecord
        {
            get;
        }

        public FAddrStartTimerDataRecordBuilder(IDataRecordHeader header, IFAddrStartTimerData fAddrStartTimerData)
        {
            _header = header;
            _fAddrStartTimerData = fAddrStartTimerData;
        }
    }

}
