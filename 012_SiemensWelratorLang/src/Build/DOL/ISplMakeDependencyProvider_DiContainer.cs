/*
 * Combines the service needs of SplMakeDependencyProvider and SplDomainToCoreObjectSupport. It
 * supplies both as their IDomainObjectProvider and IDomainToCoreObjectSupport interfaces.
 */
using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using JetBrains.Annotations;

namespace Siemens.Welrator.Lang.Build.DOL
{
    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    internal interface ISplMakeDependencyProvider_DiContainer : SplMakeDependencyProvider.IServices,
        SplDomainToCoreObjectSupport.IServices
    {
        IDomainObjectProvider SplMakeDependencyProvider { get; }
        IDomainToCoreObjectSupport SplDomainToCoreObjectSupport { get; }
    }
}
