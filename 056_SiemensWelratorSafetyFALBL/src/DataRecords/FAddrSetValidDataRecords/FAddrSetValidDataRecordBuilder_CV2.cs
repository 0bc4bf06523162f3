/*
 * Produces the same set-valid byte record as the _CV1 builder, with one difference: after the bus
 * address it inserts the total F-module count, this module's index and five zero bytes, then
 * continues with the addresses, padding and session id. Output comes only from the DataRecord
 * getter, which reads the header and data objects given at construction and returns a new list on
 * each call.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.F_AL.BL.DataRecords.DataRecordHeaders;
using Siemens.Welrator.Safety.F_AL.BL.Implementations;
using System.Text;

namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrSetValidDataRecords
{
    public class FAddrSetValidDataRecordBuilder_CV2 : FAddrSetValidDataRecordBuilder
    {
        public FAddrSetValidDataRecordBuilder_CV2(IDataRecordHeader header, IFAddrSetValidData fAddrSetValidDataRecord) : base(header, fAddrSetValidDataRecord)
        {
        }

        public override List<byte> DataRecord
        {
            get
            {
                List<byte> dataRecord = new List<byte>();
                List<byte> dataRecordHeader = _header.Header;
                dataRecord.AddRange(dataRecordHeader);
                // The serial number is written as ASCII without padding, so its length sets the
                // offset of every following field.
                dataRecord.AddRange(Encoding.ASCII.GetBytes(_fAddrSetValidData.BackplaneBusMasterSerialNumber));
                dataRecord.Add(_fAddrSetValidData.BackplaneBusAddress);
                dataRecord.Add(_fAddrSetValidData.NumberOfAllFModules);
                dataRecord.Add(_fAddrSetValidData.FModuleIndex);
                // Five literal zero bytes sit between the module index and the source address;
                // removing one shifts the addresses and the session id.
                dataRecord.Add(0);
                dataRecord.Add(0);
                dataRecord.Add(0);
                dataRecord.Add(0);
                dataRecord.Add(0);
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
