/*
 * Holds a serial number decoded from an IuM0 record.
 */
namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.IuM0DataRecords
{
    public interface IIuM0Data
    {
        string SerialNumber { get; }
    }
}
