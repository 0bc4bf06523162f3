/*
 * Registers the simple-tag factory as a logical module; Create wraps the given services in a
 * SimpleTagAccessIdentFactoryImpl, whose constructor throws ArgumentNullException for null
 * services.
 */
using Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Tools;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory
{
    [LogicalModule(nameof(SimpleTagIdentFactory), SubsystemKind.Internal, typeof(IRequiredServicesForSimpleTagCreation))]
    internal static class SimpleTagIdentFactory
    {
        internal static ISimpleTagIdentFactory Create(IRequiredServicesForSimpleTagCreation requiredServices)
        {
            return new SimpleTagAccessIdentFactoryImpl(requiredServices);
        }
    }
}
