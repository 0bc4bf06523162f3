/*
 * Turns engineering objects into controller-side objects for a plus download, using one adapter
 * per object class. EStoAS is the central path: it picks an adapter, lets it fill the target
 * object, and appends the object to the PLC program if the controller does not hold it yet. It
 * then runs the extension hooks for the engineering object and writes a block attribute hash.
 * TransformEvents creates added, deleted and changed CPU events, then rebuilds each changed event
 * through EStoAS and links it to its target blocks. The remaining overrides compare configured
 * types by timestamp and checksum and register the content info items as download items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Automation.Features.Management;
using Siemens.Automation.Features.Management.Interfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator.Adapters;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.LoadableAccess;
using Siemens.Welrator.Lang.Online.Impl;
using Siemens.Welrator.Lang.OOC;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Welrator.PlcLanguages.Online;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03
{
	/// <summary>
	/// ASOM transformator for the EStoAS transformation of the plus download. <para/>
	/// Transforms the esObject to an empty ASObject in the hierarchy of the DOLOnlineLoader SPLOMSPlus Model.
	/// </summary>
	internal class Transformator : PlusDownloadAbstractTransformator
	{
		#region fields

		/// <summary>
		/// Adapters searched in list order by GetTransformer; the first whose class id matches
		/// wins, so an earlier entry is picked over any later one that also matches, such as the
		/// generic OB adapter listed after the specific OB adapters.
		/// </summary>
		private List<ITransformerAdapter> m_TransformerObjects;

		#endregion 

		#region helper

		/// <summary>
		/// Builds the adapter list. The DB adapter gets a lambda rather than a value, so
		/// ConfiguredTypes is read each time the adapter calls it, not when the list is built.
		/// </summary>
		private void InitInstance()
		{
			m_TransformerObjects = new List<ITransformerAdapter>
			{
				// dont reorder general usefull entries first
				new DBAdapter(new DB(), () => ConfiguredTypes),
				new FBAdapter(new FB()),
				new FCAdapter(new FC()),
				new SynchronousCycleOBAdapter(new SynchronousCycleOB()), 
				new ProfileEventOBAdapter(new ProfileEventOB()),
				new ProgramCycleOBAdapter(new ProgramCycleOB()),
				new TimeOfDayOBAdapter(new TimeOfDayOB()), 
				new DiagnosticErrorOBAdapter(new DiagnosticErrorOB()), 
				new TimeDelayOBAdapter(new TimeDelayOB()),
				new PullPlugEventOBAdapter(new PullPlugEventOB()),
				new TechnologyEventOBAdapter(new TechnologyEventOB()), 
				new IOredundancyErrorOBAdapter(new IOredundancyErrorOB()), 
				new CPUredundancyErrorOBAdapter(new CPUredundancyErrorOB()), 
				new TimeErrorOBAdapter(new TimeErrorOB()), 
				new CyclicOBAdapter(new CyclicOB()), 
				new ProcessEventOBAdapter(new ProcessEventOB()), 
				new ACCcommunicationOBAdapter(new ACCcommunicationOB()), 
				new StatusEventOBAdapter(new StatusEventOB()), 
				new UpdateEventOBAdapter(new UpdateEventOB()), 
				new IOaccessErrorOBAdapter(new IOaccessErrorOB()),
				new ProgrammingErrorOBAdapter(new ProgrammingErrorOB()),
				new StartupOBAdapter(new StartupOB()),
				new PeripheralAccessErrorOBAdapter(new PeripheralAccessErrorOB()), 
				new RackStationFailureOBAdapter(new RackStationFailureOB()),
				new OBAdapter(new OB()),
				new TimeOfDayEventAdapter(new TimeOfDayEvent()),
				new CyclicEventAdapter(new CyclicEvent()),
				new PeripheralAccessErrorAdapter(new PeripheralAccessError()),
				new SynchronousCycleEventAdapter(new SynchronousCycleEvent()),
				new SWEventDefinitionAdapter(new SWEventDefinition()),
				new UDTAdapter(new UDT()),

				// EsSourceInfo Adapter
				new EsSourceInfoAdapter(new PlcContentInfo(), (uint)RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.ezSI_PlcContentInfo)),
				new EsSourceInfoAdapter(new TypeInstanceMapping(), (uint)RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.ezSI_TypeInstanceMapping)),
				new EsSourceInfoAdapter(new ConstantsGlobal(), (uint)RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.ezSI_ConstantsGlobal)),

				// areas
				new IAreaAdapter(new IArea()),
				new QAreaAdapter(new QArea()),
				new MAreaAdapter(new MArea()),

				// additional OF classes
				new S7TimersAdapter(new S7Timers()),
				new S7CountersAdapter(new S7Counters()),
			};
		}

		#endregion

		#region c'tor

		/// <summary>
		/// The load context passed to the base supplies LoadContextData, PlcProgram and the
		/// connection used by the overrides below.
		/// </summary>
		internal Transformator(IPlusLoadContext loadContext)
		  : base(loadContext)
		{
			// The list must exist before EStoAS calls GetTransformer, which reads it without a
			// null check.
			InitInstance();
		}

		#endregion

		#region PlusDownloadAbstractTransformator

		/// <summary>
		/// Create SPLOMSPlus Objects from a given ESObject
		/// </summary>
		public override Error EStoAS(ICoreObject esObject, IAsDataMapper splAsObject)
		{
			// GetTransformer returns null for a null mapper or a class no adapter handles; both
			// give Internal_InvalidArg.
			ITransformerAdapter transformer = GetTransformer(splAsObject);
			if (transformer == null)
			{
				return new Error(ErrorCode.Internal_InvalidArg);
			}

			// The adapter fills the target object from the engineering object first, so everything
			// below works on the populated object.
			Error err = transformer.EStoAS(esObject, splAsObject, this).ToOmspError();
			if (err.Failed)
				return err;

			if (splAsObject == null)
				throw new ArgumentNullException("splAsObject");

			// An object the controller does not hold yet is added to the PLC program at the end of
			// the logic, so it is part of the program before the hooks run.
			if (splAsObject.ObjectState == ObjectStateType.NotInControllerMemory)
			{
				var objectPlacement = new ObjectPlacement() { NewPosition = PlacementHint.PLACEMENTHINT_APPEND_LOGIC };
				err = PlcProgram.ObjectGuarded.AddObject(splAsObject.AsObject, objectPlacement, new Composition());
				if (err.Failed)
					return err;
			}

			// Hooks need the engineering object, so a null esObject skips them and goes straight
			// to the hash step.
			if (esObject != null)
			{
				List<IIECPLOnlineExtensionHook> plusDownloadHooks = new List<IIECPLOnlineExtensionHook>();

				// blocks & events
				IBlock block;
				// Looks up the hook tied to the object and also reports the object's block, which
				// decides the next hook.
				IIECPLOnlineExtensionHook extension = HookHelper.GetIECPLOnlineExtensionHook(esObject, out block);
				if (extension != null)
				{
					plusDownloadHooks.Add(extension);
				}

				// OBs and software events also get the alarm services hook. DlcManager.Load is
				// cast with "as", so a result that is null or not a hook is skipped.
				if (block != null && (block.Blocktype == BlockClass.OB || block.Blocktype == BlockClass.SWEvent))
				{
					extension = WorkingContext.DlcManager.Load("Siemens.Welrator.AlarmServices.LangConnector.LoadFactory") as IIECPLOnlineExtensionHook;
					if (extension != null)
					{
						plusDownloadHooks.Add(extension);
					}
				}

				// Failsafe data blocks additionally get the safety load service hook.
				IIECPLObject failsafeObject = IecplUtilities.GetIECPLObject(esObject);
				if (failsafeObject != null && failsafeObject.Blocktype == BlockClass.DB)
				{
					extension = WorkingContext.DlcManager.Load("Siemens.Welrator.Safety.Tia.LoadService.FailsafeLoadService") as IIECPLOnlineExtensionHook;
					if (extension != null)
					{
						plusDownloadHooks.Add(extension);
					}
				}

				// Stays null unless at least one hook succeeds and returns a non-empty action
				// list.
				IList<IList<HookDownloadAction>> hookDownloadActions = null;

				// Complete
				foreach (IIECPLOnlineExtensionHook hook in plusDownloadHooks)
				{
					IList<HookDownloadAction> currentHookDownloadActions;
					// A failing hook does not stop the loop, but the first hook error is kept in
					// err and decides whether the hash below is written and what is returned.
					Error hookErr = hook.CompleteDownloadBlock(ClientSession, splAsObject.RID, esObject, out currentHookDownloadActions);
					if (err.Succeeded)
					{
						err = hookErr;
					}
					// Actions from a failed hook are dropped, even though later hooks still run.
					if (hookErr.Succeeded && currentHookDownloadActions != null && currentHookDownloadActions.Count != 0)
					{
						if (hookDownloadActions == null)
						{
							hookDownloadActions = new List<IList<HookDownloadAction>>();
						}

						hookDownloadActions.Add(currentHookDownloadActions);
					}
				}
			}

			// The hash is written only if the adapter, placement and every hook succeeded, and
			// only for objects of class 2547U.
			if (err.Succeeded && splAsObject.IsClass(2547U))
			{
				// calculate the block attributes hash for the load service 
				byte[] calculatedBlockAttributeHash = splAsObject.GetBlockAttributesHash();
				// The hash goes into attribute 7949U. A failed write replaces the otherwise
				// successful result.
				IDataAccessResult result = splAsObject.SetData<byte[]>(7949U, calculatedBlockAttributeHash);
				if (result.Failed)
				{
					return result.ToOmspError();
				}
			}

			return err;
		}

		/// <summary>
		/// Transformation implementation for CPU profile events
		/// </summary>
		internal override Error TransformEvents()
		{
			// A default Error counts as success and is returned unchanged when there is nothing to
			// link.
			Error err = new Error();

			// transform only if setting items are done
			if (m_ConfiguredTypes == null || m_PlcProgram == null)
			{
				//with other error codes we get the exception GetMessage - method throws errors
				err.CompleteCode = -263;

				// Returned when ConfiguredTypes or PlcProgram was not set before this call.
				return err;
			}

			Siemens.Automation.OMSPlus.Managed.Object objectEvent = null;
			Siemens.Automation.OMSPlus.Managed.Object objectEventRoot = null;
			// The event root is fetched once up front; the link pass resolves every changed event
			// under it.
			err = PlcProgram.ObjectGuarded.GetObjectFromID((uint)SPLIDs.ClassID.SWEvents, ref objectEventRoot);
			if (err.Failed)
				return err;

			// Collects the IDs of every event touched below, so the link pass handles added,
			// deleted and changed events alike.
			List<OnlineID> onlineIDsChanged = new List<OnlineID>();

			// added events
			IEnumerable<IPlusDownloadItem> newlyAddedEvents = LoadContextData.DownloadItems.Values.Where(delegate(IPlusDownloadItem eventItem)
			{
				return eventItem is PlusLoadContextData.PlusDownloadEvent &&
					  eventItem.CompareState == PlusDownloadCompareState.NotInController;
			});

			// Each new event is created from its offline description; the first failure aborts the
			// whole transformation.
			foreach (IPlusDownloadItem currentAddedEvent in newlyAddedEvents)
			{
				IObjectDescription currentOnlineObjectDescription = LoadContextData.OfflineModel.GetEventDescription(currentAddedEvent.Id);

				err = CreateEvent(currentOnlineObjectDescription);
				if (err.Failed)
					return err;

				onlineIDsChanged.Add(currentOnlineObjectDescription.Id);
			}

			// deleted events
			IEnumerable<IPlusDownloadItem> deletedEvents = LoadContextData.DownloadItems.Values.Where(delegate(IPlusDownloadItem eventItem)
			{
				return eventItem is PlusLoadContextData.PlusDownloadEvent &&
					  eventItem.CompareState == PlusDownloadCompareState.DeletedOnline;
			});

			foreach (IPlusDownloadItem currentDeletedEvent in deletedEvents)
			{
				IObjectDescription currentOnlineObjectDescription = LoadContextData.OfflineModel.GetEventDescription(currentDeletedEvent.Id);

				// Events deleted online are recreated only for a Complete download, but their ID
				// is added in either case.
				if (LoadContextData.Command == PlusDownloadCommand.Complete)
				{
					err = CreateEvent(currentOnlineObjectDescription);
					if (err.Failed)
						return err;
				}

				onlineIDsChanged.Add(currentOnlineObjectDescription.Id);
			}

			// changed events
			if (LoadContextData.Command == PlusDownloadCommand.Complete)
			{
				// Changed events are handled only for a Complete download and are then marked
				// Update.
				IEnumerable<IPlusDownloadItem> changedEvents = LoadContextData.DownloadItems.Values.Where(delegate(IPlusDownloadItem eventItem)
				{
					return eventItem is PlusLoadContextData.PlusDownloadEvent &&
						  eventItem.CompareState == PlusDownloadCompareState.Different;
				});

				foreach (IPlusDownloadItem currentChangedEvent in changedEvents)
				{
					IObjectDescription currentOnlineObjectDescription = LoadContextData.OfflineModel.GetEventDescription(currentChangedEvent.Id);

					err = CreateEvent(currentOnlineObjectDescription);
					if (err.Failed)
						return err;

					onlineIDsChanged.Add(currentOnlineObjectDescription.Id);

					currentChangedEvent.Action = PlusDownloadAction.Update;
				}
			}

			// transform links
			if (onlineIDsChanged.Count == 0)
			{
				// With no event touched, err still holds the success from the last step.
				return err;
			}

			foreach (OnlineID onlineIdChanged in onlineIDsChanged)
			{
				// Only IDs that are OnlineRid can be resolved as object IDs; other kinds are
				// skipped.
				OnlineRid onlineRidChanged = onlineIdChanged as OnlineRid;
				if (onlineRidChanged == null)
				{
					continue;
				}

				err = objectEventRoot.GetObjectFromID((uint)onlineRidChanged, ref objectEvent);
				if (err.Failed)
					return err;

				// The offline event is found by the online object's name, then runs through the
				// full EStoAS path: adapter, placement, hooks and hash.
				ICoreObject esObject = LoadContextData.OfflineModel.GetOfflineEvent(objectEvent.Name);
				err = EStoAS(esObject, SPLOMSPlusObject.Create(ref objectEvent, false));
				if (err.Failed)
					return err;

				// Each outgoing controller-event link of the offline event becomes a link from the
				// online event to the target block, found by its block RID.
				using (var referencedObj = esObject.GetLinkedObjects(ControllerEventData.Handler, GetLinkedObjectsFlags.GLO_OUTGOING))
				{
					if (referencedObj != null)
					{
						foreach (ICoreObject coTarget in referencedObj)
						{
							Siemens.Automation.OMSPlus.Managed.Object objectTarget = null;
							err = PlcProgram.ObjectGuarded.GetObjectFromID((uint)RidService.GetBlockRid(coTarget), ref objectTarget);
							if (err.Failed)
								return err;

							err = objectEvent.AddLink(objectTarget);
							// A link that already exists is not an error; err is reset so the loop
							// and the final return see success.
							if (err.Code == ErrorCode.ALREADY_EXISTS)
							{
								err = new Error();
							}
							else if (err.Failed)
							{
								return err;
							}
						}

					}
				}

			}

			return err;
		}

		protected override bool IsConfiguredTypeOnlineOfflineDifferent(ICoreObject offlineObject, Automation.OMSPlus.Managed.Object offlineCFType, Dictionary<uint, ulong[]> onlineCFTypeData)
		{
			// Both arguments are dereferenced below, so a null argument fails early with a clear
			// message.
			if (offlineCFType == null)
				throw new ArgumentNullException("offlineCFType");

			if (onlineCFTypeData == null)
				throw new ArgumentNullException("onlineCFTypeData");

			// The values stay zero if the object yields none, and zero is then compared like any
			// other value.
			ulong timestamp = 0;
			ulong checksum = 0;
			using (Value valueTimeStamp = new Value())
			{
				offlineCFType.GetVariable(new Aid((uint)LimitedAid.SWT_TIMESTAMP_CF), valueTimeStamp);
				valueTimeStamp.GetValue(ref timestamp);
			}

			using (Value valueChecksum = new Value())
			{
				offlineCFType.GetVariable(new Aid((uint)LimitedAid.SWT_CHECKSUM), valueChecksum);
				valueChecksum.GetValue(ref checksum);
			}

			// The online entry for the type's RID holds the timestamp at index 0 and the checksum
			// at index 1. For example, an equal timestamp with checksum 5 offline and 6 online
			// gives true. A RID missing from the dictionary throws KeyNotFoundException.
			return (timestamp != onlineCFTypeData[offlineCFType.RID.RID][0] || checksum != onlineCFTypeData[offlineCFType.RID.RID][1]);
		}

		protected override void AddAdditionalDownloadItems()
		{
			var itemAccessor = LoadContextData;

			// Plc content info is always downloaded; type instance mapping is added only for the
			// OpenModbusClient scope.
			var toAdd = new List<OnlineRid> { RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.ezSI_PlcContentInfo) };
			var scope = LoadContext.LoadConnection.OfflineTarget.GetPlcScope();
			bool isOM = scope == PlcScope.OpenModbusClient;
			if (isOM)
				toAdd.Add(RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.ezSI_TypeInstanceMapping));

			foreach (var rid in toAdd)
			{
				// When ChangeItem returns false, a new constants item with the same compare state,
				// descriptions and Set action is added under that RID.
				if (!itemAccessor.ChangeItem(rid, PlusDownloadAction.Set, PlusDownloadCompareState.NotInController,
						PlusDownloadCompareDescription.None, PlusDownloadSyncDescription.None))
				{
					// Create a new PlusDownloadElement.
					LoadContextData.DownloadItems.Add(rid,
						new PlusLoadContextData.PlusDownloadConstants(rid, PlusDownloadCompareState.NotInController,
							PlusDownloadCompareDescription.None, PlusDownloadSyncDescription.None, PlusDownloadAction.Set));
				}
			}
		}

		protected override Error TransformPlcProgramChange()
		{
			// No transformation is needed for this step, so it reports success.
			return new Error();
		}

		protected override Error TransformSoftwareChecksum()
		{
			// No transformation is needed for this step, so it reports success.
			return new Error();
		}

		private ITransformerAdapter GetTransformer(IAsDataMapper mapper)
		{
			if (mapper == null)
			{
				return null;
			}

			// An adapter matches if the mapper is of its class or the mapper's own RID equals its
			// class id. With no match, FirstOrDefault gives null.
			return (from transformer in m_TransformerObjects where mapper.IsClass(transformer.ClassRid) || mapper.RID.RID == transformer.ClassRid select transformer).FirstOrDefault();
		}
		#endregion
	}
}
