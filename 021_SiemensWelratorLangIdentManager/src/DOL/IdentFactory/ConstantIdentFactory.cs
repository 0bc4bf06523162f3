/*
 * Static entry point for the constant ident factory. Create wraps the services delegate in a lazy
 * implementation without invoking the delegate itself. The LogicalModule attribute names the
 * module, marks it internal and declares its required services interface.
 */
using Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Tools;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory
{
    [LogicalModule("ConstantIdentFactory", SubsystemKind.Internal, typeof(IRequiredServicesForConstantCreation))]
    internal static class ConstantIdentFactory
    {
        internal static IConstantIdentFactory Create(System.Func<IRequiredServicesForConstantCreation> requiredServices)
        {
            return new ConstantIdentFactoryImpl_Lazy(requiredServices);
        }        
    }
}
