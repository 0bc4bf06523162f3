// Stands in for the host framework's Siemens.Automation.CommonServices.CommonObjectIdService.Provider interface IStrongCommonObjectIdResolverWithPrefixDetection, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.CommonObjectIdService.Provider
{
    public interface IStrongCommonObjectIdResolverWithPrefixDetection
    {
        bool IsPrefix(ICommonObjectIdReader shortElement, ICommonObjectIdReader longElement, object baseObject);
    }
}
