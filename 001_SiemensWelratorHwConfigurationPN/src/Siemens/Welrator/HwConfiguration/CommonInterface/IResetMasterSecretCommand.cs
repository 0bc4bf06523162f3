using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.CommonInterface
{
    /// <summary>
    /// The common command that removes the PLC master secret of a CPU common module.
    /// </summary>
    public interface IResetMasterSecretCommand : IBaseCommand
    {
        void AddResetMasterSecretCommandItem(ICoreObject cpuCommonModule);
    }
}
