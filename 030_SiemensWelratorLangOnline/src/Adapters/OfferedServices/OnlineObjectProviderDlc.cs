/*
 * Updates and deletes the online objects that depend on a root core object, in synchronous and
 * Begin/End forms, and looks up online partners of offline objects. Attach keeps the SPL online
 * service and builds a DlcScopeDispatch helper from it. Each dependant-object call resolves the
 * root into a controller target and inner provider and forwards the call; when resolution fails it
 * returns NoOnlineInformation, null or nothing. Asynchronous updates pass an
 * AsyncUpdateDependantOnlineObjectsResult's OnCompleted to the inner service and read its
 * ErrorState in End. The comparison members and group deletion throw NotSupportedException.
 */
using System;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.RequiredServices;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Online.Adapters.OfferedServices
{
  internal class OnlineObjectProviderDlc : DlcBase, IOnlineObjectProvider, IOnlineObjectMirrorService
  {
    /// <summary>
    /// Kept as a field because CreateOnlineObjectGroup calls it directly instead of going through
    /// the dispatch helper.
    /// </summary>
    private ISplOnlineService m_onlineService;
    private DlcScopeDispatch<Siemens.Welrator.Lang.Online.OfferedServices.IOnlineObjectProvider> m_dispatchHelper;
    protected override void Attach()
    {
      base.Attach();
      this.m_onlineService = (ISplOnlineService) (this.WorkingContext.DlcManager.Load("Siemens.Welrator.Lang.Online.Adapters.OfferedServices.SplOnlineServiceProvider") as IServiceProvider)?.GetService(typeof (ISplOnlineService));
      ITargetInfoProvider infoProvider = (ITargetInfoProvider) this.WorkingContext.DlcManager.Load("Siemens.Welrator.Lang.Online.RequiredServices.IRequiredServiceProvider");
      SwControllerTargetFactory controllerTargetFactory = new SwControllerTargetFactory();
      this.m_dispatchHelper = new DlcScopeDispatch<Siemens.Welrator.Lang.Online.OfferedServices.IOnlineObjectProvider>(this.m_onlineService, infoProvider, controllerTargetFactory, "Siemens.Welrator.Lang.Online.OfferedServices.IOnlineObjectProvider");
    }

    protected override void Detach()
    {
      this.m_dispatchHelper = (DlcScopeDispatch<Siemens.Welrator.Lang.Online.OfferedServices.IOnlineObjectProvider>) null;
      this.m_onlineService = (ISplOnlineService) null;
      base.Detach();
    }

    IAsyncResult IOnlineObjectProvider.BeginUpdateDependantOnlineObjects(
      ICoreObject rootObject,
      AsyncCallback callback,
      object state)
    {
      ISwControllerTarget target;
      Siemens.Welrator.Lang.Online.OfferedServices.IOnlineObjectProvider service;
      if (this.m_dispatchHelper.TryGetDispatchObjects(rootObject, out target, out service))
      {
        // The result wraps the caller's callback and state, and it exists before the inner call so
        // its OnCompleted can serve as the completion action.
        AsyncUpdateDependantOnlineObjectsResult updateObjectsResult = new AsyncUpdateDependantOnlineObjectsResult(callback, state);
        // If the inner service does not start the update, the result is dropped and null is
        // returned, and End turns that null into NoOnlineInformation.
        if (service.UpdateDependantOnlineObjectsAsync(target, new Action<OnlineErrorState>(updateObjectsResult.OnCompleted)))
          return (IAsyncResult) updateObjectsResult;
      }
      return (IAsyncResult) null;
    }

    IAsyncResult IOnlineObjectProvider.BeginUpdateDependantOnlineObjects(
      ICoreObject rootObject,
      IObjectTypeInfoCollection desiredTypes,
      AsyncCallback callback,
      object state)
    {
      ISwControllerTarget target;
      Siemens.Welrator.Lang.Online.OfferedServices.IOnlineObjectProvider service;
      if (this.m_dispatchHelper.TryGetDispatchObjects(rootObject, out target, out service))
      {
        AsyncUpdateDependantOnlineObjectsResult updateObjectsResult = new AsyncUpdateDependantOnlineObjectsResult(callback, state);
        // Same flow as the overload above, with the update limited to desiredTypes.
        if (service.UpdateDependantOnlineObjectsAsync(target, desiredTypes, new Action<OnlineErrorState>(updateObjectsResult.OnCompleted)))
          return (IAsyncResult) updateObjectsResult;
      }
      return (IAsyncResult) null;
    }

    OnlineErrorState IOnlineObjectProvider.EndUpdateDependantOnlineObjects(IAsyncResult asyncResult)
    {
      // Any IAsyncResult not created by the Begin methods, null included, yields
      // NoOnlineInformation.
      AsyncUpdateDependantOnlineObjectsResult updateObjectsResult = asyncResult as AsyncUpdateDependantOnlineObjectsResult;
      if (updateObjectsResult == null)
        return OnlineErrorState.NoOnlineInformation;
      return updateObjectsResult.ErrorState;
    }

    void IOnlineObjectProvider.DeleteDependantOnlineObjects(ICoreObject rootObject)
    {
      ISwControllerTarget target;
      Siemens.Welrator.Lang.Online.OfferedServices.IOnlineObjectProvider service;
      // An unresolved root makes deletion a silent no-op.
      if (!this.m_dispatchHelper.TryGetDispatchObjects(rootObject, out target, out service))
        return;
      service.DeleteDependantOnlineObjects(target);
    }

    OnlineErrorState IOnlineObjectProvider.UpdateDependantOnlineObjects(ICoreObject rootObject)
    {
      ISwControllerTarget target;
      Siemens.Welrator.Lang.Online.OfferedServices.IOnlineObjectProvider service;
      if (this.m_dispatchHelper.TryGetDispatchObjects(rootObject, out target, out service))
        return service.UpdateDependantOnlineObjects(target);
      // NoOnlineInformation is also what End reports for an unknown result, so the synchronous and
      // asynchronous forms agree on a failed dispatch.
      return OnlineErrorState.NoOnlineInformation;
    }

    OnlineErrorState IOnlineObjectProvider.UpdateDependantOnlineObjects(
      ICoreObject rootObject,
      IObjectTypeInfoCollection desiredTypes)
    {
      ISwControllerTarget target;
      Siemens.Welrator.Lang.Online.OfferedServices.IOnlineObjectProvider service;
      if (this.m_dispatchHelper.TryGetDispatchObjects(rootObject, out target, out service))
        return service.UpdateDependantOnlineObjects(target, desiredTypes);
      return OnlineErrorState.NoOnlineInformation;
    }

    IAsyncResult IOnlineObjectProvider.BeginCompareOnlineObject(
      ICoreObject offlineObject,
      ICoreObject onlineObject,
      OnlineCompareMode compareMode,
      AsyncCallback callback,
      object state)
    {
      throw new NotSupportedException("BeginCompareOnlineObject is not supported.");
    }

    OnlineErrorState IOnlineObjectProvider.EndCompareOnlineObject(IAsyncResult asyncResult)
    {
      throw new NotSupportedException("EndCompareOnlineObject is not supported.");
    }

    OnlineErrorState IOnlineObjectProvider.CompareOnlineObject(
      ICoreObject offlineObject,
      ICoreObject onlineObject,
      OnlineCompareMode compareMode)
    {
      throw new NotSupportedException("CompareOnlineObject is not supported.");
    }

    ICoreObject IOnlineObjectMirrorService.CreateOnlineObjectGroup(
      ICoreObject offlinePartner,
      ICoreObject onlineParent)
    {
      // Looks up the existing online partner of the offline object through the stored SPL online
      // service.
      return this.m_onlineService.FindOnlineObject(offlinePartner);
    }

    void IOnlineObjectMirrorService.DeleteOnlineObjectGroup(ICoreObject offlinePartner)
    {
      throw new NotSupportedException("DeleteOnlineObjectGroup is not supported.");
    }
  }
}
