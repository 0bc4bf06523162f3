// Stand-in for the host framework: offered by the multiuser add-in, it gives the auto-mark command that is active now
// (null when none is).
using Siemens.Automation.CommonServices;

namespace Siemens.Automation.Multiuser.AutoMark
{
    public interface IActiveAutoMarkCommandProvider
    {
        ICommand CurrentActiveCommand { get; }
    }
}
