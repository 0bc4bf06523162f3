using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.BusinessLogic.PkiContainer.UserStoreConfiguration
{
    /// <summary>
    /// Gives the user management mode provider of a CPU (its CPU common module).
    /// </summary>
    public interface IHwcnUmacModeProviderFactory
    {
        IHwcnUmacModeProvider Create(IConfigBase cpuCommon);
    }
}
