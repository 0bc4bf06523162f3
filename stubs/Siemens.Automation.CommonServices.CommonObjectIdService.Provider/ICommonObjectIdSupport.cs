// Stands in for the host framework's Siemens.Automation.CommonServices.CommonObjectIdService.Provider interface ICommonObjectIdSupport, as the PLC languages name it.
using Siemens.Automation.CommonServices.CommonObjectIdService;
namespace Siemens.Automation.CommonServices.CommonObjectIdService.Provider
{
    public interface ICommonObjectIdSupport
    {
        object WriteId(object commonObject, CommonObjectIdFormat format, ICommonObjectIdWriter writer);
        string ResolverDlcId { get; }
    }
}
