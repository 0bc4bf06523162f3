/*
 * Reads the online base id and its CRC from a raw record as big-endian values. The id is eight
 * bytes at offset 0 and the CRC is four bytes at offset 8, so a complete record needs at least 12
 * bytes. Each read decodes again; nothing is cached.
 */
using Siemens.Welrator.Safety.F_AL.BL.Implementations;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.FBaseIdParameterDataRecords
{
    public partial class FBaseIdParameterDataRecordParser : IFBaseIdParameterDataRecordParser
    {
        /// <summary>
        /// The list is held by reference, so changes the caller makes to it later show up in later
        /// reads.
        /// </summary>
        protected List<byte> _dataRecord;

        public FBaseIdParameterDataRecordParser(List<byte> dataRecord)
        {
            _dataRecord = dataRecord;
        }

        public virtual long OnlineFBaseId
        {
            get
            {
                int byteIndexFBaseId = 0;
                int byteCountFBaseId = 8;

                // Example: a 7-byte record fails because 7 < 0 + 8, and the read throws instead of
                // decoding a short array.
                if (_dataRecord.Count < byteIndexFBaseId + byteCountFBaseId)
                {
                    throw new FAL_Exception("invalid dataRecord");
                }

                return RecordTools.GetNumericValueFromDataRecord<long>(_dataRecord, byteIndexFBaseId);
            }
        }

        public virtual uint OnlineFBaseIdCrc
        {
            get
            {
                int byteIndexFBaseIdCrc = 8;
                int byteCountFBaseIdCrc = 4;

                // A 10-byte record still yields OnlineFBaseId but fails here, because it needs 8 +
                // 4 = 12 bytes.
                if (_dataRecord.Count < byteIndexFBaseIdCrc + byteCountFBaseIdCrc)
                {
                    throw new FAL_Exception("invalid dataRecord");
                }

                return RecordTools.GetNumericValueFromDataRecord<uint>(_dataRecord, byteIndexFBaseIdCrc);
            }
        }
    }
}
