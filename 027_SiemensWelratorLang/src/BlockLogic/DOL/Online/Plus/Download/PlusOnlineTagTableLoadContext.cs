/*
 * Supplies the services and settings for a tag-table online load. It stores the load provider,
 * connection decorator, feature set provider, RID service and the two facades passed in. The tag
 * service, internal feature set and PLC content factory are resolved lazily and cached on first
 * successful access. The first two go through the working context's DlcManager, and the feature
 * set comes from the feature set provider. LoadContextData starts as null and has to be assigned
 * after construction, because the data object takes this context in its own constructor. All
 * remaining interface members throw NotSupportedException.
 */
#region Using Directives

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.Loader;
using Siemens.Welrator.Lang.Online;
using Siemens.Welrator.Lang.Platform.Interfaces;
using Siemens.Welrator.Lang.SwTarget.Interfaces;
using Siemens.Welrator.Lang.Toolbox.DotNet;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;
using Siemens.Welrator.PlcLanguages.SplTagService;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using System;
#endregion

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
  class PlusOnlineTagTableLoadContext : IPlusLoadContext
  {
    #region Constructors

    /// <summary>
    /// Only stores references. No service is loaded here, and LoadContextData stays null until a
    /// caller assigns it.
    /// </summary>
    internal PlusOnlineTagTableLoadContext(IDlc loadProvider, ILoadConnectionDecorator loadConnection, IFeatureSetProvider featureSetProvider, Siemens.Welrator.PlcLanguages.Online.RidService.IRidService ridService,
      ICoreExtensionFacade coreExtensionFacade, IIecplFacade iecplFacade)
    {
      this.m_LoadProvider = loadProvider;
      this.m_LoadConnection = loadConnection;
      this.m_FeatureSetProvider = featureSetProvider;
      this.m_RidService = ridService;
      this.CoreExtensionFacade = coreExtensionFacade;
      this.IecplFacade = iecplFacade;
    }
    #endregion

    #region Properties

    #region ILoadContextGroupInitialization

    public IWorkingContext WorkingContext
    {
      get {
        // Yields null when no load provider was given, which in turn makes TagService and
        // PlcContentFactory return null.
        return m_LoadProvider?.WorkingContext;
      }
    }
    #endregion ILoadContextGroupInitialization

    /// <summary>
    /// Gets the RID service.
    /// </summary>
    public Siemens.Welrator.PlcLanguages.Online.RidService.IRidService RidService
    {
      get  { return m_RidService; }
      // The RID service can only be supplied through the constructor, so assigning it always
      // throws.
      set  { throw new NotSupportedException(); }
    }

    public ISplTagService TagService
    {
      get
      {
        // The service is only loaded while an attached working context exists. A null result is
        // not cached, so a later call retries once the context is available, and a detached
        // context keeps returning null.
        if (m_TagService == null && WorkingContext != null && !WorkingContext.IsDetached)
        {
          // The direct cast throws InvalidCastException if the loaded object does not implement
          // ISplTagService, whereas an "as" cast would silently give null.
          m_TagService = (ISplTagService)WorkingContext.DlcManager.Load("Siemens.Simatic.PlcLanguages.SplTagService");
        }
        return m_TagService;
      }
    }

    public IFeatureSetProvider FeatureSetProvider
    {
      get { return m_FeatureSetProvider; }
    }

    public IInternalFeatureSet InternalFeatureSet
    {
      get
      {
        // The feature set is fetched once and then cached. If the provider returns null it is
        // asked again on each access, and a null provider throws here.
        if (m_InternalFeatureSet == null)
        {
          m_InternalFeatureSet = m_FeatureSetProvider.GetFeatureSet<IInternalFeatureSet>();
        }
        return m_InternalFeatureSet;
      }
    }

    public ILoadConnectionDecorator LoadConnection
    {
      get  { return m_LoadConnection; }
    }

    /// <summary>
    /// The setter is the only way the context data gets attached. Dispose later disposes whatever
    /// was assigned here.
    /// </summary>
    public IPlusLoadContextData LoadContextData
    {
      get  { return m_LoadContextData; }
      set  { m_LoadContextData = value; }
    }

    /// <summary>
    /// Contains the Load provider object.
    /// </summary>
    public IDlc LoadProvider
    {
      get  { return m_LoadProvider; }
    }

    /// <inheritdoc />
    public VelvoTroContentFactory PlcContentFactory
    {
      get
      {
        // Follows the same rule as TagService: it loads only with an attached working context, and
        // a null result is retried on the next access. Assigning always throws.
        if (m_PlcContentFactory == null && WorkingContext != null && !WorkingContext.IsDetached)
        {
          m_PlcContentFactory = (VelvoTroContentFactory)WorkingContext.DlcManager.Load("Siemens.Simatic.PlcLanguages.BlockLogic.Online.Plus.PlcContentInfo.PlcContentFactory");
        }
        return m_PlcContentFactory;
      }

      set
      {
        throw new System.NotSupportedException();
      }
    }

    public ICoreExtensionFacade CoreExtensionFacade { get; private set; }

    public IIecplFacade IecplFacade { get; private set; }

    #endregion

    #region Methods

    /// <summary>
    /// The context data is disposed before the connection, so the data can unregister its MDD
    /// service while the connection is still open. Either one is skipped when it does not implement
    /// IDisposable.
    /// </summary>
    public void Dispose()
    {
      (m_LoadContextData as IDisposable)?.Dispose();
      (m_LoadConnection as IDisposable)?.Dispose();
    }

    #endregion
    #region ILoadContextDisableDownload2
    /// <summary>
    /// Each member of this region throws on access regardless of state, so callers of this context
    /// must not read them.
    /// </summary>
    public ICommand Command { get { throw new NotSupportedException(); } }
    public bool CPUinRun { get { throw new NotSupportedException(); } }
    public IDomainServiceProcessState DomainServiceProcessState { get { throw new NotSupportedException(); } }
    public Siemens.Welrator.Lang.Online.IDownloadSetService DownloadSetService { get { throw new NotSupportedException(); } }
    public bool IsUpgradeDownload { get { throw new NotSupportedException(); } }
    public ILoadCommonData LoadCommonData { get { throw new NotSupportedException(); } }
    public ILoadConditionService LoadConditionService { get { throw new NotSupportedException(); } }
    public ILoadData LoadData { get { throw new NotSupportedException(); } }
    public ILoadMessageHeadline LoadMessageHeadline { get { throw new NotSupportedException(); } }
    public ILoadMessageService LoadMessageService { get { throw new NotSupportedException(); } }
    public bool MddDenySynchronisation { get { throw new NotSupportedException(); } }
    public IMessagePathFactory MessagePathFactory { get { throw new NotSupportedException(); } }
    public bool MultiUserCommissioningModeDenySynchronisation { get { throw new NotSupportedException(); } }
    public OmspErrorHandling OmsErrorHandling { get { throw new NotSupportedException(); } }
    public bool OmsServerVersionDenySynchronisation { get { throw new NotSupportedException(); } }
    public bool OnlinePlcDenySynchronisation { get { throw new NotSupportedException(); } }
    public IMessageCell ParentMessageCell { get { throw new NotSupportedException(); } }
    public VelvoTroDownloadInformation PlcDownloadInformation { get { throw new NotSupportedException(); } }
    public bool UpgradeDownloadDenySynchronisation { get { throw new NotSupportedException(); } }
    #endregion ILoadContextDisableDownload2
    #region ILoadContextSetOnlineModelservices

    /// <summary>
    /// These members and SetEndianess also always throw NotSupportedException.
    /// </summary>
    public IDownloadVersionsProvider DownloadVersionsProvider { get { throw new NotSupportedException(); } }
    public DownloadType UpgradeDownloadType { get { throw new NotSupportedException(); } }
    public Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.IDataAccessResult SetEndianess()
    {
      throw new NotSupportedException();
    }
    #endregion ILoadContextSetOnlineModelservices

    #region Member

    private readonly ILoadConnectionDecorator m_LoadConnection;

    private VelvoTroContentFactory m_PlcContentFactory;

    private readonly IDlc m_LoadProvider;

    private readonly Siemens.Welrator.PlcLanguages.Online.RidService.IRidService m_RidService;

    private readonly IFeatureSetProvider m_FeatureSetProvider;

    private IInternalFeatureSet m_InternalFeatureSet;

    private IPlusLoadContextData m_LoadContextData;

    private ISplTagService m_TagService;

    #endregion
  }
}
