/*
 * Reads the online F-source address (bytes 2–3), F-destination address (bytes 4–5) and F-parameter
 * CRC from a raw record as big-endian values. The CRC offset starts at 8 and moves further when
 * flag bit 0x10 or 0x08 in byte 1 is set.
 */
using Siemens.Welrator.Safety.F_AL.BL.Implementations;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.FParameterDataRecords
{
    public partial class FParameterDataRecordParser : IFParameterDataRecordParser
    {
        protected List<byte> _dataRecord;

        public FParameterDataRecordParser(List<byte> dataRecord)
        {
            _dataRecord = dataRecord;
        }

        public virtual ushort OnlineFSourceAddress
        {
            get
            {
                int byteIndexFSourceAddress = 2;
                int byteCountFSourceAddress = 2;

                // Example: a 3-byte record fails here because 3 < 2 + 2.
                if (_dataRecord.Count < byteIndexFSourceAddress + byteCountFSourceAddress)
                {
                    throw new FAL_Exception("invalid dataRecord");
                }

                return RecordTools.GetNumericValueFromDataRecord<ushort>(_dataRecord, byteIndexFSourceAddress);
            }
        }

        public virtual ushort OnlineFDestinationAddress
        {
            get
            {
                int byteIndexFDestinationAddress = 4;
                int byteCountFDestinationAddress = 2;

                if (_dataRecord.Count < byteIndexFDestinationAddress + byteCountFDestinationAddress)
                {
                    throw new FAL_Exception("invalid dataRecord");
                }

                return RecordTools.GetNumericValueFromDataRecord<ushort>(_dataRecord, byteIndexFDestinationAddress);
            }
        }

        public virtual uint OnlineFParCrc
        {
            get
            {
                // This index has no length check, so a record shorter than 2 bytes throws
                // ArgumentOutOfRangeException rather than FAL_Exception.
                byte flags = _dataRecord[1];
                int byteIndexFParCrc = 8;
                int byteCountFParCrc = 2;

                // Both shifts add up. With flags 0x18 the offset is 8 + 2 + 4 = 14, so the CRC is
                // read from bytes 14–15 and the record needs 16 bytes. With flags 0x00 it is read
                // from bytes 8–9.
                if ((flags & 0x10) == 0x10)
                {
                    byteIndexFParCrc += 2;
                }

                if ((flags & 0x08) == 0x08)
                {
                    byteIndexFParCrc += 4;
                }

                if (_dataRecord.Count < byteIndexFParCrc + byteCountFParCrc)
                {
                    throw new FAL_Exception("invalid dataRecord");
                }

                // Only two bytes are decoded, as a ushort, and then widened to uint, so the upper
                // 16 bits of the result are always 0.
                return RecordTools.GetNumericValueFromDataRecord<ushort>(_dataRecord, byteIndexFParCrc);
            }
        }

    }
}
