/*
 * Declares the factory that picks a failsafe compile notification for a device.
 */
using Siemens.Welrator.Safety.Interface.ServiceContainer;

namespace Siemens.Welrator.Safety.Compiler.CompileSelectors
{
    internal interface IFSplCompileNotificationFactory : IAbstractFactory
    {
        IFSplCompileNotification CreateFSplCompileNotification(Interface.FOM.IProgrammableDevice cpu);
    }
}
