/*
 * Builds the start-timer byte record: header bytes, ASCII serial number, one zero byte, source and
 * destination addresses, two zero bytes and the session id. Unlike the set-valid builders, it
 * checks the finished length against the header's BlockLength and throws FAL_Exception on a
 * mismatch. The header must therefore be built for the exact serial length and field widths used
 * here.
 */
using Siemens.Welrator.Safety.F_AL.BL.DataRecords.DataRecordHeaders;
using System.Collections.Generic;
using Siemens.Welrator.Safety.F_AL.BL.Implementations;
using System.Text;

namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrStartTimerDataRecords
{
    public class FAddrStartTimerDataRecordBuilder_CV1 : FAddrStartTimerDataRecordBuilder
    {
        public FAddrStartTimerDataRecordBuilder_CV1(IDataRecordHeader header, IFAddrStartTimerData fStartTimerDataRecord) : base(header, fStartTimerDataRecord)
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
                // This zero byte stands where the set-valid record carries the bus address.
                dataRecord.Add(0);
                List<byte> bytes_for_SourceAddress = RecordTools.GetDataRecordFromNumericValue<ushort>(_fAddrStartTimerData.FSourceAddress);
                dataRecord.AddRange(bytes_for_SourceAddress);
                List<byte> bytes_for_DestinationAddress = RecordTools.GetDataRecordFromNumericValue<ushort>(_fAddrStartTimerData.FDestinationAddress);
                dataRecord.AddRange(bytes_for_DestinationAddress);
                dataRecord.Add(0);
                dataRecord.Add(0);
                List<byte> bytes = RecordTools.GetDataRecordFromNumericValue<uint>(_fAddrStartTimerData.SessionId);
                dataRecord.AddRange(bytes);
                // Example: BlockLength 20 accepts only a 24-byte list; one byte more or less
                // throws.
                if (dataRecord.Count != _header.BlockLength + 4) // + 4 for commandId and blocklen
                {
                    throw new FAL_Exception("size of header is incorrect");
                }
                return dataRecord;
            }
        }
    }
}
