using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.CommonInterface
{
    /// <summary>
    /// The common command that reads the master secret properties (configured, protect all PLC configuration
    /// data ...) of a CPU common module.
    /// </summary>
    public interface IGetMasterSecretPropertiesCommand : IBaseCommand
    {
        IGetMasterSecretPropertiesCommandItem AddGetMasterSecretCommandItem(ICoreObject cpuCommonModule);
    }
}
