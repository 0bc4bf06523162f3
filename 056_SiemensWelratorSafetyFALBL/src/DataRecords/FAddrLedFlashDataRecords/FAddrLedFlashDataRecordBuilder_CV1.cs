/*
 * Serializes an LED flash request for the first variant into bytes. It appends, in a fixed order,
 * the header bytes, sign of life, the bus master serial number as ASCII, the bus address, the
 * source and destination addresses and the session id. The block length comes from the header, and
 * the sign-of-life ceiling is a constant.
 */
using Siemens.Welrator.Safety.F_AL.BL.DataRecords.DataRecordHeaders;
using Siemens.Welrator.Safety.F_AL.BL.Implementations;
using System.Collections.Generic;
using System.Text;

namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrLedFlashDataRecords
{
    public class FAddrLedFlashDataRecordBuilder_CV1 : FAddrLedFlashDataRecordBuilder
    {
        public FAddrLedFlashDataRecordBuilder_CV1(IDataRecordHeader header, IFAddrLedFlashData fAddrLedFlashDataRecord)
        : base(header, fAddrLedFlashDataRecord)
        {
        }

        /// <summary>
        /// Taken from the header as given, not counted from the bytes that DataRecord builds.
        /// </summary>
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
                // A new list is built on every read, so a caller can change the result without
                // affecting later reads.
                List<byte> dataRecord = new List<byte>();

                List<byte> headerList = _header.Header;
                dataRecord.AddRange(headerList);

                List<byte> signOfLifeList = RecordTools.GetDataRecordFromNumericValue(_fAddrLedFlashData.SignOfLife);
                dataRecord.AddRange(signOfLifeList);

                // Writes one byte per character with no padding, so the record length follows the
                // serial number length; non-ASCII characters come out as '?'.
                dataRecord.AddRange(Encoding.ASCII.GetBytes(_fAddrLedFlashData.BackplaneBusMasterSerialNumber));

                dataRecord.Add(_fAddrLedFlashData.BackplaneBusAddress);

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
