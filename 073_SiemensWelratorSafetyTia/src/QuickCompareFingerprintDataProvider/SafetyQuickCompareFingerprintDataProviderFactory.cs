/*
 * Service factory for the quick-compare business logic. RegisterServices binds the connection,
 * fail-safe online and hardware-info interfaces to named DLCs, and CreateQuickCompareBL resolves
 * all three to build a new business-logic instance.
 */
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;

namespace Siemens.Welrator.Safety.Tia.QuickCompareFingerprintDataProvider
{
    internal class SafetyQuickCompareFingerprintDataProviderFactory : AbstractFactory,
        ISafetyQuickCompareFingerprintDataProviderFactory
    {
        public SafetyQuickCompareFingerprintDataProviderFactory(IServiceContainer serviceContainer) : base(
            serviceContainer)
        {
        }

        protected override void RegisterServices()
        {
            Register<IConnectionService>("Siemens.Automation.DomainServices.ConnectionService");
            Register<IFOnlineDlc>(Dlcs.FOnlineDlc);
            Register<IHwcnInfo>(Dlcs.FEngineFacadeDlc);
        }

        public ISafetyQuickCompareFingerprintDataProviderBl CreateQuickCompareBL()
        {
            // Each call builds a new instance, and resolution depends on the bindings made in
            // RegisterServices.
            return new SafetyQuickCompareFingerprintDataProviderBl(Resolve<IConnectionService>(),
                Resolve<IFOnlineDlc>(), Resolve<IHwcnInfo>());
        }
    }
}
