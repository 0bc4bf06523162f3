/*
 * Keeps a cache of core objects for the blocks of a classic controller, keyed by block type and
 * number, and fills it from the controller's block directory over a reference-counted connection.
 * Connect and Disconnect share a counter under lock(this): the first successful Connect opens the
 * connection surrogate and the block access, and the last Disconnect closes both, so each
 * successful Connect must be matched by exactly one Disconnect. A merge filters the directory by
 * block type and puts priority blocks first. It then alternates between reading headers into a
 * queue and turning queued headers into core objects in bulk on the synchronization context, with
 * each step capped at about 100 ms. Blocks that carry library instance data, other than data
 * blocks and technological objects, are postponed and later copied from the library into the
 * project, replacing their cache entries. The merge ends with cache clean-up, match propagation
 * and a content-updated notification.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Online;
using Siemens.Welrator.Lang.Online.Adapters;
using Siemens.Welrator.Lang.Online.Adapters.Connectivity.Oam;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.Matching;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.LoadableAccess;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Classic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.OnlineReader;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Lang.Online.RequiredServices;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Classic.Transform;
using IConnectionService = Siemens.Welrator.Lang.Online.RequiredServices.IConnectionService;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    using ObjectFrame = Siemens.Automation.ObjectFrame;
	// LifelistTargetCache is the online target cache for classic targets.
	// Thereby it reads the block list, takes the header of every block in the block list and
	// create the corresponding core object, i.e. it has to parse the header. This is forced
	// by the fact that we have to know the type of every block as we can read the header by
	// type and number. So, there is no mechanism to read the header, e.g. of all blocks that
	// exist because in the communication protocol, we always have to name the number.
	// Example: OB Nr. 1 and DB Nr. 1 are different business logic objects.
	internal class LifelistTargetCache : TargetCache
	{
		/// <summary>
		/// Count of open Connect calls that have not yet been matched by Disconnect; it is read and
		/// changed only under lock(this). A value of zero means there is no surrogate, so the next
		/// Connect opens a real connection.
		/// </summary>
		private int m_NumberOfConnects;
		/// <summary>
		/// Resolved once in the constructor by name through the DLC manager; the `as` cast leaves
		/// it null when the loaded service is not an IConnectionService.
		/// </summary>
		private readonly IConnectionService m_ConnectionService;
		/// <summary>
		/// Set only by ConnectCriticalPath and cleared by Disconnect or Dispose; SPS7Connection and
		/// therefore every directory access depend on it being non-null.
		/// </summary>
		private IOamConnectionSurrogate m_ConnectionSurrogate;

		/// <summary>
		/// Yields null while disconnected, so callers such as GetAppropiateFilter and
		/// MergeWithCacheObjects expect to be called between Connect and Disconnect.
		/// </summary>
		protected ISPS7Connection SPS7Connection
		{
			get { return m_ConnectionSurrogate?.SPS7Connection; }
		}

		protected IOamConnectionSurrogate ConnectionSurrogate
		{
			get { return m_ConnectionSurrogate; }
			set { m_ConnectionSurrogate = value; }
		}

		/// <summary>
		/// Serializes header reads in FillMergeQueue with bulk merges in MergeObjectsInBulk, which
		/// use the same block access but can run on a worker thread and on the synchronization
		/// context respectively.
		/// </summary>
		private readonly object m_OnlineBlockAccessForMergeLock = new object();

		internal LifelistTargetCache(ISwControllerClassicTarget onlineTarget, IWorkingContext workingContext)
			: base(onlineTarget)
		{
			// The service is looked up by its full interface name, so the connection service has
			// to be registered under exactly that string.
			m_ConnectionService = workingContext.DlcManager.Load("Siemens.Welrator.Lang.Online.RequiredServices.IConnectionService") as IConnectionService;
		}

		/// <summary>
		/// Runs on every fresh connection through AfterConnect: it builds an offline info provider
		/// for the controller and pushes it into the application-wide target info cache.
		/// </summary>
		protected override void UpdateOnlineVersionInformation()
		{
			var dlcManager = ControllerTarget.GetWorkingContext().DlcManager;
			IOfflineTargetInfoDataProviderFactory offlineTargetInfoDataProviderFactory =
				dlcManager.LoadByDlcId<IOfflineTargetInfoDataProviderFactory>(DlcIds.Iecpl.BlockLogic.OfflineTargetInfoDataProviderFactory);
			ITargetInfoDataProvider offlineTargetInfoDataProvider = offlineTargetInfoDataProviderFactory.CreateTargetInfoDataProvider(ControllerTarget);

			// the targetInfoCache is global for the application, so ensure that menu actions (deleting/renaming of blocks)
			// doesn't run after the update of the cache here, because this would reload the proper versions from target
			// again into the cache and therefore would remove the adjustments again
			ITargetInfoCacheInternal targetInfoCache = dlcManager.LoadByDlcId<ITargetInfoCacheInternal>(DlcIds.Iecpl.BlockLogic.TargetInfoCache);
			targetInfoCache.UpdateData(ControllerTarget, offlineTargetInfoDataProvider);
		}

		/// <summary>
		/// A block whose header marks it as a postponed library element comes back from the inner
		/// merge as null. In that case the first object copied from the library is returned
		/// instead, or null when the library copy yields nothing.
		/// </summary>
		protected override ICoreObject MergeWithCacheObject(object block, ISet<ICoreObject> allMergedObjects)
		{
			var postponedLibElements = new List<IInitializationData>();
			var createdBlock = MergeWithCacheObject(block, (IList<IInitializationData>)postponedLibElements, allMergedObjects);
			if (postponedLibElements.Count == 0)
			{
				return createdBlock;
			}
			return CopyPostponedLibraryElements(postponedLibElements).FirstOrDefault();
		}

		/// <summary>
		/// Merges one online block into the cache: the cached object of its type and number, else one created
		/// from the block (null where it is postponed as a library element). The object counts as merged.
		/// </summary>
		protected ICoreObject MergeWithCacheObject(object block, IList<IInitializationData> postponedLibElements, ISet<ICoreObject> allMergedObjects)
		{
			// Anything that is not an IOamBlock, null included, is ignored and does not count as
			// merged.
			var onlineBlock = block as IOamBlock;
			if (onlineBlock == null)
			{
				return null;
			}

			// The key packs the header's PLC type into the upper 16 bits and the block number into
			// the lower 16 bits. For example, type 3 with number 5 gives 0x30005. Numbers above
			// 65535 are masked, so number 65541 maps to the same key as number 5.
			int objectKey = (int) onlineBlock.ExtHeader.PlcType << 16;
			objectKey |= onlineBlock.Number & 0xFFFF;

			ICoreObject cacheObject;
			// A cached object for the key is reused as is. Only an absent key creates a new
			// object, which is stored unless it was postponed and returned as null.
			if (!Dictionary.TryGetValue(objectKey, out cacheObject))
			{
				cacheObject = Internal_CreateOnlineCoreBlock(onlineBlock, postponedLibElements);
				if (cacheObject != null)
				{
					Dictionary.Add(objectKey, cacheObject);
				}
			}

			// Every object taken from or added to the cache is recorded as merged; the final
			// clean-up of the merge receives this set.
			if (cacheObject != null)
			{
				allMergedObjects.Add(cacheObject);
			}
			return cacheObject;
		}

		/// <summary>
		/// Same result rule as the merging overload: when the block is postponed, the first object
		/// copied from the library is returned, or null when no copy is made.
		/// </summary>
		protected virtual ICoreObject Internal_CreateOnlineCoreBlock(IOamBlock onlineBlock)
		{
			IList<IInitializationData> postponedLibElements = new List<IInitializationData>();
			var createdBlock = Internal_CreateOnlineCoreBlock(onlineBlock, postponedLibElements);
			if (postponedLibElements.Count == 0)
			{
				return createdBlock;
			}
			return CopyPostponedLibraryElements(postponedLibElements).FirstOrDefault();
		}

		/// <summary>
		/// Each postponed element's attributes form a library lookup key. Elements with equal keys
		/// overwrite each other, so the last one wins. Library parts found for the keys are copied
		/// into the project together with their library type. A part whose copy returns null is
		/// skipped, so the result can hold fewer objects than there were postponed elements.
		/// </summary>
		private IEnumerable<ICoreObject> CopyPostponedLibraryElements(IList<IInitializationData> postponedLibElements)
		{
			var result = new List<ICoreObject>();
			IDictionary<PlcLibraryPartInformation, IInitializationData> blocks = new Dictionary<PlcLibraryPartInformation, IInitializationData>();
			foreach (var postponedLibElement in postponedLibElements)
			{
				DateTime dateTime;
				postponedLibElement.GetAttributeValue(typeof(ITimestampData), "InterfaceModified", out dateTime);
				string headerFamily;
				postponedLibElement.GetAttributeValue(typeof(VelvoTroHeaderData), "HeaderFamily", out headerFamily);
				string headerName;
				postponedLibElement.GetAttributeValue(typeof(VelvoTroHeaderData), "HeaderName", out headerName);
				string headerAuthor;
				postponedLibElement.GetAttributeValue(typeof(VelvoTroHeaderData), "HeaderAuthor", out headerAuthor);
				string headerVersion;
				postponedLibElement.GetAttributeValue(typeof(VelvoTroHeaderData), "HeaderVersion", out headerVersion);
				BlockType blockType;
				postponedLibElement.GetAttributeValue(typeof(IGeneralBlockSourceData), "BlockType", out blockType);
				int blockNumber;
				postponedLibElement.GetAttributeValue(typeof(IGeneralBlockSourceData), "Number", out blockNumber);

				// The key combines the interface timestamp as a time id, the header family, name,
				// author, version, block class and number; the lookup after the copy has to
				// rebuild it from the part information in the same field order.
				blocks[new PlcLibraryPartInformation(TimestampConverter.DateTimeToTimeId(dateTime), headerFamily,
				                                     headerName, headerAuthor, headerVersion, blockType.ToBlockClass(), blockNumber)] = postponedLibElement;
			}

			// The compatibility version of the controller is passed so that the library returns
			// parts that suit this target.
			var libElementParts = LibraryService.FindLibraryElementParts(blocks.Keys.ToList(), ControllerTarget,
				                                                             InternalUtilities.GetCompatibilityVersion(ControllerTarget));
			foreach (var libraryElementPart in libElementParts)
			{
				var libraryTypeObjectAttributes = libraryElementPart.Part.GetAttributeSet<ICoreTypeObjectAttributes>();
				// The library type is found by its version GUID with a "VGUID:" prefix and copied
				// into the program namespace before the part itself is copied against it.
				var instructionLibraryType = ((VELVOTROLibraryService)LibraryService).FindAndCopyLibraryType("VGUID:" + libraryTypeObjectAttributes.VersionId.ToString(),
				                                                                   ControllerTarget, LibraryElementNamespace.Program, true);
				var blockCopy = ((VELVOTROLibraryService)LibraryService).CopyLibraryPartToProject(libraryElementPart.Part, instructionLibraryType, ControllerTarget, true);
				if (blockCopy != null)
				{
					var libraryPartInformation = libraryElementPart.PartInformation;
					try
					{
						// Only the postponed element's initialization data is looked up here, so a
						// part returned by the library that was never asked for raises
						// KeyNotFoundException, which is rethrown with the part's identity.
						var postponedBlock = blocks[new PlcLibraryPartInformation(libraryPartInformation.InterfaceModifiedId,
							                                                          libraryPartInformation.ExtFamily, libraryPartInformation.ExtName,
							                                                          libraryPartInformation.ExtProducer, libraryPartInformation.ExtVersion,
							                                                          libraryPartInformation.Type, libraryPartInformation.Number)];

						var plcBlock = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(blockCopy);
						var blockInternal = plcBlock as IClassicOnlineBlockInternal;
						if (null != blockInternal)
						{
							// Applies the online instance data read from the controller to the
							// block just copied from the library.
							blockInternal.UpdateLibraryInstance(postponedBlock);
						}
					}
					catch (KeyNotFoundException e)
					{
						throw new BlockLogicException("LibraryService missed to copy block identified by family=" +
						                              libraryPartInformation.ExtFamily + ", name=" + libraryPartInformation.ExtName + ", author=" +
						                              libraryPartInformation.ExtProducer + ", version=" + libraryPartInformation.ExtVersion + ", " +
						                              String.Format("interface modified={0}!", libraryPartInformation.InterfaceModifiedId), e);
					}
					result.Add(blockCopy);
				}
			}
			return result;
		}

		/// <summary>
		/// Returns null when there is no program block folder, when the block is postponed, or when
		/// the transformator creates nothing. It throws when the block is null or when the
		/// transformed data has no object type.
		/// </summary>
		protected ICoreObject Internal_CreateOnlineCoreBlock(IOamBlock onlineBlock, IList<IInitializationData> postponedLibElements)
		{
			if (onlineBlock == null)
				throw new ArgumentNullException("onlineBlock");

			// no target, no program block folder
			if (null == ProgramBlockFolder)
				return null;

			// The transformator converts the online block into initialization data (AStoES), and
			// that data later serves to create the core block.
			var transformator = TransformatorFactory.GetTransformator(SPS7Connection, ControllerTarget);

			var initInfo = new InitializationData();
			((Siemens.Welrator.PlcLanguages.BlockLogic.Online.Classic.Transform.ITransform)transformator).AStoES(onlineBlock, initInfo);

			// this happens only for strange upload errors, if no type name is installed
			if (initInfo.ObjectType == null)
			{
				throw new InvalidOperationException("Exptected type name is not installed");
			}

			// if the block is not a technological object, e.g. when dealing with STEP7 libraries, postpone the block
			if (onlineBlock.Type != OamBlockType.DB
			    && initInfo.LibraryInstance != null
			    && !initInfo.ObjectType.IsTypeOf(OnlineTechnologicalDataBlockData.FullName))
			{
				// Same type-and-number key as in MergeWithCacheObject, so the check below finds
				// the object that MergeWithCacheObject would have reused.
				int objectKey = (int) onlineBlock.ExtHeader.PlcType << 16;
				objectKey |= onlineBlock.Number & 0xFFFF;

				// MergeWithCacheObject calls here only for absent keys, so this branch is taken
				// when another caller creates a block whose key is already cached.
				if (Dictionary.ContainsKey(objectKey))
				{
					Guid libraryTypeObjectId;
					initInfo.GetAttributeValue(typeof(ICoreTypeObjectAttributes), "VersionId",
					                           out libraryTypeObjectId);
					Guid objectTypeObjectId;
					initInfo.GetAttributeValue(typeof(ICoreTypeObjectAttributes), "TypeObjectId",
					                           out objectTypeObjectId);


					var allMergedBlock = Dictionary[objectKey];
					var typeObjectAttributes = (ICoreTypeObjectAttributes)allMergedBlock.GetAttributeSet(typeof(ICoreTypeObjectAttributes));

					// We have a block with the same number and type in the target control
					// Both blocks have the same Vguid, so we do not delete it.
					if (Equals(typeObjectAttributes.TypeObjectId, objectTypeObjectId) && Equals(typeObjectAttributes.VersionId, libraryTypeObjectId))
					{
						return allMergedBlock;
					}
					else
					{
						// delete the old one in cache...otherwise the upload of the old one will mark this library block
						// and the new one will reload it from project and throw an exception
						allMergedBlock.Delete();
						if (Dictionary.ContainsKey(objectKey))
						{
							// must be removed too - otherwise we get multiple
							//  objects with the same OK for different
							//  programs: B#165970, see m_TargetCache in object manager deleted blocks are
							//  automatically removed from the m_TargetCache through unmerge
							Dictionary.Remove(objectKey);
						}
					}
				}

				// The block is not created here; its initialization data is queued for
				// CopyPostponedLibraryElements, and null is returned to tell callers that the
				// block was postponed.
				postponedLibElements.Add(initInfo);
				return null;
			}

			ICoreObject block;
			((Transformator) transformator).CreateBlock(initInfo, onlineBlock, out block);

			// set hook function for code and data blocks, that outlives merging
			if (block != null && (block.IsTypeOf(OnlineCodeBlockData.FullName) || block.IsTypeOf(OnlineDataBlockData.FullName)))
			{
				var iecplBlock = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(block) as IBlock;
				if (null != iecplBlock)
				{
					iecplBlock.ExecuteCreateHook(HookingContext.BlockUpload);
				}
			}

			return block;
		}

		/// <summary>
		/// Returns -1 without touching the cache when Connect fails. Otherwise foundBlocks holds
		/// the cached blocks of the class as they were before this call's merge, each reset to
		/// Indeterminate, and the count of that list is returned.
		/// </summary>
		internal override int GetBlockObjects(BlockClass type, out IList foundBlocks)
		{
			foundBlocks = new List<ICoreObject>();

			var connectionResult = Connect();
			if (!connectionResult.IsSuccess)
			{
				return -1;
			}

			foreach (var block in Dictionary.Values)
			{
				// For ALL, every cached block is reset to Indeterminate and added to
				// foundBlocks. A specific class fills the list with matching blocks only.
				if (type == BlockClass.ALL)
				{
					var enumElementBaseAttributes = block.GetAttributeSet<IOnlineObjectData>();
					enumElementBaseAttributes.OwnCompareState = OnlineCompareState.Indeterminate;
					foundBlocks.Add(block);
				}
				else if (type == block.GetBlockType())
				{
					var enumElementBaseAttributes = block.GetAttributeSet<IOnlineObjectData>();
					enumElementBaseAttributes.OwnCompareState = OnlineCompareState.Indeterminate;
					foundBlocks.Add(block);
				}
			}

			var appropriateFilter = GetAppropiateFilter(type);
			// The merge runs inside the Connect/Disconnect pair because it needs SPS7Connection
			// and the block access opened by the connection.
			MergeWithCacheObjects(SPS7Connection.Blocks, appropriateFilter);

			Disconnect();

			return foundBlocks.Count;
		}

		/// <summary>
		/// Only DB, FB, FC, OB, SFB and SFC are served. A cache hit returns without connecting;
		/// otherwise one header is read from the controller and the new object is stored under a
		/// key built from the block class and number.
		/// </summary>
		internal override ICoreObject GetBlockObject(BlockClass type, int number)
		{
			if (type != BlockClass.DB
			    && BlockClass.FB != type
			    && BlockClass.FC != type
			    && BlockClass.OB != type
			    && BlockClass.SFB != type
			    && BlockClass.SFC != type)
			{
				return null;
			}

			// This key is built from the block class, not from the header's PLC type used by
			// MergeWithCacheObject. For example, a class with value 1 and number 5 gives 0x10005.
			var refkey = (int) type << 16;
			refkey |= number & 0xFFFF;

			bool blockExists = false;
			ICoreObject block;
			if (Dictionary.TryGetValue(refkey, out block))
			{
				return block;
			}

			var connectResult = Connect();
			if (!connectResult.IsSuccess)
			{
				return null;
			}

			((IOnlineClassicBlockAccess)m_OnlineBlockAccess).AccessHeader(type, number);

			var blocks = SPS7Connection.Blocks;
			// GetOnlineBlock returns a block only when the directory holds exactly one entry for
			// that type and number; otherwise the cache is left unchanged and null is returned.
			IOamBlock onlineBlock = GetOnlineBlock(blocks, type.ToOamBlockType(), number);

			// get blocks and create it
			if (null != onlineBlock)
			{
				blockExists = true;
				block = Internal_CreateOnlineCoreBlock(onlineBlock);
				Dictionary.Add(refkey, block); // add at last object as topmost
			}

			Disconnect();

			return blockExists ? block : null;
		}

		internal override ICoreObject GetBlockObject(ICoreObject offlineBlockObject)
		{
			return null;
		}

		/// <summary>
		/// The surrogate is disposed first, and base.Dispose runs in the finally block, so base
		/// clean-up still happens when disposing the surrogate throws.
		/// </summary>
		public override void Dispose()
		{
			try
			{
				m_ConnectionSurrogate?.Dispose();
				m_ConnectionSurrogate = null;
			}
			finally
			{
				base.Dispose();
			}
		}

		/// <summary>
		/// A header-only read asks for the MonitorValues level and an upload asks for ReadWritePlc.
		/// Any other flag value reads nothing and returns null; a block is returned only after a
		/// successful access and a single directory match.
		/// </summary>
		internal override object ReadBlock(OamBlockType type, int number, OamBlockReadFlags readFlags)
		{
			var accessLevel = NeededProtectionLevel.ReadWritePlc;
			if (readFlags == OamBlockReadFlags.BRF_HEADERONLY)
			{
				accessLevel = NeededProtectionLevel.MonitorValues;
			}

			// The second argument allows a dialog during the connect, so this call may wait for
			// user input before the protection level is granted.
			var connectResult = Connect(accessLevel, true);
			if (!connectResult.IsSuccess)
			{
				return null;
			}

			bool accessingBlockSucceeded = false;
			if (readFlags == OamBlockReadFlags.BRF_HEADERONLY)
			{
				accessingBlockSucceeded = ((IOnlineClassicBlockAccess)m_OnlineBlockAccess).AccessHeader(type.ToBlockClass(), number);
			}
			if (readFlags == OamBlockReadFlags.BRF_UPLOAD)
			{
				accessingBlockSucceeded = ((IOnlineClassicBlockAccess)m_OnlineBlockAccess).AccessBlock(type.ToBlockClass(), number);
			}

			if (accessingBlockSucceeded)
			{
				var blocks = SPS7Connection.Blocks;
				var onlineBlock = GetOnlineBlock(blocks, type, number);
				Disconnect();
				return onlineBlock;
			}

			Disconnect();

			return null;
		}

		internal override IReadOnlyDictionary<uint, byte[]> GetOnlineDocumentContent()
		{
			return null;
		}

		internal override IEnumerable<VelvoTroDocument> GetDocuments()
		{
			return null;
		}

		/// <summary>
		/// Builds a filter whose number range starts and ends at blockNumber and returns the block
		/// only when exactly one entry matches. A null at any step, or zero or several matches,
		/// yields null.
		/// </summary>
		protected IOamBlock GetOnlineBlock(IOamBlockDirectory blocks, OamBlockType type, int blockNumber)
		{
			if (blocks == null)
				return null;

			var blockFilterCollection = blocks.CreateBlockFilterCollection();
			if (blockFilterCollection == null)
				return null;

			var blockFilter = blockFilterCollection.CreateFilter(type, blockNumber, blockNumber);
			if (blockFilter == null)
				return null;

			blockFilterCollection.Add(blockFilter);

			var tempOamBlockCollection = blocks.Filter(blockFilterCollection, OamFilterFlags.OFF_USE_ULONG_LENGTH);
			if (tempOamBlockCollection == null)
				return null;

			if (tempOamBlockCollection.Count != 1)
				return null;

			return tempOamBlockCollection[0];
		}

		/// <summary>
		/// Runs as BackgroundWorker work. The snapshot and the merge run only while the connection
		/// reports CS_ONLINE; otherwise the request is marked NoConnection, and in both cases the
		/// request object is handed on as the result.
		/// </summary>
		protected override void AsyncGetBlocksOnTarget(object sender, DoWorkEventArgs e)
		{
			// Read all blocks headers
			var requestArg = e.Argument as AsyncRequest;

			if (SPS7Connection != null
			    && SPS7Connection.State == OamConnectionState.CS_ONLINE)
			{
				requestArg.OnlineErrorState = ReadBlocks();
				if (requestArg.OnlineErrorState == OnlineErrorState.OK)
				{
					MergeWithCacheObjects(SPS7Connection.Blocks, GetAppropiateFilter(requestArg.DesiredTypes));
				}
			}
			else
			{
				requestArg.OnlineErrorState = OnlineErrorState.NoConnection;
			}

			e.Result = requestArg;
		}

		protected override void AsyncGetBlocksOnTargetFinished(object sender, RunWorkerCompletedEventArgs e)
		{
			// The completion work is marshalled to the synchronization context and runs only while
			// IsAlive holds. Every queued request, not only the one that started the read, is
			// completed with the same error state and removed under the queue lock, and then one
			// connection reference is released.
			SynchronizeContext.InvokeIf(IsAlive, () =>
				{
					try
					{
						var request = e.Result as AsyncRequest;

						if (SPS7Connection == null || SPS7Connection.State == OamConnectionState.CS_OFFLINE)
						{
							return;
						}

						// Calls all the merge callbacks.
						if (request != null)
						{
							// Requests are finished with the read result, whether it succeeded
							// or not.
							lock(m_RequestQueueLock)
							{
								// A copy of the queue is iterated so that removing entries from
								// Requests does not disturb the loop.
								var requests = Requests.ToArray();
								foreach(var onlineRequest in requests)
								{
									onlineRequest.OnlineErrorState = request.OnlineErrorState;
									onlineRequest.Completed = true;
									Requests.Remove(onlineRequest);
								}
							}
						}

						Disconnect();
					}
					catch (ObjectFrame.CoreException)
					{
						// Object killed so cannot call Disconnect.
					}
				});
		}

		/// <summary>
		/// MonitorValues without a dialog; when a connection is already open, no legitimator is
		/// passed, so this call always succeeds then and only raises the reference count.
		/// </summary>
		internal override ConnectResult Connect()
		{
			return ConnectWithLock(NeededProtectionLevel.MonitorValues, false, null);
		}

		/// <summary>
		/// Opens a real connection; the surrogate is stored before AfterConnect because
		/// AfterConnect reads SPS7Connection.Blocks through it.
		/// </summary>
		private ConnectResult ConnectCriticalPath(NeededProtectionLevel protectionLevel, bool showDialog)
		{
			ConnectResult connectResult;
			IConnectionSurrogate connectionSurrogate;
			connectResult = m_ConnectionService.TryConnect(OnlineTarget, protectionLevel, showDialog, out connectionSurrogate);
			if (connectResult.IsSuccess)
			{
				m_ConnectionSurrogate = (IOamConnectionSurrogate)connectionSurrogate;
				AfterConnect();
			}
			return connectResult;
		}

		/// <summary>
		/// Version information is refreshed before the block access is created, and the block
		/// access is bound to the current directory; FillMergeQueue compares against this
		/// directory.
		/// </summary>
		private void AfterConnect()
		{
			UpdateOnlineVersionInformation();

			// open internals for read and write internal algorithm
			m_OnlineBlockAccess = OnlineBlockAccess.GetBlockAccess(ControllerTarget, SPS7Connection.Blocks);
		}

		/// <summary>
		/// When a connection is already open, a second TryConnect checks that the requested
		/// protection level and dialog setting can be granted. The extra surrogate it yields is
		/// disposed at once, so only the first connection stays in use.
		/// </summary>
		internal override ConnectResult
			Connect(NeededProtectionLevel protectionLevel, bool showDialog)
		{
			return ConnectWithLock(protectionLevel, showDialog, delegate
				{
					IConnectionSurrogate connectionSurrogate = null;
					try
					{
						return m_ConnectionService.TryConnect(OnlineTarget, protectionLevel, showDialog, out connectionSurrogate);
					}
					finally
					{
						// We don't care about the surrogate in this case, but need to dispose it.
						if(connectionSurrogate != null)
						{
							connectionSurrogate.Dispose();
						}
					}
				});
		}

		/// <summary>
		/// With no open connection, the real connect runs and the counter rises only on success.
		/// With an open connection, the legitimator, or Success when there is none, decides whether
		/// the counter rises. For example, two successful calls leave the count at 2, so the
		/// surrogate is closed only after the second Disconnect.
		/// </summary>
		private ConnectResult ConnectWithLock(NeededProtectionLevel protectionLevel, bool showDialog, Func<ConnectResult> existingConnectionLegitimator)
		{
			lock (this)
			{
				if (m_NumberOfConnects == 0)
				{
					var result = ConnectCriticalPath(protectionLevel, showDialog);
					if (result.IsSuccess)
					{
						++m_NumberOfConnects;
					}
					return result;
				}

				var result2 = null != existingConnectionLegitimator ? existingConnectionLegitimator() : ConnectResult.Success;
				if (result2.IsSuccess)
				{
					++m_NumberOfConnects;
				}
				return result2;
			}
		}

		/// <summary>
		/// The counter drops on every call. At zero or below, the surrogate is disposed, the
		/// counter is forced back to 0 and the block access is cleared, which makes FillMergeQueue
		/// stop.
		/// </summary>
		internal override void Disconnect()
		{
			lock (this)
			{
				--m_NumberOfConnects;

				// We are not really online, so we can return at that point.
				if (m_NumberOfConnects > 0) return;

				// close connection and kill interface
				m_ConnectionSurrogate?.Dispose();
				m_ConnectionSurrogate = null;
				m_NumberOfConnects = 0;
				m_OnlineBlockAccess = null;
			}
		}

		/// <summary>
		/// Connects, reads a snapshot, merges the blocks selected by desiredType and disconnects.
		/// This relies on explicit conversions between ConnectResult and OnlineErrorState for both
		/// the read result and the value returned.
		/// </summary>
		internal override OnlineErrorState UpdateDependantOnlineObjects(IObjectTypeInfoCollection desiredType)
		{
			var connectResult = Connect();
			if (connectResult.IsSuccess)
			{
				connectResult = (ConnectResult)ReadBlocks();
				if (connectResult.IsSuccess)
				{
					var appropriateFilter = GetAppropiateFilter(desiredType);
					MergeWithCacheObjects(SPS7Connection.Blocks, appropriateFilter);
				}
				Disconnect();
			}

			return (OnlineErrorState)connectResult;
		}

		protected virtual void ReadSnapshot()
		{
			// lock(this) is the same lock that ConnectWithLock and Disconnect take, so a snapshot
			// cannot run while the connection opens or closes. Exit runs in a finally block, so
			// an exception from SmartReadSnapshot does not leave the lock held.
			Monitor.Enter(this);
			try
			{
			// When the first snapshot returns that particular code, it is read once more after a
			// two-second pause. The retry's result is not inspected, and the lock is held during
			// the pause, so Connect and Disconnect wait.
			var readSmartResult = SPS7Connection.Blocks.SmartReadSnapshot();
			if ((readSmartResult != 0) && (readSmartResult == 33796))
			{
				// If target is in merging state wait for a while and try again
				System.Threading.Thread.Sleep(2000);
				readSmartResult = SPS7Connection.Blocks.SmartReadSnapshot();
			}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Re-reads one header from the controller. A found block that is not being deleted gets
		/// its online instance refreshed. A missing block or a failed header read sets the compare
		/// state to NotExistsOfflineExistsOnline and clears the name and subtype; nothing happens
		/// when Connect fails.
		/// </summary>
		protected virtual void UpdateOnlineCoreBlock(ICoreObject onlineCoreBlock)
		{
			var connectResult = Connect();
			if (!connectResult.IsSuccess)
			{
				return;
			}

			var blockData = onlineCoreBlock.GetAttributeSet<IGeneralBlockSourceData>();

			// The block type and number come from the core block's source data, so the header read
			// and the directory lookup target the same block.
			var accessingBlockSucceeded = ((IOnlineClassicBlockAccess)m_OnlineBlockAccess).AccessHeader(blockData.BlockType.ToBlockClass(), blockData.Number);

			var block = GetOnlineBlock(SPS7Connection.Blocks, blockData.BlockType.ToOamBlockType(), blockData.Number);

			//  if header has been read
			if (accessingBlockSucceeded && null != block)
			{
				// if block is deleted internals exception will be thrown here
				if (!onlineCoreBlock.IsDeleting && !onlineCoreBlock.IsDeleted)
				{
					var plcBlock = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(onlineCoreBlock);
					var blockInternal = plcBlock as IClassicOnlineBlockInternal;
					if (null != blockInternal)
					{
						blockInternal.UpdateInstance(block);			// data or code block
					}
				}
			}
			else
			{
				onlineCoreBlock.GetAttributeSet<IOnlineObjectData>().OwnCompareState = OnlineCompareState.NotExistsOfflineExistsOnline;
				var attributeSetData = ((ICoreAttributes)onlineCoreBlock.GetAttributeSet(typeof(ICoreAttributes)));
				attributeSetData.Name = string.Empty;
				attributeSetData.Subtype = "";
			}

			Disconnect();

		}

		protected delegate int MergeOamBlocksInBulkDelegate(IList<IInitializationData> postponedLibElements, ISet<ICoreObject> allMergedBlocks, bool shouldRematch);

		/// <summary>
		/// Returns an IEnumerator to iterate through onlineBlocks in order defined by priorityObjects.
		/// </summary>
		/// <param name="onlineBlocks">IOamBlock that should be iterated</param>
		/// <param name="priorityObjects">List that defines an order for iteration. Priority elements will be iterated before others.</param>
		/// <param name="ignoreTypeFilter">Enumerable that defines IOamBlock types that will not be iterated</param>
		/// <returns>IEnumerator to iterate through onlineBlocks</returns>
		protected override IEnumerator GetEnumeratorWithPriority(ICollection onlineBlocks, IList<KeyValuePair<BlockClass, int>> priorityObjects, IEnumerable<BlockClass> ignoreTypeFilter)
		{
			// The query is lazy and skips blocks whose class is in ignoreTypeFilter; a null filter
			// keeps all blocks.
			var readHeaderCollection = onlineBlocks.Cast<IOamBlock>()
			                                       .Where(b => ignoreTypeFilter == null || !ignoreTypeFilter.Contains(b.Type.ToBlockClass()));

			if (null == priorityObjects || priorityObjects.Count == 0)
			{
				return readHeaderCollection.GetEnumerator();
			}

			// OrderBy is stable, so blocks keep their directory order within each rank: priority
			// blocks first, then other blocks, then number-0 blocks.
			var orderedReadHeaders = readHeaderCollection.OrderBy(b => OrderPriority(b, priorityObjects));

			return orderedReadHeaders.GetEnumerator();
		}

		/// <summary>
		/// The snapshot outcome is not inspected, so this method always reports OK.
		/// </summary>
		protected OnlineErrorState ReadBlocks()
		{
			// Read all blocks.
			ReadSnapshot();
			return OnlineErrorState.OK;
		}

		/// <summary>
		/// ALL adds one filter each for OB, FB, FC, DB, SFB and SFC. A single supported class adds
		/// its own filter, and any other class leaves the collection empty, which
		/// MergeWithCacheObjects treats as nothing to upload.
		/// </summary>
		protected IBlockFilterCollection GetAppropiateFilter(BlockClass desiredType)
		{
			// fill a filter array for reading the internals
			IBlockFilterCollection blockFilterCollection = SPS7Connection.Blocks.CreateBlockFilterCollection();

			IBlockFilter blockFilter;
			if (desiredType == BlockClass.ALL)
			{
				blockFilter = blockFilterCollection.CreateFilter(OamBlockType.OB);
				blockFilterCollection.Add(blockFilter);
				blockFilter = blockFilterCollection.CreateFilter(OamBlockType.FB);
				blockFilterCollection.Add(blockFilter);
				blockFilter = blockFilterCollection.CreateFilter(OamBlockType.FC);
				blockFilterCollection.Add(blockFilter);
				blockFilter = blockFilterCollection.CreateFilter(OamBlockType.DB);
				blockFilterCollection.Add(blockFilter);
				blockFilter = blockFilterCollection.CreateFilter(OamBlockType.SFB);
				blockFilterCollection.Add(blockFilter);
				blockFilter = blockFilterCollection.CreateFilter(OamBlockType.SFC);
				blockFilterCollection.Add(blockFilter);
			}
			else
			{
				switch (desiredType)
				{
					case BlockClass.OB:
						blockFilter = blockFilterCollection.CreateFilter(OamBlockType.OB);
						break;
					case BlockClass.FB:
						blockFilter = blockFilterCollection.CreateFilter(OamBlockType.FB);
						break;
					case BlockClass.FC:
						blockFilter = blockFilterCollection.CreateFilter(OamBlockType.FC);
						break;
					case BlockClass.SFB:
						blockFilter = blockFilterCollection.CreateFilter(OamBlockType.SFB);
						break;
					case BlockClass.SFC:
						blockFilter = blockFilterCollection.CreateFilter(OamBlockType.SFC);
						break;
					case BlockClass.DB:
						blockFilter = blockFilterCollection.CreateFilter(OamBlockType.DB);
						break;
					default:
						blockFilter = null;
						break;
				}
				if (blockFilter != null)
				{
					blockFilterCollection.Add(blockFilter);
				}
			}

			return blockFilterCollection;
		}

		/// <summary>
		/// A null collection selects all six block types. Each code block type adds OB, FB, FC, SFC
		/// and SFB, and each data block type adds DB. Repeated entries add the filters again, and
		/// entries of neither kind add nothing.
		/// </summary>
		protected IBlockFilterCollection GetAppropiateFilter(IObjectTypeInfoCollection desiredType)
		{
			// fill a filter array for reading the internals
			IBlockFilterCollection blockFilterCollection = SPS7Connection.Blocks.CreateBlockFilterCollection();


			IBlockFilter blockFilter;
			if (desiredType == null)
			{
				blockFilter = blockFilterCollection.CreateFilter(OamBlockType.OB);
				blockFilterCollection.Add(blockFilter);
				blockFilter = blockFilterCollection.CreateFilter(OamBlockType.FB);
				blockFilterCollection.Add(blockFilter);
				blockFilter = blockFilterCollection.CreateFilter(OamBlockType.FC);
				blockFilterCollection.Add(blockFilter);
				blockFilter = blockFilterCollection.CreateFilter(OamBlockType.DB);
				blockFilterCollection.Add(blockFilter);
				blockFilter = blockFilterCollection.CreateFilter(OamBlockType.SFB);
				blockFilterCollection.Add(blockFilter);
				blockFilter = blockFilterCollection.CreateFilter(OamBlockType.SFC);
				blockFilterCollection.Add(blockFilter);
			}
			else
			{
				foreach (IObjectTypeInfo type in desiredType)
				{
					if (type.IsTypeOf(CodeBlockData.FullName))
					{
						blockFilter = blockFilterCollection.CreateFilter(OamBlockType.OB);
						blockFilterCollection.Add(blockFilter);
						blockFilter = blockFilterCollection.CreateFilter(OamBlockType.FB);
						blockFilterCollection.Add(blockFilter);
						blockFilter = blockFilterCollection.CreateFilter(OamBlockType.FC);
						blockFilterCollection.Add(blockFilter);
						blockFilter = blockFilterCollection.CreateFilter(OamBlockType.SFC);
						blockFilterCollection.Add(blockFilter);
						blockFilter = blockFilterCollection.CreateFilter(OamBlockType.SFB);
						blockFilterCollection.Add(blockFilter);
					}
					else if (type.IsTypeOf(DataBlockData.FullName))
					{
						blockFilter = blockFilterCollection.CreateFilter(OamBlockType.DB);
						blockFilterCollection.Add(blockFilter);
					}
				}
			}

			return blockFilterCollection;
		}

		/// <summary>
		/// Returns early on a null directory, an empty filter, or when the sync context refuses to
		/// start. Otherwise headers and merges alternate in rounds until the enumerator is used up,
		/// the block access goes away, the directory changes or merging may not continue.
		/// Finalization runs only after the queue is fully drained.
		/// </summary>
		protected void MergeWithCacheObjects(IOamBlockDirectory blockDirectory, IBlockFilterCollection blockFilter)
		{
			if (null == blockDirectory)
			{
				return;
			}

			// no block filter or no blocks defined -> no upload
			if (null == blockFilter || blockFilter.Count == 0)
			{
				return;
			}

			var mergedObjects = new HashSet<ICoreObject>();
			m_MergedObjects = mergedObjects;
			IOnlineMatchContext<ISoftwareBlock, ISoftwareBlock> matchContext = null;
			IList<IInitializationData> postponedLibElements = new List<IInitializationData>();

			IList<KeyValuePair<BlockClass, int>> priorityObjects = null;

			// The in-progress flag, the priority list and the match context are set on the
			// synchronization context; canContinue is false when CanContinueMerging rejects the
			// start.
			var canContinue = SynchronizeContext.InvokeIf(() => CanContinueMerging(mergedObjects), () =>
				{
					MergeWithCacheObjectsInProgress = true;

					priorityObjects = GetHighPriorityBlocks();

					matchContext = CreateOnlineMatchContext();
				});
			if(!(bool)canContinue)
			{
				return;
			}

			// Only downloadable blocks are selected, and the enumerator then walks this filtered
			// collection in priority order.
			var tempOamBlockCollection = blockDirectory.Filter(blockFilter, OamFilterFlags.OFF_DOWNLOADABLE | OamFilterFlags.OFF_USE_ULONG_LENGTH);

			IEnumerator enumerator = GetEnumeratorWithPriority(tempOamBlockCollection, priorityObjects, null);

			var filteredPriorityObjectsCount = 0;

			// The number of filtered blocks in the priority list tells InvokeMergeObjectsInBulk
			// how many blocks to merge in high-priority mode. For example, with 3 such blocks,
			// high-priority merging continues until 3 blocks have been merged.
			foreach (IOamBlock oamBlock in tempOamBlockCollection)
			{
				if (priorityObjects.Contains(new KeyValuePair<BlockClass, int>(oamBlock.Type.ToBlockClass(), oamBlock.Number)))
				{
					++filteredPriorityObjectsCount;
				}
			}

			var mergedBlocksTotal = 0;

			var getHeaderQueue = new Queue<IOamBlock>();
			// A false result means the block access is gone or the directory changed, so the merge
			// stops and clears the in-progress flag without finalizing.
			if (!FillMergeQueue(getHeaderQueue, enumerator, blockDirectory))
			{
				MergeWithCacheObjectsInProgress = false;
				return;
			}

			while (getHeaderQueue.Count > 0)
			{
				// Every round passes the running total so that the switch from high-priority to
				// normal bulk merging happens once all priority blocks are merged.
				var mergeResult = InvokeMergeObjectsInBulk(mergedObjects, matchContext, postponedLibElements,
				                                                                mergedBlocksTotal, getHeaderQueue,
				                                                                filteredPriorityObjectsCount);
				if (!mergeResult.IsInvoked)
				{
					// Sync context has discarded this delegate.
					return;
				}

				var mergedBlocks = mergeResult.FuncResult;

				mergedBlocksTotal += mergedBlocks;

				// Continue merging with polling allow access to the sync context.
				if (!CanContinueMerging(mergedObjects))
				{
					return;
				}
				if (!FillMergeQueue(getHeaderQueue, enumerator, blockDirectory))
				{
					MergeWithCacheObjectsInProgress = false;
					return;
				}

			}

			FinalizeMergeWithCacheObjects(mergedObjects, postponedLibElements, matchContext);
		}

		/// <summary>
		/// Advances the shared enumerator and enqueues the directory block for each header read
		/// successfully, stopping after about 100 ms (1,000,000 ticks) measured from the first
		/// read. An exhausted enumerator returns true with nothing enqueued, which ends the
		/// caller's loop. Because the enumerator is kept between calls, the next call resumes after
		/// the last block handled here.
		/// </summary>
		private bool FillMergeQueue(Queue<IOamBlock> mergeQueue, IEnumerator readHeaderEnumerator, IOamBlockDirectory blockDirectory)
		{

			if (readHeaderEnumerator.MoveNext() == false)
			{
				// We are done if moveNext return false.
				return true;
			}
			lock (m_OnlineBlockAccessForMergeLock)
			{
				var start = DateTime.UtcNow.Ticks;

				do
				{
					var oamBlock = (IOamBlock)readHeaderEnumerator.Current;

					// The continue jumps to the loop's MoveNext, so SFC and SFB blocks numbered 0
					// are skipped without a header read.
					if (oamBlock.Type == OamBlockType.SFC || oamBlock.Type == OamBlockType.SFB)
					{
						if (oamBlock.Number == 0)
						{
							// Blocks with type SFC/SFB but number 0 are ignored
							continue;
						}
					}

					var onlineBlockAcessor = (IOnlineClassicBlockAccess)m_OnlineBlockAccess;
					if(null == onlineBlockAcessor)
					{
						// When disconnect the onlineBlockAccessor will be set to null
						return false;
					}
					if (((OnlineClassicReadThroughCache)onlineBlockAcessor).OamBlockList != blockDirectory)
					{
						// When blockDirectory is changed there is no matching header and no way to use the merge queue in a correct way
						return false;
					}

					if (onlineBlockAcessor.AccessHeader(oamBlock.Type.ToBlockClass(), oamBlock.Number))
					{
						// if headers can be read, merge with cache
						mergeQueue.Enqueue(GetOnlineBlock(blockDirectory, oamBlock.Type, oamBlock.Number));

						// The time budget is checked only after a successful header read, so a run
						// of failed reads does not end the round.
						if (DateTime.UtcNow.Ticks - start > 100 * TimeSpan.TicksPerMillisecond)
						{
							break;
						}
					}
				}
				while (readHeaderEnumerator.MoveNext());
			}

			return true;
		}

		/// <summary>
		/// While fewer blocks have been merged than there are filtered priority blocks, only the
		/// remaining count is merged and then matched at high priority. For example, with 3
		/// priority blocks and a total of 1, the chunk is 2. After that, each round merges the
		/// whole queue or as much as fits in the time budget.
		/// </summary>
		private InvocationResult<int> InvokeMergeObjectsInBulk(ISet<ICoreObject> mergedObjects, IOnlineMatchContext<ISoftwareBlock, ISoftwareBlock> matchContext, IList<IInitializationData> postponedLibElements, int mergedBlocksTotal, Queue<IOamBlock> mergeQueue, int filteredPriorityObjectsCount)
		{
			var hasHighPrioItems = filteredPriorityObjectsCount != 0 && mergedBlocksTotal < filteredPriorityObjectsCount;
			if (hasHighPrioItems)
			{
				var mergeCountLeft = filteredPriorityObjectsCount - mergedBlocksTotal;
				var highPrioMergeParams = new Tuple<Queue<IOamBlock>, int>(mergeQueue, mergeCountLeft);

				return SynchronizeContext.InvokeIf(() => CanContinueMerging(mergedObjects), MergeObjectsInBulkHighPrio,
				                                           postponedLibElements,
				                                           mergedObjects, matchContext, highPrioMergeParams);

			}
			else
			{
				return SynchronizeContext.InvokeIf(() => CanContinueMerging(mergedObjects), MergeObjectsInBulk, postponedLibElements,
					                                   mergedObjects, mergeQueue, mergeQueue.Count);
			}
		}

		/// <summary>
		/// The clean-up, the copying of postponed library elements and the creation of the match
		/// propagator run on the synchronization context. The propagator then runs outside it, and
		/// a final step on the context disposes the match context, sends the notification and
		/// clears the in-progress flag.
		/// </summary>
		private void FinalizeMergeWithCacheObjects(ISet<ICoreObject> mergedObjects, IList<IInitializationData> postponedLibElements, IOnlineMatchContext<ISoftwareBlock, ISoftwareBlock> matchContext)
		{
			Func<bool> matchPropagator = null;
			SynchronizeContext.InvokeIf(() => CanContinueMerging(mergedObjects), (pMergedObjects) =>
				{
					CleanUpCache(null, pMergedObjects);
					OnMergeWithCacheObjectsFinished(postponedLibElements, pMergedObjects);

					if (matchContext != null)
					{
						var syncToScopeFuncForPropagatingMatches = GetSyncToScopeFuncForPropagatingMatches(pMergedObjects);
						matchPropagator = matchContext.CreateMatchPropagator(syncToScopeFuncForPropagatingMatches);
					}
				}, mergedObjects);

			// When no match context exists, no propagator is created and this step does nothing.
			var canContinueMerging = matchPropagator?.Invoke() ?? false;

			SynchronizeContext.InvokeIf(() => CanContinueMerging(mergedObjects), (pMergedObjects) =>
				{
					if (null != matchContext)
					{
						matchContext.Dispose();
					}
					
					SendOnlineContentUpdatedNotification(true);

					MergeWithCacheObjectsInProgress = false;
				}, mergedObjects);
		}

		/// <summary>
		/// The default creates no match context, so high-priority matching and match propagation
		/// are skipped unless a derived class supplies one.
		/// </summary>
		protected virtual IOnlineMatchContext<ISoftwareBlock, ISoftwareBlock> CreateOnlineMatchContext()
		{
			return null;
		}

		/// <summary>
		/// Each library copy is stored under the key formed from its block type and number, and the
		/// indexer replaces any entry already held for that key.
		/// </summary>
		protected virtual void OnMergeWithCacheObjectsFinished(IList<IInitializationData> postponedLibElements, ISet<ICoreObject> allMergedObjects)
		{
			// callback for postponed library objects
			InvokeOnlineCommandIf(() => CanContinueMerging(allMergedObjects), () =>
				{
					var libraryParts = CopyPostponedLibraryElements(postponedLibElements);
					foreach (var libraryPart in libraryParts)
					{
						var compositeBlockId = new BlockID(libraryPart.GetBlockType().ToBlockType(), libraryPart.GetBlockNumber());
						Dictionary[(int)(uint) compositeBlockId] = libraryPart;
					}
				});
		}

		/// <summary>
		/// Merges the chunk first. Then, when a match context exists and the controller reports
		/// Online, the blocks merged so far are wrapped as software blocks and matched at high
		/// priority.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected int MergeObjectsInBulkHighPrio(IList<IInitializationData> postponedLibElements, ISet<ICoreObject> allMergedBlocks,
			IOnlineMatchContext<ISoftwareBlock, ISoftwareBlock> matchContext, Tuple<Queue<IOamBlock>, int> mergeParameters)
		{
			var merged = MergeObjectsInBulk(postponedLibElements, allMergedBlocks, mergeParameters.Item1, mergeParameters.Item2);

			if (matchContext != null)
			{
				InvokeOnlineCommandIf(() => CanContinueMerging(allMergedBlocks), delegate
					{
						if(SplOnlineService.GetOnlineState(ControllerTarget, true) == TargetOnlineState.Online)
						{
							var blockFactory = new Siemens.Welrator.Lang.Online.Adapters.BlockFactory();
							var swBlocks = allMergedBlocks
								.Select(blockCoreObject => blockFactory.CreateOnlineBlock(blockCoreObject)).ToList();
							matchContext.MatchHighPrioObjects(swBlocks);
						}
					});
			}
			return merged;
		}

		/// <summary>
		/// Dequeues and merges until the queue is empty, about 100 ms have passed or mergeChunkSize
		/// blocks have been handled. Each dequeued block counts, even when its merge yields null,
		/// and 0 is returned when the online command does not run.
		/// </summary>
		protected virtual int MergeObjectsInBulk(IList<IInitializationData> postponedLibElements, ISet<ICoreObject> allMergedBlocks, Queue<IOamBlock> mergeQueue, int mergeChunkSize)
		{
			var countMerged = 0;
			InvokeOnlineCommandIf(() => CanContinueMerging(allMergedBlocks), delegate
				{
					var start = DateTime.UtcNow.Ticks;

					lock(m_OnlineBlockAccessForMergeLock)
					{
						while (mergeQueue.Count > 0)
						{
							var nextBlock = mergeQueue.Dequeue();
							MergeWithCacheObject(nextBlock, postponedLibElements, allMergedBlocks);
							++countMerged;
							if (DateTime.UtcNow.Ticks - start > 100 * TimeSpan.TicksPerMillisecond)
							{
								break;
							}
							if (countMerged >= mergeChunkSize)
							{
								break;
							}
						}
					}
				});
			return countMerged;
		}

		/// <summary>
		/// Returns the online core type name for the block (the technological data block type for
		/// technological library DBs) and fills subtype and library GUIDs. SFC and SFB are looked
		/// up by number in the library; other blocks are looked up by header timestamp and the
		/// family, name, producer and version strings. A block without both headers returns null,
		/// and an unsupported block type throws.
		/// </summary>
		private string IdentifyOnlineInstance(IOamBlock oamBlock, out string subType, out Guid typeGuid, out Guid versionGuid, out ICoreObject foundLibPart)
		{
			typeGuid = Guid.Empty;
			versionGuid = Guid.Empty;
			foundLibPart = null;

			string blockType;
			BlockClass typeClass = oamBlock.Type.ToBlockClass();
			subType = typeClass.AsString();

			switch (oamBlock.Type)
			{
				case OamBlockType.OB:
				case OamBlockType.FC:
				case OamBlockType.SFC:
				case OamBlockType.FB:
				case OamBlockType.SFB:
					blockType = OnlineCodeBlockData.FullName;
					break;
				case OamBlockType.DB:
					blockType = OnlineDataBlockData.FullName;
					break;
				default:
					throw new ArgumentOutOfRangeException("oamBlock", "Type not supported: " + oamBlock.Type.ToString());
			}
			// The subtype string from the compiler description service, when it loads, replaces
			// the default class name and is based on the block's programming language.
			var iSubInfo = IWorkingContext.DlcManager.Load("PlcLanguages.BlockLogic.CompilerDescriptionService") as ISubtypeIdentifier;
			if (null != iSubInfo)
			{
				subType = iSubInfo.GetSubtypeString(ProgramBlockFolder.GetTarget(), oamBlock.Type.ToBlockClass(), Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguageConversion.ToBlockHandlingLanguage(oamBlock.Language));
			}
			VELVOTROLibraryServiceInternal internalPlcLibrary =
				(VELVOTROLibraryServiceInternal)((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<VELVOTROLibraryServiceInternal>(IWorkingContext);

			if (typeClass == BlockClass.SFC || typeClass == BlockClass.SFB)
			{
				VELVOTROLibraryElement foundLibraryElement = ((VELVOTROLibraryService) internalPlcLibrary).FindPlcLibraryElement(typeClass, oamBlock.Number, ControllerTarget);

				if (null != foundLibraryElement)
				{
					foundLibPart = internalPlcLibrary.GetPartFromIECPLInstruction(foundLibraryElement.CoreObject, typeClass, oamBlock.Number, ControllerTarget);
				}
			}
			else
			{
				var ctrl = ControllerTarget;
				var sp = (IServiceProvider)ctrl.GetWorkingContext().DlcManager.Load(
					"Siemens.Welrator.Lang.Online.Adapters.OfferedServices.SplOnlineServiceProvider", true);
				var iSplOnlineService = (ISplOnlineService)sp.GetService(typeof(ISplOnlineService));
				var offCtrl = iSplOnlineService.FindOfflineTarget(ctrl);

				// The offline counterpart's compatibility version is preferred, falling back to
				// the online controller when no offline target is found.
				var compatibilityVersion = InternalUtilities.GetCompatibilityVersion(offCtrl ?? ctrl);
				if (oamBlock.Header == null || oamBlock.ExtHeader == null)
				{
					return null;
				}

				foundLibPart = internalPlcLibrary.FindLibraryElementPart(
					TimestampConverter.ClassicTimeToTimeId(oamBlock.Header.Timestamp2, false),
					TargetCache.GetZeroTerminatedString(oamBlock.ExtHeader.Family),
					TargetCache.GetZeroTerminatedString(oamBlock.ExtHeader.Name),
					TargetCache.GetZeroTerminatedString(oamBlock.ExtHeader.Producer),
					TargetCache.VersionByteToString(oamBlock.ExtHeader.Version), ControllerTarget, compatibilityVersion);
			}

			if (foundLibPart == null)
			{
				return blockType;
			}

			string typeSguid;
			string versionSguid;

			if (!PLCLibraryUtilities.GetLibraryTypeGuidInformations(foundLibPart, out typeSguid, out versionSguid, out var technologicalObject))
			{
				return blockType;
			}

			typeGuid = new Guid(typeSguid);
			versionGuid = new Guid(versionSguid);
			// Only data blocks go on to DB subtype and technological-object handling; other types
			// return with only the GUIDs filled.
			if (oamBlock.Type != OamBlockType.DB)
			{
				return blockType;
			}

			var dbSubtype = PLCLibraryUtilities.GetDBSubtype(foundLibPart);
			if (!string.IsNullOrEmpty(dbSubtype))
			{
				subType += "." + dbSubtype;
			}

			if (PLCLibraryUtilities.IsTechnologicalObject(technologicalObject))
			{
				return OnlineTechnologicalDataBlockData.FullName;
			}

			return blockType;
		}

		/// <summary>
		/// Lower values come first in GetEnumeratorWithPriority: 0 for listed priority blocks, 1
		/// for other blocks, 2 for blocks numbered 0 and 3 for null.
		/// </summary>
		private static int OrderPriority(IOamBlock orderObject, IList<KeyValuePair<BlockClass, int>> priorityObjects)
		{
			if (null == orderObject)
			{
				return 3;
			}

			if (orderObject.Number == 0)
			{
				return 2;
			}

			return IsOamBlockInList(orderObject, priorityObjects) ? 0 : 1;
		}

		/// <summary>
		/// A block matches only when both its block class and its number equal an entry in the
		/// list.
		/// </summary>
		private static bool IsOamBlockInList(IOamBlock oamBlockToCheck, IList<KeyValuePair<BlockClass, int>> priorityObjects)
		{
			return priorityObjects.Contains(new KeyValuePair<BlockClass, int>(oamBlockToCheck.Type.ToBlockClass(), oamBlockToCheck.Number));
		}
	}
}
