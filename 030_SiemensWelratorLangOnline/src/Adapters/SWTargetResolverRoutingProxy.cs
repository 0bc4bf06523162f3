#nullable enable
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Online.Adapters;

/// <summary>
/// Routes each call to the software target resolver of the working context of the object passed
/// in, as the locator picks it; the working context is not fixed when the proxy is made.
/// </summary>
internal sealed class SWTargetResolverRoutingProxy : ISWTargetResolver
{
    private readonly Func<IWorkingContext, ISWTargetResolver> m_serviceLocator;

    public SWTargetResolverRoutingProxy(Func<IWorkingContext, ISWTargetResolver> serviceLocator)
    {
        m_serviceLocator = serviceLocator ?? throw new ArgumentNullException(nameof(serviceLocator));
    }

    public ICoreObject GetSWTarget(ICoreObject target)
    {
        if (target == null)
        {
            throw new ArgumentNullException(nameof(target));
        }

        return m_serviceLocator(target.GetWorkingContext()).GetSWTarget(target);
    }
}
