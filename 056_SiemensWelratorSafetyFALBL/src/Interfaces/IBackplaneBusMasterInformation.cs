/*
 * Read-only bus master information holding just its serial number.
 */
namespace Siemens.Welrator.Safety.F_AL.BL.Interfaces
{
    public interface IBackplaneBusMasterInformation
    {
        string SerialNumber { get; }
    }
}
