using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.ModulesFramework
{
    /// <summary>
    /// Creates the access control configuration command handler of a CPU (its CPU common module).
    /// </summary>
    public interface IAccessControlConfigCommandHandlerFactory
    {
        IAccessControlConfigCommandHandler Create(ICoreObject cpuCommon);
    }
}
