using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.BasicsPure.DG.SecurityPlus.MasterSecret
{
    /// <summary>
    /// Creates the master secret facade of a PLC (a service of the working context).
    /// </summary>
    public interface IHwcnMasterSecretFacadeFactory
    {
        IHwcnMasterSecretFacade Create(ICoreObject cpu);
    }
}
