/*
 * Provides ISplOnlineStateChangedProvider on demand. GetService returns any service already
 * registered. On the first request for that type, it builds the provider from the online tree
 * service's IOnlineStateChangedProvider, which may be null, and from an H-system proxy. It then
 * registers the provider and answers from the registry again.
 */
using System;

using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.OnlineTreeService;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic;


namespace Siemens.Welrator.Lang.Online.Adapters.OfferedServices
{
  internal class SplOnlineStateChangedProviderDlc : DlcBaseWithServices
  {
    public override object GetService(Type serviceType)
    {
      object service = base.GetService(serviceType);
      if (service != null)
        return service;

      if (serviceType == typeof(ISplOnlineStateChangedProvider))
      {
        var runtimeService = (WorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.OnlineTreeService", true) as IServiceProvider)?.GetService(typeof(IOnlineStateChangedProvider)) as IOnlineStateChangedProvider;
        // Passing the method group defers the IHSystemInformation lookup until the proxy calls it.
        IHSystemInformation hSystemInformation = new HSystemInformationRoutingProxy(ServiceContainer.GetStandardService<IHSystemInformation>);
        AddService(typeof(ISplOnlineStateChangedProvider), new SplOnlineStateChangedProvider(runtimeService, hSystemInformation));
      }

      return base.GetService(serviceType);
    }
  }
}
