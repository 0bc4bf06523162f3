/*
 * Answers which cultures an online target uses by routing each call through a DlcScopeDispatch
 * helper. Attach builds that helper from the SPL online service, a target info provider and a
 * controller target factory. The helper resolves a core object into a controller target plus the
 * inner culture service registered under the given name. When that resolution fails the target
 * reports no cultures, and IsUsedCulture builds on GetUsedCultures, so both share the same
 * dispatch and fallback.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.RequiredServices;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Online.Adapters.OfferedServices
{
  internal class OnlineCultureServiceDlc : DlcBase, IOnlineCultureService
  {
    private DlcScopeDispatch<Siemens.Welrator.Lang.Online.OfferedServices.IOnlineCultureService> m_dispatchHelper;
    protected override void Attach()
    {
      base.Attach();
      // With ?. onlineService becomes null when the loaded DLC is not an IServiceProvider, and
      // casting that null succeeds.
      ISplOnlineService onlineService = (ISplOnlineService) (this.WorkingContext.DlcManager.Load("Siemens.Welrator.Lang.Online.Adapters.OfferedServices.SplOnlineServiceProvider") as IServiceProvider)?.GetService(typeof (ISplOnlineService));
      ITargetInfoProvider infoProvider = (ITargetInfoProvider) this.WorkingContext.DlcManager.Load("Siemens.Welrator.Lang.Online.RequiredServices.IRequiredServiceProvider");
      SwControllerTargetFactory controllerTargetFactory = new SwControllerTargetFactory();
      this.m_dispatchHelper = new DlcScopeDispatch<Siemens.Welrator.Lang.Online.OfferedServices.IOnlineCultureService>(onlineService, infoProvider, controllerTargetFactory, "Siemens.Welrator.Lang.Online.OfferedServices.IOnlineCultureService");
    }

    protected override void Detach()
    {
      this.m_dispatchHelper = (DlcScopeDispatch<Siemens.Welrator.Lang.Online.OfferedServices.IOnlineCultureService>) null;
      base.Detach();
    }

    IEnumerable<CultureInfo> IOnlineCultureService.GetUsedCultures(ICoreObject targetCoreObj)
    {
      if (targetCoreObj == null)
        throw new ArgumentNullException(nameof (targetCoreObj));
      ISwControllerTarget target;
      Siemens.Welrator.Lang.Online.OfferedServices.IOnlineCultureService service;
      if (this.m_dispatchHelper.TryGetDispatchObjects(targetCoreObj, out target, out service))
        return service.GetUsedCultures(target);
      // A failed dispatch yields an empty sequence, so IsUsedCulture then returns false.
      return (IEnumerable<CultureInfo>) Array.Empty<CultureInfo>();
    }

    bool IOnlineCultureService.IsUsedCulture(ICoreObject targetCoreObj, CultureInfo culture)
    {
      if (targetCoreObj == null)
        throw new ArgumentNullException(nameof (targetCoreObj));
      if (culture == null)
        throw new ArgumentNullException(nameof (culture));
      // Contains uses CultureInfo equality, so "de-DE" does not match "de".
      return ((IOnlineCultureService) this).GetUsedCultures(targetCoreObj).Contains<CultureInfo>(culture);
    }
  }
}
