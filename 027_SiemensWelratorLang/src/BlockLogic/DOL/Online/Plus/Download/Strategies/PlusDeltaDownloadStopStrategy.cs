/*
 * Performs a delta download of a PLC program while the CPU is stopped, running a fixed chain of
 * steps over the download items held in the shared load context data. DoDownload fetches guarded
 * handles to the configured-types folder and the PLC program folder into fields and suspends PLC
 * events. It then clears the consistency flag, writes change counters and program attributes,
 * deletes blocks, events and configured types, and downloads configured types, events, blocks and
 * the program-change items, stopping at the first step that returns false. Each delete and
 * download step builds a pending-request sequence, queues one request per item, polls until the
 * requests finish, commits, and polls again. The guarded folder fields are filled only inside
 * DoDownload and are released in its finally block, while DownloadRetainDBsTransaction sends
 * retain data blocks in batches sized by the free space the CPU reports.
 */
#nullable disable
using Siemens.Automation.Connector.BaseLib;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model;
using Siemens.Welrator.Lang.Load.DOL;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;
using Object = Siemens.Automation.OMSPlus.Managed.Object;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies;

/// <summary>
/// Most overridden steps reuse the inherited PendingRequestManager and reset it at their start, so
/// they must run one after another, never interleaved.
/// </summary>
public class PlusDeltaDownloadStopStrategy : PlusDeltaDownloadStrategy
{
	internal PlusDeltaDownloadStopStrategy(IPlusLoadContext plusLoadContext)
		: base(plusLoadContext)
	{
	}

	/// <summary>
	/// Returns true when there is nothing to change or every step succeeded, and false at the first
	/// failing step; the id parameter is not read here.
	/// </summary>
	public override bool DoDownload(int id)
	{
		bool retValue = true;
		// Only items with a real change count; if every item is NO_CHANGE or ACTION_UNKNOWN the
		// method returns true without touching the CPU, the folders or the PLC events.
		IEnumerable<IPlusDownloadItem> enumerable = LoadContextData.DownloadItems.Values.Where((IPlusDownloadItem obj) => obj.Action != PlusDownloadAction.NO_CHANGE && obj.Action != PlusDownloadAction.ACTION_UNKNOWN);
		if (!enumerable.Any())
		{
			return retValue;
		}
		IOnlineBlockService onlinePlusBlockService = LoadContext.LoadConnection.OnlineTarget.GetWorkingContext().DlcManager.Load("PlcLanguages.BlockLogic.OnlineBlockService") as IOnlineBlockService;
		try
		{
			// Both folder handles go into fields because later steps (configured types, events,
			// blocks, culture, consistency flag) read them; if either lookup fails the method
			// returns false, and the finally block still runs.
			if (((Object)LoadContext.LoadConnection.ClientSession.ProxyObjectRoot).GetObjectFromID(537u, ref m_guardedConfigTypesFolder).Failed)
			{
				return false;
			}
			if (((Object)LoadContext.LoadConnection.ClientSession.ProxyObjectRoot).GetObjectFromID(3u, ref m_guardedPlcProgramFolder).Failed)
			{
				return false;
			}
			// Events stay suspended through all delete and download steps; the finally block
			// resumes them on every exit, including the early returns below.
			onlinePlusBlockService.SuspendPLCEvents(LoadContext.LoadConnection.OnlineTarget);
			// When the program folder reports itself consistent, the flag is written false through
			// the session-level branch (SetFalse) before any object changes, so the steps below
			// run with the program not marked consistent.
			if (OmsPlusBlockUtilitiesLoad.GetESConsistent(m_guardedPlcProgramFolder.ObjectGuarded))
			{
				retValue = SetResetESConsistent(OmsPlusBlockUtilities2.ChangeOperation.SetFalse, false);
				if (!retValue)
				{
					return retValue;
				}
			}
			// Counters, program attributes and version are written before any deletion takes
			// place.
			SetCompatibilityVersionToLoadConditionService();
			retValue = SetChangeCounterValues();
			if (!retValue)
			{
				return retValue;
			}
			retValue = SetPLCProgramAttributes();
			if (!retValue)
			{
				return retValue;
			}
			retValue = SetESVersion();
			if (!retValue)
			{
				return retValue;
			}
			// Deletion runs blocks, events, configured types; downloading then runs in the reverse
			// order: configured types, events, blocks, and the program-change items last.
			retValue = DeleteBlocks();
			if (!retValue)
			{
				return retValue;
			}
			retValue = DeleteEvents();
			if (!retValue)
			{
				return retValue;
			}
			retValue = DeleteConfiguredTypes();
			if (!retValue)
			{
				return retValue;
			}
			retValue = DownloadConfiguredTypes();
			if (!retValue)
			{
				return retValue;
			}
			retValue = DownloadEvents();
			if (!retValue)
			{
				return retValue;
			}
			retValue = DownloadBlocks();
			if (!retValue)
			{
				return retValue;
			}
			retValue = DownloadPlcProgramChange();
			if (!retValue)
			{
				return retValue;
			}
			// After the last step succeeds, events are resumed and the session-level consistency
			// flag is written true; its result becomes the return value, but the feedback and
			// audit steps below run whatever it returns.
			onlinePlusBlockService.ResumePLCEvents(LoadContext.LoadConnection.OnlineTarget);
			retValue = SetResetESConsistent(OmsPlusBlockUtilities2.ChangeOperation.SetFalse, true);
			// Deletion feedback covers only feedback-relevant items whose action is DELETE, sorted
			// with OnlineRidComparer before the messages are emitted.
			List<IPlusDownloadItem> feedBackDeleteDownloadItems = (from obj in LoadContextData.DownloadItems.Values
				where IsFeedbackRelevantItem(obj) && obj.Action == PlusDownloadAction.DELETE
				select obj).ToList();
			feedBackDeleteDownloadItems.Sort(new OnlineRidComparer(LoadContext.RidService));
			FeedBackMessage(feedBackDeleteDownloadItems, "S7BlockSuccessfulDeleted");
			// Besides INSERT, UPDATE and REPLACE, the loaded list also counts NO_CHANGE items
			// whose compare description is COMPARE_DESC_SKIP_NOD_TYPE_DEL_AND_INS.
			List<IPlusDownloadItem> feedBackDownloadItems = (from obj in LoadContextData.DownloadItems.Values
				where IsFeedbackRelevantItem(obj) && (obj.Action == PlusDownloadAction.INSERT || obj.Action == PlusDownloadAction.UPDATE || obj.Action == PlusDownloadAction.REPLACE || (obj.Action == PlusDownloadAction.NO_CHANGE && obj.CompareDescription == PlusDownloadCompareDescription.COMPARE_DESC_SKIP_NOD_TYPE_DEL_AND_INS))
				select obj).ToList();
			feedBackDownloadItems.Sort(new OnlineRidComparer(LoadContext.RidService));
			FeedBackMessage(feedBackDownloadItems, "S7BlockSuccessfulLoaded");
			// Both sorted feedback lists are passed to the audit log after the messages are
			// emitted.
			AuditLogger auditLogger = new AuditLogger(m_WorkingContext);
			auditLogger.LogDownloadObjects(LoadContext, feedBackDownloadItems, feedBackDeleteDownloadItems);
			return retValue;
		}
		finally
		{
			// On failure, dependent online objects are refreshed, but only when the block service
			// reports the offline target in online state.
			if (!retValue && onlinePlusBlockService.IsInOnlineState(LoadContext.LoadConnection.OfflineTarget))
			{
				IOnlineObjectProvider onlineObjectProvider = PlusDownloadStrategy.GetOnlineObjectProvider(LoadContext.LoadConnection.OnlineTarget);
				onlineObjectProvider.UpdateDependantOnlineObjects(LoadContext.LoadConnection.OnlineTarget);
			}
			// Each guard is released, disposed and nulled, so the fields are null outside
			// DoDownload and a later call starts from fresh lookups.
			m_guardedConfigTypesFolder?.ReleaseGuard();
			m_guardedConfigTypesFolder?.Dispose();
			m_guardedConfigTypesFolder = null;
			m_guardedPlcProgramFolder?.ReleaseGuard();
			m_guardedPlcProgramFolder?.Dispose();
			m_guardedPlcProgramFolder = null;
			// Runs on every exit path; after a successful run the events were already resumed
			// above, so this call repeats that.
			onlinePlusBlockService.ResumePLCEvents(LoadContext.LoadConnection.OnlineTarget);
		}
	}

