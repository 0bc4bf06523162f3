/*
 * Combines the service needs of SplMakeStateProvider and SplDomainToCoreObjectSupport. It supplies
 * both as their IDomainObjectProvider and IDomainToCoreObjectSupport interfaces.
 */
using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using JetBrains.Annotations;

namespace Siemens.Welrator.Lang.Build.DOL
{
    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    internal interface ISplMakeStateProvider_DiContainer : SplMakeStateProvider.IServices, SplDomainToCoreObjectSupport.IServices
    {
        IDomainObjectProvider SplMakeStateProvider { get; }
        IDomainToCoreObjectSupport SplDomainToCoreObjectSupport { get; }
    }
}
