/*
 * Serializes an LED flash request for the third variant. It uses the second variant's layout plus
 * a base id between the destination address and the session id. Each read of DataRecord builds a
 * fresh list from the header and the current values of the injected data object, so changes to
 * that object show up on the next read.
 */
using Siemens.Welrator.Safety.F_AL.BL.DataRecords.DataRecordHeaders;
using Siemens.Welrator.Safety.F_AL.BL.Implementations;
using System.Collections.Generic;
using System.Text;

namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrLedFlashDataRecords
{
    public class FAddrLedFlashDataRecordBuilder_CV3 : FAddrLedFlashDataRecordBuilder
    {
        public FAddrLedFlashDataRecordBuilder_CV3(IDataRecordHeader header, IFAddrLedFlashData fAddrLedFlashDataRecord)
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

        /// <summary>
        /// Fixed at 65000 here, as in the other two variants; the property only reports the value
        /// and checks nothing itself.
        /// </summary>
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

                dataRecord.AddRange(Encoding.ASCII.GetBytes(_fAddrLedFlashData.BackplaneBusMasterSerialNumber));

                dataRecord.Add(_fAddrLedFlashData.BackplaneBusAddress);
                dataRecord.Add(_fAddrLedFlashData.NumberOfAllFModules);
                dataRecord.Add(_fAddrLedFlashData.FModuleIndex);
                // These zero bytes keep a five-byte gap between the module index and the source
                // address.
                dataRecord.Add(0);
                dataRecord.Add(0);
                dataRecord.Add(0);
                dataRecord.Add(0);
                dataRecord.Add(0);

                List<byte> fSourceAddressList = RecordTools.GetDataRecordFromNumericValue(_fAddrLedFlashData.FSourceAddress);
                dataRecord.AddRange(fSourceAddressList);

                List<byte> fDestinationAddressList = RecordTools.GetDataRecordFromNumericValue(_fAddrLedFlashData.FDestinationAddress);
                dataRecord.AddRange(fDestinationAddressList);

                // The base id goes before the session id; swapping these two steps would change
                // the byte layout without raising any error.
                List<byte> baseIdList = RecordTools.GetDataRecordFromNumericValue(_fAddrLedFlashData.BaseId);
                dataRecord.AddRange(baseIdList);

                List<byte> sessionIdList = RecordTools.GetDataRecordFromNumericValue(_fAddrLedFlashData.SessionId);
                dataRecord.AddRange(sessionIdList);

                return dataRecord;
            }
        }
    }
}
