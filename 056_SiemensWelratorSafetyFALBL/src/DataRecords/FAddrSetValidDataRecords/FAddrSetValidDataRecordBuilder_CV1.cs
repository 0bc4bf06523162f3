/*
 * Serializes set-valid data into a flat byte list: the header bytes from the injected header
 * object come first, then the payload fields from the data object in a fixed order. The
 * constructor only passes both objects to the base class. All serialization happens in the
 * DataRecord getter, which builds a new list on every read.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.F_AL.BL.DataRecords.DataRecordHeaders;
using Siemens.Welrator.Safety.F_AL.BL.Implementations;
using System.Text;

namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrSetValidDataRecords
{
    public class FAddrSetValidDataRecordBuilder_CV1 : FAddrSetValidDataRecordBuilder
    {
        public FAddrSetValidDataRecordBuilder_CV1(IDataRecordHeader header, IFAddrSetValidData fAddrSetValidDataRecord) : base(header, fAddrSetValidDataRecord)
        {
        }

        public override List<byte> DataRecord
        {
            get
            {
                List<byte> dataRecord = new List<byte>();
                List<byte> dataRecordHeader = _header.Header;
                dataRecord.AddRange(dataRecordHeader);
                // Encoding.ASCII replaces non-ASCII characters with '?' and throws on a null
                // string. No length is enforced, so a longer serial number shifts every later
                // field.
                dataRecord.AddRange(Encoding.ASCII.GetBytes(_fAddrSetValidData.BackplaneBusMasterSerialNumber));
                dataRecord.Add(_fAddrSetValidData.BackplaneBusAddress);
                List<byte> bytes_for_SourceAddress = RecordTools.GetDataRecordFromNumericValue<ushort>(_fAddrSetValidData.FSourceAddress);
                dataRecord.AddRange(bytes_for_SourceAddress);
                List<byte> bytes_for_DestinationAddress = RecordTools.GetDataRecordFromNumericValue<ushort>(_fAddrSetValidData.FDestinationAddress);
                dataRecord.AddRange(bytes_for_DestinationAddress);
                dataRecord.Add(0);
                dataRecord.Add(0);
                List<byte> bytes = RecordTools.GetDataRecordFromNumericValue<uint>(_fAddrSetValidData.SessionId);
                dataRecord.AddRange(bytes);
                return dataRecord;
            }
        }
    }
}