	/// <summary>
	/// Removes every configured type listed by RID in ConfiguredTypesDeleteList within one sequence
	/// created on object 537; an empty list returns true without creating a request.
	/// </summary>
	internal override bool DeleteConfiguredTypes()
	{
		Error lastError = default(Error);
		if (LoadContextData.ConfiguredTypesDeleteList.Count == 0)
		{
			return true;
		}
		PendingRequestManager.Reset();
		PendingRequestSequence plusPendingRequestSequence = new PendingRequestSequence(PendingRequestManager);
		lastError = plusPendingRequestSequence.Create(ServiceTransactionType.SERVICE_TRANSACTION_SEQUENCE, 537u);
		if (lastError.Failed)
		{
			LoadContext.OmsErrorHandling.ShowError(lastError);
			return false;
		}
		foreach (uint rid in LoadContextData.ConfiguredTypesDeleteList)
		{
			// A null request or a failed invoke aborts both the sequence and all pending requests
			// before returning false.
			PendingRequestDeleteObject deleteObject = PendingRequestManager.CreatePendingRequest<PendingRequestDeleteObject>();
			if (deleteObject == null)
			{
				plusPendingRequestSequence.Abort();
				PendingRequestManager.AbortPendingRequests();
				return false;
			}
			lastError = deleteObject.InvokeRequest(rid, plusPendingRequestSequence.SeqNumber);
			if (lastError.Failed)
			{
				LoadContext.OmsErrorHandling.ShowError(lastError);
				plusPendingRequestSequence.Abort();
				PendingRequestManager.AbortPendingRequests();
				return false;
			}
		}
		// Waits in 1000 ms slices, calling UpdateProgressStateAbortCheck between slices; the loop
		// ends only when the requests finish or that check returns false, which aborts the
		// sequence and the pending requests.
		while (!PendingRequestManager.WaitForPendingRequests(1000))
		{
			if (!UpdateProgressStateAbortCheck())
			{
				plusPendingRequestSequence.Abort();
				PendingRequestManager.AbortPendingRequests();
				return false;
			}
		}
		// Commit runs only after all queued requests finished; a failed commit is shown to the
		// user unless its complete code is -114, and in both cases the pending requests are
		// aborted and false is returned.
		lastError = plusPendingRequestSequence.Commit();
		if (lastError.Failed)
		{
			if (lastError.CompleteCode != -114L)
			{
				LoadContext.OmsErrorHandling.ShowError(lastError);
			}
			PendingRequestManager.AbortPendingRequests();
			return false;
		}
		// After the commit the same polling runs again, this time aborting only the pending
		// requests, not the committed sequence.
		while (!PendingRequestManager.WaitForPendingRequests(1000))
		{
			if (!UpdateProgressStateAbortCheck())
			{
				PendingRequestManager.AbortPendingRequests();
				return false;
			}
		}
		// The result is the manager's Succeeded flag, not the last Error value.
		return PendingRequestManager.Succeeded;
	}

