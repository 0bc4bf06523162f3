/*
 * Creates connection-identifier generators. Each generator gets two resolvers, looked up per core
 * object whenever they are invoked: one for the connection factory and one for the HF-capable
 * online service. It also gets the failsafe object factory, resolved once at creation.
 * RegisterServices makes the service provider and the connection factory DLC resolvable.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.OnlineService.Connections;
using ServiceContainer = global::Siemens.Welrator.Safety.Interface.ServiceContainer;
using ISafetyOnlineServiceProvider = global::Siemens.Welrator.Safety.Online.FOM.Package.ISafetyOnlineServiceProvider;

namespace Siemens.Welrator.Safety.Tia.OnlineService.Factories
{
    internal class ConnectionIdGeneratorFactory : AbstractFactory, IConnectionIdGeneratorFactory
    {

        public ConnectionIdGeneratorFactory(ServiceContainer.IServiceContainer serviceContainer) : base(serviceContainer)
        {
        }

        protected override void RegisterServices()
        {
            Register<ISafetyOnlineServiceProvider>(Dlcs.SafetyOnlineServiceProvider);
            Register<IConnectionFactory>(Dlcs.ConnectionFactoryDlc);
        }

        /// <summary>
        /// Each call returns a new generator; ConnectionFactoryDlc keeps the first one it receives.
        /// </summary>
        public IConnectionIdGenerator CreateConnectionIdGenerator()
        {
            return new ConnectionIdGenerator((co) => Resolve<IConnectionFactory>(co), Resolve<IFailsafeObjectFactory>(), (co) => (IHFCapableOnlineService)Resolve<ISafetyOnlineServiceProvider>(co).GetService(typeof(IHFCapableOnlineService)));
        }
    }
}
