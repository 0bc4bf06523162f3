// Stand-in for the host framework: Siemens.Automation.CommonServices.ClipboardService interface IObjectScopeProvider, as the
// parts name it: the core service that tells the scope an object lives in.
namespace Siemens.Automation.CommonServices.ClipboardService
{
    public interface IObjectScopeProvider
    {
        ScopePath ScopePath { get; }
    }
}