	/// <summary>
	/// Helper class for Fastcopy access + normalization of cases where the most significant two bits are not set
	/// </summary>
	internal static class AsomFileSystemSize
	{
		/// <summary>
		/// The two most significant bits select the unit of the remaining 30 bits:
		///   most significant bit set -> value has to be multiplied by 4 kbyte,
		///   second most significant bit set -> value has to be multiplied by 512 byte,
		///   none of them set -> value is returned as is.
		/// Both bits set is not a valid value.
		/// </summary>
		public static bool IsValid(uint fsValue) => !((fsValue & 0xC0000000) == 0xC0000000);

		/// <summary>
		/// Worked examples: 0x80000002 masks to 2 and is multiplied by 4096, giving 8192;
		/// 0x40000003 gives 3 × 512 = 1536; 0xC0000001 fails IsValid and returns 0. The masked uint
		/// is multiplied by a ulong, so the largest result, 0x3FFFFFFF × 4096, does not overflow.
		/// </summary>
		public static ulong Decode(uint fsValue)
		{
			if (!IsValid(fsValue))
			{
				return 0;
			}
			return (fsValue & 0x3FFFFFFF) * (ulong)((fsValue & 0x80000000) != 0 ? 1024 * 4 : (fsValue & 0x40000000) != 0 ? 512 : 1);
		}
	}

