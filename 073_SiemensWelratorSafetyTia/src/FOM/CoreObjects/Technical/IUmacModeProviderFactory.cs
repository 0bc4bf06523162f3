using Siemens.Welrator.HwConfiguration.Basics.Services.DomainObject;
using Siemens.Welrator.HwConfiguration.BusinessLogic.PkiContainer.UserStoreConfiguration;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical
{
    /// <summary>
    /// Gives the user management mode provider of a CPU, found by its hardware target.
    /// </summary>
    public interface IUmacModeProviderFactory
    {
        IHwcnUmacModeProvider Create(IHwTarget hwTarget);
    }
}
