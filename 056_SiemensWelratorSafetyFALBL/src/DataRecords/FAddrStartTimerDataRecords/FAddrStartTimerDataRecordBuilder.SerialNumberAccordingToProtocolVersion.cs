/*
 * Builds the start-timer record for three command versions. Each read of DataRecord assembles a
 * fresh list in this order: header bytes, the serial number bytes from
 * GetSerialNumberAccordingToProtocolVersion, source address, destination address and session ID.
 * It then throws unless the total equals the header's BlockLength plus 4. The three bodies are
 * identical, so any difference between versions comes from the inherited serial-number helper or
 * from the header and data passed in.
 */
namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrStartTimerDataRecords
{
    using System.Collections.Generic;
    using DataRecordHeaders;
    using Implementations;

    /*
     * CV1 SerialNumber max 16 chars
     * CV2 SerialNumber max 24 chars
     * CV3 SerialNumber max 24 chars 
     */
    public class FAddrStartTimerDataRecordBuilder_CV1 : FAddrStartTimerDataRecordBuilder
    {
        public FAddrStartTimerDataRecordBuilder_CV1(IDataRecordHeader dataRecordHeader, IFAddrStartTimerData fAddrStartTimerData)
            : base(dataRecordHeader, fAddrStartTimerData) { }

        public override List<byte> DataRecord
        {
            get
            {
                List<byte> completeDataRecord = new List<byte>();
                List<byte> headerData = dataRecordHeader.Header;
                completeDataRecord.AddRange(headerData);

                // The serial number goes straight after the header. Its byte count feeds the
                // length check below, so it decides which BlockLength the header must carry.
                List<byte> serialNumber = GetSerialNumberAccordingToProtocolVersion(this.fAddrStartTimerData.BackplaneBusMasterSerialNumber);
                completeDataRecord.AddRange(serialNumber);

                // Addresses and session ID are encoded by the same helper as the header fields, so
                // their byte order matches the header's.
                List<byte> sourceAddress = this.fAddrStartTimerData.FSourceAddress.GetDataRecordFromNumericValue();
                completeDataRecord.AddRange(sourceAddress);

                List<byte> destinationAddress = this.fAddrStartTimerData.FDestinationAddress.GetDataRecordFromNumericValue();
                completeDataRecord.AddRange(destinationAddress);

                List<byte> sessionId = this.fAddrStartTimerData.SessionId.GetDataRecordFromNumericValue();
                completeDataRecord.AddRange(sessionId);

                // Worked length, assuming 2 bytes per 16-bit value and 4 per 32-bit value: 6
                // header + 16 serial + 2 + 2 + 4 = 30 bytes, so the header must declare
                // BlockLength 26. With a 24-byte serial number it must declare 34.
                if (completeDataRecord.Count != dataRecordHeader.BlockLength + 4) // + 4 for commandId and blocklen
                {
                    // A mismatch between header and data surfaces here, on every read of
                    // DataRecord, not when the builder is constructed.
                    throw new FAL_Exception("size of header is incorrect");
                }

                return completeDataRecord;
            }
        }
    }

    public class FAddrStartTimerDataRecordBuilder_CV2 : FAddrStartTimerDataRecordBuilder
    {
        public FAddrStartTimerDataRecordBuilder_CV2(IDataRecordHeader dataRecordHeader, IFAddrStartTimerData fAddrStartTimerData)
            : base(dataRecordHeader, fAddrStartTimerData) { }

        public override List<byte> DataRecord
        {
            get
            {
                List<byte> completeDataRecord = new List<byte>();
                List<byte> headerData = dataRecordHeader.Header;
                completeDataRecord.AddRange(headerData);

                // Same field order as CV1. Any per-version serial length can only come from this
                // helper or from the input string.
                List<byte> serialNumber = GetSerialNumberAccordingToProtocolVersion(this.fAddrStartTimerData.BackplaneBusMasterSerialNumber);
                completeDataRecord.AddRange(serialNumber);

                List<byte> sourceAddress = this.fAddrStartTimerData.FSourceAddress.GetDataRecordFromNumericValue();
                completeDataRecord.AddRange(sourceAddress);

                List<byte> destinationAddress = this.fAddrStartTimerData.FDestinationAddress.GetDataRecordFromNumericValue();
                completeDataRecord.AddRange(destinationAddress);

                List<byte> sessionId = this.fAddrStartTimerData.SessionId.GetDataRecordFromNumericValue();
                completeDataRecord.AddRange(sessionId);

                // Same check as CV1: with a 24-byte serial number the header must declare
                // BlockLength 34 for the 38-byte record.
                if (completeDataRecord.Count != dataRecordHeader.BlockLength + 4) // + 4 for commandId and blocklen
                {
                    throw new FAL_Exception("size of header is incorrect");
                }

                return completeDataRecord;
            }
        }
    }

    public class FAddrStartTimerDataRecordBuilder_CV3 : FAddrStartTimerDataRecordBuilder
    {
        public FAddrStartTimerDataRecordBuilder_CV3(IDataRecordHeader dataRecordHeader, IFAddrStartTimerData fAddrStartTimerData)
            : base(dataRecordHeader, fAddrStartTimerData) { }

        public override List<byte> DataRecord
        {
            get
            {
                List<byte> completeDataRecord = new List<byte>();
                List<byte> headerData = dataRecordHeader.Header;
                completeDataRecord.AddRange(headerData);

                // CV3 repeats the CV2 layout field for field.
                List<byte> serialNumber = GetSerialNumberAccordingToProtocolVersion(this.fAddrStartTimerData.BackplaneBusMasterSerialNumber);
                completeDataRecord.AddRange(serialNumber);

                List<byte> sourceAddress = this.fAddrStartTimerData.FSourceAddress.GetDataRecordFromNumericValue();
                completeDataRecord.AddRange(sourceAddress);

                List<byte> destinationAddress = this.fAddrStartTimerData.FDestinationAddress.GetDataRecordFromNumericValue();
                completeDataRecord.AddRange(destinationAddress);

                List<byte> sessionId = this.fAddrStartTimerData.SessionId.GetDataRecordFromNumericValue();
                completeDataRecord.AddRange(sessionId);

                // Throws with the same message as the other versions, so the exception text does
                // not show which version failed.
                if (completeDataRecord.Count != dataRecordHeader.BlockLength + 4) // + 4 for commandId and blocklen
                {
                    throw new FAL_Exception("size of header is incorrect");
                }

                return completeDataRecord;
            }
        }
    }
}
