/*
 * Reads the online F-source address, F-destination address and F-parameter CRC from a parameter
 * record for three command versions. Every property decodes from the stored list on each access.
 * The source address is at offset 6 and the CRC is the last four bytes in all versions; the
 * versions differ only in where the destination address comes from.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.F_AL.BL.Implementations;

namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.FParameterDataRecords
{
    /// <summary>
    /// CV1 has 46 bytes length
    /// CV2 has 50 bytes length
    /// CV3 has 50 bytes length
    /// </summary>
    // The record field, the constructor and the virtual properties that the versions below
    // override stand in FParameterDataRecordParser.cs.
    public partial class FParameterDataRecordParser : IFParameterDataRecordParser 
    {
    }

    public class FParameterDataRecordParser_CV1 : FParameterDataRecordParser
    {
        public FParameterDataRecordParser_CV1(List<byte> dataRecord) : base(dataRecord) { }

        public override UInt16 OnlineFSourceAddress
        {
            get
            {
                return _dataRecord.GetNumericValueFromDataRecord<UInt16>(6);
            }
        }

        /// <summary>
        /// The destination re-reads the source address at offset 6, so in CV1 both properties
        /// always report the same value.
        /// </summary>
        public override UInt16 OnlineFDestinationAddress => OnlineFSourceAddress;

        public override UInt32 OnlineFParCrc
        {
            get
            {
                // For the 46-byte CV1 record the CRC is read from offset 42, covering bytes 42 to
                // 45.
                return _dataRecord.GetNumericValueFromDataRecord<UInt32>(_dataRecord.Count - 4);
            }
        }
    }

    public class FParameterDataRecordParser_CV2 : FParameterDataRecordParser
    {
        public FParameterDataRecordParser_CV2(List<byte> dataRecord) : base(dataRecord) { }

        public override UInt16 OnlineFSourceAddress
        {
            get
            {
                return _dataRecord.GetNumericValueFromDataRecord<UInt16>(6);
            }
        }

        public override UInt16 OnlineFDestinationAddress
        {
            get
            {
                // The destination follows the source at offset 8, a 16-bit field in bytes 8 and 9.
                return _dataRecord.GetNumericValueFromDataRecord<UInt16>(8);
            }
        }

        public override UInt32 OnlineFParCrc
        {
            get
            {
                // For the 50-byte CV2 record this reads from offset 46.
                return _dataRecord.GetNumericValueFromDataRecord<UInt32>(_dataRecord.Count - 4);
            }
        }
    }

    public class FParameterDataRecordParser_CV3 : FParameterDataRecordParser
    {
        public FParameterDataRecordParser_CV3(List<byte> dataRecord) : base(dataRecord) { }

        public override UInt16 OnlineFSourceAddress
        {
            get
            {
                return _dataRecord.GetNumericValueFromDataRecord<UInt16>(6);
            }
        }

        public override UInt16 OnlineFDestinationAddress
        {
            get
            {
                // Same offset 8 as CV2.
                return _dataRecord.GetNumericValueFromDataRecord<UInt16>(8);
            }
        }

        public override UInt32 OnlineFParCrc
        {
            get
            {
                // Matches CV2: offset 46 in a 50-byte record.
                return _dataRecord.GetNumericValueFromDataRecord<UInt32>(_dataRecord.Count - 4);
            }
        }
    }
}
