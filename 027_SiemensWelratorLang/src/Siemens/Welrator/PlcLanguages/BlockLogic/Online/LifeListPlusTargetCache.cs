/*
 * Keeps a per-controller cache of online block objects, keyed by an integer built from block class
 * and number, and keeps it in step with what the controller reports. Connections are
 * reference-counted: the first successful Connect opens the connection surrogate, the OMSpFactory
 * and the RID service, and the last Disconnect releases them. ReadBlocks legitimates on the
 * synchronize context and hands the factory to CacheUpdate, which calls back through
 * IOnlinePlusTargetCacheUpdateCallback into MergeWithCacheObjects. That merge runs in time-sliced
 * steps on the synchronize context, taking high-priority blocks first, and then cleans the cache
 * and propagates offline/online matches. For each block, MergeWithCacheObjectImpl either updates
 * the cached core object in place or deletes and recreates it, depending on type, subtype,
 * namespace, unit and library derivation.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library.Interfaces;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.DomainServices.Util.BL;
using Siemens.Automation.Features;
using Siemens.Automation.Security.AuditLog;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Hwcn;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.RidService;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Documents.DocumentService.Internal;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Welrator.Lang.Loader.PlcContent.Providers;
using Siemens.Welrator.Lang.Library.SystemLibrary.Interfaces;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.ExtensionService;
using Siemens.Welrator.Lang.Model.ExtensionService.LifeList;
using Siemens.Welrator.Lang.Online;
using Siemens.Welrator.Lang.Online.Adapters;
using Siemens.Welrator.Lang.Online.Adapters.Connectivity.Oms;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.Internal;
using Siemens.Welrator.Lang.Online.Matching;
using Siemens.Welrator.Lang.Online.RequiredServices;
using Siemens.Welrator.Lang.OOC;
using Siemens.Welrator.Lang.PLInternal;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.SwTarget.Interfaces;
using Siemens.Welrator.Lang.Symbols.Internal;
using Siemens.Welrator.Lang.Toolbox.DotNet;
using Siemens.Welrator.Lang.Toolbox.Tia;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.OfflineOnlineStatusObserver;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.OnlineReader;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;
using Siemens.Welrator.PlcLanguages.InfrastructureClasses.Online;
using Siemens.Welrator.PlcLanguages.InfrastructureClasses.PlcEntitySupport;
using Siemens.Welrator.PlcLanguages.LogonHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Online.RidService;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.Resources;
using Siemens.Welrator.PlcLanguages.ScratchCompilerPlusConnector.Schema;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using IConnectionService = Siemens.Welrator.Lang.Online.RequiredServices.IConnectionService;
using DataBlockTechnology = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DataBlockTechnology;
using Globals = Siemens.Welrator.PlcLanguages.Online.Globals;
using Action = System.Action;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
  /// <summary>
  /// The base is TargetCache, and the class is also the callback target of its own CacheUpdate,
  /// which the constructor creates with this instance.
  /// </summary>
  internal class LifeListPlusTargetCache :
    TargetCache,
    IOnlinePlusTargetCacheUpdateCallback
  {
    /// <summary>
    /// Guards only UpdateDictionary. Connect and Disconnect lock on this instance instead, so the
    /// two locks are independent of each other.
    /// </summary>
    private readonly object m_LockObject = new object();
    /// <summary>
    /// Number of successful Connect calls not yet balanced by Disconnect. The surrogate, factory
    /// and RID service are only kept while it is above zero.
    /// </summary>
    private int m_NumberOfConnects;
    /// <summary>
    /// Bound to the client session of the current connection. It is created in AfterConnect and
    /// disposed when a first connect fails or on the last Disconnect.
    /// </summary>
    private OMSpFactory m_OMSPlusFactory;
    protected IMDDServiceFactoryInternal m_MddServiceFactory;
    protected IMDDService m_MddService;
    /// <summary>
    /// Cookie returned by CreateSpecificMDDServiceInstance. UnInitMDDService needs it to unregister
    /// that instance.
    /// </summary>
    protected int m_MddServiceCookie;
    /// <summary>
    /// Created lazily, either in AfterConnect or in GetOnlineDocumentContent, and cleared on the
    /// last Disconnect. While it is null, GetBlockRid yields RID 0.
    /// </summary>
    protected IRidService m_RidService;
    /// <summary>
    /// Records whether the latest ReadBlocks run obtained Level_1 legitimation.
    /// </summary>
    protected bool m_LastReadWithReadAccess;
    protected ICoreExtensionFacade m_CoreExtensionFacade;
    private readonly IConnectionService m_ConnectionService;
    /// <summary>
    /// Owns the live connection. OMSConnection reads through it, so it is null whenever this field
    /// is null.
    /// </summary>
    private IOmsConnectionSurrogate m_ConnectionSurrogate;
    protected IOnlineTagTableService m_TagTableService;
    protected IOnlineDocumentService m_DocumentService;

    internal OmspErrorHandling m_ErrorHandling = new OmspErrorHandling();

    /// <summary>
    /// Creates the MDD service on first use. The value is null when the download attributes are not
    /// of the plus type, because of the as-cast.
    /// </summary>
    protected IMDDPlusServiceDownload MddServicePlusDownload
    {
      get
      {
        if (m_MddService == null)
          this.InitMDDService();
        return (object) m_MddService.DownloadAttributes as IMDDPlusServiceDownload;
      }
    }

    /// <summary>
    /// Same lazy creation as MddServicePlusDownload, but exposing the edit attributes; null when
    /// they are not of the plus type.
    /// </summary>
    protected IMDDPlusServiceEdit MddServicePlusEdit
    {
      get
      {
        if (m_MddService == null)
          this.InitMDDService();
        return (object) m_MddService.EditAttributes as IMDDPlusServiceEdit;
      }
    }

    protected OMSpFactory OMSPlusFactory
    {
      get => m_OMSPlusFactory;
      set => m_OMSPlusFactory = value;
    }

    /// <summary>
    /// Null while no connection is held, meaning before the first Connect, after the last
    /// Disconnect or after a failed first connect.
    /// </summary>
    protected IOMSConnection OMSConnection
    {
      get => m_ConnectionSurrogate?.OmsConnection;
    }

    /// <summary>
    /// Created once in the constructor with this cache as its callback, so block reads it performs
    /// come back into MergeWithCacheObjects.
    /// </summary>
    protected OnlinePlusTargetCacheUpdate CacheUpdate { get; private set; }

    /// <summary>
    /// All required services are resolved once from the DLC resolver here. A service that cannot be
    /// resolved at construction stays null for the life of the cache.
    /// </summary>
    internal LifeListPlusTargetCache(
      ISwControllerPlusTarget onlineTarget,
      IWorkingContext workingContext,
      ICoreExtensionFacade coreExtensionFacade)
      : base(onlineTarget)
    {
      m_CoreExtensionFacade = coreExtensionFacade;
      m_ConnectionService = workingContext.DlcResolver.Get<IConnectionService>();
      this.CacheUpdate = new OnlinePlusTargetCacheUpdate(this);
      this.m_TagTableService = workingContext.DlcResolver.Get<IOnlineTagTableService>();
      this.m_DocumentService = workingContext.DlcResolver.Get<IOnlineDocumentService>();
    }

    /// <summary>
    /// The factory is null when the service was never initialized, so the null-conditional keeps
    /// this safe to call before InitMDDService.
    /// </summary>
    protected void UnInitMDDService()
    {
      m_MddServiceFactory?.UnRegisterSpecificMDDServiceInstance(m_MddServiceCookie);
      m_MddService = null;
    }

    /// <summary>
    /// Does nothing without a working context. The factory is loaded only once, and any existing
    /// service instance is unregistered before a new one is created, so only one cookie is
    /// registered at a time.
    /// </summary>
    protected void InitMDDService()
    {
      if (IWorkingContext != null)
      {
        if (m_MddServiceFactory == null)
          m_MddServiceFactory = IWorkingContext.DlcManager.Load("Siemens.Welrator.PlcLanguages.BlockLogic.MDDServiceFactory") as IMDDServiceFactoryInternal;
        if (m_MddServiceFactory == null)
          throw new BlockLogicException("Error getting MddServiceFactory!");
        if (m_MddService != null)
          this.UnInitMDDService();
        m_MddService = m_MddServiceFactory.CreateSpecificMDDServiceInstance(ControllerTarget, out m_MddServiceCookie);
      }
    }

    /// <summary>
    /// Runs on the synchronize context only while the cache is alive. If the call is not invoked,
    /// the result is false.
    /// </summary>
    bool IOnlinePlusTargetCacheUpdateCallback.IsOnlinePlcReachableDueToEsVersion(
      ICoreObject onlineOrOfflineControllertarget)
    {
      InvocationResult<bool> invocationResult = SynchronizeContext.InvokeIf(new Func<bool>(IsAlive), (Func<ICoreObject, bool>) (onlineOrOfflineTarget =>
      {
        // Targets that are neither online objects nor card reader slots are treated as offline and
        // compared with the offline/online explanation provider. An ES version difference makes
        // the PLC unreachable.
        if (!onlineOrOfflineTarget.IsTypeOf(typeof (OnlineObjectData)) && !onlineOrOfflineTarget.IsTypeOf(typeof (CardReaderSlotData)))
          return new OnlineOfflineCompareStateExplanationProvider(onlineOrOfflineTarget, (ICompatibilityVersionProviderCache) null).GetStateExplanation() != CompareStateExplanation.DifferentEsVersion;
        // An online target passed to the OnlinePlusTargetCache subclass is rejected; only other
        // caches may compare an online target with the default provider.
        if (this is OnlinePlusTargetCache)
          throw new InvalidOperationException("Use offline controller target when using OnlinePlusTargetCache.");
        return new OnlineDefaultCompareStateExplanationProvider(onlineOrOfflineTarget, (ICompatibilityVersionProviderCache) null).GetStateExplanation() != CompareStateExplanation.DifferentEsVersion;
      }), onlineOrOfflineControllertarget);
      return invocationResult.IsInvoked && invocationResult.FuncResult;
    }

    void IOnlinePlusTargetCacheUpdateCallback.UpdateTargetInfoCacheInformation()
    {
      this.UpdateOnlineVersionInformation();
    }

    void IOnlinePlusTargetCacheUpdateCallback.MergeWithCacheObjects(
      ICollection onlineBlocks,
      IEnumerable<BlockClass> ignoreTypes,
      bool includePlcEntities)
    {
      this.MergeWithCacheObjects(onlineBlocks, ignoreTypes, includePlcEntities);
    }

    /// <summary>
    /// Refreshes target info from the live connection and clears the cache when the compatibility
    /// version's major part changes. It returns early for offline targets and when no connection is
    /// held.
    /// </summary>
    protected override void UpdateOnlineVersionInformation()
    {
      SynchronizeContext.InvokeIf(new Func<bool>(IsAlive), (Action) (() =>
      {
        if (!ControllerTarget.IsTypeOf(typeof (OnlineObjectData)) && !ControllerTarget.IsTypeOf(typeof (CardReaderSlotData)))
          return;
        ITargetInfoContainer targetInfo = IecplUtilities.GetTargetInfo(ControllerTarget);
        // Captured before UpdateData, because targetInfo is read again afterwards to compare the
        // old and new versions.
        ProjectVersion compatibilityVersion = targetInfo.CompatibilityVersion;
        if (OMSConnection == null)
          return;
        IDlcManager dlcManager = CoreExtensions.GetWorkingContext(ControllerTarget).DlcManager;
        IOnlineTargetInfoDataProviderFactory dataProviderFactory = DlcIdExtensions.LoadByDlcId<IOnlineTargetInfoDataProviderFactory>(dlcManager, DlcIds.Iecpl.BlockLogic.OnlineTargetInfoDataProviderFactory);
        ITargetInfoDataProvider providerOnlineTarget = dataProviderFactory.CreateTargetInfoDataProvider(ControllerTarget, OMSConnection);
        ITargetInfoCacheInternal byDlcId = DlcIdExtensions.LoadByDlcId<ITargetInfoCacheInternal>(dlcManager, DlcIds.Iecpl.BlockLogic.TargetInfoCache);
        byDlcId.UpdateData(ControllerTarget, providerOnlineTarget);
        ProjectVersion version2 = targetInfo.CompatibilityVersion;
        // No clean-up happens when the new version is Invalid or the major parts match. For
        // example, if the major part goes from 15 to 16, CleanUpCache runs with no ignore types
        // and an empty merged set.
        if (version2 == ProjectVersion.Invalid || ProjectVersionUtil.Major(compatibilityVersion) == ProjectVersionUtil.Major(version2))
          return;
        this.CleanUpCache((IEnumerable<BlockClass>) null, (ISet<ICoreObject>) new HashSet<ICoreObject>());
      }));
    }

    /// <summary>
    /// Scans only the cached dictionary; nothing is read from the PLC here, the connect only
    /// brackets the scan. A failed connect returns -1 with an empty list and skips Disconnect,
    /// which keeps the connect count balanced.
    /// </summary>
    internal override int GetBlockObjects(BlockClass type, out IList foundBlocks)
    {
      foundBlocks = (IList) new List<ICoreObject>();
      if (this.Connect() != ConnectResult.Success)
        return -1;
      foreach (ICoreObject coreObject in this.Dictionary.Values)
      {
        // User types map to BtUdt, and blocks with source data map to their own type. Anything
        // else stays BtUndefined and is only returned when the caller asks for BtUndefined, which
        // means all types.
        BlockClass blockClass = BlockClass.BtUndefined;
        if (coreObject.GetObjectType().IsTypeOf(OnlineUserTypeData.FullName))
          blockClass = BlockClass.BtUdt;
        else if (coreObject.GetAttributeSet<IGeneralBlockSourceData>() is IGeneralBlockSourceData attributeSet)
          blockClass = attributeSet.BlockType.ToBlockClass();
        if (type == BlockClass.BtUndefined || type == blockClass)
          foundBlocks.Add(coreObject);
      }
      this.Disconnect();
      return foundBlocks.Count;
    }

    /// <summary>
    /// Lookup by offline counterpart is not supported here and returns null.
    /// </summary>
    internal override ICoreObject GetBlockObject(ICoreObject offlineBlockObject) => (ICoreObject) null;

    internal override ICoreObject GetBlockObject(BlockClass type, int number)
    {
      // The block class goes into the upper 16 bits and the number is masked to its low 16 bits.
      // For example, number 70000 keeps 70000 & 0xFFFF = 4464 in the low half.
      int key = (int) type << 16 /*0x10*/ | number & (int) ushort.MaxValue;
      ICoreObject coreObject1;
      // A cache hit returns without connecting to the controller.
      if (this.Dictionary.TryGetValue(key, out coreObject1))
        return coreObject1;
      // The read needs Level_1 protection and shows no dialog. On failure it returns null without
      // a matching Disconnect.
      if (this.Connect(NeededProtectionLevel.Level_1, false) != ConnectResult.Success)
        return (ICoreObject) null;
      OmspBlock newOmspBlock = (OmspBlock) null;
      if (this.OMSPlusFactory.ReadBlock(this.GetBlockRid(type, number), ref newOmspBlock, OamBlockReadFlags.None))
      {
        bool coreInstanceCreated;
        // When the read fails, coreObject1 keeps the null that the failed TryGetValue left in it.
        coreObject1 = this.UpdateDictionary(key, newOmspBlock, out coreInstanceCreated);
      }
      this.Disconnect();
      return coreObject1;
    }

    internal override object ReadBlock(
      OamBlockType type,
      int number,
      OamBlockReadFlags readFlags)
    {
      OmspBlock omspBlock1 = (OmspBlock) null;
      // Autosave reads use the plain Connect at Debugging level; every other read needs Level_1.
      // The ConnectResult is cast straight to OnlineErrorState before the comparison.
      OnlineErrorState connectResult = (OnlineErrorState) (readFlags == OamBlockReadFlags.Autosave ? this.Connect() : this.Connect(NeededProtectionLevel.Level_1, false));
      // When the connect fails, the method returns null and skips Disconnect, because the connect
      // count was not increased.
      if (connectResult != OnlineErrorState.Success)
        return (object) omspBlock1;
      this.OMSPlusFactory.ReadBlock(this.GetBlockRid(type.ToBlockClass(), number), ref omspBlock1, readFlags);
      this.Disconnect();
      return (object) omspBlock1;
    }

    /// <summary>
    /// Dereferences OMSConnection, so it needs a held connection. It returns an empty list when no
    /// PLC content value is found, and null when the factory, the target entity or its documents
    /// provider is missing.
    /// </summary>
    internal override IEnumerable<VelvoTroDocument> GetDocuments()
    {
      VelvoTroContentFactory contentFactory = (VelvoTroContentFactory) IWorkingContext.DlcManager.Load("Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus.PlcContentInfo.PlcContentFactory");
      VelvoTroContentInfo plcContentInfo;
      // The OMS value is disposed once the content store has been built from it, so the entity
      // lookups below work on the created content info.
      using (Siemens.Automation.OMSPlus.Managed.Value targetIdObjRef = new PlcContentLocator().FindPlcContentOmsValue(this.OMSConnection.ClientSession))
      {
        if (targetIdObjRef == null)
          return (IEnumerable<VelvoTroDocument>) new List<VelvoTroDocument>();
        plcContentInfo = contentFactory?.CreatePlcContent((VelvoTroContentStore) new PlcContentStore(targetIdObjRef));
      }
      VelvoTroEntityInfo entity = plcContentInfo?.GetEntity((EntityInstanceId) EntityInstanceRid.TargetId);
      return PlcContentFactory.GetEntityProvider<PlcEntityDocuments>(entity)?.Documents;
    }

    /// <summary>
    /// Needs a held connection. Blocks are accessed through the block access before the container
    /// object is fetched and its data attribute is read. Null is returned if the object lookup or
    /// the data read fails.
    /// </summary>
    internal override IReadOnlyDictionary<uint, byte[]> GetOnlineDocumentContent()
    {
      IOnlinePlusBlockAccess blockAccess = OnlineBlockAccess.GetBlockAccess(ControllerTarget, this.OMSConnection.ClientSession);
      // Falls back to creating the RID service when this method runs before AfterConnect has set
      // it.
      if (m_RidService == null)
        m_RidService = new RidServiceFactory().GetRidService(ControllerTarget);
      Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.DocumentRidManager documentRidManager = new Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.DocumentRidManager(m_RidService);
      OnlineRid containerEsSourceInfoRid = documentRidManager.GetDocumentContainerEsSourceInfoRid();
      blockAccess.AccessBlock(containerEsSourceInfoRid);
      // Connections whose name contains "LifeList" also get the global constants block accessed,
      // found through the global RID service.
      if (this.OMSConnection.Name.Contains("LifeList"))
      {
        uint globalConstantsRid = (uint) new RidServiceFactory().GetGlobalRidService().GetGlobalConstantsRid((OnlineRid) 4273U, ushort.MaxValue);
        blockAccess.AccessBlock(new OnlineRid(globalConstantsRid));
      }
      Siemens.Automation.OMSPlus.Managed.Object objectFromId = (Siemens.Automation.OMSPlus.Managed.Object) null;
      Siemens.Automation.OMSPlus.Managed.Error objectFromId_internal = this.OMSConnection.ClientSession.ProxyObjectRoot.GetObjectFromID((uint) containerEsSourceInfoRid, ref objectFromId);
      if (objectFromId_internal.Failed)
        return (IReadOnlyDictionary<uint, byte[]>) null;
      IAsDataMapper splomsPlusObject = SPLOMSPlusObject.Create(ref objectFromId, false);
      Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.IDataAccessResult dataAccessResult;
      IReadOnlyDictionary<uint, byte[]> readOnlyDictionary;
      (dataAccessResult, readOnlyDictionary) = splomsPlusObject.TryGetData<IReadOnlyDictionary<uint, byte[]>>(4683U);
      return dataAccessResult.Failed ? (IReadOnlyDictionary<uint, byte[]>) null : readOnlyDictionary;
    }

    /// <summary>
    /// Runs on the background worker. The request is stored as the result so that the completion
    /// handler can read its error state.
    /// </summary>
    protected override void AsyncGetBlocksOnTarget(object sender, DoWorkEventArgs e)
    {
      AsyncRequest asyncRequest = e.Argument as AsyncRequest;
      e.Result = (object) asyncRequest;
      asyncRequest.OnlineErrorState = this.ReadBlocks(asyncRequest.DesiredTypes);
    }

    protected override void AsyncGetBlocksOnTargetFinished(
      object sender,
      RunWorkerCompletedEventArgs e)
    {
      // Runs on the synchronize context while the cache is alive, and hands the single read result
      // to every queued request.
      SynchronizeContext.InvokeIf(new Func<bool>(IsAlive), (Action) (() =>
      {
        AsyncRequest e1 = e.Result as AsyncRequest;
        OnlineErrorState asyncErrorState = e1.OnlineErrorState;
        lock (this.m_RequestQueueLock)
        {
          // The queue is copied first, so requests can be removed from it while the loop runs. All
          // pending requests share the same error state.
          AsyncRequest[] pendingRequests = this.Requests.ToArray();
          foreach (AsyncRequest asyncRequest in pendingRequests)
          {
            asyncRequest.OnlineErrorState = asyncErrorState;
            asyncRequest.Completed = true;
            this.Requests.Remove(asyncRequest);
          }
        }
        // Lowers the connect count by one after the requests are completed.
        this.Disconnect();
      }));
    }

    internal override ConnectResult Connect()
    {
      // Passes no legitimator, so a nested call made while a connection is already held succeeds
      // without checking the protection level again.
      return ConnectWithLock(Siemens.Automation.DomainServices.NeededProtectionLevel.Debugging, false, null);
    }

    /// <summary>
    /// Only called from ConnectWithLock, under its lock, when the connect count is zero.
    /// </summary>
    private ConnectResult ConnectCriticalPath(
      NeededProtectionLevel protectionLevel,
      bool showDialog)
    {
      ConnectResult connectResult = m_ConnectionService.TryConnect(OnlineTarget, protectionLevel, showDialog, out IConnectionSurrogate connection);
      if (connectResult.IsSuccess)
      {
        m_ConnectionSurrogate = (IOmsConnectionSurrogate) connection;
        AfterConnect();
        return connectResult;
      }
      // On failure no surrogate is kept and any factory left over is disposed, so a later first
      // connect starts clean.
      m_ConnectionSurrogate = (IOmsConnectionSurrogate) null;
      if (m_OMSPlusFactory != null)
      {
        m_OMSPlusFactory.Dispose();
        m_OMSPlusFactory = (OMSpFactory) null;
      }
      return connectResult;
    }

    /// <summary>
    /// Binds the factory to the new connection's client session. A factory already bound to a
    /// different session is disposed and an InvalidOperationException is thrown.
    /// </summary>
    private void AfterConnect()
    {
      if (m_OMSPlusFactory == null)
        m_OMSPlusFactory = CreateOmspFactory(OMSConnection);
      else if (m_OMSPlusFactory.ClientSession != OMSConnection.ClientSession)
      {
        if (m_OMSPlusFactory != null)
        {
          m_OMSPlusFactory.Dispose();
          m_OMSPlusFactory = (OMSpFactory) null;
        }
        throw new InvalidOperationException("The clientsession has changed!");
      }
      // An existing RID service is kept; it is only created here when missing.
      if (m_RidService != null)
        return;
      m_RidService = new RidServiceFactory().GetRidService(ControllerTarget);
    }

    /// <summary>
    /// For a life-list scope that has no offline counterpart, the controller target itself serves
    /// as the source object of the factory.
    /// </summary>
    protected OMSpFactory CreateOmspFactory(IOMSConnection omsConnection)
    {
      ICoreObject sourceOfflineObject = SplOnlineService.FindOfflineObject(ControllerTarget);
      if (IecplUtilitiesFacade.Instance.IsScopeLifeList(ControllerTarget) && sourceOfflineObject == null)
        sourceOfflineObject = ControllerTarget;
      return new OMSpFactory(omsConnection.ClientSession, IWorkingContext, sourceOfflineObject, false);
    }

    /// <summary>
    /// Locks on this instance, as ConnectWithLock does. Resources are released only when the count
    /// drops to zero or below, and the count is then reset to 0. For example, a count of 2 becomes
    /// 1 and returns, while a count of 1 becomes 0 and releases everything.
    /// </summary>
    internal override void Disconnect()
    {
      lock (this)
      {
        --m_NumberOfConnects;
        if (m_NumberOfConnects > 0)
          return;
        m_ConnectionSurrogate?.Dispose();
        m_ConnectionSurrogate = (IOmsConnectionSurrogate) null;
        m_OMSPlusFactory?.Dispose();
        m_OMSPlusFactory = (OMSpFactory) null;
        m_NumberOfConnects = 0;
        m_RidService = (IRidService) null;
      }
    }

    /// <summary>
    /// Connects, reads the desired block types and disconnects. A failed connect is returned as an
    /// OnlineErrorState without reading.
    /// </summary>
    internal override OnlineErrorState UpdateDependantOnlineObjects(
      IObjectTypeInfoCollection desiredType)
    {
      OnlineErrorState onlineErrorState = (OnlineErrorState) this.Connect();
      if (onlineErrorState == OnlineErrorState.Success)
      {
        onlineErrorState = this.ReadBlocks(desiredType);
        this.Disconnect();
      }
      return onlineErrorState;
    }

    internal override ConnectResult Connect(NeededProtectionLevel protectionLevel, bool showDialog)
    {
      // When a connection is already held, this legitimator opens a fresh TryConnect at the
      // requested level only to check it. It keeps the result and disposes the surrogate it
      // returned, so each nested call re-checks the protection level.
      return ConnectWithLock(protectionLevel, showDialog, (Func<ConnectResult>) (() =>
      {
        IConnectionSurrogate connectionSurrogate = (IConnectionSurrogate) null;
        try
        {
          return m_ConnectionService.TryConnect(OnlineTarget, protectionLevel, showDialog, out connectionSurrogate);
        }
        finally
        {
          // The extra surrogate is disposed even when TryConnect throws, so only
          // m_ConnectionSurrogate owns a connection.
          if (connectionSurrogate != null)
            connectionSurrogate.Dispose();
        }
      }));
    }

    /// <summary>
    /// The count is raised only on success, so callers must not call Disconnect after a failed
    /// Connect. For example, at count 0 a successful critical path gives 1, and a second call with
    /// a null legitimator gives 2.
    /// </summary>
    private ConnectResult ConnectWithLock(
      NeededProtectionLevel protectionLevel,
      bool showDialog,
      Func<ConnectResult> existingConnectionLegitimator)
    {
      lock (this)
      {
        if (m_NumberOfConnects == 0)
        {
          ConnectResult criticalPath = this.ConnectCriticalPath(protectionLevel, showDialog);
          if (criticalPath.IsSuccess)
            ++m_NumberOfConnects;
          return criticalPath;
        }
        ConnectResult connectResult = existingConnectionLegitimator != null ? existingConnectionLegitimator() : ConnectResult.Success;
        if (connectResult.IsSuccess)
          ++m_NumberOfConnects;
        return connectResult;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected int MergeObjectsInBulkHighPrio(
      IEnumerator mergeEnumerator,
      int count,
      ISet<ICoreObject> allMergedBlocks,
      IOnlineMatchContext<ISoftwareBlock, ISoftwareBlock> matchContext)
    {
      // Merges one bulk, then asks the match context to match high-priority objects. It passes the
      // whole merged set gathered so far, not only this bulk.
      int mergedCount = this.MergeObjectsInBulk(mergeEnumerator, count, allMergedBlocks);
      if (matchContext != null)
        this.InvokeOnlineCommandIf((Func<bool>) (() => this.CanContinueMerging(allMergedBlocks)), (CommandCallback) (() =>
        {
          // Matching is skipped when the target is no longer online by the time the command runs.
          if (SplOnlineService.GetOnlineState(this.ControllerTarget, true) != TargetOnlineState.Online)
            return;
          var blockFactory = new Siemens.Welrator.Lang.Online.Adapters.BlockFactory();
          matchContext.MatchHighPrioObjects((IReadOnlyCollection<ISoftwareBlock>) allMergedBlocks.Select<ICoreObject, ISoftwareBlock>((Func<ICoreObject, ISoftwareBlock>) (blockCoreObject => blockFactory.CreateOnlineBlock(blockCoreObject))).ToList<ISoftwareBlock>());
        }));
      return mergedCount;
    }

    /// <summary>
    /// Returns 0 while the working context is detached or detaching. The enumerator keeps its
    /// position between calls, so each bulk resumes where the previous one stopped.
    /// </summary>
    protected virtual int MergeObjectsInBulk(
      IEnumerator mergeEnumerator,
      int count,
      ISet<ICoreObject> allMergedBlocks)
    {
      if (IWorkingContext.IsDetached || IWorkingContext.IsDetaching)
        return 0;
      int mergedCount = 0;
      long ticks = DateTime.UtcNow.Ticks;
      while (mergedCount < count && mergeEnumerator.MoveNext())
      {
        this.MergeWithCacheObject(mergeEnumerator.Current, allMergedBlocks);
        ++mergedCount;
        // A DateTime tick is 100 ns, so 1,000,000 ticks is 100 ms. A bulk stops after that time
        // even when fewer than count blocks have been merged, and the caller adds the returned
        // count to its progress.
        if (DateTime.UtcNow.Ticks - ticks > 1000000L)
          break;
      }
      return mergedCount;
    }

    protected override ICoreObject MergeWithCacheObject(
      object block,
      ISet<ICoreObject> allMergedBlocks)
    {
      return this.MergeWithCacheObjectImpl(block, allMergedBlocks);
    }

    /// <summary>
    /// Returns null when there is no program block folder, when the item is not an OmspBlock, when
    /// its RID is 0, when no factory or session exists, or, on a memory card, when the session is
    /// void and has no proxy root.
    /// </summary>
    private ICoreObject MergeWithCacheObjectImpl(object block, ISet<ICoreObject> allMergedBlocks)
    {
      int onlineId = 0;
      IOnlinePlusBlockInternal onlinePlusBlockInternal = (IOnlinePlusBlockInternal) null;
      if (ProgramBlockFolder == null)
        return (ICoreObject) null;
      if (!(block is OmspBlock newOmspBlock) || (int) newOmspBlock.OmsObjectProxyRid.RID == 0 || OMSPlusFactory == null || OMSPlusFactory.ClientSession == null || OMSPlusFactory.IsSDCard && OMSPlusFactory.ClientSession.ObjectState == ObjectStateType.Void && OMSPlusFactory.ClientSession.ProxyObjectRoot == null)
        return (ICoreObject) null;
      BlockClass type = newOmspBlock.Type;
      onlineId = (int) type << 16 /*0x10*/;
      // Organization blocks keep only 15 bits of the number, while all other types keep 16. For
      // example, OB 32769 gives 32769 & 32767 = 1, but FC 32769 keeps 32769.
      onlineId = type != BlockClass.BtOb ? onlineId | newOmspBlock.Number & (int) ushort.MaxValue : onlineId | newOmspBlock.Number & 32767;
      bool coreInstanceCreated;
      // A newly created core object is only added to the merged set. The comparisons below apply
      // only to objects that were already cached.
      ICoreObject coreObject = this.UpdateDictionary(onlineId, newOmspBlock, out coreInstanceCreated);
      if (coreObject != null)
      {
        if (coreInstanceCreated)
        {
          allMergedBlocks.Add(coreObject);
        }
        else
        {
          // For data types and code blocks, isCachedObjectDerived records whether the cached object is derived from
          // a library. On a memory card this means non-empty type and version ids; otherwise it
          // means an IsDerivedFrom link.
          if (coreObject.IsTypeOf(UserTypeData.FullName) || coreObject.IsTypeOf(CodeBlockData.FullName))
          {
            bool isCachedObjectDerived = false;
            if (OMSPlusFactory.IsSDCard)
            {
              if (coreObject.TryGetAttributeSet<ICoreTypeObjectAttributes>() is ICoreTypeObjectAttributes typeObjectAttributes && typeObjectAttributes.TypeObjectId != Guid.Empty && typeObjectAttributes.VersionId != Guid.Empty)
                isCachedObjectDerived = true;
            }
            else if (coreObject.IsTypeOf(UserTypeData.FullName))
              isCachedObjectDerived = coreObject.GetLinkedObject(UserTypeData.IsDerivedFrom) != null;
            else if (coreObject.IsTypeOf(CodeBlockData.FullName))
              isCachedObjectDerived = coreObject.GetLinkedObject(CodeBlockData.IsDerivedFrom) != null;
            // A new block that is derived from the system library while the cached one is not is
            // not merged at all. The cached object stays as it is and is not added to the merged
            // set.
            if (newOmspBlock.DerivedFromSystemLibrary && !isCachedObjectDerived)
              return (ICoreObject) null;
            // When the cached object is derived but the new block is not, the cached object is
            // deleted and created again from the new block. If that creation fails, the method
            // returns null.
            if (!newOmspBlock.DerivedFromSystemLibrary & isCachedObjectDerived)
            {
              this.Dictionary.Remove(onlineId);
              coreObject.Delete();
              coreObject = this.UpdateDictionary(onlineId, newOmspBlock, out coreInstanceCreated);
              if (coreObject == null)
                return (ICoreObject) null;
            }
          }
          onlinePlusBlockInternal = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(coreObject) as IOnlinePlusBlockInternal;
          // Used as the creation callback and called again after creation returns. The ContainsKey
          // check keeps the second call from adding the entry twice. It also redirects
          // onlinePlusBlockInternal to the new object, so the version check further down applies
          // to the recreated block.
          void AfterCreateCallback(ICoreObject tmpCreatedObject)
          {
            if (tmpCreatedObject == null || this.Dictionary.ContainsKey(onlineId))
              return;
            this.Dictionary.Add(onlineId, tmpCreatedObject);
            allMergedBlocks.Add(tmpCreatedObject);
            object businessLogicBlock = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(tmpCreatedObject);
            onlinePlusBlockInternal = businessLogicBlock as IOnlinePlusBlockInternal;
          }
          if (!coreObject.IsDeleting && !coreObject.IsDeleted)
          {
            // The cached object's current type, compared below with the type the new block calls
            // for.
            IObjectTypeInfo typeInfo = coreObject.GetObjectType();
            bool typeMatches = false;
            bool namespaceMatches = false;
            IObjectTypeInfo typeInfo1;
            ICoreObject parentFolder;
            string subType;
            DataBlockTechnology technology;
            // When the type cannot be derived from the type info, the type and parent come from
            // the decompressed IdentES data instead. In that case subType keeps any value already
            // read from the entity info.
            if (!this.GetBrowsableType(newOmspBlock, out typeInfo1, out parentFolder, out subType, out technology))
            {
              PEDictionary<Type, PEDictionary<string, object>> initializer = new PEDictionary<Type, PEDictionary<string, object>>();
              this.ApplyIdentESData(newOmspBlock, initializer, out typeInfo1, out parentFolder);
            }
            // Ordinal full-name comparison. When no type could be found, typeMatches stays false,
            // which leads to a recreate.
            if (typeInfo1 != null)
              typeMatches = string.CompareOrdinal(typeInfo1.FullName, typeInfo.FullName) == 0;
            IIECPLObject iecplObject = IecplUtilities.GetIECPLObject(coreObject);
            // Subtype and namespace are compared only when the types match and a subtype is known.
            // Otherwise namespaceMatches stays false, which forces a recreate.
            if (typeMatches && subType != null && iecplObject != null)
            {
              typeMatches = string.CompareOrdinal(iecplObject.Subtype, subType) == 0;
              // Whether the cached object has a namespace, compared with whether the online block
              // reports one.
              bool isVisible = ((INamespaceElementAttributes) coreObject.GetAttributeSet(typeof (INamespaceElementAttributes), false))?.HasNamespace ?? false;
              namespaceMatches = isVisible == newOmspBlock.HasNamespace;
            }
            // Both sides give an empty string when there is no unit or only the default unit, so
            // blocks without a unit match each other.
            bool unitMatches = this.GetUnitName(newOmspBlock.OmsObjectProxyRid.RID).Equals(this.GetUnitName(coreObject));
            // The non-short-circuit & evaluates every condition. The object is updated in place
            // only when it has a plus business logic block and type, subtype, unit and namespace
            // all match.
            if (onlinePlusBlockInternal != null & typeMatches & unitMatches & namespaceMatches)
            {
              onlinePlusBlockInternal.UpdateInstance(newOmspBlock);
              allMergedBlocks.Add(coreObject);
            }
            else
            {
              // On any mismatch the entry and object are dropped and a fresh core object is
              // created in their place. The callback re-registers it in the dictionary and the
              // merged set.
              this.Dictionary.Remove(onlineId);
              coreObject.Delete();
              coreObject = this.Internal_CreateOnlineCoreBlock(newOmspBlock, new Action<ICoreObject>(AfterCreateCallback));
              AfterCreateCallback(coreObject);
            }
            // Unsupported blocks are kept in the cache but flagged through an expando attribute
            // rather than being removed.
            if (onlinePlusBlockInternal is IBlock onlineBlock && !this.IsOnlineObjectSupported(onlineBlock))
              ((IExpandoAttributeAccess) onlineBlock).SetExpandoBlockAttribute("InvalidOnlineVersion", (object) true);
          }
        }
      }
      return coreObject;
    }

    /// <summary>
    /// Keys are collected first, because removing entries while enumerating the dictionary is not
    /// allowed.
    /// </summary>
    private void CleanUpDeletedItemsInCacheDictionary()
    {
      List<int> intList = new List<int>();
      foreach (KeyValuePair<int, ICoreObject> keyValuePair in this.Dictionary)
      {
        int key = keyValuePair.Key;
        ICoreObject coreObject = keyValuePair.Value;
        if (coreObject.IsDeleted || coreObject.IsDeleting)
          intList.Add(key);
      }
      foreach (int key in intList)
        this.Dictionary.Remove(key);
    }

    protected virtual string GetProjectVersionString() => (string) null;

    /// <summary>
    /// First tries without connecting, which uses any factory a caller has already connected. Only
    /// when that returns no cultures does it connect, read under the PLC program change guard, and
    /// then release the guard and disconnect in the finally block.
    /// </summary>
    public override IEnumerable<CultureInfo> GetOnlineCultureInfos()
    {
      IEnumerable<CultureInfo> cultures = GetCultureInfos();
      if (cultures.Count<CultureInfo>() > 0)
        return cultures;
      if (this.Connect() != ConnectResult.Success)
        return (IEnumerable<CultureInfo>) new List<CultureInfo>();
      GuardedObject plcProgramChange = this.OMSPlusFactory.GetPlcProgramChange();
      try
      {
        return GetCultureInfos();
      }
      finally
      {
        plcProgramChange?.Dispose();
        this.Disconnect();
      }

      IEnumerable<CultureInfo> GetCultureInfos()
      {
        GuardedObject resultObject = this.TryGetOnlineCultureInfosContainer();
        // A using block over a null reference is allowed in C#. When the container or its guarded
        // object is missing, an empty list is returned.
        using (resultObject)
          return resultObject == null || resultObject.ObjectGuarded == null ? (IEnumerable<CultureInfo>) new List<CultureInfo>() : OmsPlusBlockUtilitiesLoad.GetCultures(resultObject.ObjectGuarded);
      }
    }

    /// <summary>
    /// Returns null when there is no factory, no session, a void session or no proxy root.
    /// Otherwise it tries one fixed object id and then a second one, returning null if both lookups
    /// fail.
    /// </summary>
    private GuardedObject TryGetOnlineCultureInfosContainer()
    {
      if (this.OMSPlusFactory == null || this.OMSPlusFactory.ClientSession == null || this.OMSPlusFactory.ClientSession.ObjectState == ObjectStateType.Void || this.OMSPlusFactory.ClientSession.ProxyObjectRoot == null)
        return (GuardedObject) null;
      GuardedObject objectFromId = new GuardedObject();
      return this.OMSPlusFactory.ClientSession.ProxyObjectRoot.GetObjectFromID(56U, ref objectFromId).Succeeded || this.OMSPlusFactory.ClientSession.ProxyObjectRoot.GetObjectFromID(3U, ref objectFromId).Succeeded ? objectFromId : (GuardedObject) null;
    }

    protected override IEnumerator GetEnumeratorWithPriority(
      ICollection onlineBlocks,
      IList<KeyValuePair<BlockClass, int>> priorityObjects,
      IEnumerable<BlockClass> ignoreTypeFilter)
    {
      // Uses the same ignore-type filter as MergeWithCacheObjects, so the enumerator yields as
      // many blocks as that method counts.
      IEnumerable<OmspBlock> source = onlineBlocks.Cast<OmspBlock>().Where<OmspBlock>((Func<OmspBlock, bool>) (b => ignoreTypeFilter == null || !ignoreTypeFilter.Contains<BlockClass>(b.Type)));
      // OrderBy is a stable sort, so within each rank the blocks keep their original order.
      // Without priority objects, the filtered order is used unchanged.
      return priorityObjects == null || priorityObjects.Count == 0 ? source.GetEnumerator() : source.OrderBy<OmspBlock, int>((Func<OmspBlock, int>) (b => OrderPriority(b, priorityObjects))).GetEnumerator();
    }

    /// <summary>
    /// Lower ranks come first. Priority blocks get 0, other blocks 1, blocks with RID 0 get 2 and
    /// null entries 3.
    /// </summary>
    private static int OrderPriority(
      OmspBlock orderObject,
      IList<KeyValuePair<BlockClass, int>> priorityObjects)
    {
      if (orderObject == null)
        return 3;
      if ((int) orderObject.OmsObjectProxyRid.RID == 0)
        return 2;
      return !LifeListPlusTargetCache.IsOmspBlockInList(orderObject, priorityObjects) ? 1 : 0;
    }

    private static bool IsOmspBlockInList(
      OmspBlock omspBlockToCheck,
      IList<KeyValuePair<BlockClass, int>> priorityObjects)
    {
      // Matches by the (type, number) pair, using the value equality of KeyValuePair.
      return priorityObjects.Contains(new KeyValuePair<BlockClass, int>(omspBlockToCheck.Type, omspBlockToCheck.Number));
    }

    /// <summary>
    /// The base Dispose runs in finally, so it still runs if disposing the surrogate throws.
    /// </summary>
    public override void Dispose()
    {
      try
      {
        m_ConnectionSurrogate?.Dispose();
        m_ConnectionSurrogate = (IOmsConnectionSurrogate) null;
      }
      finally
      {
        base.Dispose();
      }
    }

    /// <summary>
    /// Works in four stages: set up on the synchronize context, run deferred PLC-entity actions in
    /// slices, merge blocks in time-sliced bulks, and finalize. A stage that is not invoked ends
    /// the method, and later stages are skipped.
    /// </summary>
    protected void MergeWithCacheObjects(
      ICollection onlineBlocks,
      IEnumerable<BlockClass> ignoreTypes,
      bool includePlcEntities)
    {
      if (onlineBlocks == null)
        return;
      ISet<ICoreObject> mergedObjects = (ISet<ICoreObject>) new HashSet<ICoreObject>();
      // The same set is stored in the shared field, passed to every CanContinueMerging guard, and
      // filled by every bulk merge.
      m_MergedObjects = mergedObjects;
      IList<KeyValuePair<BlockClass, int>> priorityObjects = (IList<KeyValuePair<BlockClass, int>>) null;
      IOnlineMatchContext<ISoftwareBlock, ISoftwareBlock> matchContext = (IOnlineMatchContext<ISoftwareBlock, ISoftwareBlock>) null;
      List<IDeferredAction> deferredActions = new List<IDeferredAction>();
      InvocationResult invocationResult = this.SynchronizeContext.InvokeIf<ISet<ICoreObject>>((Func<bool>) (() => this.CanContinueMerging(mergedObjects)), (Action<ISet<ICoreObject>>) (pMergedObjects =>
      {
        this.MergeWithCacheObjectsInProgress = true;
        priorityObjects = this.GetHighPriorityBlocks();
        matchContext = this.CreateOnlineMatchContext();
        // Without PLC entities, the setup stage stops after fetching the priority list and the
        // match context.
        if (!includePlcEntities)
          return;
        this.InvokeOnlineCommandIf((Func<bool>) (() => this.CanContinueMerging(pMergedObjects)), (CommandCallback) (() =>
        {
          VelvoTroEntityInfo targetEntityInfo = this.CacheUpdate.PLCTargetEntityInfo;
          if (targetEntityInfo != null)
          {
            // Incomplete-object handling is initialized before any entity provider writes its data
            // into the controller target.
            this.ControllerTarget.GetCommonService<ISplSwUnitServiceFactory>().InitializeIncompleteObjectHandling(this.ControllerTarget, false);
            foreach (VelvoTroEntityProvider<ICoreObject> ePlcEntityProvider in targetEntityInfo.GetEntityProvider<ICoreObject>())
            {
              // Deferred providers queue their work in deferredActions instead of writing
              // directly. That work runs in later time-sliced stages.
              if (ePlcEntityProvider is VelvoTroEntityProviderDeferred<ICoreObject> plcEntityProviderDeferred)
                plcEntityProviderDeferred.WriteDestinationData(targetEntityInfo, this.ControllerTarget, (IList<IDeferredAction>) deferredActions);
              else
                ePlcEntityProvider.WriteDestinationData(targetEntityInfo, this.ControllerTarget);
            }
          }
          else
          {
            // When the cache update has no target entity info, the online objects in the unit
            // cache, the tag tables and the documents are cleaned up instead.
            this.m_CoreExtensionFacade.GetUnitService<ISplSwUnitOnlineCache>(this.ControllerTarget)?.CleanupOnlineObjects();
            this.m_TagTableService.CleanupOnlineObjects(this.ControllerTarget);
            this.m_DocumentService.CleanupOnlineObjects(this.ControllerTarget);
          }
        }));
      }), mergedObjects);
      if (!(bool) invocationResult)
        return;
      // Captured by the closures, so each slice continues from the action where the previous slice
      // stopped.
      int deferredActionIndex = 0;
      while (deferredActionIndex < deferredActions.Count)
      {
        bool aborted = true;
        invocationResult = this.SynchronizeContext.InvokeIf((Func<bool>) (() => this.CanContinueMerging(mergedObjects)), (Action) (() => this.InvokeOnlineCommandIf((Func<bool>) (() => this.CanContinueMerging(mergedObjects)), (CommandCallback) (() =>
        {
          long ticks = DateTime.UtcNow.Ticks;
          while (deferredActionIndex < deferredActions.Count)
          {
            deferredActions[deferredActionIndex].Execute();
            ++deferredActionIndex;
            aborted = false;
            // Each slice runs for about 100 ms, which is 1,000,000 ticks of 100 ns, giving the
            // synchronize context a chance to handle other work between slices.
            if (DateTime.UtcNow.Ticks - ticks > 1000000L)
              break;
          }
          // The dictionary is cleaned of deleted entries only after the last deferred action. With
          // no deferred actions the loop never runs, so this clean-up is skipped.
          if (deferredActionIndex != deferredActions.Count)
            return;
          this.CleanUpDeletedItemsInCacheDictionary();
        }))));
        if (!(bool) invocationResult)
          return;
        // If the command callback did not run a single action, the loop stops instead of invoking
        // again.
        if (aborted)
          break;
      }
      int alreadyMerged = 0;
      IEnumerable<OmspBlock> source = onlineBlocks.Cast<OmspBlock>().Where<OmspBlock>((Func<OmspBlock, bool>) (b => ignoreTypes == null || !ignoreTypes.Contains<BlockClass>(b.Type)));
      int allBlocksToMerge = source.Count<OmspBlock>();
      // Blocks whose (type, number) pair is in the priority list are counted so that they can be
      // merged ahead of the rest.
      int highPriorityToMerge = source.Count<OmspBlock>((Func<OmspBlock, bool>) (pOmspBlock => priorityObjects.Contains(new KeyValuePair<BlockClass, int>(pOmspBlock.Type, pOmspBlock.Number))));
      IAsyncResult asyncResult = (IAsyncResult) null;
      IEnumerator mergeEnumerator = this.GetEnumeratorWithPriority(onlineBlocks, priorityObjects, ignoreTypes);
      // At most one bulk is in flight at a time. Each pass first waits for the previous bulk and
      // adds its merged count, then starts the next bulk sized by GetCountOfBlocksToMerge.
      while (alreadyMerged < allBlocksToMerge)
      {
        if (asyncResult != null)
        {
          InvocationResult<int> invocationResult2 = this.SynchronizeContext.EndInvoke<int>(asyncResult);
          if (!invocationResult2.IsInvoked)
            return;
          int funcResult = invocationResult2.FuncResult;
          alreadyMerged += funcResult;
          asyncResult = (IAsyncResult) null;
        }
        if (!this.CanContinueMerging(mergedObjects))
          return;
        int countOfBlocksToMerge = LifeListPlusTargetCache.GetCountOfBlocksToMerge(allBlocksToMerge, highPriorityToMerge, alreadyMerged);
        if (countOfBlocksToMerge > 0)
        {
          InvocationResult<IAsyncResult> invocationResult1;
          // While priority blocks remain, bulks go through the high-priority path, which also
          // matches them. For example, with 50 blocks and 5 priority ones, a first bulk that stops
          // after 3 is followed by one asking for 2, and then by a normal bulk asking for 45.
          if (highPriorityToMerge != 0 && alreadyMerged < highPriorityToMerge)
            invocationResult1 = this.SynchronizeContext.BeginInvokeIf<IEnumerator, int, ISet<ICoreObject>, IOnlineMatchContext<ISoftwareBlock, ISoftwareBlock>, int>((Func<bool>) (() => this.CanContinueMerging(mergedObjects)), new Func<IEnumerator, int, ISet<ICoreObject>, IOnlineMatchContext<ISoftwareBlock, ISoftwareBlock>, int>(this.MergeObjectsInBulkHighPrio), mergeEnumerator, countOfBlocksToMerge, mergedObjects, matchContext);
          else
            invocationResult1 = this.SynchronizeContext.BeginInvokeIf<IEnumerator, int, ISet<ICoreObject>, int>((Func<bool>) (() => this.CanContinueMerging(mergedObjects)), new Func<IEnumerator, int, ISet<ICoreObject>, int>(this.MergeObjectsInBulk), mergeEnumerator, countOfBlocksToMerge, mergedObjects);
          // Stored before the IsInvoked check, which returns when the bulk could not be started.
          asyncResult = invocationResult1.FuncResult;
          if (!invocationResult1.IsInvoked)
            return;
        }
      }
      this.FinalizeMergeWithCacheObjects(ignoreTypes, mergedObjects, matchContext);
    }

    /// <summary>
    /// Cleans up and creates the propagator on the synchronize context. It then runs match
    /// propagation and document matching outside it, with syncToScopeFunc and scheduleAction
    /// marshalling their own steps back. A final invocation disposes the match context, sends the
    /// update notification and clears the in-progress flag.
    /// </summary>
    private void FinalizeMergeWithCacheObjects(
      IEnumerable<BlockClass> ignoreTypes,
      ISet<ICoreObject> mergedObjects,
      IOnlineMatchContext<ISoftwareBlock, ISoftwareBlock> matchContext)
    {
      IOnlinePlusTargetDocumentCache targetDocumentCache = (IOnlinePlusTargetDocumentCache) null;
      Func<bool> matchPropagator = (Func<bool>) null;
      Func<Action, InvocationResult> syncToScopeFunc = this.GetSyncToScopeFuncForPropagatingMatches(mergedObjects);
      this.SynchronizeContext.InvokeIf((Func<bool>) (() => this.CanContinueMerging(mergedObjects)), (Action<ISet<ICoreObject>>) (pMergedObjects =>
      {
        this.CleanUpCache(ignoreTypes, pMergedObjects);
        if (matchContext == null)
          return;
        matchPropagator = matchContext.CreateMatchPropagator(syncToScopeFunc);
        targetDocumentCache = this.m_DocumentService.GetOnlineTargetDocumentCache(this.ControllerTarget);
      }), mergedObjects);
      matchPropagator?.Invoke();
      if (targetDocumentCache is IOnlinePlusTargetMatchedDocumentDynamicCache onlinePlusTargetDocumentCache)
      {
        // Each document-matching step runs on the synchronize context, and only while
        // CanContinueMerging still allows it.
        Action<Action> scheduleAction = (Action<Action>) (action => this.SynchronizeContext.InvokeIf((Func<bool>) (() => this.CanContinueMerging(mergedObjects)), action));
        onlinePlusTargetDocumentCache.MatchOfflineOnlineObjects(syncToScopeFunc, scheduleAction);
      }
      this.SynchronizeContext.InvokeIf((Func<bool>) (() => this.CanContinueMerging(mergedObjects)), (Action<ISet<ICoreObject>>) (pMergedObjects =>
      {
        matchContext?.Dispose();
        this.SendOnlineContentUpdatedNotification(true);
        this.MergeWithCacheObjectsInProgress = false;
      }), mergedObjects);
    }

    /// <summary>
    /// The base returns null, which disables high-priority matching and match propagation unless a
    /// subclass overrides it.
    /// </summary>
    protected virtual IOnlineMatchContext<ISoftwareBlock, ISoftwareBlock> CreateOnlineMatchContext()
    {
      return (IOnlineMatchContext<ISoftwareBlock, ISoftwareBlock>) null;
    }

    private static int GetCountOfBlocksToMerge(
      int allBlocksToMerge,
      int highPriorityToMerge,
      int alreadyMerged)
    {
      // While priority blocks remain, the count covers only what is left of them; after that it
      // covers the rest of all blocks. For example, with all 50, priority 5 and 3 already merged,
      // the result is 2; with 5 merged, it is 45.
      return highPriorityToMerge - alreadyMerged <= 0 ? allBlocksToMerge - alreadyMerged : highPriorityToMerge - alreadyMerged;
    }

    protected OnlineRid GetBlockRid(BlockClass type, int number)
    {
      // Built the same way as the key in GetBlockObject. The RID comes from the RID service for
      // the cached object, and is 0 when the block is not cached or no RID service is held.
      int key = (int) type << 16 /*0x10*/ | number & (int) ushort.MaxValue;
      ICoreObject key1;
      if (this.Dictionary.TryGetValue(key, out key1))
        return this.m_RidService == null ? new OnlineRid(0U) : this.m_RidService.GetBlockRid(key1);
      return new OnlineRid(0U);
    }

    /// <summary>
    /// Creates the core block of a block of the controller: of the online type and in the folder that the block's type
    /// info (else its IdentES data) names, as the cache update finds them, with the block as the custom initializer the
    /// online block reads its data from when it is created; null where no type or folder is found. The callback gets
    /// the new block (or null) before it is returned.
    /// </summary>
    protected virtual ICoreObject Internal_CreateOnlineCoreBlock(OmspBlock onlineBlock, Action<ICoreObject> callbackForCreatedBlock)
    {
      if (!this.GetBrowsableType(onlineBlock, out IObjectTypeInfo typeInfo, out ICoreObject parentFolder, out string subType, out DataBlockTechnology _))
        this.ApplyIdentESData(onlineBlock, new PEDictionary<Type, PEDictionary<string, object>>(), out typeInfo, out parentFolder);
      ICoreObject createdOnlineCoreObject = null;
      if (typeInfo != null && parentFolder != null)
        createdOnlineCoreObject = parentFolder.Context.CreateInstance(typeInfo, parentFolder, new Siemens.Automation.ObjectFrame.CreateParams { CustomInitializer = onlineBlock, Subtype = subType });
      callbackForCreatedBlock(createdOnlineCoreObject);
      return createdOnlineCoreObject;
    }

    /// <summary>
    /// Runs under m_LockObject. An existing entry is returned with coreInstanceCreated false and is
    /// not compared with the new block.
    /// </summary>
    protected ICoreObject UpdateDictionary(
      int onlineId,
      OmspBlock omspBlock,
      out bool coreInstanceCreated)
    {
      lock (this.m_LockObject)
      {
        coreInstanceCreated = false;
        ICoreObject key;
        if (!this.Dictionary.TryGetValue(onlineId, out key))
        {
          // Events are scheduled during creation, and the callback adds the entry while the object
          // is being created, so handlers raised by that creation can already find it.
          this.ControllerTarget.Context.StartSchedulingEvents();
          key = this.Internal_CreateOnlineCoreBlock(omspBlock, (Action<ICoreObject>) (tmpCreatedObj => this.Dictionary.Add(onlineId, tmpCreatedObj)));
          coreInstanceCreated = true;
          // Falls back to adding the entry itself when creation did not call the callback.
          if (!this.Dictionary.ContainsKey(onlineId))
            this.Dictionary.Add(onlineId, key);
          // Scheduling stops while the new object's timestamps are locked against changes, so
          // events released at that point cannot change them.
          using (IecplUtilities.GetIECPLObject(key).TimeStamps.LockoutChanges())
            this.ControllerTarget.Context.StopSchedulingEvents();
        }
        return key;
      }
    }

    /// <summary>
    /// Decompresses the block's IdentES data, fills the initializer and gets a block type name,
    /// then maps that name to an online model type and a default folder. Both out values stay null
    /// when the name is empty, and the parent stays null for types outside the handled families.
    /// </summary>
    protected void ApplyIdentESData(
      OmspBlock onlineBlock,
      PEDictionary<Type, PEDictionary<string, object>> initializer,
      out IObjectTypeInfo typeInfo,
      out ICoreObject appropiateParent)
    {
      typeInfo = (IObjectTypeInfo) null;
      appropiateParent = (ICoreObject) null;
      byte[] buffer = new IFRManagerOnline(this.IWorkingContext).UncompressByteArray(DictTypes.bdt_identES, onlineBlock.IdentES);
      OmsPlusBlockUtilities.GetIdentESFromBuffer(buffer, initializer, out string blktype, out string _);
      if (!string.IsNullOrEmpty(blktype))
      {
        typeInfo = this.ProgramBlockFolder.Context.Meta.GetObjectType("Siemens.Welrator.Lang.Model.Blocks." + blktype);
        // Technological data blocks map to the online technological DB type; every other type is
        // mapped by SplOnlineService.GetOnlineType.
        typeInfo = !typeInfo.IsTypeOf(TechnologicalDataBlockData.FullName) ? this.SplOnlineService.GetOnlineType(typeInfo) : typeInfo.MetaInfo.GetObjectType(OnlineTechnologicalDataBlockData.FullName);
      }
      if (typeInfo != null)
      {
        if (typeInfo.IsTypeOf(TechnologicalFeatureData.FullName))
          appropiateParent = this.TechnologicalFolder;
        else if (typeInfo.IsTypeOf(CodeBlockData.FullName) || typeInfo.IsTypeOf(DataBlockData.FullName))
          appropiateParent = this.ProgramBlockFolder;
        else if (typeInfo.IsTypeOf(UserTypeData.FullName))
          appropiateParent = this.PLCDatatypeFolder;
      }
    }

    /// <summary>
    /// Returns GenErr when the factory is missing or not initialized, or when the legitimation step
    /// is not invoked. It returns NotConnected when the connection is gone, and otherwise reports
    /// whether CacheUpdate read the blocks.
    /// </summary>
    protected virtual OnlineErrorState ReadBlocks(IObjectTypeInfoCollection desiredType)
    {
      if (OMSPlusFactory == null || !OMSPlusFactory.IsInitialized)
        return OnlineErrorState.GenErr;
      bool hasReadAccess = false;
      bool connectionLoss = false;
      // Legitimation runs on the synchronize context while the cache is alive. Its result decides
      // whether CacheUpdate reads with read access.
      InvocationResult invocationResult = this.SynchronizeContext.InvokeIf(new Func<bool>(IsAlive), (Action) (() =>
      {
        if (OMSConnection == null)
        {
          connectionLoss = true;
        }
        else
        {
          hasReadAccess = this.TryLegitimate();
        }
      }));
      if (!(bool) invocationResult)
        return OnlineErrorState.GenErr;
      if (connectionLoss)
        return OnlineErrorState.NotConnected;
      this.m_LastReadWithReadAccess = hasReadAccess;
      return !this.CacheUpdate.GetOnlineBlocks(this.OMSPlusFactory, this, hasReadAccess) ? OnlineErrorState.GenErr : OnlineErrorState.Success;
    }

    /// <summary>
    /// An OnlineException counts as no read access; any other exception propagates to the caller.
    /// </summary>
    private bool TryLegitimate()
    {
      try
      {
        return this.ILegitimationService.Legitimate(OMSConnection, Siemens.Automation.DomainServices.NeededProtectionLevel.Level_1, false);
      }
      catch (OnlineException)
      {
        return false;
      }
    }

    /// <summary>
    /// Re-reads a single block and updates it in place. If the block can no longer be read, it is
    /// marked ElementNotFound and its name is cleared while its timestamps are locked against
    /// changes.
    /// </summary>
    protected virtual void UpdateOnlineCoreBlock(ICoreObject onlineCoreBlock)
    {
      if (this.Connect(NeededProtectionLevel.Level_1, false) != ConnectResult.Success)
        return;
      IGeneralBlockSourceData attributeSet = onlineCoreBlock.GetAttributeSet<IGeneralBlockSourceData>();
      OmspBlock newOmspBlock = (OmspBlock) null;
      // The RID comes from the cache entry for the block's type and number, so a block that is not
      // cached is looked up with RID 0.
      if (this.OMSPlusFactory.ReadBlock(this.GetBlockRid(attributeSet.BlockType.ToBlockClass(), attributeSet.Number), ref newOmspBlock, OamBlockReadFlags.None))
      {
        IOnlinePlusBlockInternal plusBlockInternal = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(onlineCoreBlock) as IOnlinePlusBlockInternal;
        if (!onlineCoreBlock.IsDeleting && !onlineCoreBlock.IsDeleted)
        {
          if (plusBlockInternal != null)
            plusBlockInternal.UpdateInstance(newOmspBlock);
          if (plusBlockInternal is IBlock block && !this.IsOnlineObjectSupported(block))
            ((IExpandoAttributeAccess) block).SetExpandoBlockAttribute("InvalidOnlineVersion", (object) true);
        }
      }
      else
      {
        IOnlineObjectData attributeSet1 = onlineCoreBlock.GetAttributeSet<IOnlineObjectData>();
        attributeSet1.OwnCompareState = OnlineCompareState.ElementNotFound;
        IIECPLObject iecplObject = IecplUtilities.GetIECPLObject(onlineCoreBlock);
        IDisposable disposable = iecplObject != null ? iecplObject.TimeStamps.LockoutChanges() : (IDisposable) null;
        onlineCoreBlock.SetName(string.Empty);
        disposable?.Dispose();
      }
      this.Disconnect();
    }

    /// <summary>
    /// Returns true once an online type info is found, even when no parent folder is found. When it
    /// returns false, subType may still carry the value read from the entity info, and the caller
    /// then falls back to the IdentES data.
    /// </summary>
    protected bool GetBrowsableType(
      OmspBlock omspBlock,
      out IObjectTypeInfo typeInfo,
      out ICoreObject appropiateParent,
      out string subType,
      out DataBlockTechnology technology)
    {
      typeInfo = (IObjectTypeInfo) null;
      appropiateParent = (ICoreObject) null;
      technology = DataBlockTechnology.BtStandard;
      string str1 = string.Empty;
      subType = string.Empty;
      // Returns false when the block has neither type info nor PLC entity info.
      if (omspBlock.TypeInfo == null && omspBlock.PlcEntityInfo == null)
        return false;
      if (omspBlock.TypeInfo == null)
      {
        subType = omspBlock.PlcEntityInfo.GetPropertyValue<string>("SubType");
        return false;
      }
      else if (omspBlock.Type == BlockClass.BtOb || omspBlock.Type == BlockClass.BtFc || omspBlock.Type == BlockClass.BtFb || omspBlock.Type == BlockClass.BtDb || omspBlock.Type == BlockClass.BtUdt)
      {
        // Type information from the blob is only used when the MDD download attributes report
        // TypeInfoBLOB support.
        if (!this.MddServicePlusDownload.TypeInfoBLOB)
          return false;
        if (omspBlock.Type == BlockClass.BtUdt)
        {
          // For data types the subtype is the text of the enum value, BtUdt.
          subType = BlockClass.BtUdt.ToString();
        }
        else if (omspBlock.Type == BlockClass.BtDb && omspBlock.Language == OamBlockLanguage.Cpu.ToBlockHandlingLanguage())
        {
          subType = "DB.CPU";
        }
        else if (omspBlock.TypeInfo == null || omspBlock.TypeInfo.Length == 0)
        {
          if (omspBlock.PlcEntityInfo == null)
            return false;
          subType = omspBlock.PlcEntityInfo.GetPropertyValue<string>("SubType");
          // Only a SysFolderId equal to 2 switches the technology to BtTechnology. Any other value
          // leaves BtStandard.
          if (omspBlock.PlcEntityInfo.GetPropertyValue<byte>("SysFolderId") == (byte) 2)
          {
            technology = DataBlockTechnology.BtTechnology;
          }
        }
        else
        {
          // Reads bytes 0-1, and below bytes 4-5 and 6-7, so the blob must hold at least eight
          // bytes. A first value other than 1 makes the method return false.
          if ((int) BitConverter.ToUInt16(omspBlock.TypeInfo, 0) != 1)
            return false;
          if (omspBlock.Type == BlockClass.BtDb)
          {
            ushort uint16 = BitConverter.ToUInt16(omspBlock.TypeInfo, 4);
            // Values 0 to 5 are cast straight to the technology, and 259 and 260 map to the two
            // technology kinds. Any other value keeps BtStandard.
            if (uint16 <= (ushort) 5)
            {
              technology = (DataBlockTechnology) uint16;
            }
            else if (uint16 == (ushort) 259)
            {
              technology = DataBlockTechnology.BtTechnology;
            }
            else if (uint16 == (ushort) 260)
            {
              technology = DataBlockTechnology.BtTechnologyGeneric;
            }
          }
          short tileIndex = BitConverter.ToInt16(omspBlock.TypeInfo, 6);
          ISubtypeIdentifier subtypeIdentifier = (ISubtypeIdentifier) this.IWorkingContext.DlcManager.Load("PlcLanguages.BlockLogic.CompilerDescriptionService");
          // The subtype text comes from the compiler description service, using the block type and
          // the tile index read from bytes 6-7.
          subType = subtypeIdentifier.GetSubtypeString(omspBlock.Type, (int) tileIndex);
        }
        if (omspBlock.Type == BlockClass.BtOb || omspBlock.Type == BlockClass.BtFb || omspBlock.Type == BlockClass.BtFc)
          str1 = "CodeBlockData";
        else if (omspBlock.Type == BlockClass.BtUdt)
          str1 = "UserTypeData";
        else if (omspBlock.Type == BlockClass.BtDb)
        {
          // For example, a DB whose bytes 4-5 give 259 becomes BtTechnology, so it is typed as
          // TechnologicalDataBlockData and then as the online technological DB type.
          if (technology == DataBlockTechnology.BtTechnology || technology == DataBlockTechnology.BtTechnologyGeneric)
            str1 = "TechnologicalDataBlockData";
          else
            str1 = "DataBlockData";
        }
        if (!string.IsNullOrEmpty(str1))
        {
          typeInfo = this.ProgramBlockFolder.Context.Meta.GetObjectType("Siemens.Welrator.Lang.Model.Blocks." + str1);
          typeInfo = !typeInfo.IsTypeOf(TechnologicalDataBlockData.FullName) ? this.SplOnlineService.GetOnlineType(typeInfo) : typeInfo.MetaInfo.GetObjectType(OnlineTechnologicalDataBlockData.FullName);
        }
        else
          return false;
        if (typeInfo != null)
          appropiateParent = this.GetAppropiateParent(omspBlock.PlcEntityInfo, typeInfo);
        else
          return false;
      }
      else
        return false;

      return true;
    }

    /// <summary>
    /// The unit service's choice of folder comes first. Otherwise the folder follows the type
    /// family, and null is returned for any other type.
    /// </summary>
    protected virtual ICoreObject GetAppropiateParent(
      VelvoTroEntityInfo plcEntityInfo,
      IObjectTypeInfo typeInfo)
    {
      ISplSwUnitOnlineCache unitService = this.m_CoreExtensionFacade.GetUnitService<ISplSwUnitOnlineCache>(this.ControllerTarget);
      if (unitService != null)
      {
        ICoreObject appropiateParent = unitService.GetAppropiateParent(this.ControllerTarget, plcEntityInfo, typeInfo);
        if (appropiateParent != null)
          return appropiateParent;
      }
      if (typeInfo.IsTypeOf(TechnologicalFeatureData.FullName))
        return this.TechnologicalFolder;
      if (typeInfo.IsTypeOf(CodeBlockData.FullName) || typeInfo.IsTypeOf(DataBlockData.FullName))
        return this.ProgramBlockFolder;
      return typeInfo.IsTypeOf(UserTypeData.FullName) ? this.PLCDatatypeFolder : (ICoreObject) null;
    }

    /// <summary>
    /// Returns the initializer dictionary of attribute set T, adding an empty one to createParams
    /// when there is none yet.
    /// </summary>
    private static PEDictionary<string, object> CreateInitializer<T>(
      Siemens.Automation.ObjectFrame.CreateParams createParams)
      where T : IAttributeSet
    {
      if (createParams.Initializer.Contains((object) typeof (T)))
        return (PEDictionary<string, object>) createParams.Initializer[(object) typeof (T)];
      PEDictionary<string, object> initializer = new PEDictionary<string, object>();
      createParams.Initializer.Add((object) typeof (T), (object) initializer);
      return initializer;
    }

    /// <summary>
    /// Returns false only when a compiler description service exists and reports the block as
    /// unsupported; without such a service the block counts as supported.
    /// </summary>
    protected bool IsOnlineObjectSupported(IBlock blockBL)
    {
      if (blockBL.GetLanguageService<ICompilerDescriptionService>() is ICompilerDescriptionService languageService && !languageService.GetIsBlockSupported((IBlockBase) blockBL, out string _, out MessageCellParameters _))
        return false;
      return true;
    }

    /// <summary>
    /// Returns an empty string for a block without a unit service or in the default unit, the same
    /// as the RID overload gives when no unit name is found.
    /// </summary>
    protected string GetUnitName(ICoreObject block)
    {
      ISplSwUnitCodeElement unitService = m_CoreExtensionFacade.GetUnitService<ISplSwUnitCodeElement>(block);
      return unitService == null || unitService.Unit.IsDefaultUnit ? string.Empty : unitService.Unit.Name;
    }

    /// <summary>
    /// Reads the unit name from the PLC entity found by RID. It returns an empty string when there
    /// is no content info, no entity or no unit service, and when the service leaves the name null.
    /// </summary>
    protected string GetUnitName(uint blockRid)
    {
      string unitName = string.Empty;
      VelvoTroEntityInfo plcEntityInfo = this.OMSPlusFactory.PlcContentInfo?.GetEntity((EntityInstanceId) new EntityInstanceRid(blockRid));
      if (plcEntityInfo != null)
        this.m_CoreExtensionFacade.GetUnitService<ISplSwUnitPlcEntityAccess>(this.ControllerTarget)?.ReadBlockEntityProperties(plcEntityInfo, out unitName, out UnitElementAccess _, out string _);
      return unitName ?? string.Empty;
    }

    /// <summary>
    /// unitAccess stays DefaultAccess and the result is false unless the entity and the unit
    /// service are both found; otherwise the service's own result is returned.
    /// </summary>
    protected bool GetUnitAccess(uint blockRid, out UnitElementAccess unitAccess)
    {
      unitAccess = UnitElementAccess.DefaultAccess;
      VelvoTroEntityInfo plcEntityInfo = this.OMSPlusFactory.PlcContentInfo?.GetEntity((EntityInstanceId) new EntityInstanceRid(blockRid));
      if (plcEntityInfo != null)
      {
        ISplSwUnitPlcEntityAccess unitService = this.m_CoreExtensionFacade.GetUnitService<ISplSwUnitPlcEntityAccess>(this.ControllerTarget);
        if (unitService != null)
        {
          string unitName;
          string zoneName;
          return unitService.ReadBlockEntityProperties(plcEntityInfo, out unitName, out unitAccess, out zoneName);
        }
      }
      return false;
    }

    protected delegate int MergeObjectsInBulkDelegate(
      IEnumerator mergeEnumerator,
      int count,
      ISet<ICoreObject> allMergedBlocks,
      bool shouldRematch);
  }
}
