// Stand-in for the host framework: Siemens.Automation.CommonServices.Library.UI.EditorSupport interface
// IGlobalReleaseDiscardCommandTargetProvider, gives the command targets that release or discard the version in work
// of a library instance in the global library.
using Siemens.Automation.CommonServices.Library;

namespace Siemens.Automation.CommonServices.Library.UI.EditorSupport
{
    public interface IGlobalReleaseDiscardCommandTargetProvider
    {
        ICommandTarget GetGlobalReleaseInstanceCommandTarget(IInstanceObject instanceObject);

        ICommandTarget GetGlobalDiscardInstanceCommandTarget(IInstanceObject instanceObject);
    }
}
