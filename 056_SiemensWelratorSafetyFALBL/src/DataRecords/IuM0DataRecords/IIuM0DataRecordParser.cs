/*
 * Contract for a parser that yields the serial number of an IuM0 record.
 */
namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.IuM0DataRecords
{
    public interface IIuM0DataRecordParser
    {
        string SerialNumber { get; }
    }
}
