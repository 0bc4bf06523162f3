using Siemens.Automation.Basics;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Services.DomainObject;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical;

namespace Siemens.Welrator.HwConfiguration.BusinessLogic.PkiContainer.UserStoreConfiguration
{
    /// <summary>
    /// Gives the user management mode provider of a CPU, the service the safety user management resolves under this id.
    /// The mode is read from the CPU's access control configuration: its attribute "AccessControlAtRuntime" (0: no access
    /// control, the mode switched off; 1: the user management controls the access), with the legacy access levels
    /// ("EnableLegacyAccessControlViaAccessLevel") the mode enabled with them.
    /// </summary>
    [DlcServiceId("Siemens.Welrator.HwConfiguration.BusinessLogic.PkiContainer.UserStoreConfiguration.UmacModeProviderFactory")]
    internal class UmacModeProviderFactory : DlcBase, IUmacModeProviderFactory
    {
        public IHwcnUmacModeProvider Create(IHwTarget hwTarget)
        {
            var provider = (IDomainToCoreObjectSupport)DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Services.DomainObject.HwTargetProvider");
            IConfigObject cpu = provider.TryGetCoreObject(typeof(IHwTarget), hwTarget)?.GetConfigObject();
            if (cpu == null)
            {
                return new Provider(UmacMode.Error);
            }
            var accessCode = new AttributeAccessCode();
            if (cpu.AttributeAccess.GetAnyAttribute("AccessControlAtRuntime", accessCode, 0) == 0)
            {
                return new Provider(UmacMode.UmacDisabled);
            }
            return new Provider(cpu.AttributeAccess.GetAnyAttribute("EnableLegacyAccessControlViaAccessLevel", accessCode, false) ? UmacMode.Fallback : UmacMode.PerDevice);
        }

        sealed class Provider : IHwcnUmacModeProvider
        {
            public Provider(UmacMode umacMode)
            {
                UmacMode = umacMode;
            }

            public UmacMode UmacMode { get; }
        }
    }
}
