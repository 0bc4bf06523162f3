/*
 * Builds the _CV2 start-timer layout (header, ASCII serial number, six zero bytes, two addresses)
 * and adds a BaseId, serialized as a long, between the destination address and the session id. As
 * in the other start-timer builders, the getter throws FAL_Exception if the length differs from
 * the header's BlockLength plus four. The header must therefore count the BaseId bytes.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.F_AL.BL.DataRecords.DataRecordHeaders;
using Siemens.Welrator.Safety.F_AL.BL.Implementations;
using System.Text;

namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrStartTimerDataRecords
{
    public class FAddrStartTimerDataRecordBuilder_CV3 : FAddrStartTimerDataRecordBuilder
    {
        public FAddrStartTimerDataRecordBuilder_CV3(IDataRecordHeader header, IFAddrStartTimerData fStartTimerDataRecord) : base(header, fStartTimerDataRecord)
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
                // BaseId goes through the long overload of RecordTools, so its byte count depends
                // on how that helper encodes a long, and the header's BlockLength must include
                // those bytes.
                List<byte> bytes_for_baseId = RecordTools.GetDataRecordFromNumericValue<long>(_fAddrStartTimerData.BaseId);
                dataRecord.AddRange(bytes_for_baseId);
                List<byte> bytes_for_sessionId = RecordTools.GetDataRecordFromNumericValue<uint>(_fAddrStartTimerData.SessionId);
                dataRecord.AddRange(bytes_for_sessionId);
                // The check counts every appended byte, including the variable-length serial
                // number.
                if (dataRecord.Count != _header.BlockLength + 4) // + 4 for commandId and blocklen
                {
                    throw new FAL_Exception("size of header is incorrect");
                }
                return dataRecord;
            }
        }
    }
}
