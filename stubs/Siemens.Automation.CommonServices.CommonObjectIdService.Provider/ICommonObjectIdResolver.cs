// Stands in for the host framework's Siemens.Automation.CommonServices.CommonObjectIdService.Provider interface
// ICommonObjectIdResolver: the older form of a common object id resolver, which also gets the id's format.
using Siemens.Automation.CommonServices.CommonObjectIdService;

namespace Siemens.Automation.CommonServices.CommonObjectIdService.Provider
{
    public interface ICommonObjectIdResolver
    {
        object Resolve(CommonObjectIdFormat format, ICommonObjectIdReader reader, object parent);
    }
}