	/// <summary>
	/// Downloads the retain DBs from GetRetainDbs in batches, each in its own transaction with a
	/// new PendingRequestManager; a null online model or a null queue returns false at once.
	/// </summary>
	protected bool DownloadRetainDBsTransaction()
	{
		IOnlineModel plusLoadModel = LoadContextData.OnlineModel;
		if (plusLoadModel == null)
		{
			return false;
		}
		Queue<IPlusDownloadItem> retainBlocksDownloadItemsOrder = GetRetainDbs();
		if (retainBlocksDownloadItemsOrder == null)
		{
			return false;
		}
		// DownloadInRun caps how many DBs one batch may hold.
		int plusDownloadRetainBlocksInCycle = LoadContextData.MddServiceDownload.DownloadInRun;
		while (retainBlocksDownloadItemsOrder.Count > 0)
		{
			int restDownload = plusDownloadRetainBlocksInCycle;
			// Free space is read again at the start of each batch, so every batch starts from the
			// value the CPU reports after the previous commit.
			long MMCFreeSpaceOnOnlineCpu = (long)GetMMCFreeSpaceRemote();
			PendingRequestManager plusPendingRequestManager = new PendingRequestManager(LoadContext);
			PendingRequestTransaction transaction = new PendingRequestTransaction(plusPendingRequestManager);
			Error errorStart = transaction.Create();
			if (errorStart.Failed)
			{
				LoadContext.OmsErrorHandling.ShowError(errorStart);
				transaction.Abort();
				return false;
			}
			// first lets the first DB of each batch through even when it does not fit, so every
			// batch sends at least one DB and the queue keeps shrinking.
			bool first = true;
			while (retainBlocksDownloadItemsOrder.Count > 0 && restDownload > 0)
			{
				// Peek rather than Dequeue: a DB that does not fit stays at the head and becomes
				// the first DB of the next batch.
				IPlusDownloadItem downloadRetainBlock = retainBlocksDownloadItemsOrder.Peek();
				Object retainDB = plusLoadModel.GetOnlineObject(downloadRetainBlock.Id);
				if (retainDB == null)
				{
					transaction.Abort();
					return false;
				}
				uint retainDBLoadMemorySize;
				errorStart = GetLoadMemorySizeOfDb(retainDB, out retainDBLoadMemorySize);
				if (errorStart.Failed)
				{
					LoadContext.OmsErrorHandling.ShowError(errorStart);
					transaction.Abort();
					return false;
				}
				// Each DB is charged its load memory size plus 0x1000 (4096) bytes. Example: free
				// space 10000 and two DBs of 3000: the first costs 7096 leaving 2904, the second
				// would leave -4192, so the loop breaks and that DB waits for the next batch. With
				// a reported free space of 0, each batch carries a single DB.
				ulong retainDBMemorySize = retainDBLoadMemorySize + 0x1000;
				MMCFreeSpaceOnOnlineCpu -= (long)retainDBMemorySize;
				if (!first && MMCFreeSpaceOnOnlineCpu <= 0)
				{
					// stop retain download here, because no memory space is available for retain download
					break;
				}
				// Marking the item NO_CHANGE removes it from this class's filters that select
				// INSERT, REPLACE or UPDATE, such as those of DeleteBlocks and DownloadBlocks.
				downloadRetainBlock.Action = PlusDownloadAction.NO_CHANGE;
				retainBlocksDownloadItemsOrder.Dequeue();
				restDownload--;
				first = false;
				PendingRequestDownloadObject downloadObject = plusPendingRequestManager.CreatePendingRequest<PendingRequestDownloadObject>();
				if (downloadObject == null)
				{
					plusPendingRequestManager.AbortPendingRequests();
					return false;
				}
				// The DB is downloaded under its own parent's RID with sequence number 1, and its
				// last download timestamp is set as soon as the request is invoked, before the
				// batch is committed.
				errorStart = downloadObject.InvokeRequest(retainDB, 1, retainDB.Parent.RID);
				if (errorStart.Failed)
				{
					LoadContext.OmsErrorHandling.ShowError(errorStart);
					transaction.Abort();
					return false;
				}
				SetLastDownloadTimestamp(downloadRetainBlock);
			}
			// A failed commit of this batch ends the method with false; otherwise the outer loop
			// starts another batch while DBs remain.
			if (!CommitTransaction(transaction, plusPendingRequestManager))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Reads attribute 2454 of the DB as a uint; the out value stays 0 when the attribute read
	/// fails, and the Value is disposed by the using block on both paths.
	/// </summary>
	private static Error GetLoadMemorySizeOfDb(Object retainDB, out uint loadMemorySize)
	{
		loadMemorySize = 0;
		using (Value value = new Value())
		{
			Error errorStart = retainDB.GetVariable(new Aid(2454u), value);
			if (errorStart.Failed)
			{
				return errorStart;
			}
			errorStart = value.GetValue(ref loadMemorySize);
			return errorStart;
		}
	}

	/// <summary>
	/// Selects updated PlusDownloadBlock items with an OnlineRid id and compare description
	/// COMPARE_DESC_SKIP_NOD_TYPE_DEL_AND_INS whose online object is of class 2574, in
	/// DownloadItems.Values order. Returns null, not an empty queue, as soon as one such item has
	/// no online object, which the caller treats as failure.
	/// </summary>
	private Queue<IPlusDownloadItem> GetRetainDbs()
	{
		// retain block download order must be respected! => fill queue with retain download order
		Queue<IPlusDownloadItem> retainDbs = new Queue<IPlusDownloadItem>();
		foreach (IPlusDownloadItem obj in LoadContextData.DownloadItems.Values)
		{
			if (obj.Action == PlusDownloadAction.UPDATE &&
				obj.CompareDescription == PlusDownloadCompareDescription.COMPARE_DESC_SKIP_NOD_TYPE_DEL_AND_INS &&
				obj is PlusLoadContextData.PlusDownloadBlock && obj.Id is OnlineRid)
			{
				Object onlineObject = LoadContextData.OnlineModel.GetOnlineObject((OnlineRid)obj.Id);
				if (onlineObject == null)
				{
					return null;
				}
				if (onlineObject.ClassObject.IsClass(2574u))
				{
					retainDbs.Enqueue(obj);
				}
			}
		}
		return retainDbs;
	}

	/// <summary>
	/// Deletes blocks and constants whose action is DELETE, REPLACE or UPDATE, so updated blocks
	/// are removed here and sent again by DownloadBlocks; it uses a delete sequence on object 3 and
	/// otherwise follows the queue, wait, commit, wait pattern.
	/// </summary>
	internal override bool DeleteBlocks()
	{
		Error lastError = default(Error);
		IEnumerable<IPlusDownloadItem> deleteBlockItems = LoadContextData.DownloadItems.Values.Where((IPlusDownloadItem obj) => (obj.Action == PlusDownloadAction.DELETE || obj.Action == PlusDownloadAction.REPLACE || obj.Action == PlusDownloadAction.UPDATE) && (obj is PlusLoadContextData.PlusDownloadBlock || obj is PlusLoadContextData.PlusDownloadConstants));
		// Count() runs the lazy query once here and it is enumerated again in the loop below.
		if (deleteBlockItems.Count() == 0)
		{
			return true;
		}
		PendingRequestManager.Reset();
		PendingRequestSequence plusPendingRequestSequence = new PendingRequestSequence(PendingRequestManager);
		lastError = plusPendingRequestSequence.Create(ServiceTransactionType.SERVICE_TRANSACTION_DELETE_SEQUENCE, 3u);
		if (lastError.Failed)
		{
			LoadContext.OmsErrorHandling.ShowError(lastError);
			return false;
		}
		foreach (IPlusDownloadItem item in deleteBlockItems)
		{
			// Items whose Id is not an OnlineRid get no request; if every item is skipped, the
			// empty sequence is still waited on and committed.
			OnlineRid rid = item.Id as OnlineRid;
			if ((OnlineID)(object)rid == (OnlineID)(object)null)
			{
				continue;
			}
			PendingRequestDeleteObject deleteObject = PendingRequestManager.CreatePendingRequest<PendingRequestDeleteObject>();
			if (deleteObject == null)
			{
				plusPendingRequestSequence.Abort();
				PendingRequestManager.AbortPendingRequests();
				return false;
			}
			lastError = deleteObject.InvokeRequest((uint)rid, plusPendingRequestSequence.SeqNumber);
			if (lastError.Failed)
			{
				LoadContext.OmsErrorHandling.ShowError(lastError);
				plusPendingRequestSequence.Abort();
				PendingRequestManager.AbortPendingRequests();
				return false;
			}
		}
		while (!PendingRequestManager.WaitForPendingRequests(1000))
		{
			if (!UpdateProgressStateAbortCheck())
			{
				plusPendingRequestSequence.Abort();
				PendingRequestManager.AbortPendingRequests();
				return false;
			}
		}
		lastError = plusPendingRequestSequence.Commit();
		if (lastError.Failed)
		{
			if (lastError.CompleteCode != -114L)
			{
				LoadContext.OmsErrorHandling.ShowError(lastError);
			}
			PendingRequestManager.AbortPendingRequests();
			return false;
		}
		while (!PendingRequestManager.WaitForPendingRequests(1000))
		{
			if (!UpdateProgressStateAbortCheck())
			{
				PendingRequestManager.AbortPendingRequests();
				return false;
			}
		}
		return PendingRequestManager.Succeeded;
	}

	/// <summary>
	/// Events are deleted only for DELETE and REPLACE, in a sequence on object 10; unlike
	/// DeleteBlocks, events with action UPDATE are not removed first.
	/// </summary>
	internal override bool DeleteEvents()
	{
		Error lastError = default(Error);
		IEnumerable<IPlusDownloadItem> deleteEventItems = LoadContextData.DownloadItems.Values.Where((IPlusDownloadItem obj) => (obj.Action == PlusDownloadAction.DELETE || obj.Action == PlusDownloadAction.REPLACE) && obj is PlusLoadContextData.PlusDownloadEvent);
		if (deleteEventItems.Count() == 0)
		{
			return true;
		}
		PendingRequestManager.Reset();
		PendingRequestSequence plusPendingRequestSequence = new PendingRequestSequence(PendingRequestManager);
		lastError = plusPendingRequestSequence.Create(ServiceTransactionType.SERVICE_TRANSACTION_SEQUENCE, 10u);
		if (lastError.Failed)
		{
			LoadContext.OmsErrorHandling.ShowError(lastError);
			return false;
		}
		foreach (IPlusDownloadItem item in deleteEventItems)
		{
			OnlineRid rid = item.Id as OnlineRid;
			if ((OnlineID)(object)rid == (OnlineID)(object)null)
			{
				continue;
			}
			PendingRequestDeleteObject deleteObject = PendingRequestManager.CreatePendingRequest<PendingRequestDeleteObject>();
			if (deleteObject == null)
			{
				plusPendingRequestSequence.Abort();
				PendingRequestManager.AbortPendingRequests();
				return false;
			}
			lastError = deleteObject.InvokeRequest((uint)rid, plusPendingRequestSequence.SeqNumber);
			if (lastError.Failed)
			{
				LoadContext.OmsErrorHandling.ShowError(lastError);
				plusPendingRequestSequence.Abort();
				PendingRequestManager.AbortPendingRequests();
				return false;
			}
		}
		while (!PendingRequestManager.WaitForPendingRequests(1000))
		{
			if (!UpdateProgressStateAbortCheck())
			{
				plusPendingRequestSequence.Abort();
				PendingRequestManager.AbortPendingRequests();
				return false;
			}
		}
		lastError = plusPendingRequestSequence.Commit();
		if (lastError.Failed)
		{
			if (lastError.CompleteCode != -114L)
			{
				LoadContext.OmsErrorHandling.ShowError(lastError);
			}
			PendingRequestManager.AbortPendingRequests();
			return false;
		}
		while (!PendingRequestManager.WaitForPendingRequests(1000))
		{
			if (!UpdateProgressStateAbortCheck())
			{
				PendingRequestManager.AbortPendingRequests();
				return false;
			}
		}
		return PendingRequestManager.Succeeded;
	}

	/// <summary>
	/// Downloads the configured types in ConfiguredTypesDownloadList, resolving each RID inside the
	/// guarded configured-types folder, so it relies on DoDownload having filled
	/// m_guardedConfigTypesFolder.
	/// </summary>
	internal override bool DownloadConfiguredTypes()
	{
		Error lastError = default(Error);
		Object loggingObject = new Object();
		if (LoadContextData.ConfiguredTypesDownloadList.Count == 0)
		{
			return true;
		}
		PendingRequestManager.Reset();
		PendingRequestSequence plusPendingRequestSequence = new PendingRequestSequence(PendingRequestManager);
		lastError = plusPendingRequestSequence.Create(ServiceTransactionType.SERVICE_TRANSACTION_SEQUENCE, 537u);
		if (lastError.Failed)
		{
			LoadContext.OmsErrorHandling.ShowError(lastError);
			return false;
		}
		foreach (uint rid in LoadContextData.ConfiguredTypesDownloadList)
		{
			Object loggObject = null;
			lastError = m_guardedConfigTypesFolder.ObjectGuarded.GetObjectFromID(rid, ref loggObject);
			if (lastError.Failed)
			{
				return false;
			}
			// Only types whose attribute 1503 is 0, 1 or 2 get a request; any other value, for
			// example 3 or -1, skips the type without an error.
			int modePart = (int)OmsPlusBlockUtilities2.GetAttributeValue(loggObject, 1503u);
			if (modePart >= 0 && modePart <= 2)
			{
				PendingRequestDownloadObject downloadObject = PendingRequestManager.CreatePendingRequest<PendingRequestDownloadObject>();
				if (downloadObject == null)
				{
					plusPendingRequestSequence.Abort();
					PendingRequestManager.AbortPendingRequests();
					return false;
				}
				// The configured-types folder's RID is passed as the parent of each downloaded
				// type.
				lastError = downloadObject.InvokeRequest(loggObject, plusPendingRequestSequence.SeqNumber, m_guardedConfigTypesFolder.ObjectGuarded.RID);
				if (lastError.Failed)
				{
					LoadContext.OmsErrorHandling.ShowErrorReport(loggingObject, LoadContext.WorkingContext, LoadContext.LoadConnection.OfflineTarget);
					LoadContext.OmsErrorHandling.ShowError(lastError, null, lastError: true, loggObject.Name);
					plusPendingRequestSequence.Abort();
					PendingRequestManager.AbortPendingRequests();
					return false;
				}
			}
		}
		while (!PendingRequestManager.WaitForPendingRequests(1000))
		{
			if (!UpdateProgressStateAbortCheck())
			{
				plusPendingRequestSequence.Abort();
				PendingRequestManager.AbortPendingRequests();
				return false;
			}
		}
		lastError = plusPendingRequestSequence.Commit();
		if (lastError.Failed)
		{
			if (lastError.CompleteCode != -114L)
			{
				LoadContext.OmsErrorHandling.ShowError(lastError);
			}
			PendingRequestManager.AbortPendingRequests();
			return false;
		}
		while (!PendingRequestManager.WaitForPendingRequests(1000))
		{
			if (!UpdateProgressStateAbortCheck())
			{
				PendingRequestManager.AbortPendingRequests();
				return false;
			}
		}
		return PendingRequestManager.Succeeded;
	}

	/// <summary>
	/// Selects blocks, areas and constants with INSERT, REPLACE or UPDATE and sorts them with
	/// OnlineRidComparer, so the requests are queued in that comparer's order.
	/// </summary>
	internal override bool DownloadBlocks()
	{
		Object lastError = new Object();
		List<IPlusDownloadItem> elements = (from obj in LoadContextData.DownloadItems.Values
			where (obj is PlusLoadContextData.PlusDownloadBlock || obj is PlusLoadContextData.PlusDownloadArea || obj is PlusLoadContextData.PlusDownloadConstants) && (obj.Action == PlusDownloadAction.INSERT || obj.Action == PlusDownloadAction.REPLACE || obj.Action == PlusDownloadAction.UPDATE)
			select obj).ToList();
		elements.Sort(new OnlineRidComparer(LoadContext.RidService));
		return DownloadObjectsWithSequence(elements);
	}

	/// <summary>
	/// Shared by DownloadBlocks and DownloadPlcProgramChange; creates a
	/// SERVICE_TRANSACTION_TRANSACTION sequence on object 3, resolves each RID inside the guarded
	/// PLC program folder and passes that folder's RID as parent.
	/// </summary>
	private bool DownloadObjectsWithSequence(IEnumerable<IPlusDownloadItem> objectsToDownload)
	{
		Object lastError = new Object();
		// objectsToDownload is enumerated here, in the request loop and in the timestamp loop; a
		// lazy query, as passed by DownloadPlcProgramChange, is evaluated anew each time.
		if (objectsToDownload.Count() == 0)
		{
			return true;
		}
		PendingRequestManager.Reset();
		PendingRequestSequence plusPendingRequestSequence = new PendingRequestSequence(PendingRequestManager);
		Error error = plusPendingRequestSequence.Create(ServiceTransactionType.SERVICE_TRANSACTION_TRANSACTION, 3u);
		if (error.Failed)
		{
			LoadContext.OmsErrorHandling.ShowError(error);
			return false;
		}
		foreach (IPlusDownloadItem item in objectsToDownload)
		{
			OnlineRid rid = item.Id as OnlineRid;
			if ((OnlineID)(object)rid == (OnlineID)(object)null)
			{
				continue;
			}
			Object modified = null;
			error = m_guardedPlcProgramFolder.ObjectGuarded.GetObjectFromID((uint)rid, ref modified);
			if (error.Failed)
			{
				return false;
			}
			PendingRequestDownloadObject downloadObject = PendingRequestManager.CreatePendingRequest<PendingRequestDownloadObject>();
			if (downloadObject == null)
			{
				plusPendingRequestSequence.Abort();
				PendingRequestManager.AbortPendingRequests();
				return false;
			}
			error = downloadObject.InvokeRequest(modified, plusPendingRequestSequence.SeqNumber, m_guardedPlcProgramFolder.ObjectGuarded.RID);
			if (error.Failed)
			{
				LoadContext.OmsErrorHandling.ShowErrorReport(lastError, LoadContext.WorkingContext, LoadContext.LoadConnection.OfflineTarget);
				LoadContext.OmsErrorHandling.ShowError(error, null, lastError: true, modified.Name);
				plusPendingRequestSequence.Abort();
				PendingRequestManager.AbortPendingRequests();
				return false;
			}
		}
		while (!PendingRequestManager.WaitForPendingRequests(1000))
		{
			if (!UpdateProgressStateAbortCheck())
			{
				plusPendingRequestSequence.Abort();
				PendingRequestManager.AbortPendingRequests();
				return false;
			}
		}
		error = plusPendingRequestSequence.Commit();
		if (error.Failed)
		{
			if (error.CompleteCode != -114L)
			{
				LoadContext.OmsErrorHandling.ShowError(error);
			}
			PendingRequestManager.AbortPendingRequests();
			return false;
		}
		while (!PendingRequestManager.WaitForPendingRequests(1000))
		{
			if (!UpdateProgressStateAbortCheck())
			{
				PendingRequestManager.AbortPendingRequests();
				return false;
			}
		}
		// Timestamps are written only after the commit and the second wait complete, for every
		// item including those skipped for lacking an OnlineRid, and before Succeeded is checked.
		foreach (IPlusDownloadItem item in objectsToDownload)
		{
			SetLastDownloadTimestamp(item);
		}
		return PendingRequestManager.Succeeded;
	}

	/// <summary>
	/// Events with INSERT, REPLACE or UPDATE are sent in a sequence on object 10; each event is
	/// downloaded under its own parent's RID rather than the folder's.
	/// </summary>
	internal override bool DownloadEvents()
	{
		Object lastError = new Object();
		IEnumerable<IPlusDownloadItem> eventItems = LoadContextData.DownloadItems.Values.Where((IPlusDownloadItem obj) => (obj.Action == PlusDownloadAction.INSERT || obj.Action == PlusDownloadAction.REPLACE || obj.Action == PlusDownloadAction.UPDATE) && obj is PlusLoadContextData.PlusDownloadEvent);
		if (eventItems.Count() == 0)
		{
			return true;
		}
		PendingRequestManager.Reset();
		PendingRequestSequence plusPendingRequestSequence = new PendingRequestSequence(PendingRequestManager);
		Error error = plusPendingRequestSequence.Create(ServiceTransactionType.SERVICE_TRANSACTION_SEQUENCE, 10u);
		if (error.Failed)
		{
			LoadContext.OmsErrorHandling.ShowError(error);
			return false;
		}
		foreach (IPlusDownloadItem item in eventItems)
		{
			OnlineRid rid = item.Id as OnlineRid;
			if ((OnlineID)(object)rid == (OnlineID)(object)null)
			{
				continue;
			}
			Object modified = null;
			error = m_guardedPlcProgramFolder.ObjectGuarded.GetObjectFromID((uint)rid, ref modified);
			if (error.Failed)
			{
				return false;
			}
			PendingRequestDownloadObject downloadObject = PendingRequestManager.CreatePendingRequest<PendingRequestDownloadObject>();
			if (downloadObject == null)
			{
				plusPendingRequestSequence.Abort();
				PendingRequestManager.AbortPendingRequests();
				return false;
			}
			error = downloadObject.InvokeRequest(modified, plusPendingRequestSequence.SeqNumber, modified.Parent.RID);
			if (error.Failed)
			{
				LoadContext.OmsErrorHandling.ShowErrorReport(lastError, LoadContext.WorkingContext, LoadContext.LoadConnection.OfflineTarget);
				LoadContext.OmsErrorHandling.ShowError(error, null, lastError: true, modified.Name);
				plusPendingRequestSequence.Abort();
				PendingRequestManager.AbortPendingRequests();
				return false;
			}
		}
		while (!PendingRequestManager.WaitForPendingRequests(1000))
		{
			if (!UpdateProgressStateAbortCheck())
			{
				plusPendingRequestSequence.Abort();
				PendingRequestManager.AbortPendingRequests();
				return false;
			}
		}
		error = plusPendingRequestSequence.Commit();
		if (error.Failed)
		{
			if (error.CompleteCode != -114L)
			{
				LoadContext.OmsErrorHandling.ShowError(error);
			}
			PendingRequestManager.AbortPendingRequests();
			return false;
		}
		while (!PendingRequestManager.WaitForPendingRequests(1000))
		{
			if (!UpdateProgressStateAbortCheck())
			{
				PendingRequestManager.AbortPendingRequests();
				return false;
			}
		}
		foreach (IPlusDownloadItem item in eventItems)
		{
			SetLastDownloadTimestamp(item);
		}
		return PendingRequestManager.Succeeded;
	}

	/// <summary>
	/// Sets the culture, then the last-modified value, returning false at the first failure.
	/// </summary>
	internal virtual bool SetPLCProgramAttributes()
	{
		bool retValue = SetPlcCulture();
		if (!retValue)
		{
			return retValue;
		}
		retValue = SetPlcProgramLastModified();
		if (!retValue)
		{
			return retValue;
		}
		return retValue;
	}

	internal bool SetPlcCulture()
	{
		ITargetCultureDownloadProvider targetCultureDownloadProvider = m_loadContextData.CultureDownloadProvider;
		// The culture is written through the provider held in the load context data, using the
		// client session and the guarded program folder fetched by DoDownload.
		return !targetCultureDownloadProvider.SetPLCProgramCultureAttribute(LoadContext.LoadConnection.ClientSession, m_guardedPlcProgramFolder).Failed;
	}

	/// <summary>
	/// setTo picks the target: SetFalse writes through the client session, SetTrue through the
	/// guarded program folder, SetBoth through both in that order; consistent is the value written.
	/// The first failure is shown and returns false; if neither branch runs, the Succeeded flag of
	/// the default Error is returned.
	/// </summary>
	internal virtual bool SetResetESConsistent(OmsPlusBlockUtilities2.ChangeOperation setTo, bool consistent)
	{
		Error error = default(Error);
		if (setTo == OmsPlusBlockUtilities2.ChangeOperation.SetFalse || setTo == OmsPlusBlockUtilities2.ChangeOperation.SetBoth)
		{
			error = OmsPlusBlockUtilities.SetESConsistent(LoadContext.LoadConnection.ClientSession, consistent);
			if (!error.Succeeded)
			{
				LoadContext.OmsErrorHandling.ShowError(error);
				return false;
			}
		}
		if (setTo == OmsPlusBlockUtilities2.ChangeOperation.SetTrue || setTo == OmsPlusBlockUtilities2.ChangeOperation.SetBoth)
		{
			error = OmsPlusBlockUtilities.SetESConsistent(ref m_guardedPlcProgramFolder, consistent);
			if (!error.Succeeded)
			{
				LoadContext.OmsErrorHandling.ShowError(error);
				return false;
			}
		}
		return error.Succeeded;
	}

	/// <summary>
	/// Worked example: online program counter 100 used for both starts, online CPU DB value 30,
	/// current download value 40; the new DB-exec value is 100 - 30 + 40 = 110 and the new program
	/// value is 100 + 40 = 140. All arithmetic is unsigned.
	/// </summary>
	internal override bool SetChangeCounterValues()
	{
		ulong plcProgramChangeOnlineValue = OmsPlusBlockUtilities.GetChangeCounterRemote(LoadContext.LoadConnection.ClientSession, 8187u);
		ulong dbCpuExecChange = plcProgramChangeOnlineValue;
		// A separate counter (id 8188) is read only for a unit download whose command is not
		// CHANGE_ON_CPU and when DbModifiedByWritDblIsOutsideOfDownloadScope returns true;
		// otherwise both new values start from the program counter.
		if (LoadContextData.UnitLoadContext.IsUnitDownload && ((IPlusDownloadDescription)LoadContextData).Command != PlusDownloadCommand.CHANGE_ON_CPU && DbModifiedByWritDblIsOutsideOfDownloadScope())
		{
			dbCpuExecChange = OmsPlusBlockUtilities.GetChangeCounterRemote(LoadContext.LoadConnection.ClientSession, 8188u);
		}
		ulong changeCounterValueOfOnlineCpuDbs = GetProgramChangeValueOfOnlineCpuDBs();
		ulong changeCounterValueOfCurrentDownload = GetProgramChangeValueOfCurrentDownload();
		ulong newValueOfDbCpuExecChange = dbCpuExecChange - changeCounterValueOfOnlineCpuDbs + changeCounterValueOfCurrentDownload;
		return SetChangeCounterInPlcProgramChangeObject(newValueOfDbCpuExecChange, plcProgramChangeOnlineValue + changeCounterValueOfCurrentDownload);
	}

	/// <summary>
	/// Sends the PlusDownloadPlcAdditionalItems with INSERT, REPLACE or UPDATE; DoDownload runs
	/// this step last, after the blocks.
	/// </summary>
	internal override bool DownloadPlcProgramChange()
	{
		IEnumerable<IPlusDownloadItem> plcProgramChangeItems = LoadContextData.DownloadItems.Values.Where((IPlusDownloadItem obj) => obj is PlusLoadContextData.PlusDownloadPlcAdditionalItems && (obj.Action == PlusDownloadAction.INSERT || obj.Action == PlusDownloadAction.REPLACE || obj.Action == PlusDownloadAction.UPDATE));
		return DownloadObjectsWithSequence(plcProgramChangeItems);
	}

	/// <summary>
	/// Reads two size variables of object 51 in one remote call and returns the decoded first minus
	/// the decoded second; returns 0 when the call fails or either value has both top bits set.
	/// Example: 0x80000010 (65536) and 0x40000020 (16384) give 49152.
	/// </summary>
	protected virtual ulong GetMMCFreeSpaceRemote()
	{
		ulong value = 0uL;
		uint valueFirst = 0u;
		uint valueSecond = 0u;
		int executed = -1;
		// get fastcopy memory file size decoded value
		AnyVariableValue[] vars = new AnyVariableValue[2]
		{
			new AnyVariableValue
			{
				ObjectRID = new Rid(51u),
				AddressList = new uint[1] { 2116u }
			},
			new AnyVariableValue
			{
				ObjectRID = new Rid(51u),
				AddressList = new uint[1] { 2117u }
			}
		};
		Error error = LoadContext.LoadConnection.ClientSession.GetVariablesRemote(vars, ref executed);
		if (error.Succeeded)
		{
			vars[0].VariableValue.GetValue(ref valueFirst);
			vars[1].VariableValue.GetValue(ref valueSecond);
			if (!AsomFileSystemSize.IsValid(valueFirst) || !AsomFileSystemSize.IsValid(valueSecond))
			{
				value = 0;
			}
			else
			{
				value = AsomFileSystemSize.Decode(valueFirst) - AsomFileSystemSize.Decode(valueSecond);
			}
		}
		// Both values are disposed whether or not the remote call succeeded; the null-conditional
		// call covers a value that was never set.
		vars[0].VariableValue?.Dispose();
		vars[1].VariableValue?.Dispose();
		return value;
	}
}
