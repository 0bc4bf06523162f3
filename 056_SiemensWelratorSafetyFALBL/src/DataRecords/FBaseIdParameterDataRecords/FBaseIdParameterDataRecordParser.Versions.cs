/*
 * Reads the online F-base ID and its CRC from a parameter record for three command versions. Each
 * property decodes from the stored list on every access.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.F_AL.BL.Implementations;

namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.FBaseIdParameterDataRecords
{
    /// <summary>
    /// Reads the F-base-ID parameter record. The CRC is always the last 4 bytes, wherever the
    /// record ends.
    /// </summary>
    // The record field, the constructor and the virtual properties that the versions below
    // override stand in FBaseIdParameterDataRecordParser.cs.
    public partial class FBaseIdParameterDataRecordParser : IFBaseIdParameterDataRecordParser
    {
    }

    public class FBaseIdParameterDataRecordParser_CV1 : FBaseIdParameterDataRecordParser
    {
        public FBaseIdParameterDataRecordParser_CV1(List<byte> dataRecord) : base(dataRecord)
        {
        }

        public override Int64 OnlineFBaseId
        {
            get
            {
                // Returns 0 without reading the record, so CV1 callers always see base ID 0 and
                // only the CRC comes from the data.
                return 0L;
            }
        }

        public override UInt32 OnlineFBaseIdCrc
        {
            get
            {
                // The offset is Count minus 4, so a 20-byte record yields the CRC from bytes 16 to
                // 19. A record shorter than 4 bytes gives a negative offset.
                return _dataRecord.GetNumericValueFromDataRecord<UInt32>(_dataRecord.Count - 4);

            }
        }
    }

    public class FBaseIdParameterDataRecordParser_CV2 : FBaseIdParameterDataRecordParser
    {
        public FBaseIdParameterDataRecordParser_CV2(List<byte> dataRecord) : base(dataRecord)
        {
        }

        public override Int64 OnlineFBaseId
        {
            get
            {
                // Reads eight bytes from offset 6, right after the three 16-bit header fields. In
                // a 22-byte record these are bytes 6 to 13, and the CRC is bytes 18 to 21.
                return _dataRecord.GetNumericValueFromDataRecord<Int64>(6);
            }
        }

        public override UInt32 OnlineFBaseIdCrc
        {
            get
            {
                return _dataRecord.GetNumericValueFromDataRecord<UInt32>(_dataRecord.Count - 4);

            }
        }
    }

    public class FBaseIdParameterDataRecordParser_CV3 : FBaseIdParameterDataRecordParser
    {
        public FBaseIdParameterDataRecordParser_CV3(List<byte> dataRecord) : base(dataRecord)
        {
        }

        public override Int64 OnlineFBaseId
        {
            get
            {
                // Same offset as CV2.
                return _dataRecord.GetNumericValueFromDataRecord<Int64>(6);
            }
        }

        public override UInt32 OnlineFBaseIdCrc
        {
            get
            {
                return _dataRecord.GetNumericValueFromDataRecord<UInt32>(_dataRecord.Count - 4);

            }
        }
    }
}
