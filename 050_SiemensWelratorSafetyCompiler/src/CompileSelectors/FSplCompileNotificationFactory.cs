/*
 * Builds the failsafe compile notification that matches a given device.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.ServiceContainer;

namespace Siemens.Welrator.Safety.Compiler.CompileSelectors
{
    internal class FSplCompileNotificationFactory : AbstractFactory, IFSplCompileNotificationFactory
    {
        public FSplCompileNotificationFactory(IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
        }

        /// <summary>
        /// This factory registers no services of its own.
        /// </summary>
        protected override void RegisterServices()
        {
        }

        public IFSplCompileNotification CreateFSplCompileNotification(IProgrammableDevice cpu)
        {
            // The real check is used only for a device that is an IFCpu and whose type information
            // reports IsClassic. Every other device, such as a CPU that is not an IFCpu, gets the
            // disabled notification.
            return cpu is IFCpu && cpu.TypeInformation.IsClassic
                ? (IFSplCompileNotification) new FSplCompileNotification(Resolve<IFailsafeObjectFactory>())
: new DisabledSplCompileNotification();
        }
    }
}
