/*
 * Marker interface for cancel command data; it declares no members.
 */
namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrCancelDataRecords
{
    public interface IFAddrCancelData
    {
    }
}
