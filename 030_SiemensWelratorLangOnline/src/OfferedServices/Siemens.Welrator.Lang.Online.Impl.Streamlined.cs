/*
 * Exposes per-target online services to a working context: block access, used-culture lookup and
 * upkeep of dependent online objects. Each public call checks its arguments, makes sure the target
 * belongs to the working context, and hands off to a per-target service obtained from an
 * IOnlineTargetLogicProvider. When no such service can be obtained, the call returns null, an
 * empty collection, false or a failed state instead of throwing. The Dlc classes get their
 * collaborators from the working context's DlcManager when attached and drop them when detached.
 * Their interface methods are only usable in between. Dependent-object calls pass from
 * OnlineObjectProviderDlc to OnlineObjectProviderSupportDecorator and then to
 * OnlineObjectProvider.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.OfferedServices;
using Siemens.Welrator.Lang.Online.OnlineLogic;
using Siemens.Welrator.Lang.Online.RequiredServices;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Siemens.Welrator.Lang.Online.OfferedServices
{
  /// <summary>
  /// Every target-based member follows the same steps: null check, working-context membership
  /// check, TryCreateOrGetBlockService, then either forward the call or return a neutral fallback.
  /// IsInOnlineState is the exception, described at that method.
  /// </summary>
  internal class OnlineBlockServiceDlc : DlcBase, IOnlineBlockService
  {
    /// <summary>
    /// Both this field and m_requiredServiceProvider are filled from the same loaded
    /// required-service object, cast to two different interfaces.
    /// </summary>
    private ITargetInfoProvider m_targetInfoProvider;
    private IOnlineTargetLogicProvider m_onlineTargetLogicProvider;
    private IRequiredServiceProvider m_requiredServiceProvider;

    protected override void Attach()
    {
      base.Attach();
      // The object is loaded once under the interface's full name and then cast twice. An `as`
      // cast gives null instead of throwing when the object lacks an interface, so a missing role
      // shows up only later, as a null field.
      IDlc requiredServiceDlc = this.WorkingContext.DlcManager.Load(typeof (IRequiredServiceProvider).FullName) as IDlc;
      this.m_requiredServiceProvider = requiredServiceDlc as IRequiredServiceProvider;
      this.m_targetInfoProvider = requiredServiceDlc as ITargetInfoProvider;
      // Every block operation goes through this provider, so it must be set before any interface
      // method is called.
      this.m_onlineTargetLogicProvider = this.WorkingContext.DlcManager.Load(typeof (IOnlineTargetLogicProvider).FullName) as IOnlineTargetLogicProvider;
    }

    protected override void Detach()
    {
      // Once these fields are cleared, any interface method would dereference null. Calls are
      // therefore valid only between Attach and Detach.
      this.m_targetInfoProvider = (ITargetInfoProvider) null;
      this.m_onlineTargetLogicProvider = (IOnlineTargetLogicProvider) null;
      this.m_requiredServiceProvider = (IRequiredServiceProvider) null;
      base.Detach();
    }

    /// <summary>
    /// Rejects targets from a different working context. The exception message carries the current
    /// scope to help find where the mismatch came from. Callers run it after their null check,
    /// because the target is passed straight to BelongsToWorkingContext.
    /// </summary>
    private void ThrowIfTargetDoesNotBelongToWorkingContext(ISwControllerTarget target)
    {
      if (this.m_targetInfoProvider.BelongsToWorkingContext(this.WorkingContext, target))
        return;
      throw new WorkingContextException(string.Format("target object does not belong to this working context. Current working context scope is {0}", (object) this.WorkingContext.Scope));
    }

    /// <summary>
    /// Looks up one block by class and number. Returns null when no block service can be created or
    /// obtained for the target. Otherwise it returns whatever the block service yields, which may
    /// itself be null.
    /// </summary>
    ISoftwareBlock IOnlineBlockService.GetBlockObject(
      ISwControllerTarget onlineTarget,
      BlockClass type,
      int number)
    {
      if (onlineTarget == null)
        throw new ArgumentNullException(nameof (onlineTarget));
      this.ThrowIfTargetDoesNotBelongToWorkingContext(onlineTarget);
      // The out variable is read only when the Try call succeeds. The conditional turns a failed
      // lookup into null rather than an exception.
      return this.m_onlineTargetLogicProvider.TryCreateOrGetBlockService(onlineTarget, out IOnlineTargetBlockService blockService) ? blockService.GetBlockObject(type, number) : (ISoftwareBlock) null;
    }

    IReadOnlyCollection<ISoftwareBlock> IOnlineBlockService.GetBlockObjects(
      ISwControllerTarget onlineTarget)
    {
      if (onlineTarget == null)
        throw new ArgumentNullException(nameof (onlineTarget));
      this.ThrowIfTargetDoesNotBelongToWorkingContext(onlineTarget);
      // Array.Empty returns a shared empty array, so callers can enumerate the result without a
      // null check even when no block service exists.
      return this.m_onlineTargetLogicProvider.TryCreateOrGetBlockService(onlineTarget, out IOnlineTargetBlockService blockService) ? blockService.GetBlockObjects() : (IReadOnlyCollection<ISoftwareBlock>) Array.Empty<ISoftwareBlock>();
    }

    IReadOnlyCollection<ISoftwareBlock> IOnlineBlockService.GetBlockObjects(
      ISwControllerTarget onlineTarget,
      BlockClass type)
    {
      if (onlineTarget == null)
        throw new ArgumentNullException(nameof (onlineTarget));
      this.ThrowIfTargetDoesNotBelongToWorkingContext(onlineTarget);
      return this.m_onlineTargetLogicProvider.TryCreateOrGetBlockService(onlineTarget, out IOnlineTargetBlockService blockService) ? blockService.GetBlockObjects(type) : (IReadOnlyCollection<ISoftwareBlock>) Array.Empty<ISoftwareBlock>();
    }

    /// <summary>
    /// Maps an offline block to its online counterpart on the target. Both arguments are
    /// null-checked before the membership check. So a null offlineBlock raises
    /// ArgumentNullException even for a target from another context.
    /// </summary>
    ISoftwareBlock IOnlineBlockService.GetBlockObject(
      ISwControllerTarget onlineTarget,
      ISoftwareBlock offlineBlock)
    {
      if (onlineTarget == null)
        throw new ArgumentNullException(nameof (onlineTarget));
      if (offlineBlock == null)
        throw new ArgumentNullException(nameof (offlineBlock));
      this.ThrowIfTargetDoesNotBelongToWorkingContext(onlineTarget);
      return this.m_onlineTargetLogicProvider.TryCreateOrGetBlockService(onlineTarget, out IOnlineTargetBlockService blockService) ? blockService.GetOnlineBlock(offlineBlock) : (ISoftwareBlock) null;
    }

    bool IOnlineBlockService.LoadDocument(ISwControllerTarget onlineTarget, SplDocument document)
    {
      if (onlineTarget == null)
        throw new ArgumentNullException(nameof (onlineTarget));
      this.ThrowIfTargetDoesNotBelongToWorkingContext(onlineTarget);
      // The && short-circuits: LoadDocument runs only when a block service was obtained, and the
      // result is false otherwise. The document itself is passed on without a null check here.
      return this.m_onlineTargetLogicProvider.TryCreateOrGetBlockService(onlineTarget, out IOnlineTargetBlockService blockService) && blockService.LoadDocument(document);
    }

    object IOnlineBlockService.ReadBlock(
      ISwControllerTarget onlineTarget,
      OamBlockType type,
      int number,
      OamBlockReadFlags readFlags)
    {
      if (onlineTarget == null)
        throw new ArgumentNullException(nameof (onlineTarget));
      this.ThrowIfTargetDoesNotBelongToWorkingContext(onlineTarget);
      // The untyped result is whatever the block service reads for these flags, or null when no
      // block service is available.
      return this.m_onlineTargetLogicProvider.TryCreateOrGetBlockService(onlineTarget, out IOnlineTargetBlockService blockService) ? blockService.ReadBlock(type, number, readFlags) : (object) null;
    }

    IReadOnlyCollection<IBrowsable> IOnlineBlockService.GetOnlineOnlys(
      ISwControllerTarget onlineTarget,
      IBrowsingFilter filter)
    {
      if (onlineTarget == null)
        throw new ArgumentNullException(nameof (onlineTarget));
      this.ThrowIfTargetDoesNotBelongToWorkingContext(onlineTarget);
      // The filter is handed to the block service unchecked. The fallback is an empty collection,
      // not null.
      return this.m_onlineTargetLogicProvider.TryCreateOrGetBlockService(onlineTarget, out IOnlineTargetBlockService blockService) ? blockService.GetOnlineOnlys(filter) : (IReadOnlyCollection<IBrowsable>) Array.Empty<IBrowsable>();
    }

    /// <summary>
    /// Unlike the other members, this one takes an offline target and skips the membership check.
    /// It resolves the target's own working context and asks that context's offline service. A
    /// target is counted as online when it is connected or in compare mode. Because ||
    /// short-circuits, compare mode is queried only when IsTargetOnline is false.
    /// </summary>
    bool IOnlineBlockService.IsInOnlineState(ISwControllerTarget offlineTarget)
    {
      if (offlineTarget == null)
        throw new ArgumentNullException(nameof (offlineTarget));
      IWorkingContext workingContextOf = this.m_targetInfoProvider.GetWorkingContextOf(offlineTarget);
      IOfflineService service = this.m_requiredServiceProvider.LoadOfflineService(workingContextOf);
      return service.IsTargetOnline(offlineTarget) || service.IsTargetInCompareMode(offlineTarget);
    }

    void IOnlineBlockService.ResumePLCEvents(ISwControllerTarget onlineTarget)
    {
      if (onlineTarget == null)
        throw new ArgumentNullException(nameof (onlineTarget));
      this.ThrowIfTargetDoesNotBelongToWorkingContext(onlineTarget);
      // Without a block service there are no events to resume, so the call returns silently.
      if (!this.m_onlineTargetLogicProvider.TryCreateOrGetBlockService(onlineTarget, out IOnlineTargetBlockService blockService))
        return;
      blockService.ResumePLCEvents();
    }

    void IOnlineBlockService.SuspendPLCEvents(ISwControllerTarget onlineTarget)
    {
      if (onlineTarget == null)
        throw new ArgumentNullException(nameof (onlineTarget));
      this.ThrowIfTargetDoesNotBelongToWorkingContext(onlineTarget);
      // Same silent no-op as ResumePLCEvents when no block service can be obtained.
      if (!this.m_onlineTargetLogicProvider.TryCreateOrGetBlockService(onlineTarget, out IOnlineTargetBlockService blockService))
        return;
      blockService.SuspendPLCEvents();
    }

    /// <summary>
    /// Public rather than explicit, so it can also be called on the class type. A missing block
    /// service is reported as a ConnectResult in the Failed state instead of an exception.
    /// Protection level and password prompting are left entirely to the block service.
    /// </summary>
    public ConnectResult Connect(
      ISwControllerTarget onlineTarget,
      NeededProtectionLevel protectionLevel,
      bool askUserForPassword)
    {
      if (onlineTarget == null)
        throw new ArgumentNullException(nameof (onlineTarget));
      this.ThrowIfTargetDoesNotBelongToWorkingContext(onlineTarget);
      return !this.m_onlineTargetLogicProvider.TryCreateOrGetBlockService(onlineTarget, out IOnlineTargetBlockService blockService) ? new ConnectResult(OnlineErrorState.Failed) : blockService.Connect(protectionLevel, askUserForPassword);
    }

    public void Disconnect(ISwControllerTarget onlineTarget)
    {
      if (onlineTarget == null)
        throw new ArgumentNullException(nameof (onlineTarget));
      this.ThrowIfTargetDoesNotBelongToWorkingContext(onlineTarget);
      // Disconnect on a target with no obtainable block service does nothing and reports nothing.
      if (!this.m_onlineTargetLogicProvider.TryCreateOrGetBlockService(onlineTarget, out IOnlineTargetBlockService blockService))
        return;
      blockService.Disconnect();
    }
  }
}

namespace Siemens.Welrator.Lang.Online.OfferedServices
{
  /// <summary>
  /// Same attach and check pattern as OnlineBlockServiceDlc, reduced to culture lookup. It needs
  /// only the target-info role of the required-service object and the target logic provider.
  /// </summary>
  internal class OnlineCultureServiceDlc : DlcBase, IOnlineCultureService
  {
    private ITargetInfoProvider m_targetInfoProvider;
    private IOnlineTargetLogicProvider m_onlineTargetLogicProvider;

    protected override void Attach()
    {
      base.Attach();
      // Only the ITargetInfoProvider role of this object is kept; the required-service role is not
      // used here.
      IDlc requiredServiceDlc = this.WorkingContext.DlcManager.Load(typeof (IRequiredServiceProvider).FullName) as IDlc;
      this.m_targetInfoProvider = requiredServiceDlc as ITargetInfoProvider;
      this.m_onlineTargetLogicProvider = this.WorkingContext.DlcManager.Load(typeof (IOnlineTargetLogicProvider).FullName) as IOnlineTargetLogicProvider;
    }

    protected override void Detach()
    {
      this.m_targetInfoProvider = (ITargetInfoProvider) null;
      this.m_onlineTargetLogicProvider = (IOnlineTargetLogicProvider) null;
      base.Detach();
    }

    private void ThrowIfTargetDoesNotBelongToWorkingContext(ISwControllerTarget target)
    {
      if (this.m_targetInfoProvider.BelongsToWorkingContext(this.WorkingContext, target))
        return;
      throw new WorkingContextException(string.Format("target object does not belong to this working context. Current working context scope is {0}", (object) this.WorkingContext.Scope));
    }

    IEnumerable<CultureInfo> IOnlineCultureService.GetUsedCultures(ISwControllerTarget onlineTarget)
    {
      if (onlineTarget == null)
        throw new ArgumentNullException(nameof (onlineTarget));
      this.ThrowIfTargetDoesNotBelongToWorkingContext(onlineTarget);
      // Returns an empty sequence rather than null when the target has no culture service.
      return this.m_onlineTargetLogicProvider.TryCreateOrGetCultureService(onlineTarget, out IOnlineTargetCultureService cultureService) ? cultureService.GetUsedCultures() : (IEnumerable<CultureInfo>) Array.Empty<CultureInfo>();
    }
  }
}

namespace Siemens.Welrator.Lang.Online.ObjectProviders
{
  using IOnlineObjectProvider = Siemens.Welrator.Lang.Online.OfferedServices.IOnlineObjectProvider;

  /// <summary>
  /// Innermost layer of the dependent-object chain. It does no working-context or support checks
  /// and relies on the wrapping layers for those.
  /// </summary>
  internal class OnlineObjectProvider : IOnlineObjectProvider
  {
    private readonly IOnlineTargetLogicProvider m_onlineTargetLogicProvider;

    public OnlineObjectProvider(IOnlineTargetLogicProvider onlineTargetLogicProvider)
    {
      if (onlineTargetLogicProvider == null)
        throw new ArgumentNullException(nameof (onlineTargetLogicProvider));
      this.m_onlineTargetLogicProvider = onlineTargetLogicProvider;
    }

    public void DeleteDependantOnlineObjects(ISwControllerTarget onlineTarget)
    {
      if (onlineTarget == null)
        throw new ArgumentNullException(nameof (onlineTarget));
      // Deletion uses TryGetObjectProvider, not the create-or-get variant used by the updates
      // below. If no provider is found for the target, nothing is deleted.
      if (!this.m_onlineTargetLogicProvider.TryGetObjectProvider(onlineTarget, out IOnlineTargetObjectProvider objectProvider))
        return;
      objectProvider.DeleteDependantOnlineObjects();
    }

    public OnlineErrorState UpdateDependantOnlineObjects(ISwControllerTarget onlineTarget)
    {
      if (onlineTarget == null)
        throw new ArgumentNullException(nameof (onlineTarget));
      // Failed is returned when no object provider can be created or obtained. Otherwise the
      // provider's own state is returned.
      return !this.m_onlineTargetLogicProvider.TryCreateOrGetObjectProvider(onlineTarget, out IOnlineTargetObjectProvider objectProvider) ? OnlineErrorState.Failed : objectProvider.UpdateDependantOnlineObjects();
    }

    public OnlineErrorState UpdateDependantOnlineObjects(
      ISwControllerTarget onlineTarget,
      IObjectTypeInfoCollection desiredTypes)
    {
      if (onlineTarget == null)
        throw new ArgumentNullException(nameof (onlineTarget));
      if (desiredTypes == null)
        throw new ArgumentNullException(nameof (desiredTypes));
      return !this.m_onlineTargetLogicProvider.TryCreateOrGetObjectProvider(onlineTarget, out IOnlineTargetObjectProvider objectProvider) ? OnlineErrorState.Failed : objectProvider.UpdateDependantOnlineObjects(desiredTypes);
    }

    /// <summary>
    /// The bool says whether the provider accepted the asynchronous update. When no provider is
    /// obtained, the result is false and the callback is never handed on, so callers must not wait
    /// for it.
    /// </summary>
    public bool UpdateDependantOnlineObjectsAsync(
      ISwControllerTarget onlineTarget,
      Action<OnlineErrorState> callback)
    {
      if (onlineTarget == null)
        throw new ArgumentNullException(nameof (onlineTarget));
      if (callback == null)
        throw new ArgumentNullException(nameof (callback));
      return this.m_onlineTargetLogicProvider.TryCreateOrGetObjectProvider(onlineTarget, out IOnlineTargetObjectProvider objectProvider) && objectProvider.UpdateDependantOnlineObjectsAsync(callback);
    }

    /// <summary>
    /// Same as the overload above, limited to the object types in desiredTypes, which must not be
    /// null.
    /// </summary>
    public bool UpdateDependantOnlineObjectsAsync(
      ISwControllerTarget onlineTarget,
      IObjectTypeInfoCollection desiredTypes,
      Action<OnlineErrorState> callback)
    {
      if (onlineTarget == null)
        throw new ArgumentNullException(nameof (onlineTarget));
      if (desiredTypes == null)
        throw new ArgumentNullException(nameof (desiredTypes));
      if (callback == null)
        throw new ArgumentNullException(nameof (callback));
      return this.m_onlineTargetLogicProvider.TryCreateOrGetObjectProvider(onlineTarget, out IOnlineTargetObjectProvider objectProvider) && objectProvider.UpdateDependantOnlineObjectsAsync(desiredTypes, callback);
    }
  }
}

namespace Siemens.Welrator.Lang.Online.ObjectProviders
{
  using IOnlineObjectProvider = Siemens.Welrator.Lang.Online.OfferedServices.IOnlineObjectProvider;

  /// <summary>
  /// Implements IDlc directly instead of deriving from DlcBase. Attach only records the working
  /// context; PostAttach builds the provider chain; Detach clears everything. The interface methods
  /// therefore need PostAttach to have run, or m_objectProvider and m_targetInfoProvider are null.
  /// </summary>
  internal class OnlineObjectProviderDlc : 
    IDlc,
    IOnlineObjectProvider
  {
    private IWorkingContext m_workingContext;
    private ITargetInfoProvider m_targetInfoProvider;
    private IOnlineObjectProvider m_objectProvider;

    /// <summary>
    /// Wraps a new OnlineObjectProvider in the support decorator. The CfcPlusFilter is attached
    /// only when the working context is an online project. Otherwise it stays null and the
    /// decorator skips that check.
    /// </summary>
    private IOnlineObjectProvider CreateOnlineObjectProvider(
      ITargetInfoProvider targetInfoProvider)
    {
      // The OnlineObjectProvider constructor throws ArgumentNullException if the loaded logic
      // provider does not cast to IOnlineTargetLogicProvider. The decorator throws the same way
      // for a null targetInfoProvider.
      OnlineObjectProviderSupportDecorator objectProviderSupportDecorator = new OnlineObjectProviderSupportDecorator((IOnlineObjectProvider) new OnlineObjectProvider(this.m_workingContext.DlcManager.Load(typeof (IOnlineTargetLogicProvider).FullName) as IOnlineTargetLogicProvider), targetInfoProvider);
      if (WorkingContextScope.IsOnlineProject(this.m_workingContext))
        objectProviderSupportDecorator.CfcPlusFilter = this.m_workingContext.DlcManager.Load(typeof (ICfcPlusFilter).FullName) as ICfcPlusFilter;
      return (IOnlineObjectProvider) objectProviderSupportDecorator;
    }

    /// <summary>
    /// Reports that it can always be unloaded; PreDetach has nothing to release.
    /// </summary>
    PreDetachResults IDlc.CanUnload => PreDetachResults.Ok;

    string IDlc.ClassName => this.GetType().FullName;

    IWorkingContext IDlc.WorkingContext => this.m_workingContext;

    /// <summary>
    /// Attaching twice without a Detach in between throws. Collaborators are not loaded here but in
    /// PostAttach.
    /// </summary>
    bool IDlc.Attach(IWorkingContext workingContext)
    {
      if (workingContext == null)
        throw new ArgumentNullException(nameof (workingContext));
      if (this.m_workingContext != null)
        throw new InvalidOperationException("the DLC is already attached!");
      this.m_workingContext = workingContext;
      return true;
    }

    /// <summary>
    /// This DLC cannot be copied into another working context; a new instance has to be attached
    /// instead.
    /// </summary>
    IDlc IDlc.Clone(IWorkingContext workingContext) => throw new NotSupportedException();

    void IDlc.Detach()
    {
      // Resetting the context lets Attach succeed again later without hitting the already-attached
      // check.
      this.m_workingContext = (IWorkingContext) null;
      this.m_targetInfoProvider = (ITargetInfoProvider) null;
      this.m_objectProvider = (IOnlineObjectProvider) null;
    }

    void IDlc.PostAttach()
    {
      // The required-service object is loaded here rather than in Attach. The same instance
      // provides the target-info role used both for membership checks and for the decorator's
      // support check.
      IDlc dlc = this.m_workingContext.DlcManager.Load(typeof (IRequiredServiceProvider).FullName) as IDlc;
      this.m_targetInfoProvider = dlc as ITargetInfoProvider;
      this.m_objectProvider = this.CreateOnlineObjectProvider(this.m_targetInfoProvider);
    }

    void IDlc.PreDetach()
    {
    }

    void IOnlineObjectProvider.DeleteDependantOnlineObjects(ISwControllerTarget onlineTarget)
    {
      if (onlineTarget == null)
        throw new ArgumentNullException(nameof (onlineTarget));
      // The membership check lives at this outer layer, so the decorator and OnlineObjectProvider
      // do not repeat it.
      this.ThrowIfTargetDoesNotBelongToWorkingContext(onlineTarget);
      this.m_objectProvider.DeleteDependantOnlineObjects(onlineTarget);
    }

    OnlineErrorState IOnlineObjectProvider.UpdateDependantOnlineObjects(
      ISwControllerTarget onlineTarget)
    {
      if (onlineTarget == null)
        throw new ArgumentNullException(nameof (onlineTarget));
      this.ThrowIfTargetDoesNotBelongToWorkingContext(onlineTarget);
      return this.m_objectProvider.UpdateDependantOnlineObjects(onlineTarget);
    }

    OnlineErrorState IOnlineObjectProvider.UpdateDependantOnlineObjects(
      ISwControllerTarget onlineTarget,
      IObjectTypeInfoCollection desiredTypes)
    {
      if (onlineTarget == null)
        throw new ArgumentNullException(nameof (onlineTarget));
      if (desiredTypes == null)
        throw new ArgumentNullException(nameof (desiredTypes));
      this.ThrowIfTargetDoesNotBelongToWorkingContext(onlineTarget);
      // desiredTypes is checked here and again by OnlineObjectProvider, so a null is rejected
      // before any support filtering.
      return this.m_objectProvider.UpdateDependantOnlineObjects(onlineTarget, desiredTypes);
    }

    bool IOnlineObjectProvider.UpdateDependantOnlineObjectsAsync(
      ISwControllerTarget onlineTarget,
      Action<OnlineErrorState> callback)
    {
      if (onlineTarget == null)
        throw new ArgumentNullException(nameof (onlineTarget));
      if (callback == null)
        throw new ArgumentNullException(nameof (callback));
      this.ThrowIfTargetDoesNotBelongToWorkingContext(onlineTarget);
      // The bool result comes straight from the chain. Targets filtered out by the decorator also
      // yield false.
      return this.m_objectProvider.UpdateDependantOnlineObjectsAsync(onlineTarget, callback);
    }

    bool IOnlineObjectProvider.UpdateDependantOnlineObjectsAsync(
      ISwControllerTarget onlineTarget,
      IObjectTypeInfoCollection desiredTypes,
      Action<OnlineErrorState> callback)
    {
      if (onlineTarget == null)
        throw new ArgumentNullException(nameof (onlineTarget));
      if (desiredTypes == null)
        throw new ArgumentNullException(nameof (desiredTypes));
      if (callback == null)
        throw new ArgumentNullException(nameof (callback));
      this.ThrowIfTargetDoesNotBelongToWorkingContext(onlineTarget);
      return this.m_objectProvider.UpdateDependantOnlineObjectsAsync(onlineTarget, desiredTypes, callback);
    }

    /// <summary>
    /// Uses the stored m_workingContext because this class does not get a WorkingContext property
    /// from DlcBase.
    /// </summary>
    private void ThrowIfTargetDoesNotBelongToWorkingContext(ISwControllerTarget target)
    {
      if (this.m_targetInfoProvider.BelongsToWorkingContext(this.m_workingContext, target))
        return;
      throw new WorkingContextException(string.Format("target object does not belong to this working context. Current working context scope is {0}", (object) this.m_workingContext.Scope));
    }
  }
}

namespace Siemens.Welrator.Lang.Online.ObjectProviders
{
  using IOnlineObjectProvider = Siemens.Welrator.Lang.Online.OfferedServices.IOnlineObjectProvider;

  /// <summary>
  /// Filters calls for targets the support checks reject. Deletion becomes a no-op, synchronous
  /// updates return StoppedLowPriorityError, and asynchronous updates return false without handing
  /// on the callback.
  /// </summary>
  internal class OnlineObjectProviderSupportDecorator : IOnlineObjectProvider
  {
    private readonly IOnlineObjectProvider m_objectProvider;
    private readonly ITargetInfoProvider m_targetInfoProvider;

    /// <summary>
    /// Optional extra check, null by default. It is settable after construction, as
    /// CreateOnlineObjectProvider does only for online projects.
    /// </summary>
    public ICfcPlusFilter CfcPlusFilter { get; set; }

    public OnlineObjectProviderSupportDecorator(
      IOnlineObjectProvider objectProvider,
      ITargetInfoProvider targetInfoProvider)
    {
      if (objectProvider == null)
        throw new ArgumentNullException(nameof (objectProvider));
      if (targetInfoProvider == null)
        throw new ArgumentNullException(nameof (targetInfoProvider));
      this.m_objectProvider = objectProvider;
      this.m_targetInfoProvider = targetInfoProvider;
      this.CfcPlusFilter = (ICfcPlusFilter) null;
    }

    /// <summary>
    /// A target passes only when IECPL is not disabled for it and, if a filter is set, the filter
    /// does not disable it. For example, with IsIECPLDisabledFor false and IsTargetDisabled true,
    /// the first step gives true and the filter turns it to false. The filter is consulted only
    /// when the first test passes.
    /// </summary>
    private bool IsTargetSupported(ISwControllerTarget onlineTarget)
    {
      bool isSupported = !this.m_targetInfoProvider.IsIECPLDisabledFor(onlineTarget);
      if (isSupported && this.CfcPlusFilter != null)
        isSupported &= !this.CfcPlusFilter.IsTargetDisabled(onlineTarget);
      return isSupported;
    }

    public void DeleteDependantOnlineObjects(ISwControllerTarget onlineTarget)
    {
      if (!this.IsTargetSupported(onlineTarget))
        return;
      this.m_objectProvider.DeleteDependantOnlineObjects(onlineTarget);
    }

    /// <summary>
    /// StoppedLowPriorityError, not Failed, marks a target that was skipped on purpose rather than
    /// one whose update went wrong.
    /// </summary>
    public OnlineErrorState UpdateDependantOnlineObjects(ISwControllerTarget onlineTarget) => this.IsTargetSupported(onlineTarget) ? this.m_objectProvider.UpdateDependantOnlineObjects(onlineTarget) : OnlineErrorState.StoppedLowPriorityError;

    public OnlineErrorState UpdateDependantOnlineObjects(
      ISwControllerTarget onlineTarget,
      IObjectTypeInfoCollection desiredTypes)
    {
      return this.IsTargetSupported(onlineTarget) ? this.m_objectProvider.UpdateDependantOnlineObjects(onlineTarget, desiredTypes) : OnlineErrorState.StoppedLowPriorityError;
    }

    public bool UpdateDependantOnlineObjectsAsync(
      ISwControllerTarget onlineTarget,
      Action<OnlineErrorState> callback)
    {
      // For unsupported targets, && returns false before the inner provider is called, so the
      // callback is not passed on.
      return this.IsTargetSupported(onlineTarget) && this.m_objectProvider.UpdateDependantOnlineObjectsAsync(onlineTarget, callback);
    }

    public bool UpdateDependantOnlineObjectsAsync(
      ISwControllerTarget onlineTarget,
      IObjectTypeInfoCollection desiredTypes,
      Action<OnlineErrorState> callback)
    {
      return this.IsTargetSupported(onlineTarget) && this.m_objectProvider.UpdateDependantOnlineObjectsAsync(onlineTarget, desiredTypes, callback);
    }
  }
}
