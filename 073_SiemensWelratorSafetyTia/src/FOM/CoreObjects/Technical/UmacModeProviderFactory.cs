using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Services.DomainObject;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical;

namespace Siemens.Welrator.HwConfiguration.BusinessLogic.PkiContainer.UserStoreConfiguration
{
    /// <summary>
    /// Gives the user management mode provider of a CPU, the service the safety user management resolves under this id.
    /// The mode is the hardware configuration's reading of the CPU's access control configuration, which the tree
    /// does not hold: a CPU's mode is not given.
    /// </summary>
    [DlcServiceId("Siemens.Welrator.HwConfiguration.BusinessLogic.PkiContainer.UserStoreConfiguration.UmacModeProviderFactory")]
    internal class UmacModeProviderFactory : IUmacModeProviderFactory
    {
        public IHwcnUmacModeProvider Create(IHwTarget hwTarget)
        {
            throw new NotSupportedException("the user management mode of a CPU is read by the hardware configuration's access control, not in the tree");
        }
    }
}
