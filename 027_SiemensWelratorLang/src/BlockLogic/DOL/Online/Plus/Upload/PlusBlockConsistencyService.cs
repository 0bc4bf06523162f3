/*
 * Tracks upload work per integer run id across three dictionaries: upload contexts, pre-upload
 * check runs and upload runs. ICheckBeforeUpload.Init creates the context and check run for an id
 * and wires a filter, rules, a rid service and an OMS facade into them. IUpload.Init then creates
 * an upload run that reuses the context stored under the same id, so it must come after the check
 * Init for that id. Upload and PostUploadAction delegate to that run, and PostUploadAction also
 * disposes it. The two Dispose methods empty their dictionaries, disposing each entry.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.RidService;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Upload;
using Siemens.Welrator.Lang.Load.DAC;
using Siemens.Welrator.Lang.Load.DOL;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Online.RidService;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Upload
{
	internal sealed class PlusBlockConsistencyService : IDlc, ICheckBeforeUpload, IUpload
	{
		public IWorkingContext WorkingContext
		{
			get
			{
				return this.m_WorkingContext;
			}
		}

		public void PostAttach()
		{
		}

		public bool Attach(IWorkingContext workingContext)
		{
			// Only stores the context and always reports success; no run state is touched here.
			this.m_WorkingContext = workingContext;
			return true;
		}

		public IDlc Clone(IWorkingContext workingContext)
		{
			// The clone starts with empty dictionaries and no legitimation service, so it shares
			// no runs with this instance.
			PlusBlockConsistencyService plusBlockConsistencyService = new PlusBlockConsistencyService();
			plusBlockConsistencyService.Attach(workingContext);
			return plusBlockConsistencyService;
		}

		public void PreDetach()
		{
		}

		public void Detach()
		{
		}

		public PreDetachResults CanUnload
		{
			get
			{
				// Unloading is allowed even while runs are still registered.
				return PreDetachResults.Allow;
			}
		}

		internal PlusCheckBeforeUploadRun GetPlusCheckBeforeUploadRun(int id)
		{
			// The indexer throws KeyNotFoundException for an id that was never initialised or was
			// already removed.
			return this.m_CheckBeforeUploadRuns[id];
		}

		internal PlusUploadRun GetPlusUploadRun(int id)
		{
			return this.m_UploadRuns[id];
		}

		internal IPlusUploadContext GetPlusUploadContext(int id)
		{
			return this.m_UploadContexts[id];
		}

		public string ClassName
		{
			get
			{
				return "CheckBeforeDownload";
			}
		}

		void ICheckBeforeUpload.Init(int id, ICommand command, IMessagePathFactory messagePathFactory, ILoadMessageHeadline loadMessageHeadline, ILoadConnection loadConnection, IDomainServiceProcessState domainServiceProcessState, ILoadData loadData)
		{
			// The context is created before the check run; for a reused id, each create call first
			// disposes and replaces the old entry.
			IPlusUploadContext plusUploadContext = this.CreateAndAddUploadContext(id);
			PlusCheckBeforeUploadRun plusCheckBeforeUploadRun = this.CreateAndAddCheckBeforeUploadRun(id);
			IPlusLoadContext plusLoadContext = plusUploadContext.CreatePlusLoadContext(this, command, messagePathFactory, loadMessageHeadline, loadConnection, domainServiceProcessState, loadData);
			// When no load context can be built, the context and check run stay registered under
			// the id without further setup.
			if (plusLoadContext == null)
			{
				return;
			}
			IIecplFacade instance = IecplUtilitiesFacade.Instance;
			// The filter receives the online service that is looked up for the offline target of
			// the connection.
			IPlusCheckBeforeUploadObjectFilter plusCheckBeforeUploadObjectFilter = new PlusCheckBeforeUploadObjectFilter(plusLoadContext, plusLoadContext.CoreExtensionFacade.GetCommonService<ISplOnlineService>(plusLoadContext.LoadConnection.OfflineTarget));
			IPlusCheckBeforeUploadDialogMessages plusCheckBeforeUploadDialogMessages = new PlusCheckBeforeUploadDialogMessages(plusLoadContext.LoadMessageHeadline);
			IPlusCheckBeforeUploadRules plusCheckBeforeUploadRules = new PlusCheckBeforeUploadRules(plusLoadContext, plusUploadContext, instance, CoreExtensionFacade.Instance, plusCheckBeforeUploadObjectFilter, plusCheckBeforeUploadDialogMessages);
			IPlusCheckBeforeUploadRuleFactory plusCheckBeforeUploadRuleFactory = new PlusCheckBeforeUploadRuleFactory(plusCheckBeforeUploadRules);
			RidServiceFactory ridServiceFactory = new RidServiceFactory();
			// May throw when the connection has neither an online target nor a card reader slot.
			ICoreObject uploadSourceTarget = PlusBlockConsistencyService.GetUploadSourceTarget(plusLoadContext);
			IRidService ridService = ridServiceFactory.GetRidService(uploadSourceTarget);
			plusCheckBeforeUploadRun.Init(plusUploadContext, plusLoadContext, CoreExtensionFacade.Instance, plusCheckBeforeUploadObjectFilter, plusCheckBeforeUploadRuleFactory, ridService);
			PlusUploadOmsFacade plusUploadOmsFacade = new PlusUploadOmsFacade(plusLoadContext.LoadConnection, this.WorkingContext, plusUploadContext.RidService, messagePathFactory);
			// One facade object serves as both OMS access and error reporter for this context.
			plusUploadContext.OmsAccess = plusUploadOmsFacade;
			plusUploadContext.ErrorReporter = plusUploadOmsFacade;
		}

		private static ICoreObject GetUploadSourceTarget(IPlusLoadContext plusLoadContext)
		{
			// The online target is preferred; the card reader slot is used only when no online
			// target is set.
			ICoreObject icoreObject = plusLoadContext.LoadConnection.OnlineTarget;
			if (icoreObject == null)
			{
				icoreObject = plusLoadContext.LoadConnection.CardReaderSlot;
				if (icoreObject == null)
				{
					throw new BlockLogicException("Don't know from where to upload !!!");
				}
			}
			return icoreObject;
		}

		void ICheckBeforeUpload.CheckBeforeUpload(int id)
		{
			PlusCheckBeforeUploadRun plusCheckBeforeUploadRun = this.m_CheckBeforeUploadRuns[id];
			plusCheckBeforeUploadRun.CheckBeforeUpload();
		}

		void ICheckBeforeUpload.Dispose()
		{
			while (this.m_CheckBeforeUploadRuns.Count != 0)
			{
				// Takes the first key and removes it on each pass instead of enumerating Keys
				// directly, since removing entries would invalidate that enumerator. Check runs
				// are disposed before the contexts they use.
				int id = this.m_CheckBeforeUploadRuns.Keys.First<int>();
				this.RemoveAndDisposeCheckBeforeUploadRun(id);
			}
			while (this.m_UploadContexts.Count != 0)
			{
				int id2 = this.m_UploadContexts.Keys.First<int>();
				this.RemoveAndDisposeUploadContext(id2);
			}
		}

		void IUpload.Init(int id, ICommand command, IMessagePathFactory messagePathFactory, ILoadMessageHeadline loadMessageHeadline, ILoadConnection loadConnection, IDomainServiceProcessState domainServiceProcessState, ILoadData loadData)
		{
			PlusUploadRun plusUploadRun = this.CreateAndAddUploadRun(id);
			// Parent and legitimation service are assigned before IUpload_Init. The service is
			// copied only when it is set; otherwise the run keeps whatever value it already has.
			plusUploadRun.ParentDlc = this;
			if (this.m_LegitimationService != null)
			{
				plusUploadRun.LegitimationService = this.m_LegitimationService;
			}
			// Throws KeyNotFoundException unless ICheckBeforeUpload.Init has already run for this
			// id.
			IPlusUploadContext plusUploadContext = this.m_UploadContexts[id];
			plusUploadRun.IUpload_Init(this, plusUploadContext, command, messagePathFactory, loadMessageHeadline, loadConnection, domainServiceProcessState, loadData);
		}

		bool IUpload.Upload(int id)
		{
			PlusUploadRun plusUploadRun = this.m_UploadRuns[id];
			return plusUploadRun.IUpload_Upload();
		}

		bool IUpload.PostUploadAction(int id)
		{
			PlusUploadRun plusUploadRun = this.m_UploadRuns[id];
			// The result is captured before disposal. Afterwards the id is gone from the upload
			// runs, so a later Upload call with it throws; the context remains until
			// ICheckBeforeUpload.Dispose.
			bool result = plusUploadRun.IUpload_PostUploadAction();
			this.RemoveAndDisposeUploadRun(id);
			return result;
		}

		long IUpload.CalculateTotalUploadSize(int id)
		{
			// Pairs with CanCalculateTotalUploadSize returning false.
			return 0L;
		}

		bool IUpload.CanCalculateTotalUploadSize(int id)
		{
			return false;
		}

		void IUpload.Dispose()
		{
			while (this.m_UploadRuns.Count != 0)
			{
				int id = this.m_UploadRuns.Keys.First<int>();
				this.RemoveAndDisposeUploadRun(id);
			}
		}

		private PlusUploadRun CreateAndAddUploadRun(int id)
		{
			// An existing run for the id is disposed first, because Dictionary.Add throws on a
			// duplicate key.
			if (this.m_UploadRuns.ContainsKey(id))
			{
				this.RemoveAndDisposeUploadRun(id);
			}
			PlusUploadRun plusUploadRun = new PlusUploadRun();
			this.m_UploadRuns.Add(id, plusUploadRun);
			return plusUploadRun;
		}

		private void RemoveAndDisposeUploadRun(int id)
		{
			PlusUploadRun plusUploadRun = this.m_UploadRuns[id];
			// The run is disposed before removal; if disposal throws, the entry stays in the
			// dictionary.
			plusUploadRun.IUpload_Dispose();
			this.m_UploadRuns.Remove(id);
		}

		private PlusCheckBeforeUploadRun CreateAndAddCheckBeforeUploadRun(int id)
		{
			if (this.m_CheckBeforeUploadRuns.ContainsKey(id))
			{
				this.RemoveAndDisposeCheckBeforeUploadRun(id);
			}
			PlusCheckBeforeUploadRun plusCheckBeforeUploadRun = new PlusCheckBeforeUploadRun();
			this.m_CheckBeforeUploadRuns.Add(id, plusCheckBeforeUploadRun);
			return plusCheckBeforeUploadRun;
		}

		private void RemoveAndDisposeCheckBeforeUploadRun(int id)
		{
			PlusCheckBeforeUploadRun plusCheckBeforeUploadRun = this.m_CheckBeforeUploadRuns[id];
			plusCheckBeforeUploadRun.Dispose();
			this.m_CheckBeforeUploadRuns.Remove(id);
		}

		private IPlusUploadContext CreateAndAddUploadContext(int id)
		{
			if (this.m_UploadContexts.ContainsKey(id))
			{
				this.RemoveAndDisposeUploadContext(id);
			}
			IPlusUploadContext plusUploadContext = new PlusUploadContext(CoreExtensionFacade.Instance);
			this.m_UploadContexts.Add(id, plusUploadContext);
			return plusUploadContext;
		}

		private void RemoveAndDisposeUploadContext(int id)
		{
			IPlusUploadContext plusUploadContext = this.m_UploadContexts[id];
			plusUploadContext.Dispose();
			this.m_UploadContexts.Remove(id);
		}

		/// <summary>
		/// All three dictionaries share the caller's run id as key; contexts are shared between
		/// check runs and upload runs with the same id.
		/// </summary>
		private readonly IDictionary<int, PlusCheckBeforeUploadRun> m_CheckBeforeUploadRuns = new Dictionary<int, PlusCheckBeforeUploadRun>();

		private readonly IDictionary<int, PlusUploadRun> m_UploadRuns = new Dictionary<int, PlusUploadRun>();

		private readonly IDictionary<int, IPlusUploadContext> m_UploadContexts = new Dictionary<int, IPlusUploadContext>();

		private IWorkingContext m_WorkingContext;

		/// <summary>
		/// Internal and assigned from outside this class; while it is null, new upload runs do not
		/// receive it.
		/// </summary>
		internal ILegitimationService m_LegitimationService;

		/// <summary>
		/// Values are set explicitly with gaps. RenameBlocks follows OverwriteBlocks = 3 and so
		/// implicitly takes the value 4.
		/// </summary>
		internal enum UploadActionEnum
		{
			None,
			SwComplete = 1,
			OverwriteBlocks = 3,
			RenameBlocks,
			Unit = 6,
			// Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
			Delta = 7,
		}
	}
}
