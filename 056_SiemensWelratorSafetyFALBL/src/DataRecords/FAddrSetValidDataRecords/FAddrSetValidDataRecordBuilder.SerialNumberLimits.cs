/*
 * Common base for the set-valid record builders. It stores the header and the data given to the
 * constructor in protected fields, and each derived version supplies the DataRecord bytes from
 * them.
 */
namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrSetValidDataRecords
{
    using System.Collections.Generic;
    using DataRecordHeaders;
    using FAddrSetValidDataRecords;
    using Implementations;

    /*
     * CV1 SerialNumber max 16 chars
     * CV2 SerialNumber max 24 chars
     * CV3 SerialNumber max 24 chars 
     */
    public abstract class FAddrSetValidDataRecordBuilder : IFAddrSetValidDataRecordBuilder
    {
        protected IDataRecordHeader dataRecordHeader;
        protected IFAddrSetValidData fAddrSetValidData;

        public FAddrSetValidDataRecordBuilder(IDataRecordHeader header, IFAddrSetValidData fAddrSetValidData)
        {
            this.dataRecordHeader = header;
            this.fAddrSetValidData = fAddrSetValidData;
        }

        public abstract List<byte> DataRecord { get; }
    }
}
