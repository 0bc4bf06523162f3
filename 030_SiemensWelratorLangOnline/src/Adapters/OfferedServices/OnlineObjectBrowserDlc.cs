/*
 * Returns the system data folder below a browsable node of an online target. Attach builds a
 * DlcScopeDispatch helper from the SPL online service, a target info provider and a controller
 * target factory. GetSystemDataFolder maps the browsable parent to its core object, lets the
 * helper resolve a controller target and the inner browser service, and forwards the parent. If
 * resolution fails the result is null, not an empty collection.
 */
using System;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.RequiredServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using ITargetInfoProvider = Siemens.Welrator.Lang.Online.RequiredServices.ITargetInfoProvider;

namespace Siemens.Welrator.Lang.Online.Adapters.OfferedServices
{
  internal class OnlineObjectBrowserDlc : DlcBase, IOnlineObjectBrowser
  {
    private DlcScopeDispatch<Siemens.Welrator.Lang.Online.OfferedServices.IOnlineObjectBrowser> m_dispatchHelper;
    protected override void Attach()
    {
      base.Attach();
      ISplOnlineService onlineService = (ISplOnlineService) (this.WorkingContext.DlcManager.Load("Siemens.Welrator.Lang.Online.Adapters.OfferedServices.SplOnlineServiceProvider") as IServiceProvider)?.GetService(typeof (ISplOnlineService));
      ITargetInfoProvider infoProvider = (ITargetInfoProvider) this.WorkingContext.DlcManager.Load("Siemens.Welrator.Lang.Online.RequiredServices.IRequiredServiceProvider");
      SwControllerTargetFactory controllerTargetFactory = new SwControllerTargetFactory();
      this.m_dispatchHelper = new DlcScopeDispatch<Siemens.Welrator.Lang.Online.OfferedServices.IOnlineObjectBrowser>(onlineService, infoProvider, controllerTargetFactory, "Siemens.Welrator.Lang.Online.OfferedServices.IOnlineObjectBrowser");
    }

    protected override void Detach()
    {
      // After Detach the helper is null, so GetSystemDataFolder works only while the DLC is
      // attached.
      this.m_dispatchHelper = (DlcScopeDispatch<Siemens.Welrator.Lang.Online.OfferedServices.IOnlineObjectBrowser>) null;
      base.Detach();
    }

    IBrowsableCollection IOnlineObjectBrowser.GetSystemDataFolder(IBrowsable parent)
    {
      if (parent == null)
        throw new ArgumentNullException(nameof (parent));
      IBrowsableCollection browsableCollection = (IBrowsableCollection) null;
      ISwControllerTarget target;
      Siemens.Welrator.Lang.Online.OfferedServices.IOnlineObjectBrowser service;
      // The dispatch helper resolves this core object, not the browsable itself; the browsable
      // parent is still what the inner service receives.
      ICoreObject coreObjectFromBrowsable = ((IIecplNavigationFacade) IecplUtilitiesFacade.Instance).GetCoreObjectFromBrowsable(parent, true);
      if (this.m_dispatchHelper.TryGetDispatchObjects(coreObjectFromBrowsable, out target, out service))
        browsableCollection = service.GetSystemDataFolder(target, parent);
      return browsableCollection;
    }
  }
}
