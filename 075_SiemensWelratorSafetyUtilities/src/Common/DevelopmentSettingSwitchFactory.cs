/*
 * Builds switches: RegisterServices registers the plugin internal interface under a type name,
 * CreateDevelopmentSettingSwitcher resolves it from the container for each new switch, and
 * CreateFunctionSwitch needs no service.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ServiceContainer;

namespace Siemens.Welrator.Safety.Utilities.Common
{
    public class DevelopmentSettingSwitchFactory : AbstractFactory, IDevelopmentSettingSwitchFactory
    {
        public DevelopmentSettingSwitchFactory(IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
        }

        protected override void RegisterServices()
        {
            Register<IFPluginInternal>("Siemens.Welrator.Safety.FPlugin.Integration.FPlugin");
        }

        public IDevelopmentSettingSwitch CreateDevelopmentSettingSwitcher()
        {
            return  new DevelopmentSettingSwitch(this.Resolve<IFPluginInternal>());
        }

        public IFunctionSwitch<T> CreateFunctionSwitch<T>()
        {
            return new FunctionSwitch<T>();
        }
    }
}
