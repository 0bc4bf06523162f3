/*
 * Container contract that hands out the support mapping core objects to Spl domain objects.
 */
using Siemens.Automation.DomainObject.ObjectFrameLegacy;

namespace Siemens.Welrator.Lang.SwTarget.PeDomainObject.Legacy
{
    internal interface ICoreToSplDomainObjectSupport_DiContainer
    {
        ICoreToDomainObjectSupport CoreToSplDomainObjectSupport { get; }
    }
}
