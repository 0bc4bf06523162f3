/*
 * Decodes the serial number as ASCII from bytes 28–43 of the record.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.IuM0DataRecords
{
    public class IuM0DataRecordParser : IIuM0DataRecordParser
    {
        protected List<byte> _dataRecord;

        public IuM0DataRecordParser(List<byte> dataRecord)
        {
            _dataRecord = dataRecord;
        }

        public string SerialNumber
        {
            get
            {
                // Without a length check, a short record yields a shorter or empty string. Bytes
                // above 0x7F decode as '?'.
                return Encoding.ASCII.GetString(_dataRecord.Skip(28).Take(16).ToArray());
            }
        }
    }
}
