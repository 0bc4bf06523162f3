/*
 * Container contract giving the software-target domain-object provider and the support linking
 * those domain objects to core objects.
 */
using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;

namespace Siemens.Welrator.Lang.SwTarget.PeDomainObject.DI
{
    internal interface ISplSwTargetProvider_DiContainer
    {
        IDomainObjectProvider SplSwTargetProvider { get; }
        IDomainToCoreObjectSupport SplSwTargetCoreObjectProvider { get; }
    }
}
