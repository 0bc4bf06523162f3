// Stands in for the host framework's Siemens.Automation.CommonServices.CommonObjectIdService.Provider interface IStrongCommonObjectIdResolver, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.CommonObjectIdService.Provider
{
    public interface IStrongCommonObjectIdResolver
    {
        object Resolve(ICommonObjectIdReader reader, object parent);
    }
}
