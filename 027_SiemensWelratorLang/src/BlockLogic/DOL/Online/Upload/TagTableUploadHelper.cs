/*
 * Reads tag information from a connected PLC through an OMS+ client session and answers related
 * questions about the online target. Each public method opens an online tag-table load context,
 * takes its client session and disposes the context when done. Tag upload runs in a fixed order:
 * the ES info query, then the PLC content lookup, then the array Explore calls in UploadIqmArrays,
 * and last the command-invoked read of typed tags and global constants. The program change counter
 * is read from the configuration-data object, remotely when the session is active and from the
 * proxy's cached attribute otherwise.
 */
namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Upload
{
	using Siemens.Automation.Basics;
	using Siemens.Automation.DomainServices;
	using Siemens.Automation.ObjectFrame;
	using Siemens.Automation.ObjectFrame.Extensions;
	using Siemens.Automation.OMSPlus.Managed;
	using Siemens.Welrator.Lang;
	using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
	using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
	using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo;
	using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.RidService;
	using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
	using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
	using Siemens.Welrator.PlcLanguages.Online;
	using Siemens.Welrator.PlcLanguages.Online.RidService;
	using Siemens.Welrator.PlcLanguages.SplTagService;
	using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
	using System.Collections.Generic;

	internal class TagTableUploadHelper : ITagTableUploadHelper
	{
		/// <summary>
		/// Object and attribute ids used with Explore and variable reads; every array RID is
		/// wrapped in a new Rid per call.
		/// </summary>
		private const uint ConfigDataArraysRid = 3u;
		private const uint Ob1ArraysRid = 80u;
		private const uint Ob2ArraysRid = 81u;
		private const uint Ob3ArraysRid = 82u;
		private const uint Garnovio0ArraysRid = 83u;
		private const uint Paa0ArraysRid = 84u;
		private const uint ProgramChangeCounterAid = 2479u;
		private const uint GlobalConstantsIndexComponent = 65535u;

		/// <summary>
		/// Returns true only when four steps all pass: the ES info query succeeds, the PLC content
		/// is found, it has an entity for EntityInstanceRid.TargetId, and that entity's
		/// all-tag-tables provider finds a table with the object's name. A null session leaves the
		/// result false.
		/// </summary>
		public bool ExistsTagTable(ICoreObject onlinetagTable)
		{
			bool result = false;
			using (var loadContext = TransformatorFactory.GetOnlineTagTableLoadContext(onlinetagTable.GetTarget()))
			{
				ClientSession session = loadContext.LoadConnection.ClientSession;
				if (session != null)
				{
					// query ES info
					result = AccessEsInfo(session).Succeeded;
					if (result)
					{
						IWorkingContext workingContext = onlinetagTable.GetWorkingContext();
						PlcContentLocator plcContentLocator = new PlcContentLocator();
						VelvoTroContentFactory plcContentFactory = loadContext.PlcContentFactory;
						// get content coming from plc 
						VelvoTroContentInfo content;
						using (Siemens.Automation.OMSPlus.Managed.Value plcContentOmspValue = plcContentLocator.FindPlcContentOmsValue(session))
						{
							// A missing OMS value gives null content, which makes plcEntityInfo
							// null below and the result false.
							content = (plcContentOmspValue != null ? plcContentFactory.CreatePlcContent(new PlcContentStore(plcContentOmspValue)) : null);
						}
						VelvoTroEntityInfo plcEntityInfo = ((content != null) ? content.GetEntity(EntityInstanceRid.TargetId) : null);
						if (plcEntityInfo == null)
						{
							result = false;
						}
						else
						{
							VelvoTroEntityAllTagTables plcAllTagTabProvider = PlcContentFactory.GetEntityProvider<VelvoTroEntityAllTagTables>(plcEntityInfo);
							// A null provider from GetEntityProvider also yields null here, so it
							// counts as "not found".
							object objectInSession = plcAllTagTabProvider?.FindTagTable(onlinetagTable.GetName());
							if (objectInSession == null)
							{
								result = false;
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Returns null when there is no session, the ES info query fails, no PLC content is found
		/// or the array upload fails. Otherwise the list is built inside the invoked delegate.
		/// </summary>
		public List<SplTagInfo> UploadOnlineTags(ICoreObject onlineTarget)
		{
			List<SplTagInfo> allOnlineTags = null;
			using (var loadContext = TransformatorFactory.GetOnlineTagTableLoadContext(onlineTarget))
			{
				ClientSession session = loadContext.LoadConnection.ClientSession;
				if (session != null)
				{
					IWorkingContext workingContext = onlineTarget.GetWorkingContext();
					VelvoTroContentFactory plcContentFactory = loadContext.PlcContentFactory;
					Error error = AccessEsInfo(session);
					bool result = error.Succeeded;
					if (result)
					{
						PlcContentLocator plcContentLocator = new PlcContentLocator();
						// get content coming from plc 
						VelvoTroContentInfo onlineContent;
						using (Siemens.Automation.OMSPlus.Managed.Value plcContentOmspValue = plcContentLocator.FindPlcContentOmsValue(session))
						{
							onlineContent = (plcContentOmspValue != null ? plcContentFactory.CreatePlcContent(new PlcContentStore(plcContentOmspValue)) : null);
						}
						// Assignment inside the condition: result becomes false when no content is
						// found, which also skips the array upload and the command invoke.
						if (result = (onlineContent != null))
						{
							// read all arrays beginning from root
							result = UploadIqmArrays(loadContext.LoadConnection.ClientSession, new RidServiceFactory().GetRidService(loadContext.LoadConnection.OnlineTarget));
						}
						if (result)
						{
							// Omsp flow requires IQM is uploaded before, must not be modified
							IOnlineCommandInvoke commandInvokeOnline = (IOnlineCommandInvoke)workingContext.DlcManager.Load("Siemens.Automation.DomainServices.OnlineService.OnlineCommandInvoke");
							commandInvokeOnline.Invoke(delegate
							{
								OMSPlusGlobalConst omsPlusGlobalConst = new OMSPlusGlobalConst(loadContext.WorkingContext, null);
								List<SplTagInfo> onlineGlobalConstantsFromIFRs = omsPlusGlobalConst.GetOnlineGlobalConstantsFromIFRs(loadContext);
								// Tags from the address ranges come first and global constants
								// from the IFRs are appended after them; a null constants list
								// adds nothing.
								allOnlineTags = GetAllOnlineTags(loadContext);
								if (onlineGlobalConstantsFromIFRs != null)
								{
									allOnlineTags.AddRange(onlineGlobalConstantsFromIFRs);
								}
							});
						}
					}
				}
			}
			return allOnlineTags;
		}

		/// <summary>
		/// An inactive session gets an Error with code NONE and no round trip, so callers treat it
		/// like a successful query. An active session explores the global-constants RID built from
		/// the name-index component and GlobalConstantsIndexComponent.
		/// </summary>
		private static Error AccessEsInfo(ClientSession session)
		{
			if (session.SessionState != SessionStates.ACTIVE)
			{
				return new Error(ErrorCode.NONE);
			}
			Siemens.Automation.OMSPlus.Managed.Object[] objects = null;
			Siemens.Automation.OMSPlus.Managed.Object object2 = new Siemens.Automation.OMSPlus.Managed.Object();
			int numberOfObjects = -1;
			Rid rid = new Rid((uint)new RidServiceFactory().GetGlobalRidService().GetGlobalConstantsRid(OnlineRid.OM_GLOBALCONSTANTS_NAMIDXKOMP, GlobalConstantsIndexComponent));
			Error result = session.Explore(rid, default(Aid), false, null, null, ref objects, ref numberOfObjects, false, true, false, ref object2, false);
			return result;
		}

		/// <summary>
		/// Concatenates the online tag lists in the fixed order input, output, bit memory, data and
		/// IEC timer. A range that returns null is skipped, so the result is never null but may be
		/// empty.
		/// </summary>
		private static List<SplTagInfo> GetAllOnlineTags(IPlusLoadContext loadContext)
		{
			var onlinetagTableLoadContext = new OmspTypeInfos(loadContext, loadContext.WorkingContext);
			List<SplTagInfo> allOnlineTags = new List<SplTagInfo>();
			List<SplTagInfo> rangeTags = onlinetagTableLoadContext.GetOnlineTagList(SimaticAddressRange.INPUT);
			if (rangeTags != null)
			{
				allOnlineTags.AddRange(rangeTags);
			}
			rangeTags = onlinetagTableLoadContext.GetOnlineTagList(SimaticAddressRange.OUTPUT);
			if (rangeTags != null)
			{
				allOnlineTags.AddRange(rangeTags);
			}
			rangeTags = onlinetagTableLoadContext.GetOnlineTagList(SimaticAddressRange.BITMEMORY);
			if (rangeTags != null)
			{
				allOnlineTags.AddRange(rangeTags);
			}
			rangeTags = onlinetagTableLoadContext.GetOnlineTagList(SimaticAddressRange.DATA);
			if (rangeTags != null)
			{
				allOnlineTags.AddRange(rangeTags);
			}
			rangeTags = onlinetagTableLoadContext.GetOnlineTagList(SimaticAddressRange.IECTIMER);
			if (rangeTags != null)
			{
				allOnlineTags.AddRange(rangeTags);
			}
			return allOnlineTags;
		}

		/// <summary>
		/// addressRange 0 explores every group. The values 1, 2, 3, 4, 5 and 100 each select one
		/// group: Ob1, Ob2, Ob3, Paa0, Garnovio0 and the ES root tree. For example, with 3 only the
		/// Ob3ArraysRid branch is entered; the other range tests fail and those steps are skipped.
		/// The objects array and count are passed by ref and reused by every call.
		/// </summary>
		public bool UploadIqmArrays(ClientSession session, IRidService ridServiceForConstantUpload, int addressRange = 0)
		{
			// Attribute filter passed to each array Explore; the root Explore passes null instead.
			uint[] attr_bitFilter = new uint[]
			{
				233u, 232u, 234u, 2453u, 2454u, 4288u, 2450u, 2449u, 2451u,
				7853u, 7951u, 8201u, 7845u, 2545u, 2544u, 2543u, 2546u, 7949u,
				4287u, 7564u, 3737u, 4264u, 3735u, 2599u, 2624u, 2626u, 8067u
			};

			// default values

			Siemens.Automation.OMSPlus.Managed.Object[] objects = null;
			int noObjects = -1;
			Aid invalidAid;
			Error error;
			invalidAid = default(Aid);
			error = default(Error);
			// A session in the default state returns the Succeeded value of the untouched default
			// Error without any Explore.
			if (session.SessionState == default(SessionStates))
			{
				return error.Succeeded;
			}
			if (addressRange == 0 || addressRange == 1)
			{
				error = session.Explore(new Rid(Ob1ArraysRid), invalidAid, true, null, attr_bitFilter, ref objects, ref noObjects);
			}
			// Each later step runs only while the previous result succeeded, so the first failure
			// stops the chain and is returned.
			if (error.Succeeded)
			{
				if (addressRange == 0 || addressRange == 2)
				{
					error = session.Explore(new Rid(Ob2ArraysRid), invalidAid, true, null, attr_bitFilter, ref objects, ref noObjects);
				}
			}
			if (error.Succeeded)
			{
				if (addressRange == 0 || addressRange == 3)
				{
					error = session.Explore(new Rid(Ob3ArraysRid), invalidAid, true, null, attr_bitFilter, ref objects, ref noObjects);
				}
			}

			if (error.Succeeded)
			{
				// The ES root tree is explored only when a RID service was supplied; with null
				// this step is skipped silently.
				if (ridServiceForConstantUpload != null)
				{
					if (addressRange == 0 || addressRange == 100)
					{

						uint root = (uint)ridServiceForConstantUpload.GetEsInfoRid(EsSourceInfoShape.ROOT);

						error = session.Explore(new Rid(root), invalidAid, true, null, null, ref objects, ref noObjects);
					}
				}
			}

			if (error.Succeeded)
			{
				// The Paa0 outcome is kept in error1, so it only decides whether the Garnovio0
				// step runs. The returned value comes from error, which the Garnovio0 call
				// overwrites.
				Error error1;
				error1 = default(Error);
				if (addressRange == 0 || addressRange == 4)
				{
					error1 = session.Explore(new Rid(Paa0ArraysRid), invalidAid, true, null, attr_bitFilter, ref objects, ref noObjects);
				}
				if (error1.Succeeded)
				{
					if (addressRange == 0 || addressRange == 5)
					{
						error = session.Explore(new Rid(Garnovio0ArraysRid), invalidAid, true, null, attr_bitFilter, ref objects, ref noObjects);
					}
				}
			}

			return error.Succeeded;
		}

		/// <summary>
		/// Returns null when there is no session or the counter read fails, so null is distinct
		/// from a counter value of 0.
		/// </summary>
		public uint? ReadPlcProgramChangeCounterValue(ICoreObject onlineTarget)
		{
			using (IPlusLoadContext loadContext = TransformatorFactory.GetOnlineTagTableLoadContext(onlineTarget))
			{
				ClientSession session = loadContext.LoadConnection.ClientSession;
				if (session != null)
				{
					Error error = GetPlcProgramChangeCounter(session, out uint counterValue);
					if (error.Succeeded)
					{
						return counterValue;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// onlineChangeCounter is 0 on every failure path. A null, deleted or root-less session
		/// fails with RECV_LOST before any access.
		/// </summary>
		private static Error GetPlcProgramChangeCounter(ClientSession session, out uint onlineChangeCounter)
		{
			onlineChangeCounter = 0;
			if (session == null || session.ObjectState == ObjectStateType.OST_DELETED || session.ProxyObjectRoot == null)
			{
				return new Error(ErrorCode.RECV_LOST);
			}
			Error result;
			if (session.SessionState == SessionStates.ACTIVE)
			{
				Siemens.Automation.OMSPlus.Managed.Object[] objects;
				int num;
				Aid invalidAid;
				Siemens.Automation.OMSPlus.Managed.Object rootObject = null;

				// config data contains ref to all plc objects
				uint[] attr_bitFilter = new uint[] { ProgramChangeCounterAid };
				objects = null;
				num = -1;
				invalidAid = default(Aid);
				// An active session first refreshes the configuration-data object, limited to the
				// counter attribute, so the proxy holds it before GetObjectFromID below.
				result = session.Explore(new Rid(ConfigDataArraysRid), invalidAid, true, null, attr_bitFilter, ref objects, ref num, false, true, false, ref rootObject, false);
				if (result.Failed)
				{
					return result;
				}
			}
			GuardedObject guardedObject = null;
			result = session.ProxyObjectRoot.GetObjectFromID(ConfigDataArraysRid, ref guardedObject);
			if (result.Failed)
			{
				return result;
			}
			// Both the guarded object and the local value are disposed when this block exits,
			// including the early returns.
			using (guardedObject)
			using (Siemens.Automation.OMSPlus.Managed.Value value = new Siemens.Automation.OMSPlus.Managed.Value())
			{
				Aid aid = new Aid(ProgramChangeCounterAid);
				result = guardedObject.ObjectGuarded.GetVariable(aid, value);
				if (result.Failed)
				{
					return result;
				}
				// uint.MaxValue remains as the cached value when the local read reports
				// INVALID_VALUE, so an offline caller receives MaxValue.
				uint cachedChangeCounter = uint.MaxValue;
				if (result.Code != ErrorCode.INVALID_VALUE)
				{
					result = value.GetValue(ref cachedChangeCounter);
					if (result.Failed)
					{
						return result;
					}
				}
				// Offline, the cached proxy value is the answer; online, it is ignored and the
				// counter is fetched from the PLC.
				if (session.SessionState != SessionStates.ACTIVE)
				{
					onlineChangeCounter = cachedChangeCounter;
					return new Error(ErrorCode.NONE);
				}
				// value2 is not in a using block, so each path below disposes it by hand before
				// returning.
				Siemens.Automation.OMSPlus.Managed.Value value2 = new Siemens.Automation.OMSPlus.Managed.Value();
				int requestHandle = -1;
				result = session.GetVariableRemote(guardedObject.ObjectGuarded.RID, aid, ref value2, ref requestHandle);
				if (result.Failed)
				{
					value2.Dispose();
					return result;
				}
				result = value2.GetValue(ref onlineChangeCounter);
				value2.Dispose();
				if (result.Failed)
				{
					return result;
				}
			}
			return new Error(ErrorCode.NONE);
		}
	}
}
