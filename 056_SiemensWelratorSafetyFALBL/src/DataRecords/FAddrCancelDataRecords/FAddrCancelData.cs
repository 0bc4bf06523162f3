/*
 * Data type for the cancel command; it holds no fields.
 */
namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrCancelDataRecords
{
    public class FAddrCancelData : IFAddrCancelData
    {
        public FAddrCancelData()
        {
        }
    }
}
