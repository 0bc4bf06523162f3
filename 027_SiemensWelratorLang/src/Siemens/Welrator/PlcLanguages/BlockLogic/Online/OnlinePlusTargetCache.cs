/*
 * Keeps an online cache of one controller's blocks and tags in step with its offline counterpart,
 * and recomputes the compare states between the two sides. The constructor resolves the offline
 * target's core object and working context, builds a match service over an offline and an online
 * block set, and subscribes this object to six notification types on the online target; Dispose
 * unsubscribes them again. Online content changes are debounced through a one-shot 500 ms timer
 * that starts an asynchronous reread. Offline block, fingerprint and OB-event changes rematch
 * blocks, tag changes recompute tag-table states, and online/offline transitions connect and
 * legitimate, or disconnect and clear matches. Block reads run inside InvokeOnlineCommand and
 * bracket their controller access with Connect and Disconnect, keying Dictionary by block type
 * shifted left 16 bits OR the low 16 bits of the block number.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainObject.Systemmanagement;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.Legitimation.Validation;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.OMSPlus;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.OMSPlus.Util;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Automation.Security.AuditLog;
using Siemens.Automation.Security.Serialization;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Online;
using Siemens.Welrator.Lang.Online.Adapters;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.Matching;
using Siemens.Welrator.Lang.Online.Matching.Sets;
using Siemens.Welrator.Lang.Online.Notifications;
using Siemens.Welrator.Lang.Online.Notifications.NotificationTypes;
using Siemens.Welrator.Lang.Online.OfferedServices;
using Siemens.Welrator.Lang.Online.RequiredServices;
using Siemens.Welrator.Lang.Platform.DOLExternal.Extensions;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare;
using Siemens.Welrator.PlcLanguages.BlockLogic.TIA;
using Siemens.Welrator.PlcLanguages.BlockLogic.TIA.Extensions;
using Siemens.Welrator.PlcLanguages.Model.Common;
using Siemens.Welrator.PlcLanguages.Model.DataInstances;
using Siemens.Welrator.PlcLanguages.Online.RidService;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Conversions.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.FileSystemHandlingExtensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
	// Represents a controller target
	internal class OnlinePlusTargetCache : LifeListPlusTargetCache,
		INotificationConsumer<OnlineContentChangeNotification>,
		INotificationConsumer<OfflineBlockChangeNotification>,
		INotificationConsumer<OnlineTargetOnlineStateNotification>,
		INotificationConsumer<OfflineTagsModifiedNotification>,
		INotificationConsumer<OfflineFingerprintChangeNotification>,
		INotificationConsumer<OfflineOBEventChangeNotification>
	{
		//****** variables
		#region variables
		private readonly ICoreObject m_ControllerTargetOffline = null;
		/// <summary>
		/// Working context of the offline target, resolved once in the constructor; it loads the
		/// offline block service and the comparer factory, and GetOfflineWorkingContext returns it.
		/// </summary>
		private readonly IWorkingContext m_WorkingContextOffline;
		/// <summary>
		/// Assigned once by the static constructor to OnStaticDeleteFinished and shared by every
		/// instance.
		/// </summary>
		private static readonly DeleteObjectRemoteCBHandler m_StaticDeleteHandler;
		/// <summary>
		/// Created by the first online content notification and re-armed by later ones as a
		/// one-shot timer whose callback is OnBeginUpdateOnlineObjects; disposed and nulled in
		/// Dispose.
		/// </summary>
		private Timer m_SubsriptionTimer;
		/// <summary>
		/// Set when an online content change arrives while m_PLCEventsSuspended is true, so that
		/// OnEndReading starts one more update after the current read.
		/// </summary>
		private bool m_ReadRequestPending;
		/// <summary>
		/// Backing field for the lazily built TagTableCompareStateHandling property; Dispose resets
		/// it to null.
		/// </summary>
		private TagTableCompareStateHandling m_TagTableCompareStateHandling;
		/// <summary>
		/// Filled from base.ProgramBlockFolder on the first read that yields a non-null folder; a
		/// null result is fetched again on the next access.
		/// </summary>
		private ICoreObject m_ProgramBlockFolder = null;
		/// <summary>
		/// Filled from base.PLCDatatypeFolder in the same way, so a null base result is retried.
		/// </summary>
		private ICoreObject m_PLCDatatypeFolder = null;
		/// <summary>
		/// Pairs offline and online blocks; built in InitMatchService, cleared when the target goes
		/// offline, and used for rematching and for online match contexts.
		/// </summary>
		private IMatchService<ISoftwareBlock, ISoftwareBlock> m_matchService;
		/// <summary>
		/// Offline target given to the constructor; never null after construction.
		/// </summary>
		private readonly ISwControllerTarget m_offlineTarget;
		/// <summary>
		/// Registry resolved in SubscribeToNotifications and kept so that unsubscribing and
		/// CreateOnlineMatchContext use the same instance.
		/// </summary>
		private IOnlineNotificationRegistryService m_notificationRegistryService;
		#endregion variables

		//****** constructors
		internal OnlinePlusTargetCache(
			ISwControllerPlusTarget onlineTarget,
			ISwControllerPlusTarget offlineTarget,
			IWorkingContext workingContext,
			ICoreExtensionFacade coreExtensionFacade)
				: base(onlineTarget, workingContext, coreExtensionFacade)
		{
			// The null check must come before the cast on the next line, which would otherwise
			// fail with a less telling exception.
			m_offlineTarget = offlineTarget ?? throw new ArgumentNullException("offlineTarget");
			// Core object view of the offline target; it is the root for offline block lookup, tag
			// folder lookup and tag-table comparison.
			m_ControllerTargetOffline = ((ICoreObjectConvertible)offlineTarget).ToCoreObject();
			// The offline working context is taken from the offline target's object, not from the
			// online context passed to the base class.
			m_WorkingContextOffline = GetWorkingContextFromObject(m_ControllerTargetOffline, true);
			// Init runs last because InitMatchService reads m_WorkingContextOffline and
			// m_offlineTarget, which are set just above.
			Init();
		}

		/// <summary>
		/// Runs once per type, before any instance exists, so m_StaticDeleteHandler is set for all
		/// instances.
		/// </summary>
		static OnlinePlusTargetCache()
		{
			// Initialize the callbacks
			m_StaticDeleteHandler = OnStaticDeleteFinished;
		}

		#region methods

		/// <summary>
		/// The match service is built before subscribing, since notification handlers such as
		/// RematchForOfflineChanges use m_matchService.
		/// </summary>
		private void Init()
		{
			// The provider is loaded by name through the online context's DlcManager and cast with
			// as, so a different type yields null.
			var requiredServiceProvider = IWorkingContext.DlcManager.Load("Siemens.Simatic.Lang.Online.RequiredServices.IRequiredServiceProvider") as IRequiredServiceProvider;
			InitMatchService(requiredServiceProvider);
			SubscribeToNotifications();
		}

		/// <summary>
		/// Builds a match service whose offline set reads blocks of m_offlineTarget through the
		/// offline block service, and whose online set reads OnlineTarget through the online block
		/// service.
		/// </summary>
		private void InitMatchService(IRequiredServiceProvider requiredServiceProvider)
		{
			// Local converter from a software block to its core object; the compare manager gets
			// the same converter for both sides.
			ICoreObject toCoreObject(ISoftwareBlock obj) => ((ICoreObjectConvertible)obj).ToCoreObject();

			var offlineOnlineMatchService = requiredServiceProvider.LoadOfflineOnlineMatchService(IWorkingContext);
			var compareManager = requiredServiceProvider.LoadIECPLCompareManager<ISoftwareBlock, ISoftwareBlock>(IWorkingContext, toCoreObject, toCoreObject);
			var blockService = requiredServiceProvider.LoadBlockService(m_WorkingContextOffline);
			// The online block service is loaded by name and cast with as, like the provider in
			// Init.
			var onlineBlockService = IWorkingContext.DlcManager.Load("Siemens.Simatic.Lang.Online.OfferedServices.IOnlineBlockService") as Siemens.Welrator.Lang.Online.OfferedServices.IOnlineBlockService;

			var offlineBlockSet = new OfflineTargetBlockSet(blockService, m_offlineTarget);
			var onlineBlockSet = new OnlineTargetBlockSet(onlineBlockService, OnlineTarget);
			// The factory combines both block sets with the offline/online match service and the
			// compare manager into the instance kept in m_matchService.
			m_matchService = MatchServiceFactory.CreatePlusBlockMatchService(offlineBlockSet, onlineBlockSet, offlineOnlineMatchService, compareManager);
		}

		/// <summary>
		/// Registers this object for six notification types scoped to OnlineTarget; each
		/// subscription matches one OnNotify overload further below.
		/// </summary>
		private void SubscribeToNotifications()
		{
			var notificationRegistryServiceDlc = IWorkingContext.DlcManager.Load("Siemens.Simatic.Lang.Online.Notifications.INotificationService");
			// The as-cast requires the loaded object to implement
			// IOnlineNotificationRegistryService; the Subscribe calls below rely on that.
			m_notificationRegistryService = notificationRegistryServiceDlc as IOnlineNotificationRegistryService;
			m_notificationRegistryService.Subscribe<OnlineContentChangeNotification>(OnlineTarget, this);
			m_notificationRegistryService.Subscribe<OfflineBlockChangeNotification>(OnlineTarget, this);
			m_notificationRegistryService.Subscribe<OnlineTargetOnlineStateNotification>(OnlineTarget, this);
			m_notificationRegistryService.Subscribe<OfflineTagsModifiedNotification>(OnlineTarget, this);
			m_notificationRegistryService.Subscribe<OfflineFingerprintChangeNotification>(OnlineTarget, this);
			m_notificationRegistryService.Subscribe<OfflineOBEventChangeNotification>(OnlineTarget, this);
		}

		/// <summary>
		/// Mirrors SubscribeToNotifications type by type, against the same registry instance and
		/// target.
		/// </summary>
		private void UnsubscribeFromNotifications()
		{
			m_notificationRegistryService.Unsubscribe<OnlineContentChangeNotification>(OnlineTarget, this);
			m_notificationRegistryService.Unsubscribe<OfflineBlockChangeNotification>(OnlineTarget, this);
			m_notificationRegistryService.Unsubscribe<OnlineTargetOnlineStateNotification>(OnlineTarget, this);
			m_notificationRegistryService.Unsubscribe<OfflineTagsModifiedNotification>(OnlineTarget, this);
			m_notificationRegistryService.Unsubscribe<OfflineFingerprintChangeNotification>(OnlineTarget, this);
			m_notificationRegistryService.Unsubscribe<OfflineOBEventChangeNotification>(OnlineTarget, this);
		}

		/// <summary>
		/// Lazily builds the tag-table comparer once and reuses it, so later changes to the MDD
		/// services do not alter the ranges chosen here.
		/// </summary>
		private TagTableCompareStateHandling TagTableCompareStateHandling
		{
			get
			{
				if (m_TagTableCompareStateHandling == null)
				{
					// Input, Output and Memory are always compared; Timer and Counter are added
					// only when the edit service reports a positive maximum.
					var assignedAddressRanges = new List<SimaticAddressRange>() { SimaticAddressRange.Input, SimaticAddressRange.Output, SimaticAddressRange.Memory };

					// For example MaxT = 0 and MaxC = 256 gives Input, Output, Memory and Counter,
					// with no Timer range.
					if ((MddServicePlusEdit != null) && (MddServicePlusEdit.MaxT > 0))
						assignedAddressRanges.Add(SimaticAddressRange.Timer);
					if ((MddServicePlusEdit != null) && (MddServicePlusEdit.MaxC > 0))
						assignedAddressRanges.Add(SimaticAddressRange.Counter);

					// Constants take part in merging only if the download service exists and its
					// ConstantObjects flag is set; otherwise this stays false.
					bool constantsUsedForMerging = false;
					if (MddServicePlusDownload != null)
						constantsUsedForMerging = MddServicePlusDownload.ConstantObjects;

					// Compares the offline controller object against ControllerTarget over the
					// chosen ranges.
					m_TagTableCompareStateHandling = new TagTableCompareStateHandling(
						m_ControllerTargetOffline,
						ControllerTarget,
						assignedAddressRanges,
						constantsUsedForMerging);
				}

				return m_TagTableCompareStateHandling;
			}
		}

		/// <summary>
		/// Deserializes the read OMS block into fresh source data, patches tag type data, then
		/// creates or updates the core object, sets its compare state and calls the callback. The
		/// result is assigned inside the delegate, so it is returned only if InvokeOnlineCommand
		/// runs the delegate before it returns.
		/// </summary>
		protected override ICoreObject Internal_CreateOnlineCoreBlock(OmspBlock onlineBlock, System.Action<ICoreObject> callbackForCreatedBlock)
		{
			ICoreObject createdOnlineCoreObject = null;

			InvokeOnlineCommand(delegate ()
			{
				//************************************************
				// fill CoreBlockSourceData with the data from omsBlock (Not-generic serialization access is acceptable here for performance reasons)
				var coreBlockSourceData = m_WorkingContext.SplService.Create<Online.Plus.IOnlineCoreBlockSourceData>();

				// The deserialization uses m_IdServiceCompileUnit to assign ids to the new source
				// data.
				CoreBlockSourceData.Deserialize(onlineBlock, coreBlockSourceData, m_IdServiceCompileUnit);

				// Only tags with a type are patched, and only when the block carries a PLC element
				// type map.
				foreach (var importableTag in coreBlockSourceData.GetAllTags())
				{
					if ((importableTag.Type != null) && (onlineBlock.PlcElementTypeMap != null))
					{
						AttributeInstanceRid elementTypeRid;
						// The tag type's TypeKey, read through ITypeContainer, is the lookup key
						// into PlcElementTypeMap.
						uint elementTypeId = (uint)(importableTag.Type.TypeIdProvider as ITypeContainer).TypeKey;
						// Tags whose type key is not in the map keep their deserialized values
						// unchanged.
						if (onlineBlock.PlcElementTypeMap.TryGetValueByFirst(elementTypeId, out elementTypeRid))
						{
							if (ResourceNames.Instance.Pou != null)
							{
								// The value is the Pou identifier, a colon and the tag id; a tag
								// with Id 7 gets "<identifier>:7".
								var baseString = ResourceNames.Instance.Pou.Identifier + ":" + importableTag.Id;

								// Data blocks receive it as TypeValue, every other block class as
								// InitValue.
								if (onlineBlock.Type == BlockClass.Db)
									importableTag.TypeValue = baseString;
								else
									importableTag.InitValue = baseString;

								// For blocks other than DB, FB and FC, constant tags get TypeValue
								// cleared.
								if (onlineBlock.Type != BlockClass.Db && onlineBlock.Type != BlockClass.Fb && onlineBlock.Type != BlockClass.Fc)
								{
									if (importableTag.TagKind == ImportedTagKind.Constant) // This is no DB and no DB layer
										importableTag.TypeValue = null;
								}
							}

							// Copies the PlcElementType attribute into EsProperties as uint, and
							// the map entry's ExtendedBlockAttribute as PlcElementMix.
							importableTag.Type.EsProperties[PlcElementConstants.OMSPlus.AID.PlcElementType] = (uint)(AttributeIntType)importableTag.Type.Attributes[PlcElementConstants.OMSPlus.AID.PlcElementType];
							importableTag.Type.EsProperties[PlcElementConstants.OMSPlus.AID.PlcElementMix] = elementTypeRid.ExtendedBlockAttribute;
						}
					}
				}

				//************** create a new CoreObject for the online block or update an existing one
				createdOnlineCoreObject = CreateCoreObject(coreBlockSourceData, true, null, null);
				// The compare state is computed only for a created object; the callback below runs
				// in either case and may receive null.
				if (createdOnlineCoreObject != null)
				{
					UpdateOnlineCoreBlockState(createdOnlineCoreObject);
				}
				// Callers get the created object through the callback as well as through the
				// return value.
				callbackForCreatedBlock(createdOnlineCoreObject);
			});
			return createdOnlineCoreObject;
		}

		/// <summary>
		/// Runs the online transition inside one command: connect, legitimate at system access
		/// level, and on failure empty the cache. The proxy tree is invalidated even when the
		/// connection fails.
		/// </summary>
		private void HandleGoneOnline()
		{
			InvokeOnlineCommand(delegate ()
			{
				OnlineErrorState error = (OnlineErrorState)base.Connect();
				if (error == OnlineErrorState.NoError)
				{
					if (!TryLegitimate())
					{
						// A fresh empty set replaces m_MergedObjects and is passed as
						// allMergedBlocks, so the cleanup starts with no block counted as merged.
						m_MergedObjects = new HashSet<ICoreObject>();
						// A null type filter is passed, so no block class is excluded from
						// cleanup.
						CleanUpCache(null, m_MergedObjects);
					}
				}

				InvalidateProxyTree();
			});
		}

		/// <summary>
		/// An OnlineException counts as failed legitimation; any other exception propagates to the
		/// caller.
		/// </summary>
		private bool TryLegitimate()
		{
			try
			{
				return ILegitimationService.Legitimate(OMSConnection, NeededProtectionLevel.SystemAccessLevel, false);
			}
			catch (OnlineException)
			{
				return false;
			}
		}

		private void HandleGoingOffline()
		{
			InvokeOnlineCommand(OnMyTargetGoingOffline_Invoked);
		}

		/// <summary>
		/// Disconnects and drops matches first, then ends a still-running asynchronous read and
		/// clears AsyncRead so no later code sees it.
		/// </summary>
		private void OnMyTargetGoingOffline_Invoked()
		{
			DetachOnlineHandlers_Invoked(TargetOnlineState.Offline);

			var asyncRead = AsyncRead;
			if (asyncRead != null && asyncRead.IsBusy)
			{
				asyncRead.Dispose(); // This request is terminated now !!!
				Thread.Sleep(500); // Resources don't have enough time, so sleep some time
				AsyncRead = null;
			}
		}

		/// <summary>
		/// Disconnects, then empties the match service so that no pair from the previous session
		/// remains.
		/// </summary>
		private void DetachOnlineHandlers_Invoked(TargetOnlineState targetState)
		{
			Disconnect();
			m_matchService.Clear();
		}

		/// <summary>
		/// Connects, reads the requested block types, caches tag timestamps and recomputes tag
		/// compare states, then disconnects. The first failing step's error is returned, and
		/// Disconnect runs only after a successful connect.
		/// </summary>
		internal override OnlineErrorState UpdateDependantOnlineObjects(IObjectTypeInfoCollection desiredType)
		{
			OnlineErrorState errorState = OnlineErrorState.NoError;

			InvokeOnlineCommand(
				delegate ()
				{
					errorState = (OnlineErrorState)Connect();

					if (errorState == OnlineErrorState.NoError)
					{
						errorState = ReadBlocks(desiredType);
						if (errorState == OnlineErrorState.NoError)
						{
							// UpdateTimestampsForTagsUsingOmsData feeds CacheOnlineInformation on
							// TagTableCompareStateHandling, which the next call then queries
							// through GetCompareState.
							UpdateTimestampsForTagsUsingOmsData();
							UpdateTagRelatedCompareStates();
						}

						Disconnect();
					}
				});

			return errorState;
		}

		/// <summary>
		/// This cache keeps no dependent online objects of its own, so there is nothing to remove.
		/// </summary>
		internal override void DeleteDepandantOnlineObjects()
		{
			// Nothing to delete in this implementation!
		}

		/// <summary>
		/// Returns -1 when the base read fails or the delegate does not run; otherwise the number
		/// of blocks found. foundBlocks can be null in the -1 case.
		/// </summary>
		internal override int GetBlockObjects(BlockClass type, out System.Collections.IList foundBlocks)
		{
			int retval = -1;
			IList foundBlocksList = null;

			InvokeOnlineCommand(
				delegate ()
				{
					if (base.GetBlockObjects(type, out foundBlocksList) < 0)
						return;

					retval = foundBlocksList.Count;
				});

			foundBlocks = foundBlocksList;
			return retval;
		}

		/// <summary>
		/// Resolves an online block by class and number: reuse the cached online partner of a
		/// unique offline block, or otherwise read the block from the controller and add it to the
		/// cache.
		/// </summary>
		internal override ICoreObject GetBlockObject(BlockClass type, int number)
		{
			ICoreObject onlineCoreBlock = null;
			InvokeOnlineCommand(
				delegate ()
				{
					// First we need a connection an a block folder
					if (Connect() != ConnectResult.Connected)
						return;

					ICoreObject offlineCoreBlock = null;
					var blockService = m_ControllerTargetOffline.GetCommonService<IBlockService>();
					// Exactly one offline match allows reuse through the indexer; zero or several
					// matches go straight to the controller read.
					ICoreObject[] coreObjects = ((IBlockLookupLegacy)blockService).FindBlockByAddress(m_ControllerTargetOffline, type, number);
					if (coreObjects.Length == 1)
					{
						// Impossible to retrieve the right block from OMSPlusFactory!
						// If the block is already loaded go and get it!
						onlineCoreBlock = this[coreObjects[0]];
						if (onlineCoreBlock != null)
						{
							// Each successful return path disconnects; after a failed Connect the
							// method returns null without disconnecting.
							Disconnect();
							return;
						}

						// Offline block found - go and try to read the online object!
						offlineCoreBlock = coreObjects[0];
					}

					// Offline block not found - go and read the online object!
					OmspBlock onlineBlock = null;
					OamBlockReadFlags dwFlags = OamBlockReadFlags.ResolveExtendedConnections;
					if (OMSPlusFactory.ReadBlock(GetBlockRid(type, number), ref onlineBlock, dwFlags))
					{
						// The cache key is the class in the upper 16 bits and the number in the
						// lower 16. For class value 3 and number 5 it is 196608 | 5 = 196613;
						// number 65541 masks to 5 and yields the same key.
						int combinedValue = ((int)type) << 16;
						combinedValue |= (number & 0xFFFF);

						bool addedToCache;
						// UpdateDictionary stores or refreshes the entry under that key and
						// returns the online object, which then gets its compare state.
						onlineCoreBlock = UpdateDictionary(combinedValue, onlineBlock, out addedToCache);
						if (onlineCoreBlock != null)
							UpdateOnlineCoreBlockState(onlineCoreBlock);
					}
					Disconnect();
				});

			return onlineCoreBlock;
		}

		/// <summary>
		/// Returns the cached online partner while it is valid, without connecting; otherwise reads
		/// it from the controller by the offline block's RID.
		/// </summary>
		internal override ICoreObject GetBlockObject(ICoreObject offlineBlockObject)
		{
			ICoreObject onlineBlockObject = null;
			InvokeOnlineCommand(
				delegate ()
				{
					onlineBlockObject = this[offlineBlockObject];
					if (onlineBlockObject != null && IsOnlineObjectValid(onlineBlockObject))
					{
						return;
					}
					onlineBlockObject = null;

					// Offline block found - go and try to read the online object!
					if (Connect() != ConnectResult.Connected)
						return;

					var sourceData = offlineBlockObject.GetAttributeSet<IGeneralBlockSourceData>();
					// Offline objects without general block source data give no key, so the method
					// returns null after disconnecting.
					if (sourceData == null)
					{
						Disconnect();
						return;
					}

					OmspBlock onlineBlock = null;
					OamBlockReadFlags dwFlags = OamBlockReadFlags.ResolveExtendedConnections;
					// The RID comes from m_RidService for the offline object itself, not from a
					// class and number as in the other overload.
					if (OMSPlusFactory.ReadBlock(m_RidService.GetBlockRid(offlineBlockObject), ref onlineBlock, dwFlags))
					{
						// Same key layout as in GetBlockObject(BlockClass, int), built from the
						// offline block's source data.
						int combinedValue = (int)sourceData.BlockType << 16;
						combinedValue |= (sourceData.Number & 0xFFFF);

						bool addedToCache;
						onlineBlockObject = UpdateDictionary(combinedValue, onlineBlock, out addedToCache);
						if (onlineBlockObject != null)
							UpdateOnlineCoreBlockState(onlineBlockObject);
					}
					Disconnect();
				});

			return onlineBlockObject;
		}

		/// <summary>
		/// Runs on the synchronizing context only while the cache is alive. It finishes all queued
		/// requests with the read's error and starts another read if more than one was queued.
		/// </summary>
		protected override void AsyncGetBlocksOnTargetFinished(object sender, RunWorkerCompletedEventArgs e)
		{
			SynchronizeContext.InvokeIf(
				this.IsAlive,
				new System.Action(delegate ()
				{
					InvokeOnlineCommand(
						delegate ()
						{
							AsyncRequest asyncRequest = e.Result as AsyncRequest;
							OnlineErrorState readError = asyncRequest.OnlineErrorState;
							// Tag timestamps and states are skipped while the controller target is
							// being deleted or is already deleted.
							if (!ControllerTarget.IsDeleting && !ControllerTarget.IsDeleted)
							{
								UpdateTimestampsForTagsUsingOmsData();
								UpdateTagRelatedCompareStates();
							}

							bool isMoreRequestPending;
							// The queue is snapshotted and emptied under m_RequestQueueLock. With
							// three queued requests all three are completed with readError and
							// DoUpdate runs once more; with a single request no further read
							// follows.
							lock (m_RequestQueueLock)
							{
								AsyncRequest[] requests = Requests.ToArray();
								isMoreRequestPending = (requests.Length > 1);
								foreach (var x in requests)
								{
									x.OnlineErrorState = readError;
									x.Completed = true;
									Requests.Remove(x);
								}
							}

							Disconnect();

							if (isMoreRequestPending)
							{
								DoUpdate();
							}
						});
				}));
		}
		#endregion methods

		#region properties

		/// <summary>
		/// The cached online object. In case the object has been deleted on the 
		/// controller, null is returned.
		/// </summary>
		/// <param name="offlineCoreBlock">The offline CoreObject</param>
		/// <returns>The online CoreObject or null, if the object was either not 
		/// read from the PLC or has been deleted and therefore is not existing anymore.
		/// </returns>
		private ICoreObject this[ICoreObject offlineCoreBlock]
		{
			// Looks the partner up through SplOnlineService; blocks without an online partner
			// type, not found online, or compared Different all give null.
			get
			{
				if (offlineCoreBlock == null)
					throw new ArgumentNullException("offlineCoreBlock");

				if (!SplOnlineService.HasOnlinePartnerType(offlineCoreBlock)) // supplement free blocks
					return null;

				var onlineBlock = SplOnlineService.FindOnlineObject(offlineCoreBlock);
				if (onlineBlock == null)
					return null;

				IOnlineObjectData onlineBlockData = onlineBlock.GetAttributeSet<IOnlineObjectData>();
				// An Unknown state is resolved before returning: sync key and name from offline,
				// refresh the online block, then recompute its compare state.
				if (onlineBlockData.OwnCompareState == OnlineCompareState.Unknown)
				{
					SynchronizeOfflineOnlineCoreBlocks(offlineCoreBlock, onlineBlock);
					UpdateOnlineCoreBlock(onlineBlock);
					UpdateOnlineCoreBlockState(onlineBlock);
				}
				else if (onlineBlockData.OwnCompareState == OnlineCompareState.Different)
				{
					return null;
				}

				return onlineBlock;
			}
		}

		/// <summary>
		/// Releases subscriptions, timer, the MDD service registration and the tag comparer;
		/// base.Dispose sits in finally so it runs even if one of those steps throws.
		/// </summary>
		public override void Dispose()
		{
			try
			{
				UnsubscribeFromNotifications();

				if (m_SubsriptionTimer != null)
				{
					m_SubsriptionTimer.Dispose();
					m_SubsriptionTimer = null;
				}

				if (m_MddServiceFactory != null)
				{
					// The specific MDD instance is unregistered with the cookie obtained when it
					// was registered.
					m_MddServiceFactory.UnRegisterSpecificMDDServiceInstance(m_MddServiceCookie);
					m_MddService = null;
				}

				m_TagTableCompareStateHandling = null;
			}
			finally
			{
				base.Dispose();
			}
		}

		protected override ICoreObject ProgramBlockFolder
		{
			get
			{
				if (m_ProgramBlockFolder == null)
					m_ProgramBlockFolder = base.ProgramBlockFolder;

				return m_ProgramBlockFolder;
			}
		}

		protected override ICoreObject PLCDatatypeFolder
		{
			get
			{
				if (m_PLCDatatypeFolder == null)
					m_PLCDatatypeFolder = base.PLCDatatypeFolder;

				return m_PLCDatatypeFolder;
			}
		}

		/// <summary>
		/// Offline lookups in the base class use the offline target's context instead of the online
		/// one.
		/// </summary>
		protected override IWorkingContext GetOfflineWorkingContext()
		{
			return m_WorkingContextOffline;
		}

		/// <summary>
		/// Merges a batch inside an online command only while CanContinueMerging holds for the
		/// merged set; otherwise nothing merges and 0 is returned.
		/// </summary>
		protected override int MergeObjectsInBulk(IEnumerator mergeEnumerator, int count, ISet<ICoreObject> allMergedBlocks)
		{
			int merged = 0;
			InvokeOnlineCommandIf(
				() => CanContinueMerging(allMergedBlocks),
				delegate ()
				{
					merged = base.MergeObjectsInBulk(mergeEnumerator, count, allMergedBlocks);
				});
			return merged;
		}

		/// <summary>
		/// A match context for online changes exists only while the target is online; otherwise
		/// null is returned.
		/// </summary>
		protected override IOnlineMatchContext<ISoftwareBlock, ISoftwareBlock> CreateOnlineMatchContext()
		{
			var onlineState = SplOnlineService.GetOnlineState(ControllerTarget, true);
			if (onlineState == TargetOnlineState.Online)
				return m_matchService.CreateMatchContextForOnlineChanges(m_notificationRegistryService, OnlineTarget);
			else
				return null;
		}

		/// <summary>
		/// Rematches changed offline blocks only while the target is online, then sends an online
		/// content updated notification with what the match reports as changed.
		/// </summary>
		private void RematchForOfflineChanges(IEnumerable<ISoftwareBlock> changeSet)
		{
			InvokeOnlineCommand(
			delegate ()
			{
				var onlineState = SplOnlineService.GetOnlineState(ControllerTarget, true);
				if (onlineState == TargetOnlineState.Online)
				{
					// Event scheduling is started before matching and stopped after it, so the
					// events raised while matching are handled together.
					ControllerTarget.Context.StartSchedulingEvents();
					var contentChanged = m_matchService.MatchOfflineChanges(changeSet);
					ControllerTarget.Context.StopSchedulingEvents();
					SendOnlineContentUpdatedNotification(contentChanged);
				}
			});
		}
		#endregion properties

		#region merging functions
		/// <summary>
		/// The base cleanup runs inside an online command and only while CanContinueMerging is
		/// still true.
		/// </summary>
		protected override void CleanUpCache(IEnumerable<BlockClass> ignoreTypeFilter, ISet<ICoreObject> allMergedBlocks)
		{
			InvokeOnlineCommandIf(
				() => CanContinueMerging(allMergedBlocks),
				delegate ()
				{
					base.CleanUpCache(ignoreTypeFilter, allMergedBlocks);
				});
		}

		protected override void UpdateOnlineCoreBlock(ICoreObject onlineCoreBlock)
		{
			InvokeOnlineCommand(
				delegate ()
				{
					base.UpdateOnlineCoreBlock(onlineCoreBlock);
				});
		}

		/// <summary>
		/// High priority blocks are taken from the offline controller object, not from the online
		/// target.
		/// </summary>
		protected override IList<KeyValuePair<BlockClass, int>> GetHighPriorityBlocks()
		{
			return GetHighPriorityBlocks(m_ControllerTargetOffline);
		}
		#endregion merging functions

		#region eventhandling
		/// <summary>
		/// Reacts only to events for this cache's own controller target.
		/// </summary>
		protected override void OnConnectionAccessRightsIncreased(object sender, TargetConnectionsGainedMoreAccessRightsEventArgs e)
		{
			if (e.OfflineOrLifelistTarget != ControllerTarget)
			{
				return;
			}

			switch (e.GainedAccessLevel)
			{
				// Gaining only HMI or upload access does not trigger a reread.
				case NeededProtectionLevel.HmiAccessLevel:
				case NeededProtectionLevel.ProgramUploadLevel:
					break;

				case NeededProtectionLevel.ProgramAccessLevel:
				case NeededProtectionLevel.SystemAccessLevel:
				case NeededProtectionLevel.FullUsageAccessLevel:
					// Program, system or full access triggers a reread of all block types, but
					// only if the last read lacked read access.
					if (!m_LastReadWithReadAccess)
						UpdateDependantOnlineObjects(null);
					break;

				default:
					// Any other level throws, so a new protection level has to be added to this
					// switch.
					throw new NotSupportedException("Unknown legitimation level");
			}
		}

		// static callback functions must be static!
		private static void OnStaticDeleteFinished(ServiceCBData callbackData, Rid rid)
		{ }

		/// <summary>
		/// Ignores states other than this cache's own timer, and moves the update onto the thread
		/// pool so the timer thread is not blocked.
		/// </summary>
		private void OnBeginUpdateOnlineObjects(object state)
		{
			if (state == m_SubsriptionTimer)
			{
				ThreadPool.QueueUserWorkItem(_ => DoUpdate());
			}
		}

		/// <summary>
		/// Clears the pending flag before starting, then begins the asynchronous update through the
		/// synchronizing context with OnEndReading as completion callback.
		/// </summary>
		private void DoUpdate()
		{
			// Needed to avoid optional parameter overloading compiler problems
			IObjectTypeInfoCollection desiredType = null;
			object asyncState = null;
			m_ReadRequestPending = false;

			SynchronizeContext.InvokeIf<IObjectTypeInfoCollection, AsyncCallback, object, IAsyncResult>(
				this.IsAlive,
				BeginUpdateDependantOnlineObjects,
				desiredType,
				OnEndReading,
				asyncState);
		}

		/// <summary>
		/// After a completed read, a change that arrived meanwhile starts the next update at once,
		/// without the 500 ms delay. Clearing m_PLCEventsSuspended lets the next notification
		/// re-arm the timer.
		/// </summary>
		private void OnEndReading(IAsyncResult result)
		{
			if (!result.IsCompleted)
			{
				return;
			}

			if (m_ReadRequestPending)
			{
				m_ReadRequestPending = false;
				// Passing the timer itself satisfies the state check in
				// OnBeginUpdateOnlineObjects.
				OnBeginUpdateOnlineObjects(m_SubsriptionTimer);
			}

			m_PLCEventsSuspended = false;
		}

		/// <summary>
		/// Sets the compare state of the controller's global tag folder, then of each unit's tag
		/// folder; without a unit service only the global folder is handled.
		/// </summary>
		private void UpdateTagRelatedCompareStates()
		{
			var plcContentRelevantComparerFactory = m_WorkingContextOffline.DlcResolver.Get<VelvoTroContentRelevantPlcComparerFactory>();
			// A single comparer instance serves both the global folder and every unit folder.
			var contentRelevantComparer = plcContentRelevantComparerFactory.Create();

			// PLC tags:
			var appropriateFolder = IFolderService.GetAppropriateFolder(m_ControllerTargetOffline, EAMTZTagTableData.FullName, false, false);
			SetTagFolderCompareState(appropriateFolder,
				TagTableCompareStateHandling.GetCompareState(m_ControllerTargetOffline, contentRelevantComparer));

			// Local tags:
			var unitService = m_CoreExtensionFacade.GetUnitService<ISplSwUnitManager>(m_ControllerTargetOffline);
			if (unitService == null)
				return;

			foreach (var unit in unitService.GetUnits(true))
			{
				appropriateFolder = IFolderService.GetAppropriateFolder(unit.CoreObject, EAMTZTagTableData.FullName, false, false);
				SetTagFolderCompareState(appropriateFolder,
					TagTableCompareStateHandling.GetCompareState(unit.CoreObject, contentRelevantComparer));
			}
		}

		/// <summary>
		/// Gives the online block the offline block's class, number and name, and makes Dictionary
		/// hold it under that key instead of any earlier object.
		/// </summary>
		private void SynchronizeOfflineOnlineCoreBlocks(ICoreObject offlineCoreBlock, ICoreObject onlineCoreBlock)
		{
			InvokeOnlineCommand(delegate ()
			{
				//Check existing dictionary
				var dataContainer = offlineCoreBlock.GetAttributeSet<IGeneralBlockSourceData>();
				// Same key layout as elsewhere: block class in the upper 16 bits, the number's low
				// 16 bits below.
				int key = ((int)dataContainer.BlockType) << 16;
				key |= (dataContainer.Number & 0xFFFF);
				if (Dictionary.ContainsKey(key))
					Dictionary.Remove(key); // Remove the object stored with the object key                       

				//Update online CoreObject with data from offline
				var dataContainerOnline = onlineCoreBlock.GetAttributeSet<IGeneralBlockSourceData>();
				dataContainerOnline.BlockType = dataContainer.BlockType;
				dataContainerOnline.Number = dataContainer.Number;
				// Overwrite with a new value to ensure that it is correct!
				ICoreAttributes cao = onlineCoreBlock.GetCoreAttributes();
				// The name is the class name followed by the number, for example "Fb" and 12 give
				// "Fb12".
				cao.Name = dataContainerOnline.BlockType.ToString() + dataContainerOnline.Number.ToString();

				//Update dictionary
				if (!Dictionary.ContainsKey(key))  // Add the object to the dictionary
					Dictionary.Add(key, onlineCoreBlock);
			});
		}

		/// <summary>
		/// Converts each block to its core object and asks that object's status logic to refresh.
		/// </summary>
		private void RefreshCompareUIIfActive(IEnumerable<ISoftwareBlock> blocks)
		{
			IEnumerable<ICoreObject> blockCoreObjects = from convertibleObject in blocks.Cast<ICoreObjectConvertible>() select convertibleObject.ToCoreObject();
			foreach (var blockCoreObject in blockCoreObjects)
				RefreshCompareUIIfActive(blockCoreObject);
		}

		/// <summary>
		/// Refreshes only live objects that expose the offline/online status business logic; all
		/// others are skipped silently.
		/// </summary>
		private void RefreshCompareUIIfActive(ICoreObject offlineObject)
		{
			if (offlineObject == null || offlineObject.IsDeleted || offlineObject.IsDeleting)
				return;

			IBusinessLogicConnector offLogic = offlineObject as IBusinessLogicConnector;
			if (offLogic == null)
				return;

			OfflineOnlineStatusBase offStatusBase = null;

			if (offLogic.HasBusinessLogic("Simatic.PlcLanguages.Online.OfflineOnlineStatusBLFactory"))
				offStatusBase = offLogic.GetBusinessLogic("Simatic.PlcLanguages.Online.OfflineOnlineStatusBLFactory") as OfflineOnlineStatusBase;

			if (offStatusBase == null)
				return;

			offStatusBase.RequestStatusRefresh();
		}

		/// <summary>
		/// Collects a last-modified timestamp per address area and for the global constants, then
		/// caches them in TagTableCompareStateHandling. Without a PlcContentInfo entity the values
		/// come from remote variables on the controller; with one they come from the entity's
		/// properties.
		/// </summary>
		private void UpdateTimestampsForTagsUsingOmsData()
		{
			if (OMSPlusFactory == null || OMSPlusFactory.IsDisposed)
			{
				return;
			}

			int error = -1;
			ulong timestampFromController = 0;
			// get timestamps from the enum class SymbolArea
			var symbolAreas = new Dictionary<SimaticAddressRange, DateTime>();
			// The PLC time 0, converted, is the fallback for every area and for the constants when
			// no value is found.
			DateTime usedTimestamp = DateTimeExtensions.ConvertPLCToESTime(0);
			// additional timestamp only for constants DB when using code version
			DateTime constantsDBTimeStamp = usedTimestamp;
			var entity = OMSPlusFactory.PlcContentInfo?.GetEntity((EntityInstanceId)EntityInstanceRid.TargetId);
			if (entity == null)
			{
				// no content exists bild symbol table from IEC PLC object
				Value value = new Value();
				// Every remote read below uses this same attribute id and reuses one value and
				// error variable.
				Aid aid = new Aid(529u);

				OMSPlusFactory.ClientSession.GetVariableRemote(new Rid(2415984640u), aid, ref value, ref error);
				value.GetValue(ref timestampFromController);
				symbolAreas.Add(SimaticAddressRange.Input, GetTimestampFromTicks(timestampFromController));

				OMSPlusFactory.ClientSession.GetVariableRemote(new Rid(2416050176u), aid, ref value, ref error);
				value.GetValue(ref timestampFromController);
				symbolAreas.Add(SimaticAddressRange.Output, GetTimestampFromTicks(timestampFromController));

				OMSPlusFactory.ClientSession.GetVariableRemote(new Rid(2416115712u), aid, ref value, ref error);
				value.GetValue(ref timestampFromController);
				symbolAreas.Add(SimaticAddressRange.Memory, GetTimestampFromTicks(timestampFromController));

				// Timer and Counter timestamps are read only when the edit service reports a
				// positive maximum, like in TagTableCompareStateHandling.
				if (MddServicePlusEdit.MaxT > 0)
				{
					OMSPlusFactory.ClientSession.GetVariableRemote(new Rid(2416246784u), aid, ref value, ref error);
					value.GetValue(ref timestampFromController);
					symbolAreas.Add(SimaticAddressRange.Timer, GetTimestampFromTicks(timestampFromController));
				}

				if (MddServicePlusEdit.MaxC > 0)
				{
					OMSPlusFactory.ClientSession.GetVariableRemote(new Rid(2416312320u), aid, ref value, ref error);
					value.GetValue(ref timestampFromController);
					symbolAreas.Add(SimaticAddressRange.Counter, GetTimestampFromTicks(timestampFromController));
				}

				// The constants timestamp is read from the global ES info object only when
				// constant objects are supported.
				if (MddServicePlusDownload.ConstantObjects)
				{
					using (var guardedObject = OMSPlusFactory.GetGuardedObjectPLCProgram())
					{
						if ((guardedObject != null) && (guardedObject.ObjectGuarded != null))
						{
							// m_RidService is needed for the RID lookup, so this path requires an
							// earlier Connect.
							if (m_RidService == null)
							{
								throw new BlockLogicException("m_RidService is null. Call Connect() first!");
							}

							uint rid = (uint)(m_RidService.GetEsInfoRid(EsSourceInfoShape.Global));
							constantsDBTimeStamp = GetOnlineTimeStamp(guardedObject, rid, 2453u);
						}
					}
				}
			}
			else
			{
				// Maps the entity's property container names to the address areas they describe.
				var scopes = new Dictionary<string, SimaticAddressRange>
				{
					{ "IArea", SimaticAddressRange.Input },
					{ "QArea", SimaticAddressRange.Output },
					{ "MArea", SimaticAddressRange.Memory },
				};
				if (MddServicePlusEdit.MaxT > 0)
					scopes.Add("S7Timer", SimaticAddressRange.Timer);
				if (MddServicePlusEdit.MaxC > 0)
					scopes.Add("S7Counter", SimaticAddressRange.Counter);

				foreach (var scope in scopes)
				{
					DateTime symbolTableTimestamp = new DateTime(0);
					var plcPropertyContainer = entity.GetPropertyValue<PlcPropertyContainer>(scope.Key);
					if (plcPropertyContainer != null)
					{
						symbolTableTimestamp = plcPropertyContainer.GetPropertyValue<DateTime>("LastModified");
					}
					// A scope without a container, or with a LastModified of DateTime(0), gets the
					// fallback timestamp instead.
					symbolAreas.Add(scope.Value, symbolTableTimestamp == new DateTime(0) ? usedTimestamp : symbolTableTimestamp);
				}

				if (MddServicePlusDownload.ConstantObjects)
				{
					DateTime constant = new DateTime(0);
					var plcPropertyContainer = entity.GetPropertyValue<PlcPropertyContainer>("ConstantsGlobal");
					if (plcPropertyContainer != null)
					{
						constant = plcPropertyContainer.GetPropertyValue<DateTime>("LastModified");
					}
					// The constants timestamp follows the same rule: zero or missing falls back to
					// usedTimestamp.
					constantsDBTimeStamp = constant == new DateTime(0) ? usedTimestamp : constant;
				}
			}

			TagTableCompareStateHandling.CacheOnlineInformation(symbolAreas, constantsDBTimeStamp);
		}

		/// <summary>
		/// Reads an attribute from the object with the given RID as PLC ticks; a failed lookup or
		/// missing object yields the converted PLC time 0.
		/// </summary>
		private DateTime GetOnlineTimeStamp(GuardedObject guardedObject, uint rid, uint aid)
		{
			if (guardedObject == null)
				throw new ArgumentNullException(nameof(guardedObject));

			Error err;
			Siemens.Automation.OMSPlus.Managed.Object esObject = null;
			err = guardedObject.ObjectGuarded.GetObjectFromID(rid, ref esObject);
			DateTime esTimestampOnline = DateTimeExtensions.ConvertPLCToESTime(0);
			if (err.Succeeded && esObject != null)
			{
				ulong onlineTimeStampTicks = (ulong)esObject.GetAttributeValue(aid);
				esTimestampOnline = GetTimestampFromTicks(onlineTimeStampTicks);
			}
			return esTimestampOnline;
		}

		/// <summary>
		/// Single place where controller ticks become DateTime values for this class.
		/// </summary>
		private static DateTime GetTimestampFromTicks(ulong dateTimeTicks)
		{
			return DateTimeExtensions.ConvertPLCToESTime(dateTimeTicks);
		}

		/// <summary>
		/// Updates the compare state only while the working context is attached, the controller
		/// target is an online object with target data, and the block is alive.
		/// </summary>
		private void UpdateOnlineCoreBlockState(ICoreObject onlineCoreObject, ICoreObject offlineObject = null)
		{
			if (IWorkingContext.IsDetached || IWorkingContext.IsDetaching)
				return;

			if ((ControllerTarget != null) && (ControllerTarget.IsTypeOf(OnlineObjectData.FullName)))
			{
				IOnlineTargetData onlineTargetData = ControllerTarget.GetAttributeSet<IOnlineTargetData>();
				if (onlineTargetData != null)
				{
					if (onlineCoreObject != null && !onlineCoreObject.IsDeleting && !onlineCoreObject.IsDeleted)
					{
						InvokeOnlineCommand(() =>
						{
							InvokedUpdateOnlineCoreBlockState(onlineCoreObject, offlineObject);
						});
					}
				}
			}
		}

		/// <summary>
		/// Repeats the deleted check inside the command, then stores the compare manager's result
		/// as the block's own compare state.
		/// </summary>
		private void InvokedUpdateOnlineCoreBlockState(ICoreObject onlineCoreObject, ICoreObject offlineObject)
		{
			if (IsCoreObjectNullOrDeleted(onlineCoreObject))
			{
				return;
			}

			var onlineData = onlineCoreObject.TryGetAttributeSet<IOnlineObjectData>();

			if (onlineData != null)
				onlineData.OwnCompareState = IECPLCompareManager.Compare(onlineCoreObject, offlineObject, plcContentRelevantPlcComparer: null).OnlineCompareState;
		}


		/// <summary>
		/// Sets one variable on a guarded proxy object to uint.MaxValue, returning early when there
		/// is no usable client session.
		/// </summary>
		private void InvalidateProxyTree()
		{
			GuardedObject guardedObject = null;

			if(OMSConnection == null || OMSConnection.ClientSession == null || OMSConnection.ClientSession.ObjectState == ObjectStateType.Terminated || OMSConnection.ClientSession.ProxyObjectRoot == null)
			{
				return;
			}

			try
			{ 
				// If the object is not found the method returns; the finally block still releases
				// any guard that was obtained.
				Error error = OMSConnection.ClientSession.ProxyObjectRoot.GetObjectFromID(3u, ref guardedObject);
			
				if (!error.Succeeded)
				{
					return;
				}

				using (Value value = new Value())
				{
					uint resourceID = uint.MaxValue;
					if (value.SetValue(resourceID).Failed)
					{
						return;
					}
					
					guardedObject.ObjectGuarded.SetVariable(new Aid(2479u), value);
				}
			}
			finally
			{
				// The guard is released on every path once obtained, including the early returns
				// inside try.
				if (guardedObject != null)
				{
					guardedObject.ReleaseGuard();
				}
			}
		}

		/// <summary>
		/// Builds a target info provider for ControllerTarget and hands it to the target info cache
		/// for the given online target.
		/// </summary>
		private void InformTargetInfoCacheForStateTransition(ICoreObject onlineTarget)
		{
			var dlcManager = onlineTarget.GetWorkingContext().DlcManager;

			var factory = dlcManager.LoadByDlcId<IOfflineTargetInfoDataProviderFactory>(DlcIds.Iecpl.BlockLogic.OfflineTargetInfoDataProviderFactory);
			var provider = factory.CreateTargetInfoDataProvider(ControllerTarget);
			var cache = dlcManager.LoadByDlcId<ITargetInfoCacheInternal>(DlcIds.Iecpl.BlockLogic.TargetInfoCache);

			cache.UpdateData(onlineTarget, provider);
		}
		#endregion eventhandling

		#region Online notification handling
		/// <summary>
		/// Debounces online content changes: the first one arms a single 500 ms shot and suspends
		/// events; later ones only mark a pending read until OnEndReading clears the suspension.
		/// </summary>
		public void OnNotify(OnlineContentChangeNotification notification)
		{
			if (m_PLCEventsSuspended)
			{
				m_ReadRequestPending = true;
				return;
			}

			m_ReadRequestPending = false;
			m_PLCEventsSuspended = true;
			if (m_SubsriptionTimer == null)
			{
				m_SubsriptionTimer = new Timer(OnBeginUpdateOnlineObjects);
				// Due time 500 with period 0 makes the timer fire once; each re-arm restarts that
				// single shot.
				m_SubsriptionTimer.Change(500, 0);
			}
			else
			{
				m_SubsriptionTimer.Change(500, 0);
			}
		}

		/// <summary>
		/// Ignored while a merge with cached objects runs; otherwise added, modified and deleted
		/// blocks are rematched in one pass.
		/// </summary>
		public void OnNotify(OfflineBlockChangeNotification notification)
		{
			if (MergeWithCacheObjectsInProgress)
				return;

			// Add/Remove blocks must trigger also the refresh of software tree status
			if (notification.AddedBlocks.Any())
				RefreshCompareUIIfActive(notification.AddedBlocks);

			// The three lists are flattened into one sequence, so a block appearing in several
			// lists is passed once per list.
			var allNotifications = new[] { notification.AddedBlocks, notification.ModifiedBlocks, notification.DeletedBlocks };
			var changedBlocks = allNotifications.SelectMany(x => x);
			RematchForOfflineChanges(changedBlocks);
		}

		/// <summary>
		/// Shared handling for fingerprint and OB-event changes; it skips rematching during a
		/// merge, like the block change handler.
		/// </summary>
		private void HandleOfflineBlockChanges(IEnumerable<ISoftwareBlock> changedBlocks)
		{
			if (MergeWithCacheObjectsInProgress)
				return;

			RematchForOfflineChanges(changedBlocks);
		}

		/// <summary>
		/// Only the two transitions are handled; any other transition value is ignored.
		/// </summary>
		public void OnNotify(OnlineTargetOnlineStateNotification notification)
		{
			if (notification.Transition == OnlineStateTransition.OfflineToOnline)
			{
				HandleGoneOnline();
				// The target info cache is updated after the connect and legitimation attempt of
				// HandleGoneOnline.
				InformTargetInfoCacheForStateTransition(ControllerTarget);
			}
			else if (notification.Transition == OnlineStateTransition.OnlineToOffline)
				HandleGoingOffline();
		}

		/// <summary>
		/// Offline tag edits only recompute tag-table compare states; tag timestamps are not read
		/// again.
		/// </summary>
		public void OnNotify(OfflineTagsModifiedNotification notification)
		{ 
			UpdateTagRelatedCompareStates();
		}

		public void OnNotify(OfflineFingerprintChangeNotification notification)
		{
			HandleOfflineBlockChanges(notification.Blocks);
		}

		public void OnNotify(OfflineOBEventChangeNotification notification)
		{
			HandleOfflineBlockChanges(notification.Blocks);
		}

		#endregion Online notification handling
	}
}
