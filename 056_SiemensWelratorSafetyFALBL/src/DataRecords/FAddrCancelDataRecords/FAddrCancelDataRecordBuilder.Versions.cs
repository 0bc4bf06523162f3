/*
 * Produces the cancel command record for three command versions. Each version's DataRecord copies
 * the header bytes into a fresh list, appends nothing else, and rejects the result unless its
 * length equals the header's BlockLength plus 4. The three bodies are identical, so whatever
 * distinguishes the versions in the output comes only from the header passed in.
 */
using Siemens.Welrator.Safety.F_AL.BL.DataRecords.DataRecordHeaders;
using System.Collections.Generic;
using Siemens.Welrator.Safety.F_AL.BL.Implementations;

namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrCancelDataRecords
{
    public class FAddrCancelDataRecordBuilder_CV1 : FAddrCancelDataRecordBuilder
    {
        public FAddrCancelDataRecordBuilder_CV1(IDataRecordHeader header) : base(header)
        {
        }

        public override List<byte> DataRecord
        {
            get
            {
                // A new list on every read means callers who change the returned record do not
                // alter the header's own list.
                List<byte> dataRecordList = new List<byte>();
                List<byte> headerData = _header.Header;
                dataRecordList.AddRange(headerData);

                // Only the header is sent, so BlockLength must count just the bytes after the
                // first four. If each field encodes to 2 bytes, the header is 6 bytes long and
                // BlockLength must be 2; a header built with BlockLength 0 throws.
                if (dataRecordList.Count != _header.BlockLength + 4)
                {
                    throw new FAL_Exception("size of header is incorrect");
                }
                return dataRecordList;
            }
        }
    }

    public class FAddrCancelDataRecordBuilder_CV2 : FAddrCancelDataRecordBuilder
    {
        public FAddrCancelDataRecordBuilder_CV2(IDataRecordHeader header) : base(header)
        {
        }

        public override List<byte> DataRecord
        {
            get
            {
                List<byte> dataRecordList = new List<byte>();
                List<byte> headerData = _header.Header;
                dataRecordList.AddRange(headerData);

                if (dataRecordList.Count != _header.BlockLength + 4)
                {
                    throw new FAL_Exception("size of header is incorrect");
                }
                return dataRecordList;
            }
        }
    }

    public class FAddrCancelDataRecordBuilder_CV3 : FAddrCancelDataRecordBuilder
    {
        public FAddrCancelDataRecordBuilder_CV3(IDataRecordHeader header) : base(header)
        {
        }

        public override List<byte> DataRecord
        {
            get
            {
                List<byte> dataRecordList = new List<byte>();
                List<byte> headerData = _header.Header;
                dataRecordList.AddRange(headerData);

                if (dataRecordList.Count != _header.BlockLength + 4)
                {
                    throw new FAL_Exception("size of header is incorrect");
                }
                return dataRecordList;
            }
        }
    }
}
