/*
 * Copies the serial number from the parser once at construction, so later reads don't parse the
 * record again.
 */
namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.IuM0DataRecords
{
    public class IuM0Data : IIuM0Data
    {
        public string SerialNumber
        {
            get;
            private set;
        }

        public IuM0Data(IIuM0DataRecordParser ium0DataRecordParser)
        {
            SerialNumber = ium0DataRecordParser.SerialNumber;
        }
    }
}
