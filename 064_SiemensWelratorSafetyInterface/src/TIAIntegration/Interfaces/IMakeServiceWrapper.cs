/*
 * Wraps one call, GetItemsToCompile, that turns an IFCpu into an IMakeServiceResult.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.TIAIntegration.Interfaces
{
    public interface IMakeServiceWrapper
    {
        IMakeServiceResult GetItemsToCompile(IFCpu cpu);
    }
}
