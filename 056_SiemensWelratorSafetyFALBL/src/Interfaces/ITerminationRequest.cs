/*
 * Single call to request termination, returning a bool for the outcome.
 */
namespace Siemens.Welrator.Safety.F_AL.BL.Interfaces
{
    public interface ITerminationRequest
    {
        bool RequestTermination();
    }
}
