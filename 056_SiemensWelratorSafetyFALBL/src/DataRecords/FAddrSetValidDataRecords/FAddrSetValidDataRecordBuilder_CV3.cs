/*
 * Serializes a set-valid request for the third variant. In order, it writes the header bytes, the
 * bus master serial number in ASCII, the bus address, the module count and index, five zero bytes,
 * the source and destination addresses, the base id, two zero bytes and then the session id.
 * Unlike the LED flash builders, it writes no sign of life.
 */
using Siemens.Welrator.Safety.F_AL.BL.DataRecords.DataRecordHeaders;
using Siemens.Welrator.Safety.F_AL.BL.Implementations;
using System.Collections.Generic;
using System.Text;

namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrSetValidDataRecords
{
    public class FAddrSetValidDataRecordBuilder_CV3 : FAddrSetValidDataRecordBuilder
    {
        public FAddrSetValidDataRecordBuilder_CV3(IDataRecordHeader header, IFAddrSetValidData fAddrSetValidDataRecord)
        : base(header, fAddrSetValidDataRecord)
        {
        }

        public override List<byte> DataRecord
        {
            get
            {
                List<byte> dataRecord = new List<byte>();

                List<byte> headerList = _header.Header;
                dataRecord.AddRange(headerList);

                // The length follows the serial number string, because nothing pads or truncates
                // it.
                dataRecord.AddRange(Encoding.ASCII.GetBytes(_fAddrSetValidData.BackplaneBusMasterSerialNumber));

                dataRecord.Add(_fAddrSetValidData.BackplaneBusAddress);
                dataRecord.Add(_fAddrSetValidData.NumberOfAllFModules);
                dataRecord.Add(_fAddrSetValidData.FModuleIndex);
                // These five zero bytes put the source address eight bytes after the bus address,
                // the same spacing as the LED flash CV2 and CV3 records.
                dataRecord.Add(0);
                dataRecord.Add(0);
                dataRecord.Add(0);
                dataRecord.Add(0);
                dataRecord.Add(0);

                List<byte> fSourceAddressList = RecordTools.GetDataRecordFromNumericValue(_fAddrSetValidData.FSourceAddress);
                dataRecord.AddRange(fSourceAddressList);

                List<byte> fDestinationAddressList = RecordTools.GetDataRecordFromNumericValue(_fAddrSetValidData.FDestinationAddress);
                dataRecord.AddRange(fDestinationAddressList);

                List<byte> baseIdList = RecordTools.GetDataRecordFromNumericValue(_fAddrSetValidData.BaseId);
                dataRecord.AddRange(baseIdList);

                // Two zero bytes sit between the base id and the session id, so the session id
                // starts two bytes after the base id ends.
                dataRecord.Add(0);
                dataRecord.Add(0);

                List<byte> sessionIdList = RecordTools.GetDataRecordFromNumericValue(_fAddrSetValidData.SessionId);
                dataRecord.AddRange(sessionIdList);

                return dataRecord;
            }
        }
    }
}
