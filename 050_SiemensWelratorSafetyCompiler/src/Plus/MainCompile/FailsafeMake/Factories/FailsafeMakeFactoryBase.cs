/*
 * A base for failsafe make factories that registers the developer-setting and coded-protection
 * services. It exposes protected helpers that resolve those services from the container.
 * Subclasses check developer settings and obtain coded protection through these helpers.
 */
using System.Runtime.CompilerServices;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ServiceContainer;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories
{
    internal abstract class FailsafeMakeFactoryBase : AbstractFactory
    {
        protected FailsafeMakeFactoryBase(IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
        }

        protected override void RegisterServices()
        {
            // Both helpers below resolve the types registered here.
            Register<IFailsafeDevSetting>(Dlcs.DevSettingDispatch);
            Register<IFailsafeCodedProtection>(Dlcs.CodedProtection);
        }

        protected bool DeveloperSettingIsActive(DevelopmentSettings developmentSettings)
        {
            var developerSettingService = Resolve<IFailsafeDevSetting>();
            // The setting check is delegated entirely to the resolved service.
            return developerSettingService.IsDeveloperSettingActive(developmentSettings);
        }

        protected IFailsafeCodedProtection CreateCodedProtection()
        {
            // Returns whatever the container resolves for IFailsafeCodedProtection.
            return Resolve<IFailsafeCodedProtection>();
        }
    }
}
