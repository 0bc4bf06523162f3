namespace Siemens.Welrator.Safety.UI.DomainLogic
{
  using Siemens.Automation.FrameApplication;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.ObjectFrame.Notification;
  using Siemens.Welrator.Safety.Common.Helper;
  using Siemens.Welrator.Safety.Interface;
  using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
  using Siemens.Welrator.Safety.Interface.Exceptions;
  using Siemens.Welrator.Safety.Interface.FOM;
  using Siemens.Welrator.Safety.Interface.SignatureService;
  using Siemens.Welrator.Safety.Interface.Utilities;
  using System;
  using System.Collections.Generic;
  using System.Linq;

  /// <summary>
  /// This domain logic is deliberately not workflow dependent, so it is used as DLC instead of a DLL.
  /// </summary>
  public class EditorDomainLogic : AbstractDlc, IViewDomainLogic, ISignatureGridLogic, IProfiSafeGridLogic, IServiceProvider
  {
    #region Constants and fields
    private const string ShsAttribute = "Failsafe_SafetyHardwareSignatureExpected";
    private const string FHwsAttribute = "Failsafe_F_FunctionalHardwareSignatureExpected";
    private const string FBaseIdAttribute = "Failsafe_F_BaseId";

    /// <summary>
    /// Values are keyed by fixed strings such as "OfflineFccActual". Enum states are stored as int.
    /// The dictionary is cleared on view open and close and whenever ConsistencyChanged fires.
    /// </summary>
    private readonly IDictionary<string, int> m_SignatureUiCacheDictionary = new System.Collections.Concurrent.ConcurrentDictionary<string, int>();

    private bool m_FProgramRegistered;
    private ICoreObject m_FailsafeInfoObject;
    private IFailsafeOnlineService m_FailsafeOnlineService;
    private IFailsafeSignatureService m_FailsafeSignatureService;
    private IConsistencyCheckService m_ConsistencyCheckService;
    private INotificationService m_NotificationService;
    private IFCpu m_OfflineFCpu;
    private NotificationId m_NotificationIdCpuAttributeChanged;
    private bool m_OnlineEventsRegistered;
    #endregion

    #region Constructor
    /// <summary>
    /// The special default constructor is needed for the dlc mechanism.
    /// </summary>
    private EditorDomainLogic()
    {
      this.m_FProgramRegistered = false;
    }
    #endregion

    #region Properties
    /// <summary>
    /// Local accessor, initializes the consistency check service, if not created yet.
    /// </summary>
    private IConsistencyCheckService ConsistencyCheckService
    {
      get
      {
        return this.m_ConsistencyCheckService ?? (this.m_ConsistencyCheckService = this.Resolve<IConsistencyCheckService>());
      }
    }

    /// <summary>
    /// Local accessor, initializes the signature service, if it does not exist yet.
    /// </summary>
    private IFailsafeSignatureService FailsafeSignatureService
    {
      get
      {
        return this.m_FailsafeSignatureService ?? (this.m_FailsafeSignatureService = this.Resolve<IFailsafeSignatureService>());
      }
    }

    /// <summary>
    /// Local accessor, initializes the fonline dlc
    /// </summary>
    private IFOnlineDlc FOnlineDlc
    {
      get
      {
        // Resolved on every access, never stored.
        return this.Resolve<IFOnlineDlc>();
      }
    }

    private IEditorScopeEvaluator EditorScopeEvaluator => Resolve<IEditorScopeEvaluator>();

    /// <summary>
    /// Local accessor, initializes the notification service, if it does not exist yet.
    /// </summary>
    private INotificationService NotificationService
    {
      get
      {
        // May stay null if the core context does not provide the service; the subscribe calls
        // check for null.
        return this.m_NotificationService ?? (this.m_NotificationService = ((IServiceProvider)this.Resolve<ICoreContext>()).GetService(typeof(INotificationService)) as INotificationService);
      }
    }

    /// <summary>
    /// Local accessor, initializes the online event provider.
    /// </summary>
    private IOnlineEventProvider OnlineEventProvider
    {
      get
      {
        return this.Resolve<IOnlineEventProvider>();
      }
    }

    /// <summary>
    /// Returns true if the default value scope is valid. This can only be a transient online object
    /// or a root which is not set to "download to devices" yet.
    /// </summary>
    private bool IsDefaultValueScope
    {
      get
      {
        EditorScope scope = this.EditorScopeEvaluator.EvaluateEditorScope(m_FailsafeInfoObject);
        return scope == EditorScope.Offline || scope == EditorScope.Unknown;
      }
    }

    /// <summary>
    /// Gets the online service
    /// </summary>
    private IFailsafeOnlineService FailsafeOnlineService
    {
      get
      {
        // The online service is bound to ControllerTargetOfFailsafeInfo, so it must not be read
        // before SetPayload has set the target.
        return this.m_FailsafeOnlineService ?? (this.m_FailsafeOnlineService = this.Resolve<IFOnlineDlc>().GetOrCreateFailsafeOnlineService(this.ControllerTargetOfFailsafeInfo));
      }
    }
    #endregion

    #region IViewDomainLogic Members
    #region override
    protected override void OnPostAttach()
    {
      base.Register<IConsistencyCheckService>(Siemens.Welrator.Safety.Interface.Dlcs.ConsistencyCheckService);
      base.Register<IFailsafeSignatureService>(Siemens.Welrator.Safety.Interface.Dlcs.FailsafeSignatureService);
      base.Register<IFOnlineDlc>(Siemens.Welrator.Safety.Interface.Dlcs.FOnlineDlc);
      base.Register<IEditorScopeEvaluator>(Siemens.Welrator.Safety.Interface.Dlcs.EditorScopeEvaluator);
      base.Register<ICoreContext>(Siemens.Welrator.Safety.Interface.Dlcs.CoreContext);
      base.Register<IOnlineEventProvider>(Siemens.Welrator.Safety.Interface.Dlcs.OnlineEventProvider);
    }

    protected override void OnPreDetach()
    {
      this.UnregisterFProgramChanged();
    }
    #endregion override

    /// <summary>
    /// Sets the payload after the view was created.
    /// </summary>
    /// <param name="payload">The payload.</param>
    void IViewDomainLogic.SetPayload(object payload)
    {
      var editorPayload = payload as SafetyViewPayload;
      if (editorPayload == null)
      {
        throw new ArgumentException("The payload must be of type SafetyEditorPayloadObject!");
      }

      this.m_FailsafeInfoObject = editorPayload.FailsafeInfo;
      this.ControllerTargetOfFailsafeInfo = this.m_FailsafeInfoObject.GetTarget();
      // TryCreate leaves m_OfflineFCpu null when the target is not an F-CPU. The register and
      // unregister paths check for that.
      this.FailsafeObjectFactory.TryCreate<IFCpu>(ControllerTargetOfFailsafeInfo, out this.m_OfflineFCpu);
    }

    /// <summary>
    /// This method is called when the view is created and when it is closed.
    /// </summary>
    /// <param name="view">The view.</param>
    void IViewDomainLogic.SetView(IView view)
    {
      if (view == null)
      {
        // View closing
        this.UnRegisterConsistencyChanged();
        this.UnRegisterOnlineEventProviderEvents();
        this.UnRegisterOnlineDataChangedEvent();
      }
      else
      {
        // View open
        this.RegisterConsistencyChanged();
        this.RegisterOnlineEventProviderEvents();
        this.RegisterOnlineDataChangedEvent();
        this.RegisterFProgramChanged();
      }

      // Clearing on both open and close means a reopened view never shows values cached during an
      // earlier session.
      this.ClearSignatureCache();
    }
    #endregion

    #region IServiceProvider Members
    /// <summary>
    /// Returns the service that is registered under the specified type. Currently no service is given.
    /// </summary>
    /// <param name="serviceType">The type of the requested service.</param>
    /// <returns>The service itself or null.</returns>
    object IServiceProvider.GetService(Type serviceType)
    {
      return null;
    }
    #endregion IServiceProvider Members

    #region IDomainLogic Members
    /// <summary>
    /// This event is fired when the consistency data changes.
    /// </summary>
    public event EventHandler<FailsafeSignatureEventArgs> ConsistencyChanged;

    /// <summary>
    /// Gets the offline F-CPU object of the target represented by the FailsafeInfo
    /// </summary>
    public IFCpu OfflineFCpu
    {
      get { return this.m_OfflineFCpu; }
    }

    /// <summary>
    /// Gets the last offline compile time.
    /// </summary>
    /// <returns>Returns the offline compile time.</returns>
    DateTime ISignatureGridLogic.GetOfflineCompileTime()
    {
      IFCpu fCpu = this.FailsafeObjectFactory.Create<IFCpu>(this.ControllerTargetOfFailsafeInfo);

      if (fCpu.FailsafeProgram.Compiled)
      {
        return fCpu.FailsafeProgram.CompileTime;
      }

      // DateTime(0) stands for "not compiled" to the grid.
      return new DateTime(0);
    }

    int ISignatureGridLogic.GetOfflineOverallFunctionalSignature()
    {
      return this.GetOfflineFunctionalSignatureAttribute("OfflineOverallFunctionalSignature");
    }

    int ISignatureGridLogic.GetOfflineSoftwareFunctionalSignature()
    {
      return this.GetOfflineFunctionalSignatureAttribute("OfflineSoftwareFunctionalSignature");
    }

    int ISignatureGridLogic.GetOfflineHardwareFunctionalSignature()
    {
      return this.GetOfflineFunctionalSignatureAttribute("OfflineHardwareFunctionalSignature");
    }

    int ISignatureGridLogic.GetOfflineCommunicationPropertiesSignature()
    {
      return this.GetOfflineFunctionalSignatureAttribute("OfflineCommunicationPropertiesSignature");
    }

    int ISignatureGridLogic.GetOfflineCommunicationAdressSignature()
    {
      return this.GetOfflineFunctionalSignatureAttribute("OfflineCommunicationAdressSignature");
    }

    /// <summary>
    /// Checks whether the offline and the online version are equal.
    /// </summary>
    /// <returns>Returns true if both versions are equal.</returns>
    bool ISignatureGridLogic.AreVersionsOnlineOfflineEqual()
    {
      int offlineFccActual = GetOfflineFccActual();

      // At the moment .ToString("X8") is used for formating signature. We consider 0 as a not valid value,
      // so this value is simply shown as it is.
      if (offlineFccActual == 0)
      {
        return false;
      }

      int onlineFccConfig;

      // The cached online FCC config is kept until ClearSignatureCache runs, so the comparison can
      // return a stale result until an event fires ConsistencyChanged.
      if (!this.m_SignatureUiCacheDictionary.TryGetValue("OnlineFccConfig", out onlineFccConfig))
      {
        // The uint from the service is cast to int so it can be compared with the offline value,
        // which is stored the same way. Large values wrap to negative numbers, but both sides wrap
        // alike, so equality still holds.
        onlineFccConfig = (int)this.GetOnlineFccConfig();
        // Add throws on a duplicate key. This stays safe only because the TryGetValue above missed
        // and no other path stores "OnlineFccConfig".
        this.m_SignatureUiCacheDictionary.Add("OnlineFccConfig", onlineFccConfig);
      }

      return onlineFccConfig == offlineFccActual;
    }

    /// <summary>
    /// Returns the overall online value by calling one of the different methods depending on the online consistency state.
    /// </summary>
    /// <returns>Returns the online signature value.</returns>
    int ISignatureGridLogic.GetOnlineOverallSignature()
    {
      int overallSignature = 0;

      // Offline or unknown editor scope has no online signature to show, so 0 is returned without
      // touching the online service or the cache.
      if (this.IsDefaultValueScope)
      {
        return overallSignature;
      }

      if (IecplUtilitiesWrapper.GetInstance().IsPlusPLC(this.ControllerTargetOfFailsafeInfo))
      {
        if (!this.m_SignatureUiCacheDictionary.TryGetValue("OnlinePlusOverallSignature", out overallSignature))
        {
          overallSignature = this.GetOnlinePlusOverallSignature();
          this.m_SignatureUiCacheDictionary.Add("OnlinePlusOverallSignature", overallSignature);
        }
        return overallSignature;
      }
      else if (IecplUtilitiesWrapper.GetInstance().IsClassicPLC(this.ControllerTargetOfFailsafeInfo))
      {
        var onlineConsistencyState = this.GetOnlineConsistencyState();

        // An overall signature is shown only in the two NotDownloaded states. Every other state
        // returns 0 and is not cached, so it is checked again on the next call.
        if (onlineConsistencyState != FailsafeConsistencyState.ConsistentNotDownloaded && onlineConsistencyState != FailsafeConsistencyState.InconsistentNotDownloaded)
        {
          return 0;
        }

        if (!m_SignatureUiCacheDictionary.TryGetValue("OnlineClassicOverallSignature", out overallSignature))
        {
          overallSignature = this.GetOnlineClassicOverallSignature();
          m_SignatureUiCacheDictionary.Add("OnlineClassicOverallSignature", overallSignature);
        }
        return overallSignature;
      }
      else
      {
        // A target that is neither a Plus nor a Classic PLC is not supported by the signature
        // grid.
        throw new InvalidOperationException("We must have a classic or plus PLC here.");
      }
    }

    /// <summary>
    /// Get the offline consistency state.
    /// </summary>
    /// <returns>The offline consistency state.</returns>
    FailsafeConsistencyState ISignatureGridLogic.GetOfflineConsistencyState()
    {
      FailsafeConsistencyState state = FailsafeConsistencyState.Unknown;

      // A transient controller target has no offline consistency state, so Unknown is returned and
      // nothing is cached.
      if (ControllerTargetOfFailsafeInfo.IsTransient)
      {
        return state;
      }

      int value;
      if (m_SignatureUiCacheDictionary.TryGetValue("OfflineConsistencyState", out value))
      {
        state = (FailsafeConsistencyState)value;
      }
      else
      {
        state = this.ConsistencyCheckService.GetConsistencyStateCached(this.FailsafeObjectFactory.Create<IFCpu>(this.ControllerTargetOfFailsafeInfo));
        // The indexer is used here, not Add, so a concurrent fill of the same key overwrites it
        // instead of throwing.
        m_SignatureUiCacheDictionary["OfflineConsistencyState"] = (int)state;
      }

      return state;
    }

    FailsafeConsistencyState ISignatureGridLogic.GetOnlineConsistencyState()
    {
      return this.GetOnlineConsistencyState();
    }

    IFailsafeOnlineService ISignatureGridLogic.FailsafeOnlineService
    {
      get { return this.FailsafeOnlineService; }
    }
    #endregion IDomainLogic Members

    #region IProfiSafeGridLogic

    /// <summary>
    /// Gets the failsafe controller target of failsafe info.
    /// </summary>
    /// <value>
    /// The failsafe controller target of failsafe info.
    /// </value>
    public ICoreObject ControllerTargetOfFailsafeInfo { get; private set; }

    /// <summary>
    /// This event is fired when the BaseId has changed.
    /// </summary>
    public event EventHandler<FailsafeBaseIdEventArgs> BaseIdChanged;

    /// <summary>
    /// Gets the offline F-BaseId
    /// </summary>
    long IProfiSafeGridLogic.GetOfflineFBaseId()
    {
      try
      {
        // The F-CPU was created once in SetPayload and may be null if TryCreate failed there.
        return this.m_OfflineFCpu?.FBaseId ?? 0;
      }
      catch (FomException)
      {
        // This may happen, if no F-PLC
        return 0;
      }
    }

    /// <summary>
    /// Gets the online FBaseId
    /// </summary>
    /// <param name="fBaseID">The online BaseID</param>
    /// <returns>A value indicating whether the online FBaseId could be read</returns>
    bool IProfiSafeGridLogic.TryGetFBaseId(out long fBaseID)
    {
      return this.FailsafeOnlineService.TryGetFBaseId(out fBaseID);
    }

    /// <summary>
    /// Gets the online service
    /// </summary>
    IFailsafeOnlineService IProfiSafeGridLogic.FailsafeOnlineService
    {
      get { return this.FailsafeOnlineService; }
    }
    #endregion IProfiSafeGridLogic

    #region Helper
    private FailsafeConsistencyState GetOnlineConsistencyState()
    {
      FailsafeConsistencyState state = FailsafeConsistencyState.Unknown;

      if (this.IsDefaultValueScope)
      {
        return state;
      }

      IUnspecificOnlineCpu onlineCpu;
      if (!TryGetOnlineCpu(out onlineCpu))
      {
        return state;
      }

      int cachedValue;
      if (m_SignatureUiCacheDictionary.TryGetValue("OnlineConsistencyState", out cachedValue))
      {
        state = (FailsafeConsistencyState)cachedValue;
      }
      else
      {
        state = this.ConsistencyCheckService.GetConsistencyState(onlineCpu);
        // Add throws if "OnlineConsistencyState" was stored in the meantime. The miss check above
        // is the only guard.
        m_SignatureUiCacheDictionary.Add("OnlineConsistencyState", (int)state);
      }
      return state;
    }

    /// <summary>
    /// Gets the offline FCC actual.
    /// </summary>
    /// <returns>The offline FCC actual.</returns>
    private int GetOfflineFccActual()
    {
      IFCpu offlineTargetFCpu = this.FailsafeObjectFactory.Create<IFCpu>(this.ControllerTargetOfFailsafeInfo);
      // An uncompiled program has no FCC actual. 0 is returned without caching, so it is
      // recomputed once the program compiles.
      if (!offlineTargetFCpu.FailsafeProgram.Compiled)
      {
        return 0;
      }

      int offlineFccActual;

      if (!this.m_SignatureUiCacheDictionary.TryGetValue("OfflineFccActual", out offlineFccActual))
      {
        offlineFccActual = (int)this.FailsafeSignatureService.CalculateFccActual(offlineTargetFCpu, false);
        this.m_SignatureUiCacheDictionary.Add("OfflineFccActual", offlineFccActual);
      }

      return offlineFccActual;
    }

    /// <summary>
    /// Gets the overall signature for an online F-PLC.
    /// </summary>
    /// <returns>The online overall signature.</returns>
    private int GetOnlinePlusOverallSignature()
    {
      // If the PLC is not consistent, we can't determine a proper value
      var consistencyState = this.GetOnlineConsistencyState();

      // This check runs before the cache entry in GetOnlineOverallSignature is written, so a 0
      // from here is cached under "OnlinePlusOverallSignature" until the next clear.
      if (consistencyState != FailsafeConsistencyState.ConsistentNotDownloaded && consistencyState != FailsafeConsistencyState.InconsistentNotDownloaded)
      {
        return 0;
      }

      try
      {
        // Passing false presumably avoids a cached result; the uint is cast to int for the int
        // cache.
        return (int)this.FailsafeOnlineService.GetOverallSignature(false);
      }
      catch (FOnlineException)
      {
        // Never mind which exception was thrown. Only value that we can show is 0
        return 0;
      }
      finally
      {
        // Runs on success and on FOnlineException alike, so temporary connections opened by
        // GetOverallSignature are never left open. Other exceptions still propagate after this.
        this.FailsafeOnlineService.CloseTemporaryConnections();
      }
    }

    /// <summary>
    /// Gets the overall signature for an online F-PLC.
    /// </summary>
    /// <returns>The online overall signature.</returns>
    private int GetOnlineClassicOverallSignature()
    {
      IUnspecificOnlineCpu onlineFCpu;
      return TryGetOnlineCpu(out onlineFCpu) ? (int)this.FailsafeSignatureService.CalculateOverallSignature(onlineFCpu, true) : 0;
    }

    /// <summary>
    /// Gets the FCC configuration of an online F-PLC.
    /// </summary>
    /// <returns>The FCC online configuration.</returns>
    private uint GetOnlineFccConfig()
    {
      uint overallSignature = 0;

      if (this.FailsafeOnlineService.IsAssociatedPlcOnline)
      {
        overallSignature = this.FailsafeOnlineService.GetFccConfig(false);
      }

      // Called even when the PLC is offline and no read happened.
      this.FailsafeOnlineService.CloseTemporaryConnections();

      return overallSignature;
    }

    /// <summary>
    /// Gets the onlineCpu for the F-CPU in our editor
    /// </summary>
    /// <param name="onlineCpu">returned online cpu</param>
    /// <returns>True in case we could create the online cpu</returns>
    private bool TryGetOnlineCpu(out IUnspecificOnlineCpu onlineCpu)
    {
      ICoreObject onlineObject = this.ControllerTargetOfFailsafeInfo;
      // The target may already be the online object. Otherwise the matching online object is
      // looked up first, so TryCreate always gets an online object.
      if (!this.FailsafeOnlineService.IsOnlineObject(onlineObject))
      {
        onlineObject = this.FOnlineDlc.GetOnlineObject(this.ControllerTargetOfFailsafeInfo);
      }

      return this.FailsafeObjectFactory.TryCreate(onlineObject, out onlineCpu);
    }

    private bool IsRelevantHwChange(IObjectChanges objectChanges)
    {
      if (objectChanges.IsAttributesChanged)
      {
        IEnumerable<IAttributeChange> changes = objectChanges.GetChangedAttributes().
                                                  Where(t => (t.AttributeName == ShsAttribute) || (t.AttributeName == FHwsAttribute));
        foreach (var change in changes)
        {
          // Only the first matching change decides the result; if both hardware signature
          // attributes changed, the second one is never read. The value is read through the online
          // interface, and a value of 0 counts as not relevant.
          return (uint)((IGenericAttributeSet)ControllerTargetOfFailsafeInfo.GetAttributeSet(change.AttributeSetInfo, GenericInterfaceMode.OnlineInterface, GenericAccessMode.Read)).GetAttribute(change.AttributeName) != 0u;
        }
      }

      return false;
    }

    /// <summary>
    /// This method resets the signature UI cache. Must be called when the signature data change. So the expected 
    /// behavior of this class is preserved.
    /// </summary>
    private void ClearSignatureCache()
    {
      this.m_SignatureUiCacheDictionary.Clear();
    }

    private void FProgram_Changed(object sender, EventArgs args)
    {
      this.FireConsistencyChanged();
    }

    private int GetOfflineFunctionalSignatureAttribute(string offlineFunctionalSignatureAttribute)
    {
      if (!IecplUtilitiesWrapper.GetInstance().IsClassicPLC(ControllerTargetOfFailsafeInfo))
      {
        return GetPlusOfflineFunctionalSignatureAttribute(offlineFunctionalSignatureAttribute);
      }

      return GetClassicOfflineFunctionalSignatureAttribute(offlineFunctionalSignatureAttribute);
    }

    private int GetPlusOfflineFunctionalSignatureAttribute(string offlineFunctionalSignatureAttribute)
    {

      if (!s_OfflinePlusFunctionalSignatureAttributes.Contains(offlineFunctionalSignatureAttribute))
      {
        throw new InvalidOperationException(offlineFunctionalSignatureAttribute + " is no a valid offlineFunctionalSignatureAttribute");
      }

      IFCpu fCpu = this.FailsafeObjectFactory.Create<IFCpu>(this.ControllerTargetOfFailsafeInfo);

      int cachedValue;
      // Only the overall key is probed because FillSignaturesInCache adds all five keys at once; a
      // Plus value is therefore either fully cached or not cached at all.
      if (!this.m_SignatureUiCacheDictionary.TryGetValue("OfflineOverallFunctionalSignature", out cachedValue))
      {
        // FillSignaturesInCache uses Add, so it must only run while the overall key is absent; a
        // second fill without a clear would throw on the duplicate key.
        this.FillSignaturesInCache(fCpu);
      }
      // Read with the indexer on purpose: the name was checked against
      // s_OfflinePlusFunctionalSignatureAttributes above, so after the fill the key is always
      // present.
      return this.m_SignatureUiCacheDictionary[offlineFunctionalSignatureAttribute];
    }

    private int GetClassicOfflineFunctionalSignatureAttribute(string offlineFunctionalSignatureAttribute)
    {
      // A Classic PLC only provides the overall functional signature. Asking for any of the other
      // four grid values throws.
      if (!"OfflineOverallFunctionalSignature".Equals(offlineFunctionalSignatureAttribute))
      {
        throw new InvalidOperationException(offlineFunctionalSignatureAttribute + " is no a valid offlineFunctionalSignatureAttribute");
      }

      IFCpu fCpu = this.FailsafeObjectFactory.Create<IFCpu>(this.ControllerTargetOfFailsafeInfo);

      // Returns 0 without caching when the program is not compiled, so a later compile is picked
      // up even without a cache clear.
      if (!fCpu.FailsafeProgram.Compiled)
      {
        return 0;
      }

      int cachedValue;

      if (!this.m_SignatureUiCacheDictionary.TryGetValue("OfflineOverallFunctionalSignature", out cachedValue))
      {
        cachedValue = (int)fCpu.FailsafeProgram.OverallSignature;
        this.m_SignatureUiCacheDictionary.Add("OfflineOverallFunctionalSignature", cachedValue);
      }

      return cachedValue;
    }

    private void FillSignaturesInCache(IFCpu fCpu)
    {
      IFunctionalSignatures functionalSignatures = this.FailsafeSignatureService.CalculateFunctionalSignatures(fCpu, true);

      this.m_SignatureUiCacheDictionary.Add("OfflineOverallFunctionalSignature", (int)functionalSignatures.FunctionalOverallSignature);
      this.m_SignatureUiCacheDictionary.Add("OfflineSoftwareFunctionalSignature", (int)functionalSignatures.FunctionalSoftwareSignature);
      this.m_SignatureUiCacheDictionary.Add("OfflineHardwareFunctionalSignature", (int)functionalSignatures.FunctionalHardwareSignature);
      this.m_SignatureUiCacheDictionary.Add("OfflineCommunicationPropertiesSignature", (int)functionalSignatures.CommunicationPropertiesSignature);
      this.m_SignatureUiCacheDictionary.Add("OfflineCommunicationAdressSignature", (int)functionalSignatures.CommunicationAdressSignature);
    }

    private void RegisterCpuAttributeChange()
    {
      if (this.NotificationService != null)
      {
        this.m_NotificationIdCpuAttributeChanged = this.NotificationService.SubscribeNotification(NotificationType.Model, ModelChangeTypes.Changed, this.ControllerTargetOfFailsafeInfo, this.OnCpuAttributeChanged);
      }
    }

    private void UnregisterCpuAttributeChange()
    {
      if (this.NotificationService != null)
      {
        this.NotificationService.UnsubscribeNotification(this.m_NotificationIdCpuAttributeChanged);
      }
    }

    private void RegisterFProgramChanged()
    {
      // The guard makes repeated SetView calls subscribe only once. OnPreDetach undoes this
      // through UnregisterFProgramChanged.
      if (!this.m_FProgramRegistered)
      {
        this.m_FProgramRegistered = true;

        if (this.m_OfflineFCpu != null)
        {
          ((IOverallSignatureEvent)this.ConsistencyCheckService).SubscribeOverallSignatureChanged(this.m_OfflineFCpu, this.FProgram_Changed);
        }
        this.RegisterCpuAttributeChange();
      }
    }

    private void UnregisterFProgramChanged()
    {
      // SetView(null) does not unsubscribe these events; only detach does, and only once, as the
      // flag is reset below.
      if (this.m_FProgramRegistered)
      {
        if (this.m_OfflineFCpu != null)
        {
          ((IOverallSignatureEvent)this.ConsistencyCheckService).UnsubscribeOverallSignatureChanged(this.m_OfflineFCpu, this.FProgram_Changed);
        }
        this.UnregisterCpuAttributeChange();
        this.m_FProgramRegistered = false;
      }
    }

    private void RegisterConsistencyChanged()
    {
      // The class listens to its own ConsistencyChanged event. Every fire clears the cache before
      // other subscribers reread values, provided this handler was added first.
      this.ConsistencyChanged += this.OnConsistencyChanged;
    }

    private void UnRegisterConsistencyChanged()
    {
      this.ConsistencyChanged -= this.OnConsistencyChanged;
    }

    private void UnRegisterOnlineEventProviderEvents()
    {
      if (m_OnlineEventsRegistered)
      {
        this.OnlineEventProvider.UnsubscribeOnlineStateChangedEvent(this.ControllerTargetOfFailsafeInfo, this.OnlineEventProviderCallback);
        this.OnlineEventProvider.UnSubscribeMultiESChangeEvent(this.ControllerTargetOfFailsafeInfo, MultiEsChangedCallBack);
        m_OnlineEventsRegistered = false;
      }
    }

    private void RegisterOnlineEventProviderEvents()
    {
      // May be STOP, MRES or RUN,
      // so we need to register for online update
      EditorScope scope = this.EditorScopeEvaluator.EvaluateEditorScope(m_FailsafeInfoObject);
      // Unknown scope never subscribes. m_OnlineEventsRegistered records this, so the unregister
      // call does nothing in that case.
      if (scope == EditorScope.Offline || scope == EditorScope.Online)
      {
        this.OnlineEventProvider.SubscribeOnlineStateChangedEvent(this.ControllerTargetOfFailsafeInfo, this.OnlineEventProviderCallback, OnlineEventPriority.High);
        this.OnlineEventProvider.SubscribeMultiESChangeEvent(this.ControllerTargetOfFailsafeInfo, MultiEsChangedCallBack);
        m_OnlineEventsRegistered = true;
      }
    }

    private void RegisterOnlineDataChangedEvent()
    {
      this.FailsafeOnlineService.FailsafeOnlineDataChanged += this.OnFailsafeOnlineDataChanged;
    }

    private void UnRegisterOnlineDataChangedEvent()
    {
      this.FailsafeOnlineService.FailsafeOnlineDataChanged -= this.OnFailsafeOnlineDataChanged;
    }

    private void MultiEsChangedCallBack(OnlineValueChanged valueChange)
    {
      // Only a change in the multi-ES count counts; other flags in the same notification are
      // ignored.
      const OnlineValueChanged ConnectionFlag = OnlineValueChanged.MultiESCount;
      if (valueChange.HasFlag(ConnectionFlag))
      {
        this.FireConsistencyChanged();
      }
    }

    #region Event handling

    private void OnCpuAttributeChanged(NotificationType notificationType, ModelChangeTypes changeType, IModelChanges modelChanges)
    {
      // Changes that arrive while the failsafe info is being deleted are ignored, so nothing is
      // read from a disappearing object.
      if (this.m_FailsafeInfoObject.IsDeleting || this.m_FailsafeInfoObject.IsDeleted)
      {
        return;
      }

      if (IsRelevantHwChange(modelChanges.GetObjectChanges(ControllerTargetOfFailsafeInfo.Id)))
      {
        // The service's cached signature is reset before firing, so the cache clear that follows
        // recomputes from fresh hardware values.
        this.FailsafeSignatureService.ResetCachedSignature(this.m_OfflineFCpu);
        FireConsistencyChanged();
      }

      // The change set is queried again for the F_BaseId attribute. A base ID change fires
      // BaseIdChanged, independently of any consistency event.
      string matches= modelChanges.GetObjectChanges(ControllerTargetOfFailsafeInfo.Id).GetChangedAttributes().
                                                          Where(t => t.AttributeName == FBaseIdAttribute).Select(x => x.AttributeName).FirstOrDefault();

      if (string.Equals(matches, FBaseIdAttribute))
      {
        FireBaseIdChanged();
      }
    }
    
    private void OnlineEventProviderCallback(OnlineState onlineState, ICoreObject onlineTarget)
    {
      this.FireConsistencyChanged();
    }

    private void OnFailsafeOnlineDataChanged(object sender, OnlineDataChangedStatusEventArgs onlineDataChangedStatusEventArgs)
    {
      this.FireConsistencyChanged();
    }

    private void OnConsistencyChanged(object sender, FailsafeSignatureEventArgs failsafeSignatureEventArgs)
    {
      this.ClearSignatureCache();
    }
    #endregion Event handling
    #endregion Helper

    #region Fire
    private void FireConsistencyChanged()
    {
      ConsistencyChanged?.Invoke(this, new FailsafeSignatureEventArgs(this.ControllerTargetOfFailsafeInfo.Id));
    }

    private void FireBaseIdChanged()
    {
      BaseIdChanged?.Invoke(this, new FailsafeBaseIdEventArgs(this.ControllerTargetOfFailsafeInfo.Id));
    }
    #endregion

    private static readonly HashSet<string> s_OfflinePlusFunctionalSignatureAttributes = new HashSet<string>
        { "OfflineOverallFunctionalSignature",
          "OfflineSoftwareFunctionalSignature",
          "OfflineHardwareFunctionalSignature",
          "OfflineCommunicationPropertiesSignature",
          "OfflineCommunicationAdressSignature" };
  }
}
