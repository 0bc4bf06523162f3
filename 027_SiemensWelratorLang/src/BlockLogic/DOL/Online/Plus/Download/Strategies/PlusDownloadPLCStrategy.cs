using Siemens.Automation.DomainServices;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Utilities;
using System;
using System.Linq;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using static Siemens.Welrator.Lang.BlockLogic.DOL.Online.TransformatorFactory;


namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies
{
	public abstract class PlusDownloadPLCStrategy : PlusDownloadStrategy, IDisposable
	{

		#region members

		private PendingRequestManager m_pendingRequestManager;

		internal PendingRequestManager PendingRequestManager
		{
			get { return m_pendingRequestManager; }
			set { m_pendingRequestManager = value; }
		}

		/// <summary>
		/// What a download adds to the program change counters of the PLC program's change object (see
		/// SetChangeCounterInPlcProgramChangeObject): a folder download changes the program folder once, as a whole, where
		/// the delta download counts each block it loads as one change.
		/// </summary>
		internal enum ProgramChangeCounter : ulong
		{
			FolderChange = 1uL,
		}

		#endregion

		#region constructor

		/// <summary>
		/// The base call gets a null working context for a null argument, so the constructor body
		/// can throw ArgumentNullException instead of failing inside the initializer.
		/// </summary>
		internal PlusDownloadPLCStrategy(IPlusLoadContext plusLoadContext) : base(plusLoadContext != null ? plusLoadContext.WorkingContext : null)
		{
			if (plusLoadContext == null)
			{
				throw new ArgumentNullException("plusLoadContext");
			}

			if (plusLoadContext.LoadData == null || plusLoadContext.LoadData.BusinessLogicLoadInfo == null)
			{
				throw new Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicException("plusLoadContext.LoadData.BusinessLogicLoadInfo is null");
			}
			// This is null when the load info is not a PlusLoadContextData.
			m_loadContextData = plusLoadContext.LoadData.BusinessLogicLoadInfo as PlusLoadContextData;
			m_loadContext = plusLoadContext;

			m_pendingRequestManager = new PendingRequestManager(LoadContext);
		}

		#endregion

		#region public functions

		/// <summary>
		/// The pending request manager is released only on the explicit Dispose path; base.Dispose
		/// runs in both cases.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				((IDisposable)m_pendingRequestManager).Dispose();
			}
			base.Dispose();
		}

		/// <summary>
		/// Sealed, so subclasses extend cleanup by overriding Dispose(bool).
		/// </summary>
		public sealed override void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// the PlusDownloadPLCStrategy is not support DoDownload(int id)
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public override bool DoDownload(int id)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// does the last post download work - called after all blocks are downloaded.
		///	if a block runs through more stages, DoPostDownload will called for each substage
		/// </summary>
		/// <param name="id"></param>
		/// <returns>true if the work was done, false if an error has occurred</returns>
		public override bool DoPostDownload(int id)
		{
			return true;
		}

		protected override void OnFeedbackMessageDone(string messageID, IPlusDownloadItem item)
		{
			base.OnFeedbackMessageDone(messageID, item);
			// Only the successful-load message raises the block event. Items without an offline
			// object or business logic block are skipped silently.
			if (messageID == "S7BlockSuccessfulLoaded")
			{
				var modelObject = LoadContextData.OfflineModel.GetOfflineObject(item.Id);
				if (modelObject != null)
				{
					var businessLogicBlock = ((IIecplBusinessLogicFacade)IecplUtilitiesFacade.Instance).GetBusinessLogicBlock(modelObject) as IBlockInternal;
					if (businessLogicBlock != null)
					{
						businessLogicBlock.FireBlockDownloadedEvent();
					}
				}
			}
		}

		/// <summary>
		/// set the ES-version in output condition dlc.
		/// return true if the version of ES was set or still correct   
		/// </summary>
		/// <returns></returns>
		internal virtual bool SetESVersion()
		{
			Aid aid = new Aid(2459);
			Error error = new Error();
			Rid rid = new Rid(1);

			ClientSession omsConnection = LoadContext.LoadConnection.ClientSession;
			// Without a valid online session nothing is compared or written, and nothing is
			// reported.
			if (omsConnection == null || omsConnection.ObjectState == ObjectStateType.ST_NOT_VALID || omsConnection.ProxyObjectRoot == null)
			{
				return false;	// Kein ES-Version-Vergleich möglich, wenn kein Online-Zugang vorhanden ist
			}

			System.Version esVersion = GetCompatibilityVersionForDownload(LoadContext.FeatureSetProvider);

			Value downloadedValue = new Value();
			Value value = null;
			int changeListCounter = -1;
			byte[] bytes = new byte[4];

			error = omsConnection.GetVariableRemote(rid, aid, ref downloadedValue, ref changeListCounter);

			using (downloadedValue)
			{
				if (error.Failed)
				{
					return false;			// Fehler beim Lesen -> neu downloaden
				}

				// A byte whose element cannot be read stays 0 from the array initialisation, so
				// the comparison fails and the version is written again.
				for (uint i = 0; i < bytes.Length; ++i)
				{
					error = downloadedValue.GetValue(i, ref value);


					using (value)
					{
						if (error.Succeeded)
						{
							value.GetValue(ref bytes[i]);
						}
					}
				}


				if (bytes[0] == Convert.ToByte(esVersion.Major) && bytes[1] == Convert.ToByte(esVersion.Minor) && bytes[2] == Convert.ToByte(esVersion.Build) && bytes[3] == Convert.ToByte(esVersion.Revision))
				{
					return true;	// Die ES-Version ist bereits Up-to-date -> kein Eintragen in die Ausgabebedingungen notwendig
				}

				// One Value holder is reused for all four bytes, and the value read from the
				// device is patched in place and then written back as a whole.
				using (Value valueToSet = new Value())
				{
					error = valueToSet.SetValue(Convert.ToByte(esVersion.Major));
					error = downloadedValue.SetValue(0, valueToSet);
					if (error.Failed)
					{
						return false;
					}

					error = valueToSet.SetValue(Convert.ToByte(esVersion.Minor));
					error = downloadedValue.SetValue(1, valueToSet);
					if (error.Failed)
					{
						return false;
					}

					error = valueToSet.SetValue(Convert.ToByte(esVersion.Build));
					error = downloadedValue.SetValue(2, valueToSet);
					if (error.Failed)
					{
						return false;
					}

					error = valueToSet.SetValue(Convert.ToByte(esVersion.Revision));
					error = downloadedValue.SetValue(3, valueToSet);
					if (error.Failed)
					{
						return false;
					}

					changeListCounter = -1;
					error = omsConnection.SetVariableRemote(rid, aid, downloadedValue, 1, ref changeListCounter);
				}
			} // using (downloadedValue)

			// Only a failed remote write reaches this point with a failed error. Read failures and
			// failed element updates have already returned false without showing an error.
			if (error.Failed)
			{
				LoadContext.OmsErrorHandling.ShowError(error);	// Transfer von ES-Version fehlgeschlagen
				return false;
			}

			return true;
		}

		/// <summary>
		/// sets the compatibility version as release management information for the domain service
		/// </summary>
		internal void SetCompatibilityVersionToLoadConditionService()
		{
			ILoadConditionService loadService = LoadContext.WorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.LoadConditionService") as ILoadConditionService;
			// If the service cannot be loaded, the compatibility version is silently not sent.
			if(loadService == null)
			{
				return;
			}

			System.Version csVersion = GetCompatibilityVersionForDownload(LoadContext.FeatureSetProvider);

			NameObjectCollection parameters = new NameObjectCollection()
			{
				{ "ReleaseManagementInformationCompatibilityVersion", csVersion }
			};

			loadService.DoActionExplicit("DownloadReleaseManagementInformation", LoadContext.LoadConnection.DomainServiceLoadConnection, parameters);
		}
		#endregion public functions

		#region protected functions

		/// <summary>
		/// sets the plc program modified as date to ASOM
		/// </summary>
		/// <returns></returns>
		internal virtual bool SetPlcProgramLastModified()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// returns the ChangeCounter value of changed blocks within the current download.
		/// </summary>
		/// <returns>change counter value for current download. if any property short- or long-CrossNumber is used it returns the overall-CrossRefLength of current download.</returns>
		internal virtual ulong GetProgramChangeValueOfCurrentDownload()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// returns the ChangeCounter value of changed Cpu-DB's, which are already online.
		/// </summary>
		/// <returns>change counter value of all changed Cpu-DB's, which are allready online.</returns>
		internal virtual ulong GetProgramChangeValueOfOnlineCpuDBs()
		{
			// note: we are interested in Cpu-DB's only
			return (ulong)LoadContextData.DownloadItems.Count(b => b.Value.CompareDescription == PlusDownloadCompareDescription.ModifiedDependantComponent && b.Value.CompareState != PlusDownloadCompareState.PropertyChange);
		}

		/// <summary>
		/// sets the ChangeCounter of Plc-Program in ASOM.
		/// </summary>
		/// <returns></returns>
		internal virtual bool SetChangeCounterValues()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// sets the ChangeCounter of Plc-Program in ASOM.
		/// </summary>
		/// <param name="changeCounterPersistence"></param>
		/// <param name="changeCounterRetain"></param>
		/// <returns></returns>
		internal bool SetChangeCounterInPlcProgramChangeObject(ulong changeCounterPersistence, ulong changeCounterRetain)
		{
			// Models before V15 skip the counters and report success, so the download still
			// proceeds.
			if (!OfflineModelSupportsChangeCounter())
			{
				return true;
			}

			GuardedObject runtimeProgram = null;
			try
			{
				// Every failed step shows its error and returns false. The finally block disposes
				// the proxy object on every path.
				Error error = LoadContext.LoadConnection.ClientSession.ProxyObjectRoot.GetObjectFromID(56, ref runtimeProgram);
				if (error.Failed)
				{
					LoadContext.OmsErrorHandling.ShowError(error);
					return error.Succeeded;
				}

				// The persistence counter is written before the retain counter. If it fails, the
				// retain counter is left unwritten.
				error = OmsPlusBlockUtilities.SetChangeCounterValueToProxyObject(ref runtimeProgram, changeCounterPersistence, new Aid(8188));
				if (error.Failed)
				{
					LoadContext.OmsErrorHandling.ShowError(error);
					return error.Succeeded;
				}

				error = OmsPlusBlockUtilities.SetChangeCounterValueToProxyObject(ref runtimeProgram, changeCounterRetain, new Aid(8187));
				if (error.Failed)
				{
					LoadContext.OmsErrorHandling.ShowError(error);
					return error.Succeeded;
				}

				return error.Succeeded;
			}
			finally
			{
				if (runtimeProgram != null)
				{
					runtimeProgram.Dispose();
				}
			}
		}

		/// <summary>
		/// this function updates the download progress (UI) and check for abort of download
		/// </summary>
		/// <returns>true if the download should proceed, otherwise false</returns>
		internal bool UpdateProgressStateAbortCheck()
		{
			// test mode (command line for Test-Team): do not load any progress state - the DLC-Object is not available
			if (LoadContext.DomainServiceProcessState == null)
			{
				return true;
			}

			// 1 Step
			long progress = LoadContext.DomainServiceProcessState.IncreaseProgressValue(LoadContext.LoadProvider, 1);
			// The state is checked after the increment, so the step is counted even when the
			// download is aborted.
			if (LoadContext.DomainServiceProcessState.ActualProcessState.Equals(ProcessState.Scheduled))
			{
				return false; // User clicked Abort. Download shall end.
			}
			return true; // Download shall be proceeded
		}

		internal bool DbModifiedByWritDblIsOutsideOfDownloadScope()
		{
			// True as soon as any block item is Modified with an Update action. Non-block items
			// never count, and an empty collection gives false.
			var DbReferingToDownloadScope = LoadContext.LoadContextData.DownloadItems.Values
				.Where(block =>
					(block is PlusLoadContextData.PlusDownloadBlock) && block.CompareDescription == PlusDownloadCompareDescription.Modified && block.Action == PlusDownloadAction.Update)
				.Any();

			return DbReferingToDownloadScope;
		}

		private bool OfflineModelSupportsChangeCounter()
		{
			var asomVersion = MddAsomMapper.GetAsomVersion(LoadContext.LoadContextData.MddService);
			// Change Counter from V15 is supported, so V11 until V13 do not support change counter (see also MddAsomMapper.EsVer2AsomVersionDictionary)
			if (asomVersion <= MddAsomMapper.AsomVersion.V13)
			{
				return false;
			}
			return true;
		}
		#endregion	//protected functions
	}
}
