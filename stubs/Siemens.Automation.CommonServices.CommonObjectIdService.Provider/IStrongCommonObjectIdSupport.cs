// Stands in for the host framework's Siemens.Automation.CommonServices.CommonObjectIdService.Provider interface IStrongCommonObjectIdSupport, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.CommonObjectIdService.Provider
{
    public interface IStrongCommonObjectIdSupport
    {
        string ResolverDlcId { get; }
        object WriteId( object commonObject, ICommonObjectIdWriter writer);
        object WriteRelativeId( object commonObject, ICommonObjectIdWriter writer, object baseObject);
    }
}
