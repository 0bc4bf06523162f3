/*
 * Decides before a download which download items are out of sync between the offline project and
 * the online device, and records this in each item's sync description. Check is the entry point:
 * unless a revisor flag denies synchronisation, it hands each live block, area and constants item
 * to a matching checker, then each event item, and then revisits blocks still marked online-only.
 * The nested checkers reach the load context through a back-reference to the outer instance. They
 * compare online timestamps read by attribute id with the timestamps known to the download set and
 * with offline timestamps, and zero stands for "could not be read". Event checks also push their
 * result onto connected handler items, so they must run after the block checks.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Platform.DOLExternal.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.DOL.Download;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
	/// <summary>
	/// Runs one sync pass over the download items of a load context, changing their
	/// m_SyncDescription fields in place; it has no other output.
	/// </summary>
	internal class OnlineSyncCheck
	{
		/// <summary>
		/// Shared by every nested checker through SyncCheck.LoadContext; it supplies the download
		/// items, the online and offline models, the RID service and the download set.
		/// </summary>
		private readonly IPlusLoadContext m_LoadContext;

		/// <summary>
		/// Consulted only by IsSynchDenied; its flags decide whether Check does anything at all.
		/// </summary>
		private readonly ILoadContextRevisor m_LoadContextRevisor;

		public OnlineSyncCheck(IPlusLoadContext context, ILoadContextRevisor loadContextRevisor)
		{
			// Both dependencies are required, so a null argument fails here rather than later
			// inside Check.
			this.m_LoadContext = context ?? throw new System.ArgumentNullException("context");
			this.m_LoadContextRevisor = loadContextRevisor ?? throw new System.ArgumentNullException("loadContextRevisor");
		}

		/// <summary>
		/// True when any one of the five revisor flags is set; the pass is then skipped entirely.
		/// It is virtual so that a derived class can replace the decision.
		/// </summary>
		internal virtual bool IsSynchDenied()
		{
			return this.m_LoadContextRevisor.MddDenySynchronisation || 
				this.m_LoadContextRevisor.OnlinePlcDenySynchronisation || 
				this.m_LoadContextRevisor.OmsServerVersionDenySynchronisation || 
				this.m_LoadContextRevisor.MultiUserCommissioningModeDenySynchronisation || 
				this.m_LoadContextRevisor.UpgradeDownloadDenySynchronisation;
		}

		public virtual void Check()
		{
			// When synchronisation is denied, every item keeps whatever sync description it
			// already had.
			if (this.IsSynchDenied())
			{
				return;
			}
			// Items whose action is Unknown or Delete are left out of every per-item check. The
			// query is lazy, so it is evaluated again by the event loop further down.
			IEnumerable<PlusLoadContextData.PlusDownloadItem> plusDownloadItems =
				from downloadItem in this.m_LoadContext.LoadContextData.DownloadItems.Values
					where downloadItem.Action != PlusDownloadAction.ACTINGAS_Unknown && downloadItem.Action != PlusDownloadAction.ACTINGAS_Delete
					select downloadItem as PlusLoadContextData.PlusDownloadItem;
			// An item that is not a PlusDownloadItem becomes null through the "as" cast, fails
			// every "is" test below and is skipped.
			foreach (PlusLoadContextData.PlusDownloadItem plusDownloadItem in plusDownloadItems)
			{
				if (plusDownloadItem is PlusLoadContextData.PlusDownloadBlock)
				{
					// Data blocks get the DB checker, which adds the online initial-changed flag
					// to the timestamp test; all other blocks get the plain block checker.
					if (this.IsDBItem(plusDownloadItem))
					{
						new OnlineSyncCheck.SyncCheckBlockDB(this).CheckItem(plusDownloadItem);
					}
					else
					{
						new OnlineSyncCheck.SyncCheckBlock(this).CheckItem(plusDownloadItem);
					}
				}
				else if (plusDownloadItem is PlusLoadContextData.PlusDownloadArea)
				{
					new OnlineSyncCheck.SyncCheckArea(this).CheckItem(plusDownloadItem);
				}
				else if (plusDownloadItem is PlusLoadContextData.PlusDownloadConstants)
				{
					new OnlineSyncCheck.SyncCheckConstants(this).CheckItem(plusDownloadItem);
				}
			}
			// Events are handled in a second pass so that SetOBSyncDescription sees the results
			// the first pass already wrote to connected handler items.
			foreach (PlusLoadContextData.PlusDownloadEvent plusDownloadEvent in plusDownloadItems.OfType<PlusLoadContextData.PlusDownloadEvent>())
			{
				if (plusDownloadEvent != null)
				{
					new OnlineSyncCheck.SyncCheckEvent(this).CheckItem(plusDownloadEvent);
				}
			}
			// This query runs after both passes, so it sees the sync descriptions they set.
			// Non-block items become null through the cast and are skipped by the null check.
			IEnumerable<PlusLoadContextData.PlusDownloadBlock> plusDownloadBlocks =
				from downloadItem in this.m_LoadContext.LoadContextData.DownloadItems.Values
					where downloadItem.SyncDescription == PlusDownloadSyncDescription.SYNCDESCR_OnlineOnly && downloadItem.CompareState == PlusDownloadCompareState.COMPARESTATE_OnlineOnly
					select downloadItem as PlusLoadContextData.PlusDownloadBlock;
			foreach (PlusLoadContextData.PlusDownloadBlock plusDownloadBlock in plusDownloadBlocks)
			{
				if (plusDownloadBlock != null)
				{
					OnlineRid onlineRid = plusDownloadBlock.m_Id as OnlineRid;
					if (!(onlineRid == null))
					{
						// The offline counterpart is looked up by the online block's name, not by
						// its RID, so a same-named offline object is enough to turn online-only
						// into Unsynchronized.
						string name = this.m_LoadContext.LoadContextData.OnlineModel.GetBlockDescription(onlineRid).Name;
						if (this.m_LoadContext.LoadContextData.OfflineModel.GetOfflineObject(name) != null)
						{
							plusDownloadBlock.m_SyncDescription = PlusDownloadSyncDescription.SYNCDESCR_Unsynchronized;
						}
					}
				}
			}
		}

		/// <summary>
		/// Keeps the upper 16 bits of the RID and compares them with a fixed prefix; a non-RID id
		/// always yields false.
		/// </summary>
		private bool IsOBItem(PlusLoadContextData.PlusDownloadItem item)
		{
			OnlineRid onlineRid = item.m_Id as OnlineRid;
			if (onlineRid == null)
			{
				return false;
			}
			uint ridPrefix = (uint)onlineRid & 4294901760u;
			return ridPrefix == 2318532608u;
		}

		/// <summary>
		/// Same prefix test as IsOBItem with a different prefix; Check uses it to choose
		/// SyncCheckBlockDB over SyncCheckBlock.
		/// </summary>
		private bool IsDBItem(PlusLoadContextData.PlusDownloadItem item)
		{
			OnlineRid onlineRid = item.m_Id as OnlineRid;
			if (onlineRid == null)
			{
				return false;
			}
			uint ridPrefix = (uint)onlineRid & 4294901760u;
			return ridPrefix == 2316173312u;
		}

		/// <summary>
		/// Base for the per-kind checkers. It supplies the shared decision steps (CheckOfflineOnly,
		/// CheckOnlineOnly, CheckDifferent) and default timestamp readers, which derived classes
		/// override per item kind.
		/// </summary>
		internal abstract class SyncCheck : OnlineSyncCheck.ISyncCheckItem
		{
			/// <summary>
			/// The outer instance, through which the private load context is reached; one checker
			/// is created per item and is not reused.
			/// </summary>
			private readonly OnlineSyncCheck m_SyncCheck;

			internal IPlusLoadContext LoadContext
			{
				get
				{
					return this.m_SyncCheck.m_LoadContext;
				}
			}

			/// <summary>
			/// The download set service; its Contains answers whether an online timestamp belongs
			/// to a known RID.
			/// </summary>
			private Siemens.Welrator.Lang.Online.IDownloadSetService DownloadTimestamps
			{
				get
				{
					return this.LoadContext.DownloadSetService;
				}
			}

			internal SyncCheck(OnlineSyncCheck syncCheck)
			{
				this.m_SyncCheck = syncCheck;
			}

			/// <summary>
			/// Throws unless overridden, so every concrete checker must supply its own dispatch on
			/// the compare state.
			/// </summary>
			public virtual void CheckItem(PlusLoadContextData.PlusDownloadItem item)
			{
				throw new System.NotImplementedException("This method must be implemented by derived classes");
			}

			/// <summary>
			/// An id that is not an OnlineRid is never known, which makes the callers treat the
			/// item as changed.
			/// </summary>
			internal virtual bool IsKnownRidForOnlineLastUserModified(ulong onlineLastUserModified, OnlineID id)
			{
				OnlineRid onlineRid = id as OnlineRid;
				return onlineRid != null && this.DownloadTimestamps.Contains(onlineLastUserModified, onlineRid);
			}

			/// <summary>
			/// Offline-only item: any non-zero offline timestamp marks it Unsynchronized; zero,
			/// meaning no offline timestamp could be read, leaves it unchanged.
			/// </summary>
			internal virtual void CheckOfflineOnly(PlusLoadContextData.PlusDownloadItem item)
			{
				ulong offlineLastUserModified = this.GetOfflineLastUserModified(item);
				if (offlineLastUserModified != 0UL)
				{
					item.m_SyncDescription = PlusDownloadSyncDescription.SYNCDESCR_Unsynchronized;
				}
			}

			/// <summary>
			/// Online-only item: an unreadable online timestamp (zero) leaves it unchanged. A
			/// readable timestamp not known to the download set marks it OnlineOnly.
			/// </summary>
			internal virtual void CheckOnlineOnly(PlusLoadContextData.PlusDownloadItem item)
			{
				ulong onlineLastUserModified = this.GetOnlineLastUserModified(item);
				if (onlineLastUserModified == 0UL)
				{
					return;
				}
				if (!this.IsKnownRidForOnlineLastUserModified(onlineLastUserModified, item.m_Id))
				{
					item.m_SyncDescription = PlusDownloadSyncDescription.SYNCDESCR_OnlineOnly;
				}
			}

			/// <summary>
			/// Differing item: nothing changes when the online timestamp is known for this RID.
			/// Otherwise, a load-relevant time older than the offline timestamp gives OnlineOnly,
			/// and any other case gives Unsynchronized. For example, 100 against 200 gives
			/// OnlineOnly, while 200 against 200, or 0 against 0, gives Unsynchronized.
			/// </summary>
			internal virtual void CheckDifferent(PlusLoadContextData.PlusDownloadItem item)
			{
				ulong onlineLastUserModified = this.GetOnlineLastUserModified(item);
				ulong offlineLastUserModified = this.GetOfflineLastUserModified(item);
				ulong offlineLoadRelevant = this.GetOfflineLoadRelevant(item);
				if (!this.IsKnownRidForOnlineLastUserModified(onlineLastUserModified, item.m_Id))
				{
					if (offlineLoadRelevant < offlineLastUserModified)
					{
						item.m_SyncDescription = PlusDownloadSyncDescription.SYNCDESCR_OnlineOnly;
						return;
					}
					item.m_SyncDescription = PlusDownloadSyncDescription.SYNCDESCR_Unsynchronized;
				}
			}

			/// <summary>
			/// Throws unless overridden. Only CheckDifferent calls it, and the area and constants
			/// checkers never reach CheckDifferent.
			/// </summary>
			internal virtual ulong GetOfflineLoadRelevant(IPlusDownloadItem item)
			{
				throw new System.NotImplementedException("This method must be implemented by derived classes");
			}

			/// <summary>
			/// Reads the timestamp attribute of the online object and returns its raw 64-bit value.
			/// A missing RID, a missing object or a failed read or conversion all give 0.
			/// </summary>
			internal virtual ulong GetOnlineLastUserModified(IPlusDownloadItem item)
			{
				ulong lastUserModified = 0UL;
				OnlineRid onlineRid = item.Id as OnlineRid;
				if (onlineRid == null)
				{
					return lastUserModified;
				}
				Siemens.Automation.OMSPlus.Managed.Object onlineObject = this.LoadContext.LoadContextData.OnlineModel.GetOnlineObject(onlineRid);
				if (onlineObject == null)
				{
					return lastUserModified;
				}
				// The Value wrapper is disposed on every path, including the early returns inside
				// the block.
				using (Siemens.Automation.OMSPlus.Managed.Value value = new Siemens.Automation.OMSPlus.Managed.Value())
				{
					Siemens.Automation.OMSPlus.Managed.Error variable = onlineObject.GetVariable(new Siemens.Automation.OMSPlus.Managed.Aid(8067U), value);
					if (variable.Failed)
					{
						return lastUserModified;
					}
					Timestamp timestamp = default(Timestamp);
					variable = value.GetValue(ref timestamp);
					if (variable.Failed)
					{
						return lastUserModified;
					}
					lastUserModified = (ulong)timestamp.Int64Value;
				}
				return lastUserModified;
			}

			/// <summary>
			/// Returns the offline object's last-download timestamp converted to PLC time, or 0
			/// when the id is not an RID or no offline object has that RID.
			/// </summary>
			internal virtual ulong GetOfflineLastUserModified(IPlusDownloadItem item)
			{
				ulong result = 0UL;
				OnlineRid onlineRid = item.Id as OnlineRid;
				if (onlineRid == null)
				{
					return result;
				}

				ICoreObject offlineObject = this.LoadContext.LoadContextData.OfflineModel.GetOfflineObject(onlineRid);
				
				if (offlineObject == null)
				{
					return result;
				}

				IIECPLTimeStamps timeStamps = offlineObject.GetIECPLObject().TimeStamps;
				return timeStamps.LastDownload.ConvertESToPLCTime();
			}
		}

		/// <summary>
		/// Areas are judged only by whether their online timestamp is known; the other compare
		/// states leave the item untouched.
		/// </summary>
		internal class SyncCheckArea : OnlineSyncCheck.SyncCheck
		{
			internal SyncCheckArea(OnlineSyncCheck syncCheck)
				: base(syncCheck)
			{
			}

			public override void CheckItem(PlusLoadContextData.PlusDownloadItem item)
			{
				if (item.m_CompareState == PlusDownloadCompareState.COMPARESTATE_DifferentState)
				{
					ulong onlineLastUserModified = this.GetOnlineLastUserModified(item);
					// An unreadable online timestamp is taken as no evidence of a change, so the
					// item keeps its description.
					if (onlineLastUserModified == 0UL)
					{
						return;
					}
					if (!this.IsKnownRidForOnlineLastUserModified(onlineLastUserModified, item.m_Id))
					{
						item.m_SyncDescription = PlusDownloadSyncDescription.SYNCDESCR_Unsynchronized;
					}
				}
			}

			/// <summary>
			/// Areas have no offline timestamp, so this always reports 0.
			/// </summary>
			internal override ulong GetOfflineLastUserModified(IPlusDownloadItem item)
			{
				return 0UL;
			}
		}

		/// <summary>
		/// Same rule as for areas, applied to constants items.
		/// </summary>
		internal class SyncCheckConstants : OnlineSyncCheck.SyncCheck
		{
			internal SyncCheckConstants(OnlineSyncCheck syncCheck)
				: base(syncCheck)
			{
			}

			public override void CheckItem(PlusLoadContextData.PlusDownloadItem item)
			{
				if (item.m_CompareState == PlusDownloadCompareState.COMPARESTATE_DifferentState)
				{
					ulong onlineLastUserModified = this.GetOnlineLastUserModified(item);
					if (onlineLastUserModified == 0UL)
					{
						return;
					}
					if (!this.IsKnownRidForOnlineLastUserModified(onlineLastUserModified, item.m_Id))
					{
						item.m_SyncDescription = PlusDownloadSyncDescription.SYNCDESCR_Unsynchronized;
					}
				}
			}

			/// <summary>
			/// Constants have no offline timestamp, so this always reports 0.
			/// </summary>
			internal override ulong GetOfflineLastUserModified(IPlusDownloadItem item)
			{
				return 0UL;
			}
		}

		/// <summary>
		/// Applies the block-style decision to event items and then spreads the result to the
		/// handler items linked to the event.
		/// </summary>
		internal class SyncCheckEvent : OnlineSyncCheck.SyncCheck
		{
			internal SyncCheckEvent(OnlineSyncCheck syncCheck)
				: base(syncCheck)
			{
			}

			public override void CheckItem(PlusLoadContextData.PlusDownloadItem item)
			{
				// Every handled compare state ends in SetOBSyncDescription, even the before/after
				// states that make no decision of their own. Any other state throws.
				switch (item.m_CompareState)
				{
				case PlusDownloadCompareState.COMPARESTATE_DifferentState:
					this.CheckDifferent(item);
					this.SetOBSyncDescription(item);
					break;
				case PlusDownloadCompareState.COMPARESTATE_OnlineOnly:
					this.CheckOnlineOnly(item);
					this.SetOBSyncDescription(item);
					break;
				case PlusDownloadCompareState.COMPARESTATE_OfflineOnly:
					this.CheckOfflineOnly(item);
					this.SetOBSyncDescription(item);
					break;
				default:
					throw new System.NotImplementedException("Unknown PlusDownloadCompareState: " + item.m_CompareState.ToString());
				case PlusDownloadCompareState.COMPARESTATE_OfflineBeforeOnline:
				case PlusDownloadCompareState.COMPARESTATE_OnlineBeforeOffline:
					this.SetOBSyncDescription(item);
					break;
				}
			}

			/// <summary>
			/// Like the base rule, except that an unreadable online timestamp combined with a
			/// readable offline one gives Unsynchronized. When both are zero the item stays
			/// unchanged.
			/// </summary>
			internal override void CheckDifferent(PlusLoadContextData.PlusDownloadItem item)
			{
				ulong onlineLastUserModified = this.GetOnlineLastUserModified(item);
				ulong offlineLastUserModified = this.GetOfflineLastUserModified(item);
				ulong offlineLoadRelevant = this.GetOfflineLoadRelevant(item);
				if (onlineLastUserModified == 0UL)
				{
					if (offlineLastUserModified != 0UL)
					{
						item.m_SyncDescription = PlusDownloadSyncDescription.SYNCDESCR_Unsynchronized;
						return;
					}
				}
				else if (!this.IsKnownRidForOnlineLastUserModified(onlineLastUserModified, item.m_Id))
				{
					if (offlineLoadRelevant < offlineLastUserModified)
					{
						item.m_SyncDescription = PlusDownloadSyncDescription.SYNCDESCR_OnlineOnly;
						return;
					}
					item.m_SyncDescription = PlusDownloadSyncDescription.SYNCDESCR_Unsynchronized;
				}
			}

			/// <summary>
			/// The load-relevant time of an event is the LastModified value of its event data
			/// attributes, converted to PLC time; with no RID or no offline object it is 0.
			/// </summary>
			internal override ulong GetOfflineLoadRelevant(IPlusDownloadItem item)
			{
				ulong loadRelevant = 0UL;
				OnlineRid onlineRid = item.Id as OnlineRid;
				if (onlineRid == null)
				{
					return loadRelevant;
				}
				ICoreObject offlineObject = this.LoadContext.LoadContextData.OfflineModel.GetOfflineObject(onlineRid);
				if (offlineObject == null)
				{
					return loadRelevant;
				}
				// A direct cast, so an offline object without this attribute set fails here with
				// an exception instead of returning 0.
				IOrganizationBlockEventDataAttributes organizationBlockEventDataAttributes = (IOrganizationBlockEventDataAttributes)offlineObject.GetAttributeSet(typeof(IOrganizationBlockEventDataAttributes));
				loadRelevant = organizationBlockEventDataAttributes.LastModified.ConvertESToPLCTime();
				return loadRelevant;
			}

			/// <summary>
			/// Same procedure as the base reader, but with an attribute id used for events.
			/// </summary>
			internal override ulong GetOnlineLastUserModified(IPlusDownloadItem item)
			{
				ulong lastUserModified = 0UL;
				OnlineRid onlineRid = item.Id as OnlineRid;
				if (onlineRid == null)
				{
					return lastUserModified;
				}
				Siemens.Automation.OMSPlus.Managed.Object onlineObject = this.LoadContext.LoadContextData.OnlineModel.GetOnlineObject(onlineRid);
				if (onlineObject == null)
				{
					return lastUserModified;
				}
				using (Siemens.Automation.OMSPlus.Managed.Value value = new Siemens.Automation.OMSPlus.Managed.Value())
				{
					Siemens.Automation.OMSPlus.Managed.Error variable = onlineObject.GetVariable(new Siemens.Automation.OMSPlus.Managed.Aid(7945U), value);
					if (variable.Failed)
					{
						return lastUserModified;
					}
					Timestamp timestamp = default(Timestamp);
					variable = value.GetValue(ref timestamp);
					if (variable.Failed)
					{
						return lastUserModified;
					}
					lastUserModified = (ulong)timestamp.Int64Value;
				}
				return lastUserModified;
			}

			internal override ulong GetOfflineLastUserModified(IPlusDownloadItem item)
			{
				ulong result = 0UL;
				OnlineRid onlineRid = item.Id as OnlineRid;
				if (onlineRid == null)
				{
					return result;
				}
				ICoreObject offlineObject = this.LoadContext.LoadContextData.OfflineModel.GetOfflineObject(onlineRid);
				if (offlineObject == null)
				{
					return result;
				}
				// For events, the offline timestamp is the event's own download time rather than a
				// block time stamp.
				System.DateTime eventDownloadTime = offlineObject.GetEventDownloadTime();
				result = eventDownloadTime.ConvertESToPLCTime();
				return result;
			}

			/// <summary>
			/// Propagates the event's sync description to its connected handler items.
			/// Unsynchronized forces every handler to Unsynchronized. OnlineOnly leaves
			/// Unsynchronized handlers alone, and sets the rest to OnlineOnly, or to Unsynchronized
			/// when they are live NoNewExist items. NoNewExist on a live event turns OnlineOnly
			/// handlers into Unsynchronized. Any other description throws.
			/// </summary>
			private void SetOBSyncDescription(PlusLoadContextData.PlusDownloadItem item)
			{
				PlusDownloadSyncDescription syncDescription = item.m_SyncDescription;
				if (syncDescription != PlusDownloadSyncDescription.SYNCDESCR_NoNewExist)
				{
					if (syncDescription != PlusDownloadSyncDescription.SYNCDESCR_OnlineOnly)
					{
						if (syncDescription != PlusDownloadSyncDescription.SYNCDESCR_Unsynchronized)
						{
							// Only the three descriptions tested above are expected at this point;
							// any other value is treated as a programming error.
							throw new System.NotSupportedException("Unsupported PlusDownloadSyncDescription \"" + item.m_SyncDescription.ToString() + "\".");
						}
						foreach (PlusLoadContextData.PlusDownloadItem plusDownloadItem in this.GetConnectedOBs(item))
						{
							plusDownloadItem.m_SyncDescription = PlusDownloadSyncDescription.SYNCDESCR_Unsynchronized;
						}
						return;
					}
					else
					{
						foreach (PlusLoadContextData.PlusDownloadItem plusDownloadItem2 in this.GetConnectedOBs(item))
						{
							if (plusDownloadItem2.m_SyncDescription != PlusDownloadSyncDescription.SYNCDESCR_Unsynchronized)
							{
								// A live handler that has no pending change of its own would be
								// lost if set to OnlineOnly, so it becomes Unsynchronized instead.
								if (plusDownloadItem2.m_Action != PlusDownloadAction.ACTINGAS_Unknown && plusDownloadItem2.m_Action != PlusDownloadAction.ACTINGAS_Delete && plusDownloadItem2.m_SyncDescription == PlusDownloadSyncDescription.SYNCDESCR_NoNewExist)
								{
									plusDownloadItem2.m_SyncDescription = PlusDownloadSyncDescription.SYNCDESCR_Unsynchronized;
								}
								else
								{
									plusDownloadItem2.m_SyncDescription = PlusDownloadSyncDescription.SYNCDESCR_OnlineOnly;
								}
							}
						}
						return;
					}
				}
				else
				{
					// Unknown and Delete events are not propagated; events reached through Check
					// never have these actions, because of the filter at the start of Check.
					if (item.m_Action != PlusDownloadAction.ACTINGAS_Unknown && item.m_Action != PlusDownloadAction.ACTINGAS_Delete)
					{
						foreach (PlusLoadContextData.PlusDownloadItem plusDownloadItem3 in this.GetConnectedOBs(item))
						{
							if (plusDownloadItem3.m_SyncDescription == PlusDownloadSyncDescription.SYNCDESCR_OnlineOnly)
							{
								plusDownloadItem3.m_SyncDescription = PlusDownloadSyncDescription.SYNCDESCR_Unsynchronized;
							}
						}
					}
					return;
				}
			}

			/// <summary>
			/// Lazily yields the download items of the event's handlers, taken from the offline
			/// event when one exists and otherwise from the links of the online event. Handlers
			/// with no matching PlusDownloadItem are skipped.
			/// </summary>
			internal virtual IEnumerable<PlusLoadContextData.PlusDownloadItem> GetConnectedOBs(PlusLoadContextData.PlusDownloadItem item)
			{
				OnlineRid onlineRid = item.m_Id as OnlineRid;
				if (onlineRid == null)
				{
					yield break;
				}
				ICoreObject offlineObject = this.LoadContext.LoadContextData.OfflineModel.GetOfflineObject(onlineRid);

				if (offlineObject != null)
				{
					// The linked-object collection is disposed once enumeration finishes or the
					// caller stops early.
					using (ICoreObjectCollection handlers = offlineObject.GetLinkedObjects(ControllerEventData.Handler, (GetLinkedObjectsFlags)32))
					{
						foreach (ICoreObject offlineItem in handlers)
						{
							// Each handler is mapped to its block RID, and that RID is used as the
							// key into the download items.
							PlusLoadContextData.PlusDownloadItem plusDownloadItem = this.LoadContext.LoadContextData.DownloadItems[this.LoadContext.RidService.GetBlockRid(offlineItem)] as PlusLoadContextData.PlusDownloadItem;
							if (plusDownloadItem != null)
							{
								yield return plusDownloadItem;
							}
						}
					}
				}
				else
				{
					Siemens.Automation.OMSPlus.Managed.Object onlineObject = this.LoadContext.LoadContextData.OnlineModel.GetOnlineObject(onlineRid);

					if (onlineObject == null)
					{
						yield break;
					}
					uint handlerLinksAid;
					// Each supported online event class has its own attribute id for the handler
					// link list. An unsupported class throws, and because this is an iterator the
					// exception appears during the caller's foreach.
					switch (onlineObject.ClassObject.RID.RID)
					{
					case 2015u:
						handlerLinksAid = 2013u;
						break;
					case 2024u:
						handlerLinksAid = 2022u;
						break;
					case 2027u:
						handlerLinksAid = 2025u;
						break;
					case 2042u:
						handlerLinksAid = 2040u;
						break;
					case 2046u:
						handlerLinksAid = 2044u;
						break;
					case 2056u:
						handlerLinksAid = 2054u;
						break;
					case 2059u:
						handlerLinksAid = 2057u;
						break;
					case 2062u:
						handlerLinksAid = 2060u;
						break;
					case 2065u:
						handlerLinksAid = 2063u;
						break;
					case 2070u:
						handlerLinksAid = 2068u;
						break;
					case 2075u:
						handlerLinksAid = 2073u;
						break;
					case 2081u:
						handlerLinksAid = 2079u;
						break;
					case 2085u:
						handlerLinksAid = 2083u;
						break;
					case 2088u:
						handlerLinksAid = 2086u;
						break;
					case 2091u:
						handlerLinksAid = 2089u;
						break;
					case 2099u:
						handlerLinksAid = 2097u;
						break;
					case 2104u:
						handlerLinksAid = 2102u;
						break;
					case 2107u:
						handlerLinksAid = 2105u;
						break;
					case 2110u:
						handlerLinksAid = 2108u;
						break;
					case 4642u:
						handlerLinksAid = 4643u;
						break;
					case 4645u:
						handlerLinksAid = 4646u;
						break;
					case 7583u:
						handlerLinksAid = 7587u;
						break;
					case 8398u:
						handlerLinksAid = 8404u;
						break;
					case 8439u:
						handlerLinksAid = 8442u;
						break;
					default:
						throw new System.NotImplementedException("Event class " + onlineObject.ClassObject.Name + " is not supported!");
					}
					using (Siemens.Automation.OMSPlus.Managed.Value value = new Siemens.Automation.OMSPlus.Managed.Value())
					{
						// A failed link read yields no handlers rather than an error.
						Siemens.Automation.OMSPlus.Managed.Error link = onlineObject.GetLink(new Siemens.Automation.OMSPlus.Managed.Aid(handlerLinksAid), value);
						if (!link.Failed)
						{
							for (uint elementIndex = 0U; elementIndex < value.ElementCount; elementIndex += 1U)
							{
								Siemens.Automation.OMSPlus.Managed.Value value2 = null;
								link = value.GetValue(elementIndex, ref value2);
								// Each element's Value is disposed per iteration; a null element
								// is allowed by the using statement, and the Failed check then
								// skips it.
								using (value2)
								{
									if (!link.Failed)
									{
										Siemens.Automation.OMSPlus.Managed.Rid rid = default(Siemens.Automation.OMSPlus.Managed.Rid);
										link = value2.GetValue(ref rid);
										if (!link.Failed)
										{
											// The raw link RID is converted to an OnlineRid to
											// serve as a key into the download items.
											PlusLoadContextData.PlusDownloadItem plusDownloadItem2 = this.LoadContext.LoadContextData.DownloadItems[(OnlineRid)rid] as PlusLoadContextData.PlusDownloadItem;
											if (plusDownloadItem2 != null)
											{
												yield return plusDownloadItem2;
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Checker for non-DB blocks: it dispatches on the compare state to the shared base rules,
		/// and the before/after states make no change.
		/// </summary>
		internal class SyncCheckBlock : OnlineSyncCheck.SyncCheck
		{
			internal SyncCheckBlock(OnlineSyncCheck syncCheck)
				: base(syncCheck)
			{
			}

			public override void CheckItem(PlusLoadContextData.PlusDownloadItem item)
			{
				switch (item.m_CompareState)
				{
				case PlusDownloadCompareState.COMPARESTATE_DifferentState:
					this.CheckDifferent(item);
					return;
				case PlusDownloadCompareState.COMPARESTATE_OnlineOnly:
					this.CheckOnlineOnly(item);
					return;
				case PlusDownloadCompareState.COMPARESTATE_OfflineOnly:
					this.CheckOfflineOnly(item);
					return;
				default:
					// Any compare state without a case here throws, so a newly added state cannot
					// pass through unnoticed.
					throw new System.NotImplementedException("Unknown PlusDownloadCompareState: " + item.m_CompareState.ToString());
				case PlusDownloadCompareState.COMPARESTATE_OfflineBeforeOnline:
				case PlusDownloadCompareState.COMPARESTATE_OnlineBeforeOffline:
					return;
				}
			}

			/// <summary>
			/// Uses the block's load-relevant-modified time stamp, converted to PLC time, as the
			/// reference that CheckDifferent compares against the last-download timestamp.
			/// </summary>
			internal override ulong GetOfflineLoadRelevant(IPlusDownloadItem item)
			{
				ulong loadRelevant = 0UL;
				OnlineRid onlineRid = item.Id as OnlineRid;
				if (onlineRid == null)
				{
					return loadRelevant;
				}
				ICoreObject offlineObject = this.LoadContext.LoadContextData.OfflineModel.GetOfflineObject(onlineRid);
				if (offlineObject == null)
				{
					return loadRelevant;
				}
				IIECPLTimeStamps timeStamps = offlineObject.GetIECPLObject().TimeStamps;
				return timeStamps.LoadRelevantModified.ConvertESToPLCTime();
			}
		}

		/// <summary>
		/// Data blocks reuse the block dispatch and readers, with one extra trigger for a
		/// difference.
		/// </summary>
		internal class SyncCheckBlockDB : SyncCheckBlock
		{
			internal SyncCheckBlockDB(OnlineSyncCheck syncCheck)
				: base(syncCheck)
			{
			}

			/// <summary>
			/// Same decision as the base rule, but a set online initial-changed flag forces the
			/// decision even when the online timestamp is known for this RID.
			/// </summary>
			internal override void CheckDifferent(PlusLoadContextData.PlusDownloadItem item)
			{
				bool onlineInitialChanged = this.GetOnlineInitialChanged(item);
				ulong onlineLastUserModified = this.GetOnlineLastUserModified(item);
				ulong offlineLastUserModified = this.GetOfflineLastUserModified(item);
				ulong offlineLoadRelevant = this.GetOfflineLoadRelevant(item);

				if (!this.IsKnownRidForOnlineLastUserModified(onlineLastUserModified, item.m_Id) || onlineInitialChanged)
				{
					if (offlineLoadRelevant < offlineLastUserModified)
					{
						item.m_SyncDescription = PlusDownloadSyncDescription.SYNCDESCR_OnlineOnly;
						return;
					}
					item.m_SyncDescription = PlusDownloadSyncDescription.SYNCDESCR_Unsynchronized;
				}
			}

			/// <summary>
			/// Reads a boolean attribute of the online object; a missing RID, a missing object or a
			/// failed read leave it false.
			/// </summary>
			private bool GetOnlineInitialChanged(IPlusDownloadItem item)
			{
				bool result = false;
				OnlineRid onlineRid = item.Id as OnlineRid;
				if (onlineRid == null)
				{
					return result;
				}
				Siemens.Automation.OMSPlus.Managed.Object onlineObject = this.LoadContext.LoadContextData.OnlineModel.GetOnlineObject(onlineRid);
				if (onlineObject == null)
				{
					return result;
				}
				using (Siemens.Automation.OMSPlus.Managed.Value value = new Siemens.Automation.OMSPlus.Managed.Value())
				{
					Siemens.Automation.OMSPlus.Managed.Error variable = onlineObject.GetVariable(new Siemens.Automation.OMSPlus.Managed.Aid(2551U), value);
					if (variable.Failed)
					{
						return result;
					}
					value.GetValue(ref result);
				}
				return result;
			}
		}

		/// <summary>
		/// The single entry point shared by all checkers, implemented by SyncCheck.
		/// </summary>
		internal interface ISyncCheckItem
		{
			void CheckItem(PlusLoadContextData.PlusDownloadItem item);
		}
	}
}
