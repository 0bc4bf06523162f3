using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.ModulesFramework
{
    /// <summary>
    /// Creates the command handler of a CPU's user management server settings.
    /// </summary>
    public interface IUmcCommandHandlerFactory
    {
        IUmcCommandHandler Create(ICoreObject cpuCommon);
    }
}
