// Stands in for the host framework's compile commands (the DLC Siemens.Automation.DomainServices.CompileService.CompileCommands),
// as 001 and 009 ask them whether a compile runs and when one finished: the start runs no compile through the framework's
// compile commands (its jobs call the compilers themselves), so none is running and none finishes.
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron;
using Start.Entries;

namespace Siemens.Automation.DomainServices.CompileService
{
    [DlcServiceId("Siemens.Automation.DomainServices.CompileService.CompileCommands")]
    public sealed class CompileCommands : ServiceDlc, ICompileCommandExtension
    {
        public bool CompileIsRunning => false;

        public event CompileEventHandler CompileFinished
        {
            add { }
            remove { }
        }
    }
}
