/*
 * Holds the per-download state of a PLC load operation and hands it to download code through
 * several interfaces. The full constructor stores the load provider, command, message, connection
 * and data objects, sets up error feedback, reads the internal feature set and sets byte order on
 * the client session. The smaller constructor only sets the two facades and the feature set, so
 * members that read the load connection or working context need the full one. Most services are
 * loaded or built on first use and cached in fields. The revisor members decide whether
 * synchronisation before download is denied. Disposing releases the context data and the
 * connection.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.MessageSystem;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Online;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.IecDataTypes;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;
using Siemens.Welrator.PlcLanguages.SplTagService;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using System;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
	internal class PlusLoadContext : IPlusLoadContext, IPlusLoadContextServices, ILoadContextRevisor, IPlusLoadContextFacades, IDisposable
	{
		public IDlc LoadProvider
		{
			get
			{
				return m_LoadProvider;
			}
		}

		public ICommand Command
		{
			get
			{
				return m_Command;
			}
		}

		public IMessagePathFactory MessagePathFactory
		{
			get
			{
				return m_MessagePathFactory;
			}
		}

		public ILoadMessageHeadline LoadMessageHeadline
		{
			get
			{
				return m_LoadMessageHeadline;
			}
		}

		public ILoadConnectionDecorator LoadConnection
		{
			get
			{
				return m_LoadConnection;
			}
		}

		public IDomainServiceProcessState DomainServiceProcessState
		{
			get
			{
				return m_domainServiceProcessState;
			}
		}

		/// <summary>
		/// Rebuilt on every read from the offline target of the domain-service load connection, so
		/// it needs the message path factory and load connection to be set.
		/// </summary>
		public IMessageCell ParentMessageCell
		{
			get
			{
				return m_MessagePathFactory.GetMessageCell(LoadConnection.DomainServiceLoadConnection.OfflineTarget as IBrowsable);
			}
		}

		public ILoadData LoadData
		{
			get
			{
				return m_LoadData;
			}
		}

		public ILoadCommonData LoadCommonData
		{
			get
			{
				return m_LoadCommonData;
			}
		}

		/// <summary>
		/// Yields null when no load provider was given, as with the smaller constructor.
		/// </summary>
		public IWorkingContext WorkingContext
		{
			get
			{
				return (m_LoadProvider != null) ? m_LoadProvider.WorkingContext : null;
			}
		}

		public ICoreExtensionFacade CoreExtensionFacade { get; private set; }

		public IIecplFacade IecplFacade { get; private set; }

		/// <summary>
		/// An Unknown operating mode counts as running, so callers treat an unreadable mode as a
		/// CPU in Run.
		/// </summary>
		public bool CPUinRun
		{
			get
			{
				return LoadConnection.OnlineItemAccess.GetOperatingMode() == OnlineOperatingMode.Run || LoadConnection.OnlineItemAccess.GetOperatingMode() == OnlineOperatingMode.Unknown;
			}
		}

		/// <summary>
		/// Loaded only when the working context exists and is attached; otherwise null is returned
		/// and loading is tried again on the next read.
		/// </summary>
		public ISplTagService TagService
		{
			get
			{
				if (m_TagService == null && WorkingContext != null && !WorkingContext.IsDetached)
				{
					m_TagService = (ISplTagService)WorkingContext.DlcManager.Load("Siemens.Welrator.PlcLanguages.SplTagService", new object[0]);
				}
				return m_TagService;
			}
		}

		public VelvoTroContentFactory PlcContentFactory
		{
			get
			{
				if (m_PlcContentFactory == null && WorkingContext != null && !WorkingContext.IsDetached)
				{
					m_PlcContentFactory = (VelvoTroContentFactory)WorkingContext.DlcManager.Load("Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus.PlcContentInfo.PlcContentFactory", new object[0]);
				}
				return m_PlcContentFactory;
			}
			set
			{
				m_PlcContentFactory = value;
			}
		}

		public OmspErrorHandling OmsErrorHandling
		{
			get
			{
				return m_omsErrorHandling;
			}
		}

		public IPlusLoadContextData LoadContextData
		{
			get
			{
				return m_LoadContextData;
			}
			set
			{
				m_LoadContextData = value;
			}
		}

		/// <summary>
		/// Unlike the getters above, this one does not check the working context for null or
		/// detached state before loading.
		/// </summary>
		public ILoadConditionService LoadConditionService
		{
			get
			{
				if (m_LoadConditionService == null)
				{
					m_LoadConditionService = (ILoadConditionService)WorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.LoadConditionService", new object[0]);
				}
				return m_LoadConditionService;
			}
		}

		public Siemens.Welrator.PlcLanguages.Online.RidService.IRidService RidService { get; set; }

		/// <summary>
		/// Built from the offline target on first read; it stays null, and is retried later, while
		/// no connection or offline target exists.
		/// </summary>
		public IFeatureSetProvider FeatureSetProvider
		{
			get
			{
				if (m_FeatureSetProvider == null && m_LoadConnection != null && m_LoadConnection.OfflineTarget != null)
				{
					m_FeatureSetProvider = IecplFacade.GetPlcFeatureSetProvider(m_LoadConnection.OfflineTarget);
				}
				return m_FeatureSetProvider;
			}
		}

		/// <summary>
		/// The constructors may already fill this field without checking the feature-set error;
		/// this getter fills it only when the provider reports NoError.
		/// </summary>
		public IInternalFeatureSet InternalFeatureSet
		{
			get
			{
				if (m_InternalFeatureSet == null && FeatureSetProvider != null && FeatureSetProvider.GetFeatureSetError() == FeatureSetError.NoError)
				{
					m_InternalFeatureSet = FeatureSetProvider.GetFeatureSet<IInternalFeatureSet>();
				}
				return m_InternalFeatureSet;
			}
		}

		public ILoadMessageService LoadMessageService { get; private set; }

		/// <summary>
		/// Virtual, so a subclass can supply other download information; the default is built once
		/// with this context.
		/// </summary>
		public virtual VelvoTroDownloadInformation PlcDownloadInformation
		{
			get
			{
				if (m_PlcDownloadInformation == null)
				{
					m_PlcDownloadInformation = new PlcDownloadInformation(this);
				}
				return m_PlcDownloadInformation;
			}
		}

		/// <summary>
		/// Not cached: each read loads the factory again and asks it for the service of the current
		/// offline target. It throws when the working context scope is not Project.
		/// </summary>
		public Siemens.Welrator.Lang.Online.IDownloadSetService DownloadSetService
		{
			get
			{
				if (WorkingContext.Scope != "Project")
				{
					throw new InvalidOperationException("LoadProvider was loaded in wrong WorkingContext scope. Expected: Project but was " + WorkingContext.Scope);
				}
				Siemens.Welrator.Lang.Online.IDownloadSetServiceFactory downloadSetServiceFactory = (Siemens.Welrator.Lang.Online.IDownloadSetServiceFactory)this.WorkingContext.DlcManager.Load("Welrator.PlcLanguages.BlockLogic.Online.Plus.DownloadSetServiceFactory", new object[0]);
				return downloadSetServiceFactory.GetOrCreateDownloadSetService(this.LoadConnection.OfflineTarget);
			}
		}

		public IDownloadVersionsProvider DownloadVersionsProvider
		{
			get
			{
				// The null-coalescing assignment builds the provider once, from the current
				// feature-set provider and a wrapper around the load connection.
				return m_DownloadVersionsProvider ?? (m_DownloadVersionsProvider = new DownloadVersionsProvider(FeatureSetProvider, new LoadConditionOMSUtilitiesWrapper(LoadConnection)));
			}
		}

		/// <summary>
		/// Field assignment comes first because ParentMessageCell and SetEndianess, called below,
		/// read the message path factory and the load connection.
		/// </summary>
		internal PlusLoadContext(IDlc loadProvider, ICommand command, IMessagePathFactory messagePathFactory, ILoadMessageHeadline loadMessageHeadline, ILoadConnectionDecorator loadConnection, IDomainServiceProcessState domainServiceProcessState, ILoadData loadData, ILoadCommonData loadCommonData, ICoreExtensionFacade coreExtensionFacade, IIecplFacade iecplFacade)
		{
			m_LoadProvider = loadProvider;
			m_Command = command;
			m_MessagePathFactory = messagePathFactory;
			m_LoadMessageHeadline = loadMessageHeadline;
			m_LoadConnection = loadConnection;
			m_domainServiceProcessState = domainServiceProcessState;
			m_LoadData = loadData;
			m_LoadCommonData = loadCommonData;
			this.CoreExtensionFacade = coreExtensionFacade;
			this.IecplFacade = iecplFacade;
			m_omsErrorHandling = new OmspErrorHandling();
			m_omsErrorHandling.InitFeedbackService(m_MessagePathFactory.FeedbackContext, this.ParentMessageCell, loadConnection.OfflineTarget);
			// The feature-set provider is asked directly here and is not cached in
			// m_FeatureSetProvider, so the lazy getter still builds its own later.
			IFeatureSetProvider plcFeatureSetProvider = iecplFacade.GetPlcFeatureSetProvider(this.LoadConnection.OfflineTarget);
			if (plcFeatureSetProvider != null)
			{
				m_InternalFeatureSet = plcFeatureSetProvider.GetFeatureSet<IInternalFeatureSet>();
			}
			this.LoadMessageService = new LoadMessageService(loadMessageHeadline);
			// The endianness result is not checked here, so a lost or missing session does not
			// stop construction.
			SetEndianess();
		}

		/// <summary>
		/// Leaves the load provider, connection and message objects null; with a null offline
		/// target only the facades are set.
		/// </summary>
		internal PlusLoadContext(ICoreObject offlineTarget, ICoreExtensionFacade coreExtensionFacade, IIecplFacade iecplFacade)
		{
			this.CoreExtensionFacade = coreExtensionFacade;
			this.IecplFacade = iecplFacade;
			if (offlineTarget != null)
			{
				IFeatureSetProvider plcFeatureSetProvider = iecplFacade.GetPlcFeatureSetProvider(offlineTarget);
				if (plcFeatureSetProvider != null)
				{
					m_InternalFeatureSet = plcFeatureSetProvider.GetFeatureSet<IInternalFeatureSet>();
				}
			}
		}

		bool ILoadContextRevisor.MddDenySynchronisation
		{
			get
			{
				// Synchronisation is denied unless context data and an MDD service download exist
				// and that download asks to sync before download.
				return this.LoadContextData == null || this.LoadContextData.MddServiceDownload == null || !this.LoadContextData.MddServiceDownload.SyncBeforeDownload;
			}
		}

		bool ILoadContextRevisor.MultiUserCommissioningModeDenySynchronisation
		{
			get
			{
				if (WorkingContext.Scope != "Project")
				{
					throw new InvalidOperationException("LoadProvider was loaded in wrong WorkingContext scope. Expected: Project but was " + this.WorkingContext.Scope);
				}
				return WorkingContext.IsMultiuserCommissioningMode();
			}
		}

		bool ILoadContextRevisor.OmsServerVersionDenySynchronisation
		{
			get
			{
				bool result;
				// Returns true only for the five listed ProjectOMS server versions and false for
				// any other value.
				switch (this.LoadConnection.ClientSession.ServerVersion.ProjectOMS)
				{
				case 64:
				case 128:
				case 192:
				case 256:
				case 320:
					result = true;
					break;
				default:
					result = false;
					break;
				}
				return result;
			}
		}

		bool ILoadContextRevisor.OnlinePlcDenySynchronisation
		{
			get
			{
				// Example: an online model with AomVersion 3 denies synchronisation, 4 allows it;
				// a missing context data or model also denies it.
				return this.LoadContextData?.OnlineModel == null || this.LoadContextData.OnlineModel.AomVersion < 4;
			}
		}

		bool ILoadContextRevisor.UpgradeDownloadDenySynchronisation
		{
			get
			{
				return ((ILoadContextRevisor)this).IsUpgradeDownload;
			}
		}

		bool ILoadContextRevisor.IsUpgradeDownload
		{
			get
			{
				// The condition is kept by the load condition service per load connection, so it
				// is evaluated only while still NotSet; this context is passed under the name
				// LoadContext for that evaluation.
				SetConditionStatus setConditionStatus = this.LoadConditionService.GetSetConditionStatus("DifferentDataFormatUpgrade", this.LoadConnection.DomainServiceLoadConnection);
				if (setConditionStatus == SetConditionStatus.NotSet)
				{
					NameObjectCollection nameObjectCollection = new NameObjectCollection();
					nameObjectCollection.Add("LoadContext", this);
					setConditionStatus = this.LoadConditionService.SetCondition("DifferentDataFormatUpgrade", this.LoadConnection.DomainServiceLoadConnection, this.LoadMessageHeadline, nameObjectCollection);
				}
				// Only an upgrade or downgrade status counts as an upgrade download; any other
				// status gives false.
				return setConditionStatus == SetConditionStatus.TIAUpgrade || setConditionStatus == SetConditionStatus.TIADowngrade;
			}
		}

		DownloadType ILoadContextRevisor.UpgradeDownloadType
		{
			get
			{
				DownloadType result;
				// The version comparison runs only for upgrade downloads, so the versions provider
				// is not touched otherwise.
				if (!((ILoadContextRevisor)this).IsUpgradeDownload)
				{
					result = DownloadType.NoUpgradeDownload;
				}
				else
				{
					Version getOfflineVersion = this.DownloadVersionsProvider.GetOfflineVersion;
					Version getOnlineVersion = this.DownloadVersionsProvider.GetOnlineVersion;
					result = new UpgradeDownloadSelector(getOfflineVersion, getOnlineVersion).GetDownloadType();
				}
				return result;
			}
		}

		public IDataAccessResult SetEndianess()
		{
			Error error = default(Error);
			IDataAccessResult result;
			// A missing connection, session or proxy root, or a lost session state, gives an error
			// result with CompleteCode -1 and leaves byte order unset.
			if (this.LoadConnection == null || this.LoadConnection.ClientSession == null || this.LoadConnection.ClientSession.ObjectState == ObjectStateType.StateLost || this.LoadConnection.ClientSession.ProxyObjectRoot == null)
			{
				error.CompleteCode = -1L;
				result = DataAccessResult.FromOmspError(error);
			}
			else
			{
				// Without an offline target the flag stays false, so big-endian order is set.
				bool littleEndian = false;
				if (this.LoadConnection.OfflineTarget != null)
				{
					ITargetInfoContainer targetInfo = IecplUtilities.GetTargetInfo(LoadConnection.OfflineTarget);
					IMDDService mdd = targetInfo.MDD;
					IMDDPlusServiceTis iMDDPlusServiceTis = (IMDDPlusServiceTis)mdd.TisAttributes;
					littleEndian = iMDDPlusServiceTis.LittleEndian;
				}
				error = this.LoadConnection.ClientSession.ProxyObjectRoot.setSourceEndianess(littleEndian);
				// The same flag is used for source and destination; the returned result comes from
				// this second call.
				error = this.LoadConnection.ClientSession.ProxyObjectRoot.setDestinationEndianess(littleEndian);
				result = DataAccessResult.FromOmspError(error);
			}
			return result;
		}

		protected virtual void Dispose(bool disposing)
		{
			// The flag makes repeated Dispose calls do nothing after the first.
			if (!disposedValue)
			{
				disposedValue = true;
				if (disposing)
				{
					// The context owns its connection: it is disposed here when it implements
					// IDisposable.
					m_LoadContextData?.Dispose();
					(m_LoadConnection as IDisposable)?.Dispose();
				}
			}
		}

		public void Dispose()
		{
			Dispose(true);
		}

		private ICommand m_Command;

		private IMessagePathFactory m_MessagePathFactory;

		private ILoadMessageHeadline m_LoadMessageHeadline;

		private ILoadConnectionDecorator m_LoadConnection;

		private IDomainServiceProcessState m_domainServiceProcessState;

		private ILoadData m_LoadData;

		private ILoadCommonData m_LoadCommonData;

		private IDlc m_LoadProvider;

		private ISplTagService m_TagService;

		private VelvoTroContentFactory m_PlcContentFactory;

		private OmspErrorHandling m_omsErrorHandling;

		private ILoadConditionService m_LoadConditionService;

		private IFeatureSetProvider m_FeatureSetProvider;

		private IInternalFeatureSet m_InternalFeatureSet;

		private IPlusLoadContextData m_LoadContextData;

		private VelvoTroDownloadInformation m_PlcDownloadInformation;
		
		private IDownloadVersionsProvider m_DownloadVersionsProvider;

		private bool disposedValue;
	}
}
