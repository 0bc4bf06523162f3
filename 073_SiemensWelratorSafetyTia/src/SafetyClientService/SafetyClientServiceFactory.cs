/*
 * Builds the selector that the safety client service uses. External clients are loaded by the full
 * type names of ISafetyClient and ISafetyCpuClassifier, and the failsafe internal safety client
 * registered below is added as the one additional client.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ServiceContainer;

namespace Siemens.Welrator.Safety.Tia.SafetyClientService
{
    internal class SafetyClientServiceFactory : AbstractFactory, ISafetyClientServiceFactory
    {
        public SafetyClientServiceFactory(IServiceContainer serviceContainer) : base(serviceContainer)
        {
        }

        public ISafetyClientSelector<ISafetyClient> CreateSafetyClientSelector()
        {
            var safetyClientSelector = new SafetyClientSelector<ISafetyClient>(DlcManager,
                new[] { typeof(ISafetyClient).FullName, typeof(ISafetyCpuClassifier).FullName });
            // Resolves the client registered in RegisterServices, which has to be in place before
            // this call.
            safetyClientSelector.RegisterAdditional(ServiceContainer.Resolve<ISafetyClient>());
            return safetyClientSelector;
        }

        protected override void RegisterServices()
        {
            Register<ISafetyClient>(Dlcs.FailsafeInternalSafetyClient);
        }
    }
}
