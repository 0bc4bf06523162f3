/*
 * Builds the start-timer byte record in another layout: after the header and ASCII serial number
 * come six zero bytes, then the source and destination addresses, then the session id directly,
 * with no zero pair before it. The getter then compares the total length with the header's
 * BlockLength and throws FAL_Exception if they differ, so the header and this layout must agree.
 */
using Siemens.Welrator.Safety.F_AL.BL.DataRecords.DataRecordHeaders;
using System.Collections.Generic;
using Siemens.Welrator.Safety.F_AL.BL.Implementations;
using System.Text;

namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrStartTimerDataRecords
{
    public class FAddrStartTimerDataRecordBuilder_CV2 : FAddrStartTimerDataRecordBuilder
    {
        public FAddrStartTimerDataRecordBuilder_CV2(IDataRecordHeader header, IFAddrStartTimerData fStartTimerDataRecord) : base(header, fStartTimerDataRecord)
        {
        }

        public override List<byte> DataRecord
        {
            get
            {
                List<byte> dataRecord = new List<byte>();
                List<byte> dataRecordHeader = _header.Header;
                dataRecord.AddRange(dataRecordHeader);
                dataRecord.AddRange(Encoding.ASCII.GetBytes(_fAddrStartTimerData.BackplaneBusMasterSerialNumber));
                // These are six reserved zero bytes. Changing their count changes the total length
                // and trips the size check unless BlockLength is adjusted too.
                dataRecord.Add(0);
                dataRecord.Add(0);
                dataRecord.Add(0);
                dataRecord.Add(0);
                dataRecord.Add(0);
                dataRecord.Add(0);
                List<byte> bytes_for_SourceAddress = RecordTools.GetDataRecordFromNumericValue<ushort>(_fAddrStartTimerData.FSourceAddress);
                dataRecord.AddRange(bytes_for_SourceAddress);
                List<byte> bytes_for_DestinationAddress = RecordTools.GetDataRecordFromNumericValue<ushort>(_fAddrStartTimerData.FDestinationAddress);
                dataRecord.AddRange(bytes_for_DestinationAddress);
                // Unlike the _CV1 start-timer builder, no padding comes before the session id
                // here.
                List<byte> bytes = RecordTools.GetDataRecordFromNumericValue<uint>(_fAddrStartTimerData.SessionId);
                dataRecord.AddRange(bytes);
                if (dataRecord.Count != _header.BlockLength + 4) // + 4 for commandId and blocklen
                {
                    throw new FAL_Exception("size of header is incorrect");
                }
                return dataRecord;
            }
        }
    }
}
