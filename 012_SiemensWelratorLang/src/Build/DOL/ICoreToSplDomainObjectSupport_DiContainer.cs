/*
 * Extends the service needs of CoreToSplDomainObjectSupport and supplies an
 * ICoreToDomainObjectSupport instance from the ObjectFrameLegacy domain object layer.
 */
using JetBrains.Annotations;

namespace Siemens.Welrator.Lang.Build.DOL
{
    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    internal interface ICoreToSplDomainObjectSupport_DiContainer : CoreToSplDomainObjectSupport.IServices
    {
        Automation.DomainObject.ObjectFrameLegacy.ICoreToDomainObjectSupport CoreToSplDomainObjectSupport { get; }
    }
}
