/*
 * Makes sure the block headers and block contents of an online target have been read, for both
 * classic PLCs and Plus PLCs. OnlineBlockAccess hands out a read-through object, for a classic
 * block directory or for a Plus client session. Each of these asks OnlineReaderFactory for a
 * reader, chosen by the target's kind and by whether it is a memory card. Classic access passes
 * every request straight to its reader and turns the error code into a bool. Plus access keeps a
 * CacheState and per-block change states, and before each request CheckCache compares the proxy's
 * cached program-folder event counter with the device's, skipping reads while the proxy is still
 * current.
 */
using System;

using NetAutomation = Siemens.Automation;

using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.RidService;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Blocks.DOLExternal;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online.OnlineReader
{
	/// <summary>
	/// Static entry point only; the private constructor stops instances, and the overload is picked
	/// by the second argument: a block directory gives classic access, a client session gives Plus
	/// access.
	/// </summary>
	internal class OnlineBlockAccess
	{
		private OnlineBlockAccess()
		{
		}

		public static IOnlineClassicBlockAccess GetBlockAccess(NetAutomation.ObjectFrame.ICoreObject target,
															   NetAutomation.OnlineAccess.OnlineInterface.IOamBlockDirectory blockList)
		{
			return new OnlineClassicReadThroughCache(target, blockList);
		}

		public static IOnlinePlusBlockAccess GetBlockAccess(NetAutomation.ObjectFrame.ICoreObject target,
															NetAutomation.OMSPlus.Managed.ClientSession clientSession)
		{
			return new OnlinePlusReadThroughCache(target, clientSession);
		}
	}


	/// <summary>
	/// Reads classic blocks through an OAM block directory and returns raw OamErrorCodes values as
	/// ints, with OK meaning success; it holds no state, so one instance can serve any directory.
	/// </summary>
	internal class OnlineClassicReader : IOnlineClassicReader
	{
		public int ReadAllHeader(NetAutomation.OnlineAccess.OnlineInterface.IOamBlockDirectory blockList)
		{
			#region Refresh the block list
			// update the block list
			{
				// The directory snapshot is refreshed first; the filtering and reads below work on
				// the directory as it stands after this call.
				blockList.SmartReadSnapshot();

				NetAutomation.OnlineAccess.OnlineInterface.IBlockFilterCollection blockFilter = blockList.CreateBlockFilterCollection();

				// Without a filter collection nothing can be listed, so InvalidOperation is
				// returned before any block is read.
				if (blockFilter == null)
				{
					return (int)NetAutomation.OnlineAccess.OnlineInterface.OamErrorCodes.InvalidOperation;
				}


				NetAutomation.OnlineAccess.OnlineInterface.IBlockFilter filter;

				// One filter per block type: OBs, FBs, FCs and DBs are collected, and no other
				// block type is read by this method.
				filter = blockFilter.CreateFilter(NetAutomation.OnlineAccess.OnlineInterface.OamBlockType.Ob);
				blockFilter.Add(filter);

				filter = blockFilter.CreateFilter(NetAutomation.OnlineAccess.OnlineInterface.OamBlockType.Fb);
				blockFilter.Add(filter);

				filter = blockFilter.CreateFilter(NetAutomation.OnlineAccess.OnlineInterface.OamBlockType.Fc);
				blockFilter.Add(filter);

				filter = blockFilter.CreateFilter(NetAutomation.OnlineAccess.OnlineInterface.OamBlockType.Db);
				blockFilter.Add(filter);

				NetAutomation.OnlineAccess.OnlineInterface.OamFilterFlags filterFlags =
										   NetAutomation.OnlineAccess.OnlineInterface.OamFilterFlags.ReplaceExistent | NetAutomation.OnlineAccess.OnlineInterface.OamFilterFlags.NoNotification;

				System.Collections.ICollection entries = blockList.Filter(blockFilter, filterFlags);

				NetAutomation.OnlineAccess.OnlineInterface.IOamBlock block = null;


				// read the header for the collected blocks
				int globalReadResult = (int)NetAutomation.OnlineAccess.OnlineInterface.OamErrorCodes.OK;
				int reaultCode = (int)NetAutomation.OnlineAccess.OnlineInterface.OamErrorCodes.OK;

				// Every entry is read even after a failure; globalReadResult keeps the last non-OK
				// code, so three blocks returning OK, A and B give B, and OK comes back only if
				// all reads succeed or the list is empty.
				foreach (NetAutomation.OnlineAccess.OnlineInterface.IOamBlock newBlock in entries)
				{
					// HeaderOnly is the read flag here; the block object written into block is
					// never used afterwards, only the returned code counts.
					if ((reaultCode = blockList.Read(
									newBlock.Type,
									newBlock.Number,
									NetAutomation.OnlineAccess.OnlineInterface.OamBlockLocation.All,
									NetAutomation.OnlineAccess.OnlineInterface.OamBlockReadFlags.HeaderOnly,
									ref block)) != (int)NetAutomation.OnlineAccess.OnlineInterface.OamErrorCodes.OK)
					{
						globalReadResult = reaultCode;
					}
				}

				return globalReadResult;
			}
			#endregion // Refresh the block list
		}


		/// <summary>
		/// Reads one block's header; BlockClass is mapped to the OAM block type by ToOamBlockType,
		/// and the fetched block object is dropped, leaving only the code.
		/// </summary>
		public int ReadHeader(NetAutomation.OnlineAccess.OnlineInterface.IOamBlockDirectory blockList,
							  BlockClass type,
							  int number)
		{
			NetAutomation.OnlineAccess.OnlineInterface.IOamBlock block = null;
			return blockList.Read(type.ToOamBlockType(),
								  number,
								  NetAutomation.OnlineAccess.OnlineInterface.OamBlockLocation.All,
								  NetAutomation.OnlineAccess.OnlineInterface.OamBlockReadFlags.HeaderOnly,
								  ref block);
		}


		/// <summary>
		/// Same as ReadHeader but with NoHeader, the same flag ReadAllBlocks uses for each entry.
		/// </summary>
		public int ReadBlock(NetAutomation.OnlineAccess.OnlineInterface.IOamBlockDirectory blockList,
							 BlockClass type,
							 int number)
		{
			NetAutomation.OnlineAccess.OnlineInterface.IOamBlock block = null;
			return blockList.Read(type.ToOamBlockType(),
								  number,
								  NetAutomation.OnlineAccess.OnlineInterface.OamBlockLocation.All,
								  NetAutomation.OnlineAccess.OnlineInterface.OamBlockReadFlags.NoHeader,
								  ref block);
		}


		/// <summary>
		/// Same steps as ReadAllHeader (snapshot, OB/FB/FC/DB filter, read every entry, keep the
		/// last non-OK code), but each block is read with NoHeader.
		/// </summary>
		public int ReadAllBlocks(NetAutomation.OnlineAccess.OnlineInterface.IOamBlockDirectory blockList)
		{
			#region Refresh the block list
			// update the block list
			{
				blockList.SmartReadSnapshot();

				NetAutomation.OnlineAccess.OnlineInterface.IBlockFilterCollection blockFilter = blockList.CreateBlockFilterCollection();

				NetAutomation.OnlineAccess.OnlineInterface.IBlockFilter filter;

				filter = blockFilter.CreateFilter(NetAutomation.OnlineAccess.OnlineInterface.OamBlockType.Ob);
				blockFilter.Add(filter);

				filter = blockFilter.CreateFilter(NetAutomation.OnlineAccess.OnlineInterface.OamBlockType.Fb);
				blockFilter.Add(filter);

				filter = blockFilter.CreateFilter(NetAutomation.OnlineAccess.OnlineInterface.OamBlockType.Fc);
				blockFilter.Add(filter);

				filter = blockFilter.CreateFilter(NetAutomation.OnlineAccess.OnlineInterface.OamBlockType.Db);
				blockFilter.Add(filter);

				NetAutomation.OnlineAccess.OnlineInterface.OamFilterFlags filterFlags =
									   NetAutomation.OnlineAccess.OnlineInterface.OamFilterFlags.ReplaceExistent | NetAutomation.OnlineAccess.OnlineInterface.OamFilterFlags.NoNotification;

				System.Collections.ICollection entries = blockList.Filter(blockFilter, filterFlags);

				NetAutomation.OnlineAccess.OnlineInterface.IOamBlock block = null;

				// read the collected blocks
				int globalReadResult = (int)NetAutomation.OnlineAccess.OnlineInterface.OamErrorCodes.OK;
				int readResult = (int)NetAutomation.OnlineAccess.OnlineInterface.OamErrorCodes.OK;

				foreach (NetAutomation.OnlineAccess.OnlineInterface.IOamBlock newBlock in entries)
				{
					if ((readResult = blockList.Read(
									newBlock.Type,
									newBlock.Number,
									NetAutomation.OnlineAccess.OnlineInterface.OamBlockLocation.All,
									NetAutomation.OnlineAccess.OnlineInterface.OamBlockReadFlags.NoHeader,
									ref block)) != (int)NetAutomation.OnlineAccess.OnlineInterface.OamErrorCodes.OK)
					{
						globalReadResult = readResult;
					}
				}

				return globalReadResult;
			}
			#endregion // Refresh the block list
		}
	}

	/// <summary>
	/// Memory-card variant for classic targets; every call goes unchanged to a private
	/// OnlineClassicReader, so memory-card and online classic reads behave the same.
	/// </summary>
	internal class MemCardClassicReader : IOnlineClassicReader
	{
		private OnlineClassicReader m_reader;
		public MemCardClassicReader()
		{
			m_reader = new OnlineClassicReader();
		}

		public int ReadAllHeader(NetAutomation.OnlineAccess.OnlineInterface.IOamBlockDirectory blockList)
		{
			return m_reader.ReadAllHeader(blockList);
		}


		public int ReadHeader(NetAutomation.OnlineAccess.OnlineInterface.IOamBlockDirectory blockList,
							  BlockClass type,
							  int number)
		{
			return m_reader.ReadHeader(blockList, type, number);
		}


		public int ReadBlock(NetAutomation.OnlineAccess.OnlineInterface.IOamBlockDirectory blockList,
							 BlockClass type,
							 int number)
		{
			return m_reader.ReadBlock(blockList, type, number);
		}


		public int ReadAllBlocks(NetAutomation.OnlineAccess.OnlineInterface.IOamBlockDirectory blockList)
		{
			return m_reader.ReadAllBlocks(blockList);
		}
	}

	/// <summary>
	/// Holds only the reader and the directory; every call reads again and maps the int result to
	/// true only for OamErrorCodes.OK.
	/// </summary>
	internal class OnlineClassicReadThroughCache : IOnlineClassicBlockAccess
	{
		internal IOnlineClassicReader OnlineReader
		{
			get;
			private set;
		}

		internal NetAutomation.OnlineAccess.OnlineInterface.IOamBlockDirectory OamBlockList
		{
			get;
			private set;
		}

		public OnlineClassicReadThroughCache(NetAutomation.ObjectFrame.ICoreObject target,
											 NetAutomation.OnlineAccess.OnlineInterface.IOamBlockDirectory blockList)
		{
			// The target must be a classic PLC: for a Plus target the factory returns a Plus
			// reader, and this explicit cast then throws InvalidCastException.
			this.OnlineReader = (IOnlineClassicReader)OnlineReaderFactory.GetOnlineReader(target);
			this.OamBlockList = blockList;
		}


		#region IOnlineClassicBlockAccess Members
		/// <summary>
		/// AccessHeader and AccessBlock read only the one block given by type and number, while
		/// AllHeaders and AllBlocks refresh and read the whole filtered directory.
		/// </summary>
		bool IOnlineClassicBlockAccess.AccessHeader(BlockClass type, int number)
		{
			return this.OnlineReader.ReadHeader(this.OamBlockList, type, number) == (int)NetAutomation.OnlineAccess.OnlineInterface.OamErrorCodes.OK;
		}

		bool IOnlineClassicBlockAccess.AccessBlock(BlockClass type, int number)
		{
			return this.OnlineReader.ReadBlock(this.OamBlockList, type, number) == (int)NetAutomation.OnlineAccess.OnlineInterface.OamErrorCodes.OK;
		}

		bool IOnlineBlockAccess.AllHeaders()
		{
			return this.OnlineReader.ReadAllHeader(this.OamBlockList) == (int)NetAutomation.OnlineAccess.OnlineInterface.OamErrorCodes.OK;
		}

		bool IOnlineBlockAccess.AllBlocks()
		{
			return this.OnlineReader.ReadAllBlocks(this.OamBlockList) == (int)NetAutomation.OnlineAccess.OnlineInterface.OamErrorCodes.OK;
		}
		#endregion
	}


	/// <summary>
	/// Reads Plus PLC objects with Explore calls on an OMS Plus client session and returns the OMS
	/// Plus Error, so callers test Failed or Succeeded.
	/// </summary>
	internal class OnlinePlusReader : IOnlinePlusReader
	{
		/// <summary>
		/// Passed as the base rid to the global rid service, which gives the rid of the system
		/// library constants that ReadAllHeader reads after the headers.
		/// </summary>
		private const uint SystemLibraryConstantsBaseRid = 4273;

		public NetAutomation.OMSPlus.Managed.Error ReadAllDBHeader(NetAutomation.OMSPlus.Managed.ClientSession session,
																   OmsPlusTrimmerList trimmerList,
																   out NetAutomation.OMSPlus.Managed.Object[] dbObjects)
		{
			// Assigned first so the out parameter is null on both early returns.
			dbObjects = null;

			// check proxy session
			if (session == null || session.ObjectState == NetAutomation.OMSPlus.Managed.ObjectStateType.Undefined ||
				session.ProxyObjectRoot == null)
			{
				return new NetAutomation.OMSPlus.Managed.Error((NetAutomation.OMSPlus.Managed.ErrorCode)NetAutomation.OMSPlus.Managed.ErrorCode.Unsuccessful);
			}

			// Checked after the session, so a bad session reports Unsuccessful even when the
			// trimmer list is also null; a null list alone gives ValueNotSet.
			if (trimmerList == null)
			{
				return new NetAutomation.OMSPlus.Managed.Error((NetAutomation.OMSPlus.Managed.ErrorCode)NetAutomation.OMSPlus.Managed.ErrorCode.ValueNotSet);
			}

			NetAutomation.OMSPlus.Managed.Error error;

			NetAutomation.OMSPlus.Managed.Object dbObject = null;

			int pVersion = -1;

			// A single EQUALS filter against the DB rid narrows the Explore below the program
			// folder to DB objects, which come back in dbObjects.
			NetAutomation.OMSPlus.Managed.Filter[] filters = { new NetAutomation.OMSPlus.Managed.Filter() };
			filters[0].AID = new NetAutomation.OMSPlus.Managed.Aid();
			filters[0].Operation = NetAutomation.OMSPlus.Managed.FilterOperation.EQUALS;
			filters[0].OperationValue.SetValue(new NetAutomation.OMSPlus.Managed.Rid((uint)OnlineRid.DB));

			// read all DB headers
			error = session.Explore(new NetAutomation.OMSPlus.Managed.Rid((uint)OnlineRid.PlcProgramFolder),
									new NetAutomation.OMSPlus.Managed.Aid(0),
									true,
									filters,
									trimmerList.NeedeOMSAttributes4GoOnline,
									ref dbObjects,
									ref pVersion, true, false, false, ref dbObject);

			return error;
		}


		/// <summary>
		/// Explores the program folder with the go-online attribute set, then also reads the system
		/// library global constants; only the Explore error is returned, whatever that second read
		/// gives.
		/// </summary>
		public NetAutomation.OMSPlus.Managed.Error ReadAllHeader(NetAutomation.OMSPlus.Managed.ClientSession session,
																 OmsPlusTrimmerList trimmerList)
		{
			// check proxy session
			if (session == null || session.ObjectState == NetAutomation.OMSPlus.Managed.ObjectStateType.Undefined ||
				session.ProxyObjectRoot == null)
			{
				return new NetAutomation.OMSPlus.Managed.Error((NetAutomation.OMSPlus.Managed.ErrorCode)NetAutomation.OMSPlus.Managed.ErrorCode.Unsuccessful);
			}

			if (trimmerList == null)
			{
				return new NetAutomation.OMSPlus.Managed.Error((NetAutomation.OMSPlus.Managed.ErrorCode)NetAutomation.OMSPlus.Managed.ErrorCode.ValueNotSet);
			}

			NetAutomation.OMSPlus.Managed.Error error;

			NetAutomation.OMSPlus.Managed.Object[] objectsByType = null;
			NetAutomation.OMSPlus.Managed.Object incompleteObj = null;
			int errCtr = -1;

			error = session.Explore(new NetAutomation.OMSPlus.Managed.Rid((uint)OnlineRid.PlcProgramFolder),
									new NetAutomation.OMSPlus.Managed.Aid(0),
									true,
									null,
									trimmerList.NeedeOMSAttributes4GoOnline,
									ref objectsByType,
									ref errCtr, false, true, false, ref incompleteObj);

			// The constants rid comes from the global rid service fed with
			// SystemLibraryConstantsBaseRid; the ReadObject result is not looked at.
			ReadObject(session, new RidServiceFactory().GetGlobalRidService().GetGlobalConstantsRid((OnlineRid)SystemLibraryConstantsBaseRid, RID.IECPL_SYSTEM_LIBRARY_PSEUDO_MODULE_GLOBAL));
			return error;
		}


		/// <summary>
		/// Callers must pass a live session and a non-null trimmer list, as both are used directly
		/// without the checks ReadAllHeader makes.
		/// </summary>
		public NetAutomation.OMSPlus.Managed.Error ReadHeader(NetAutomation.OMSPlus.Managed.ClientSession session,
															  OnlineRid rid,
															  OmsPlusTrimmerList trimmerList)
		{
			NetAutomation.OMSPlus.Managed.Object[] objectsByType = null;
			NetAutomation.OMSPlus.Managed.Object incompleteObj = null;
			int errCtr = -1;

			// The system library constants object takes the shorter Explore overload with
			// OMSpTypeInfos as its attribute set; every other rid gets the go-online set and the
			// long overload.
			if (rid == OnlineRid.IecplSystemLibraryConstants)
			{
				return session.Explore(new NetAutomation.OMSPlus.Managed.Rid((uint)rid),
									   new NetAutomation.OMSPlus.Managed.Aid(0),
									   true,
									   null,
									   trimmerList.OMSpTypeInfos,
									   ref objectsByType, ref errCtr);
			}
			else
			{
				return session.Explore(new NetAutomation.OMSPlus.Managed.Rid((uint)rid),
									   new NetAutomation.OMSPlus.Managed.Aid(0),
									   true,
									   null,
									   trimmerList.NeedeOMSAttributes4GoOnline,
									   ref objectsByType,
									   ref errCtr, false, true, false, ref incompleteObj);
			}
		}


		/// <summary>
		/// Explores one object with no attribute set; if it turns out to be an event handler, the
		/// objects linked to it through its relevant relations are explored as well.
		/// </summary>
		public NetAutomation.OMSPlus.Managed.Error ReadObject(NetAutomation.OMSPlus.Managed.ClientSession session,
															  OnlineRid rid)
		{
			NetAutomation.OMSPlus.Managed.Object[] objectsByType = null;

			int errCtr = -1;

			NetAutomation.OMSPlus.Managed.Object incompleteObj = null;

			NetAutomation.OMSPlus.Managed.Error exploreErr = default(NetAutomation.OMSPlus.Managed.Error);
			if (rid == OnlineRid.IecplSystemLibraryConstants)
			{
				exploreErr = session.Explore(new NetAutomation.OMSPlus.Managed.Rid((uint)rid),
											 new NetAutomation.OMSPlus.Managed.Aid(0),
											 true,
											 null,
											 null,
											 ref objectsByType, ref errCtr);
			}
			else
			{
				exploreErr = session.Explore(new NetAutomation.OMSPlus.Managed.Rid((uint)rid),
											 new NetAutomation.OMSPlus.Managed.Aid(0),
											 true,
											 null,
											 null,
											 ref objectsByType, ref errCtr, false, true, false, ref incompleteObj);
			}

			// Only a successful explore goes further, and objectsByType is then indexed at 0, so
			// success is taken to mean at least one object came back; an object that is no event
			// handler returns the explore result as it is.
			if (exploreErr.Succeeded)
			{
				if (objectsByType[0].ClassObject.IsClass((uint)OnlineRid.EventHandlerClass))
				{
					NetAutomation.OMSPlus.Managed.Object swEventObj = null;

					System.Collections.Generic.List<uint> ridsSetInProductiveWay = new System.Collections.Generic.List<uint>();

					// The relation IDs come from the handler's own class rid; for HMIEvR the list
					// is empty.
					uint[] queryRelationIDs = GetOnlineReaderRelevantEventRelationIDs((OnlineRid)((NetAutomation.OMSPlus.Managed.Object)objectsByType[0].ClassObject).RID);

					// If GetAsSwEvent yields an object, only its rid is explored next; otherwise
					// the rids are gathered from the object's incomplete links.
					exploreErr = OmsPlusBlockUtilitiesLoad.GetAsSwEvent(session, objectsByType[0], new System.Collections.Generic.List<uint>(queryRelationIDs).ToArray(), ref swEventObj);

					if (swEventObj != null)
					{
						ridsSetInProductiveWay.Add(swEventObj.RID.RID);
					}
					else
					{
						NetAutomation.OMSPlus.Managed.IncompleteLink[] localIncompleteLinks = objectsByType[0].GetIncompleteLinks();
						if (localIncompleteLinks != null && localIncompleteLinks.Length > 0)
						{
							foreach (NetAutomation.OMSPlus.Managed.IncompleteLink incompleteLink in localIncompleteLinks)
							{
								// A link counts only when its AID is one of queryRelationIDs; with
								// an empty list, as for HMIEvR, no link matches.
								if (new System.Collections.Generic.List<uint>(queryRelationIDs).Contains(incompleteLink.AIDLink.AID))
								{
									foreach (NetAutomation.OMSPlus.Managed.RidNS rid1 in incompleteLink.RIDList)
									{
										ridsSetInProductiveWay.Add(rid1.RID);
									}
								}
							}
						}
					}

					// Each linked rid is explored in turn; the loop stops at the first failure and
					// returns that error.
					foreach (uint ridInProductiveWay in ridsSetInProductiveWay)
					{
						// When no rid was gathered this loop does not run and the error from
						// GetAsSwEvent is what is returned; objectsByType is reused as the output
						// array of each explore.
						exploreErr = session.Explore(new NetAutomation.OMSPlus.Managed.Rid(ridInProductiveWay),
													 new NetAutomation.OMSPlus.Managed.Aid(0),
													 true,
													 null,
													 null,
													 ref objectsByType, ref errCtr, false, true, false, ref incompleteObj);
						if (exploreErr.Failed)
						{
							break;
						}
					}
				}
			}

			return exploreErr;
		}

		/// <summary>
		/// Reading the folder object is what AllBlocks relies on to move the whole cache to
		/// UpToDate.
		/// </summary>
		public NetAutomation.OMSPlus.Managed.Error ReadPlcProgramFolder(NetAutomation.OMSPlus.Managed.ClientSession session)
		{
			return ReadObject(session, OnlineRid.PlcProgramFolder);
		}

		/// <summary>
		/// Any class other than HMIEvR gets OmsPlusBlockUtilitiesLoad.GetRelationIDs for its class
		/// rid.
		/// </summary>
		protected uint[] GetOnlineReaderRelevantEventRelationIDs(OnlineRid classRid)
		{
			// online reader has to query HmiEvents different from the symbol version
			// so we have to implement a special treatment here
			if (classRid == OnlineRid.HMIEvR)
			{
				return new uint[] { };
			}

			return OmsPlusBlockUtilitiesLoad.GetRelationIDs((uint)classRid);
		}
	}

	/// <summary>
	/// Memory-card variant for Plus targets: every method returns Success without touching the
	/// session or rid, so the read-through cache records success without exploring anything.
	/// </summary>
	internal class MemCardPlusReader : IOnlinePlusReader
	{
		public NetAutomation.OMSPlus.Managed.Error ReadObject(NetAutomation.OMSPlus.Managed.ClientSession session,
															  OnlineRid rid)
		{
			return new NetAutomation.OMSPlus.Managed.Error((NetAutomation.OMSPlus.Managed.ErrorCode)NetAutomation.OMSPlus.Managed.ERROR_CODE.Success);
		}


		public NetAutomation.OMSPlus.Managed.Error ReadAllHeader(NetAutomation.OMSPlus.Managed.ClientSession session,
																 OmsPlusTrimmerList trimmerList)
		{
			return new NetAutomation.OMSPlus.Managed.Error((NetAutomation.OMSPlus.Managed.ErrorCode)NetAutomation.OMSPlus.Managed.ERROR_CODE.Success);
		}


		public NetAutomation.OMSPlus.Managed.Error ReadHeader(NetAutomation.OMSPlus.Managed.ClientSession session,
															  OnlineRid rid,
															  OmsPlusTrimmerList trimmerList)
		{
			return new NetAutomation.OMSPlus.Managed.Error((NetAutomation.OMSPlus.Managed.ErrorCode)NetAutomation.OMSPlus.Managed.ERROR_CODE.Success);
		}


		public NetAutomation.OMSPlus.Managed.Error ReadPlcProgramFolder(NetAutomation.OMSPlus.Managed.ClientSession session)
		{
			return new NetAutomation.OMSPlus.Managed.Error((NetAutomation.OMSPlus.Managed.ErrorCode)NetAutomation.OMSPlus.Managed.ERROR_CODE.Success);
		}
	}

	/// <summary>
	/// Read-through cache over a Plus client session; CacheState records how much of the proxy is
	/// known to be current, and m_AccessedBlockStates lets single blocks skip a new read while
	/// their change state is unchanged.
	/// </summary>
	internal class OnlinePlusReadThroughCache : IOnlinePlusBlockAccess
	{
		internal IOnlinePlusReader OnlineReader
		{
			get;
			private set;
		}


		internal NetAutomation.OMSPlus.Managed.ClientSession ClientSession
		{
			get;
			private set;
		}

		internal OmsPlusTrimmerList TrimmerList
		{
			get;
			private set;
		}

		#region Cache State

		/// <summary>
		/// Unknown: the session or proxy can't be checked, or a read failed; Invalid: the program
		/// folder's event counter differs from the device's; HeaderUpToDate: all headers read and
		/// the counter unchanged; UpToDate: the program folder was read by AllBlocks and the
		/// counter unchanged.
		/// </summary>
		internal enum ProxyState
		{
			Unknown,
			Invalid,
			HeaderUpToDate,
			UpToDate
		}

		internal ProxyState CacheState
		{
			get;
			private set;
		}

		/// <summary>
		/// Maps a block rid to the ME_BOTHATCOMP_ChngStat value its proxy object held right after
		/// AccessBlock read it; only StoreBlockState changes entries, and they survive every
		/// CacheState change.
		/// </summary>
		System.Collections.Generic.Dictionary<OnlineRid, uint> m_AccessedBlockStates = new System.Collections.Generic.Dictionary<OnlineRid, uint>();
		#endregion

		public OnlinePlusReadThroughCache(NetAutomation.ObjectFrame.ICoreObject target,
										  NetAutomation.OMSPlus.Managed.ClientSession clientSession)
		{
			// The session must not be null, since its ServerVersion is used for the trimmer list;
			// starting in Unknown makes the first access read from the device.
			this.OnlineReader = (IOnlinePlusReader)OnlineReaderFactory.GetOnlineReader(target);
			this.ClientSession = clientSession;
			this.CacheState = ProxyState.Unknown;
			this.TrimmerList = new OmsPlusTrimmerList(this.ClientSession.ServerVersion.ProjectOMS, target);
		}


		#region IOnlinePlusBlockAccess Members

		/// <summary>
		/// Bypasses the cache and always reads from the device; a memory card reader returns
		/// false.
		/// </summary>
		bool IOnlinePlusBlockAccess.GetAllHeaderByType(OnlineRid classRid,
													   out NetAutomation.OMSPlus.Managed.Object[] objectsByType)
		{
			// Only DB is handled; any other rid throws before the reader is asked.
			if (classRid != OnlineRid.DB)
			{
				throw new NotImplementedException("Only DB header is currently implemented.");
			}

			OnlinePlusReader plusReader = OnlineReader as OnlinePlusReader;
			if (plusReader == null)
			{
				objectsByType = null;
				return false;
			}

			if (plusReader.ReadAllDBHeader(this.ClientSession,
										   this.TrimmerList, out objectsByType).Failed)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// The rid is not used: a header request is met by reading all headers once, after which
		/// every header counts as current until CheckCache sees the event counter change.
		/// </summary>
		bool IOnlinePlusBlockAccess.AccessHeader(OnlineRid rid)
		{
			CheckCache();

			if (CacheState == ProxyState.HeaderUpToDate || CacheState == ProxyState.UpToDate)
			{
				return true;
			}

			// read all necessary header information
			if (this.OnlineReader.ReadAllHeader(ClientSession, TrimmerList).Failed)
			{
				// A failed read drops the state to Unknown, so the next call reads again.
				this.CacheState = ProxyState.Unknown;
				return false;
			}
			this.CacheState = ProxyState.HeaderUpToDate;


			{
				// After the headers, the program folder must be found in the proxy root; if it is
				// not, false is returned while CacheState stays HeaderUpToDate, and the next
				// CheckCache looks the folder up again and drops to Unknown if it is still
				// missing.
				NetAutomation.OMSPlus.Managed.Object messagePlcSrcObject = new NetAutomation.OMSPlus.Managed.Object();
				if (this.ClientSession.ProxyObjectRoot.GetObjectFromID((uint)OnlineRid.PlcProgramFolder, ref messagePlcSrcObject).Failed)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Three checks in order: the whole cache is UpToDate, or this block's stored change state
		/// still matches; otherwise the block is explored and its change state recorded.
		/// </summary>
		bool IOnlinePlusBlockAccess.AccessBlock(OnlineRid rid)
		{
			CheckCache();

			if (CacheState == ProxyState.UpToDate)
			{
				return true;
			}

			if (IsBlockUpToDate(rid))
			{
				return true;
			}

			NetAutomation.OMSPlus.Managed.Error error = this.OnlineReader.ReadObject(this.ClientSession, rid);

			if (error.Failed)
			{
				return false;
			}

			// Recorded only after a successful read; a failed read returns above and leaves the
			// map as it was.
			StoreBlockState(rid);

			return true;
		}

		/// <summary>
		/// Same as AccessHeader, without the program folder lookup.
		/// </summary>
		bool IOnlineBlockAccess.AllHeaders()
		{
			CheckCache();

			if (CacheState == ProxyState.HeaderUpToDate || CacheState == ProxyState.UpToDate)
			{
				return true;
			}

			if (this.OnlineReader.ReadAllHeader(this.ClientSession, this.TrimmerList).Failed)
			{
				CacheState = ProxyState.Unknown;
				return false;
			}

			CacheState = ProxyState.HeaderUpToDate;
			return true;
		}

		bool IOnlineBlockAccess.AllBlocks()
		{
			CheckCache();

			if (CacheState == ProxyState.UpToDate)
			{
				return true;
			}

			// This one ReadObject on the program folder moves the cache to UpToDate; from then on
			// AccessBlock returns true for every rid without checking each block.
			if (this.OnlineReader.ReadPlcProgramFolder(this.ClientSession).Failed)
			{
				CacheState = ProxyState.Unknown;
				return false;
			}

			CacheState = ProxyState.UpToDate;
			return true;
		}

		#endregion

		// if client session has changed or the last change state has changed we set the local cache as invalid
		private void CheckCache()
		{
			// An unusable session always forces Unknown, whatever the state was before.
			if (this.ClientSession == null || this.ClientSession.ObjectState == NetAutomation.OMSPlus.Managed.ObjectStateType.Undefined ||
				this.ClientSession.ProxyObjectRoot == null)
			{
				CacheState = ProxyState.Unknown;
				return;
			}

			// Unknown and Invalid are left as they are: both already make the callers read, so no
			// counter comparison is needed.
			if (CacheState == ProxyState.Unknown || CacheState == ProxyState.Invalid)
			{
				return;
			}

			NetAutomation.OMSPlus.Managed.GuardedObject plcFolder = null;
			// A program folder missing from the proxy also resets the state to Unknown.
			NetAutomation.OMSPlus.Managed.Error error = this.ClientSession.ProxyObjectRoot.GetObjectFromID((uint)OnlineRid.PlcProgramFolder, ref plcFolder);
			if (error.Failed)
			{
				CacheState = ProxyState.Unknown;
				return;
			}

			using (plcFolder)
			{
				// examine cached change state
				NetAutomation.OMSPlus.Managed.Value cachedChangedStateValue = new NetAutomation.OMSPlus.Managed.Value();
				NetAutomation.OMSPlus.Managed.Aid oChangeStateAid = new NetAutomation.OMSPlus.Managed.Aid((uint)EAids.OP_EVENTCNT);
				error = plcFolder.ObjectGuarded.GetVariable(oChangeStateAid, cachedChangedStateValue);
				if (error.Failed)
				{
					CacheState = ProxyState.Unknown;
					return;
				}

				// Starts at UInt32.MaxValue and keeps it when the cached variable reports
				// NotInitialized; then only a remote value of UInt32.MaxValue would count as
				// equal.
				uint localCachedValue = UInt32.MaxValue;

				// initialized?
				if (error.Code != NetAutomation.OMSPlus.Managed.ErrorCode.NotInitialized)
				{
					// get value
					error = cachedChangedStateValue.GetValue(ref localCachedValue);

					if (error.Failed)
					{
						CacheState = ProxyState.Unknown;
						return;
					}
				}


				// read actual change state
				NetAutomation.OMSPlus.Managed.Value actualChangedStateValue = new NetAutomation.OMSPlus.Managed.Value();

				int dummyValue = -1;
				// The current counter is fetched from the device by GetVariableRemote for the same
				// folder rid and Aid; the last ref argument is not used afterwards.
				error = this.ClientSession.GetVariableRemote(plcFolder.ObjectGuarded.RID, oChangeStateAid, ref actualChangedStateValue, ref dummyValue);
				if (error.Failed)
				{
					CacheState = ProxyState.Unknown;
					actualChangedStateValue.Dispose();
					return;
				}

				uint remoteValue = 0;

				// get value
				error = actualChangedStateValue.GetValue(ref remoteValue);

				// Disposed as soon as the value is copied out; the failure branch above disposes
				// it as well.
				actualChangedStateValue.Dispose();

				if (error.Failed)
				{
					CacheState = ProxyState.Unknown;
					return;
				}

				// Equal counters keep the current state, which at this point is HeaderUpToDate or
				// UpToDate; for example, cached 7 against remote 7 keeps UpToDate, while cached 7
				// against remote 8 falls through to Invalid.
				if (localCachedValue == remoteValue)
				{
					CacheState = (CacheState == ProxyState.UpToDate) ?
									ProxyState.UpToDate : ProxyState.HeaderUpToDate;
					return;
				}
			}

			CacheState = ProxyState.Invalid;
		}


		/// <summary>
		/// A block counts as current only if the proxy holds it, its ONLINE_AvtvFlgs variable is
		/// set, and its change state on the device still equals the one stored when it was last
		/// read.
		/// </summary>
		private bool IsBlockUpToDate(OnlineRid rid)
		{
			if (CacheState == ProxyState.UpToDate)
			{
				return true;
			}

			if (this.ClientSession == null || this.ClientSession.ObjectState == NetAutomation.OMSPlus.Managed.ObjectStateType.Undefined ||
				this.ClientSession.ProxyObjectRoot == null)
			{
				CacheState = ProxyState.Unknown;
				return false;
			}

			NetAutomation.OMSPlus.Managed.GuardedObject block = null;
			NetAutomation.OMSPlus.Managed.Error error = this.ClientSession.ProxyObjectRoot.GetObjectFromID((uint)rid, ref block);
			if (error.Failed)
			{
				return false;
			}

			using (block)
			{
				using (NetAutomation.OMSPlus.Managed.Value blockAttributesAlreadyReadValue = new NetAutomation.OMSPlus.Managed.Value())
				{
					error = block.ObjectGuarded.GetVariable(new NetAutomation.OMSPlus.Managed.Aid((uint)EAids.ONLINE_AvtvFlgs),
															blockAttributesAlreadyReadValue);
					// NotInitialized is tested on its own because it is not reported as Failed, as
					// CheckCache also assumes; either way the block is treated as not yet read.
					if (error.Code == NetAutomation.OMSPlus.Managed.ErrorCode.NotInitialized ||
						error.Failed)
					{
						return false;
					}
				}

				if (IsBlockReReadRequired(block) == true)
				{
					return false;
				}
			}

			return true;
		}


		/// <summary>
		/// True means read again: a block with no entry in m_AccessedBlockStates, or whose remote
		/// change state can't be fetched, always needs a read; otherwise stored 12 against remote
		/// 12 gives false, and stored 12 against remote 13 gives true.
		/// </summary>
		private bool IsBlockReReadRequired(NetAutomation.OMSPlus.Managed.GuardedObject block)
		{
			uint storedValue;
			NetAutomation.OMSPlus.Managed.Rid blockRid = block.ObjectGuarded.RID;
			if (!this.m_AccessedBlockStates.TryGetValue((OnlineRid)blockRid, out storedValue))
			{
				// not in list
				return true;
			}

			uint remoteValue = 0;
			int dummyValue = -1;
			NetAutomation.OMSPlus.Managed.Value actualChangeStateValue = new NetAutomation.OMSPlus.Managed.Value();

			NetAutomation.OMSPlus.Managed.Error getError = this.ClientSession.GetVariableRemote(
																			blockRid,
																			new NetAutomation.OMSPlus.Managed.Aid((uint)EAids.ME_BOTHATCOMP_ChngStat),
																			ref actualChangeStateValue,
																			ref dummyValue);
			using (actualChangeStateValue)
			{
				if (getError.Code == NetAutomation.OMSPlus.Managed.ErrorCode.NotInitialized ||
					getError.Failed)
				{
					return true;
				}

				actualChangeStateValue.GetValue(ref remoteValue);
			}

			if (remoteValue != storedValue)
			{
				return true;
			}
			else
			{
				// it was accessed before and it is up to date
				return false;
			}
		}

		/// <summary>
		/// Removing first means the Add below never meets a duplicate key; if the proxy lookup or
		/// the variable read fails, the block is left with no entry, so IsBlockReReadRequired asks
		/// for a read next time.
		/// </summary>
		private void StoreBlockState(OnlineRid rid)
		{
			m_AccessedBlockStates.Remove(rid);
			NetAutomation.OMSPlus.Managed.GuardedObject block = null;
			NetAutomation.OMSPlus.Managed.Error error = this.ClientSession.ProxyObjectRoot.GetObjectFromID((uint)rid, ref block);
			if (error.Failed)
			{
				return;
			}

			uint changeStateValue = 0;
			using (block)
			{
				using (NetAutomation.OMSPlus.Managed.Value changeStateValue_ = new NetAutomation.OMSPlus.Managed.Value())
				{
					// The value is taken from the proxy object with GetVariable, whereas
					// IsBlockReReadRequired later fetches the same Aid from the device with
					// GetVariableRemote.
					error = block.ObjectGuarded.GetVariable(
								   new NetAutomation.OMSPlus.Managed.Aid((uint)EAids.ME_BOTHATCOMP_ChngStat), changeStateValue_);
					if (error.Code == NetAutomation.OMSPlus.Managed.ErrorCode.NotInitialized ||
						error.Failed)
					{
						return;
					}

					changeStateValue_.GetValue(ref changeStateValue);
				}
			}

			m_AccessedBlockStates.Add(rid, changeStateValue);
		}
	}

	/// <summary>
	/// Chooses one of four readers from the target info: Plus PLC or classic, each split into
	/// memory card (TargetEnvironment.MC) or online; a null target throws ArgumentNullException.
	/// </summary>
	internal class OnlineReaderFactory
	{
		public static IOnlineReader GetOnlineReader(NetAutomation.ObjectFrame.ICoreObject onlineTarget)
		{
			if (onlineTarget == null)
			{
				throw new ArgumentNullException("onlineTarget");
			}

			ITargetInfoContainer targetInfo = IecplUtilities.GetTargetInfo(onlineTarget);
			if (targetInfo.IsPlusPLC)
			{
				if (targetInfo.Environment == TargetEnvironment.MC)
				{
					return new MemCardPlusReader();
				}
				return new OnlinePlusReader();
			}

			if (targetInfo.Environment == TargetEnvironment.MC)
			{
				return new MemCardClassicReader();
			}
			return new OnlineClassicReader();
		}
	}

	/// <summary>
	/// Both explicit members throw NotImplementedException when called; the two read-through
	/// classes above implement their interfaces directly instead of deriving from this class.
	/// </summary>
	internal abstract class OnlineReadThroughCache : IOnlineBlockAccess
	{
		bool IOnlineBlockAccess.AllHeaders()
		{
			throw new NotImplementedException();
		}

		bool IOnlineBlockAccess.AllBlocks()
		{
			throw new NotImplementedException();
		}
	}
}
