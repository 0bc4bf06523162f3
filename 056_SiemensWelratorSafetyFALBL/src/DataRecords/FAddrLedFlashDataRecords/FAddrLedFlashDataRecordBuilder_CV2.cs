/*
 * Serializes an LED flash request for the second variant. It is laid out like the first variant,
 * but the number of F-modules, the module index and five zero bytes come after the bus address.
 * Fields are appended behind the header bytes in a fixed order, so moving any step shifts every
 * later field.
 */
using Siemens.Welrator.Safety.F_AL.BL.DataRecords.DataRecordHeaders;
using Siemens.Welrator.Safety.F_AL.BL.Implementations;
using System.Collections.Generic;
using System.Text;

namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrLedFlashDataRecords
{
    public class FAddrLedFlashDataRecordBuilder_CV2 : FAddrLedFlashDataRecordBuilder
    {
        public FAddrLedFlashDataRecordBuilder_CV2(IDataRecordHeader header, IFAddrLedFlashData fAddrLedFlashDataRecord)
        : base(header, fAddrLedFlashDataRecord)
        {
        }

        public override int DataRecordBlockLength
        {
            get
            {
                return _header.BlockLength;
            }
        }

        public override int SignOfLifeMaximumValue
        {
            get
            {
                return 65000;
            }
        }

        public override List<byte> DataRecord
        {
            get
            {
                List<byte> dataRecord = new List<byte>();

                List<byte> headerList = _header.Header;
                dataRecord.AddRange(headerList);

                List<byte> signOfLifeList = RecordTools.GetDataRecordFromNumericValue(_fAddrLedFlashData.SignOfLife);
                dataRecord.AddRange(signOfLifeList);

                // ASCII writes one byte per character and pads nothing, so the offset of every
                // later field depends on the serial number length.
                dataRecord.AddRange(Encoding.ASCII.GetBytes(_fAddrLedFlashData.BackplaneBusMasterSerialNumber));

                dataRecord.Add(_fAddrLedFlashData.BackplaneBusAddress);
                // The module count and index are each written as a single byte.
                dataRecord.Add(_fAddrLedFlashData.NumberOfAllFModules);
                dataRecord.Add(_fAddrLedFlashData.FModuleIndex);
                // With the three single bytes above, these five zero bytes put the source address
                // eight bytes after the bus address: if the bus address sits at offset n, the
                // source address starts at n+8.
                dataRecord.Add(0);
                dataRecord.Add(0);
                dataRecord.Add(0);
                dataRecord.Add(0);
                dataRecord.Add(0);

                List<byte> fSourceAddressList = RecordTools.GetDataRecordFromNumericValue(_fAddrLedFlashData.FSourceAddress);
                dataRecord.AddRange(fSourceAddressList);

                List<byte> fDestinationAddressList = RecordTools.GetDataRecordFromNumericValue(_fAddrLedFlashData.FDestinationAddress);
                dataRecord.AddRange(fDestinationAddressList);

                List<byte> sessionIdList = RecordTools.GetDataRecordFromNumericValue(_fAddrLedFlashData.SessionId);
                dataRecord.AddRange(sessionIdList);

                return dataRecord;
            }
        }
    }
}
