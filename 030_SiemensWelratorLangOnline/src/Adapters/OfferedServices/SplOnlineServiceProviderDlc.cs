/*
 * Builds the ISplOnlineService for a working context and hands it out. Attach loads the platform
 * online service DLC. It creates routing proxies for the target resolver and system information,
 * each given a delegate that gets the standard service for a working context, and combines all
 * three into one SplOnlineService. GetService returns that instance only for the exact type
 * ISplOnlineService and null for every other type.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.Lang.Online.Adapters.OfferedServices
{
  internal class SplOnlineServiceProviderDlc : DlcBase, IServiceProvider
  {
    private ISplOnlineService m_SplOnlineService;

    protected override void Attach()
    {
      IOnlineService onlineService = ((IWorkingContextDlcFacade) WorkingContextExtensionFacade.Instance).LoadDlc<IOnlineService>(this.WorkingContext, "Siemens.Automation.DomainServices.OnlineService");
      ISWTargetResolver targetResolver = (ISWTargetResolver) new SWTargetResolverRoutingProxy(new Func<IWorkingContext, ISWTargetResolver>(ServiceContainer.GetStandardService<ISWTargetResolver>));
      IHSystemInformation systemInformation = (IHSystemInformation) new HSystemInformationRoutingProxy(new Func<IWorkingContext, IHSystemInformation>(ServiceContainer.GetStandardService<IHSystemInformation>));
      this.m_SplOnlineService = (ISplOnlineService) new SplOnlineService(onlineService, targetResolver, systemInformation);
    }

    public object GetService(Type serviceType)
    {
      // The check is exact type equality, matching the typeof(ISplOnlineService) requests made by
      // the other DLCs; base or derived interface types get null.
      if (!(serviceType == typeof (ISplOnlineService)))
        return (object) null;
      return (object) this.m_SplOnlineService;
    }
  }
}
