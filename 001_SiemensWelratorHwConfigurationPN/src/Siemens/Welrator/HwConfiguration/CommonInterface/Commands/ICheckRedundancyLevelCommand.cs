namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands
{
    using Siemens.Automation.ObjectFrame;

    /// <summary>Checks the system redundancy level of interface submodules.</summary>
    public interface ICheckRedundancyLevelCommand : IBaseCommand
    {
        ICheckRedundancyLevelCommandItem AddCheckRedundancyLevelCommandItem(ICoreObject interfaceSubmodule);
    }
}
