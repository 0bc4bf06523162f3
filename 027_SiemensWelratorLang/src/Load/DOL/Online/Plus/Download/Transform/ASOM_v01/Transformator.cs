#region Using directives

using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator.Adapters;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Error = Siemens.Automation.OMSPlus.Managed.Error;
using Object = Siemens.Automation.OMSPlus.Managed.Object;

#endregion

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01
{
	#region Class Transformator

	class Transformator : PlusDownloadAbstractTransformator
	{
		#region Members, static, protected, private

		private List<ITransformerAdapter> m_TransformerObjects; //!< transformer objects

		private IList<ObjectId> m_ListOfDownloadedBlocks; //!< List of blocks to be downloaded, computed while transforming blocks

		#endregion

		#region Methods, static, protected, private

		/// <summary>
		/// Initialize the instance
		/// </summary>
		private void InitInstance()
		{
            // Order matters: GetTransformer takes the first match, so the specific OB adapters
            // must stay ahead of the general OBAdapter, or every OB would be handled generically.
            m_TransformerObjects = new List<ITransformerAdapter>
                {
                    // blocks
                    new DBAdapter(new DB(), () => ConfiguredTypes),
                    new FBAdapter(new FB()),
                    new FCAdapter(new FC()),
                    // time events
                    new SynchronousCycleOBAdapter(new SynchronousCycleOB()),
                    new ProfileEventOBAdapter(new ProfileEventOB()),
                    new ProgramCycleOBAdapter(new ProgramCycleOB()),
                    new TimeOfDayOBAdapter(new TimeOfDayOB()),
                    new DiagnosticErrorOBAdapter(new DiagnosticErrorOB()),
                    new TimeDelayOBAdapter(new TimeDelayOB()),
                    new PullPlugEventOBAdapter(new PullPlugEventOB()),
                    new TechnologyEventOBAdapter(new TechnologyEventOB()),
                    // misc events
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
                    // blocks
                    new OBAdapter(new OB()),
                    // events
                    new TimeOfDayEventAdapter(new TimeOfDayEvent()),
                    new CyclicEventAdapter(new CyclicEvent()),
                    new PeripheralAccessErrorAdapter(new PeripheralAccessError()),
                    new SynchronousCycleEventAdapter(new SynchronousCycleEvent()),
                    new SWEventDefinitionAdapter(new SWEventDefinition()),
                    // areas
                    new IAreaAdapter(new IArea()),
                    new QAreaAdapter(new QArea()),
                    new MAreaAdapter(new MArea()),
                    // misc
                    new S7TimersAdapter(new S7Timers()),
                    new S7CountersAdapter(new S7Counters()),
                };
		}

		#endregion

		#region Construction and Destruction

		/// <summary>
		/// Initializes a new instance of the <see cref="Transformator"/> class.
		/// </summary>
		/// <param name="loadContext">The load context.</param>
		internal Transformator(IPlusLoadContext loadContext)
			: base(loadContext)
		{
			InitInstance();
		}

		#endregion

		#region Methods, public

		/// <summary>
		/// Converts an ES object to an AS object
		/// </summary>
		/// <param name="esObject">The es object.</param>
		/// <param name="splAsObject">The spl as object.</param>
		/// <returns></returns>
		public override Error EStoAS(ICoreObject esObject, IAsDataMapper splAsObject)
		{
            var transformer = this.GetTransformer(splAsObject);
            if (transformer == null)
            {
                return new Error(ErrorCode.NotExistToSmbl);
            }
            return transformer.EStoAS(esObject, splAsObject, this).ToOmspError();
		}
		#endregion

		#region Methods, internal, abstract implementations

		/// <summary>
		/// (Abstract) Transforms the data.
		/// </summary>
		/// <returns></returns>
		protected override Error Transform()
		{
		    LoadContextData.ConfiguredTypesDeleteList.Clear();
		    LoadContextData.ConfiguredTypesDownloadList.Clear();
			Error errRet;

			try
			{
				errRet = LoadContext.LoadConnection.ClientSession.ProxyObjectRoot.GetObjectFromID((uint) RootOIDs.PlcProgram,
					ref m_PlcProgram);
				// A missing program root means there is no online model yet; any previous model is
				// disposed and a new one built, then the lookup is retried once.
				if (errRet.Code == OnlineErrorCode.Error_ObjectDoesNotExist)
				{
                    if (LoadContext.LoadContextData.OnlineModel != null)
                    {
                        LoadContext.LoadContextData.OnlineModel.Dispose();
                    }
					// Create the online model
					CreateOnlineModelStrategy createOnlineModelStrategy = StrategySelector.SelectCreateOnlineModelStategy(LoadContext);
					// Without a strategy the original "does not exist" error is returned
					// unchanged.
					if (createOnlineModelStrategy == null)
					{
						return errRet;
					}

                    LoadContext.LoadContextData.OnlineModel = createOnlineModelStrategy.CreateOnlineModel(LoadContext.LoadConnection, LoadContext.OmsErrorHandling);

                    if (LoadContext.LoadContextData.OnlineModel != null)
                    {
                        LoadContext.LoadContextData.CultureDownloadProvider = TargetCultureProviderFactory.Create(LoadContext);
                    }

					errRet = LoadContext.LoadConnection.ClientSession.ProxyObjectRoot.GetObjectFromID((uint) RootOIDs.PlcProgram,
						ref m_PlcProgram);
				}

				if (errRet.Failed)
				{
					return errRet;
				}

				Object plcprogram = m_PlcProgram.ObjectGuarded;
				IAsDataMapper plcProgramAs = SPLOMSPlusObject.Create(ref plcprogram, false);
				// Reset before any change so the flag reflects an incomplete state while objects
				// are being rewritten.
				IDataAccessResult result = plcProgramAs.SetData( (uint)OnlineProgramProperty.PIAutoSpApplied, false );
				if ( result.Failed )
				{
					return result.ToOmspError();
				}

				errRet = LoadContext.LoadConnection.ClientSession.ProxyObjectRoot.GetObjectFromID((uint) RootOIDs.ConfiguredTypes,
					ref m_ConfiguredTypes);
				if (errRet.Failed)
				{
					return errRet;
				}

				// Steps run in a fixed order: tags and configured types before blocks, blocks
				// before events, and the cycle link last, because it needs the program cycle block
				// to exist.
				errRet = CleanupProxy();
				if (errRet.Failed)
				{
					return errRet;
				}

				errRet = TransformTags();
				if (errRet.Failed)
				{
					return errRet;
				}

				errRet = TransformConfiguredTypes();
				if (errRet.Failed)
				{
					return errRet;
				}

				errRet = TransformBlocks();
				if (errRet.Failed)
				{
					return errRet;
				}

				errRet = TransformEvents();
				if (errRet.Failed)
				{
					return errRet;
				}

				errRet = LinkProgramCyclePI();
				if (errRet.Failed)
				{
					return errRet;
				}

				// PIAutoSpApplied is cleared at the start and set only after every step succeeded,
				// so a failed or aborted transformation leaves the flag false on the controller
				// program.
				result = plcProgramAs.SetData( (uint)OnlineProgramProperty.PIAutoSpApplied, true );
				if ( result.Failed )
				{
					return result.ToOmspError();
				}
			}
			finally
			{
				// release gurad of the online context
				if (ConfiguredTypes != null)
				{
					// Guards are released in every exit path, including early returns and
					// exceptions, so the online objects are never left locked after a download.
					ConfiguredTypes.ReleaseGuard();
					ConfiguredTypes.Dispose();
					ConfiguredTypes = null;
				}
				if (PlcProgram != null)
				{
					PlcProgram.ReleaseGuard();
					PlcProgram.Dispose();
					PlcProgram = null;
				}
			}

			return errRet;
		}

		/// <summary>
		/// (Abstract) Transforms the blocks.
		/// </summary>
		/// <returns></returns>
		internal override Error TransformBlocks()
		{
			// Make sure to define Error type, because it has been introduced with aq VC6 version
			Error errRet = new Error();

			if (ConfiguredTypes == null || PlcProgram == null)
			{
				// internal transformation error
				errRet.CompleteCode = (long) InternalErrorCode.InternalError;
				return errRet;
			}

			// Create a sorted list of downloadable blocks (sort by id), where the parents are before their children.
			// If container comes after the child OM.Add fails and information about the relationship is lost
			// Reason for sorting the container blocks to the top: If a block is added afterwards the state
			// of that block may have an ambiguous meaning (path was extended)
			List<OnlineID> downloadableBlocks = new List<OnlineID>();

			// Blocks with an error compare state are always candidates. Containers are not
			// downloaded here; their item is only switched to Insert so the structure change is
			// applied directly.
			var errorBlocks = from block in LoadContextData.DownloadItems.Values
								where block is PlusLoadContextData.PlusDownloadBlock && block.CompareState == PlusDownloadCompareState.Error
								select block;
			foreach (IPlusDownloadItem downloadItem in errorBlocks)
			{
				ICoreObject offlineObject = LoadContextData.OfflineModel.GetOfflineObject(downloadItem.Id);
				var generalBlockSourceData = offlineObject.GetAttributeSet(typeof(IGeneralBlockSourceData), false) as IGeneralBlockSourceData;
				if (generalBlockSourceData != null)
				{
					if (generalBlockSourceData.BlockType == BlockType.BlockContainer)
					{
						// Execute container modifications immediately
						IPlusDownloadItem block = LoadContextData.GetItem(downloadItem.Id);
						if (block != null)
						{
							block.Action = PlusDownloadAction.Insert;
						}
					}
					else
					{
						downloadableBlocks.Add(downloadItem.Id);
					}
				}
			}

			// Blocks present only online are handled the same way as error blocks.
			var onlineOnlyBlocks = from block in LoadContextData.DownloadItems.Values
									where block is PlusLoadContextData.PlusDownloadBlock && block.CompareState == PlusDownloadCompareState.OnlineOnly
									select block;
			foreach (IPlusDownloadItem downloadItem in onlineOnlyBlocks )
			{
				ICoreObject offlineObject = LoadContextData.OfflineModel.GetOfflineObject(downloadItem.Id);
				var generalBlockSourceData = offlineObject.GetAttributeSet(typeof(IGeneralBlockSourceData), false) as IGeneralBlockSourceData;
				if (generalBlockSourceData != null)
				{
					if (generalBlockSourceData.BlockType == BlockType.BlockContainer)
					{
						// Execute container modifications immediately
						IPlusDownloadItem block = LoadContextData.GetItem(downloadItem.Id);
						if (block != null)
						{
							block.Action = PlusDownloadAction.Insert;
						}
					}
					else
					{
						downloadableBlocks.Add(downloadItem.Id);
					}
				}
			}

			// In case of download everything all blocks not belonging to download objects as well
			// as all online only blocks are stored in the list + also all blocks belonging to a
			// download object with an error state
			if (LoadContextData.Command == PlusDownloadCommand.DownloadEverything)
			{
				// Only for a full download are unchanged blocks included as well, and every one of
				// them is also marked for structure traversal.
				var compareSameBlocks = from block in LoadContextData.DownloadItems.Values
										where block is PlusLoadContextData.PlusDownloadBlock && block.CompareState == PlusDownloadCompareState.Same
										select block;
				foreach (IPlusDownloadItem downloadItem in compareSameBlocks)
				{
					ICoreObject offlineObject = LoadContextData.OfflineModel.GetOfflineObject(downloadItem.Id);
					var generalBlockSourceData = offlineObject.GetAttributeSet(typeof(IGeneralBlockSourceData), false) as IGeneralBlockSourceData;
					if (generalBlockSourceData != null)
					{
						if (generalBlockSourceData.BlockType == BlockType.BlockContainer)
						{
							// Execute container modifications immediately
							IPlusDownloadItem block = LoadContextData.GetItem(downloadItem.Id);
							if (block != null)
							{
								block.Action = PlusDownloadAction.Insert;
							}
						}
						else
						{
							downloadableBlocks.Add(downloadItem.Id);
						}
					}
					// In case of download everything all blocks have to be traversed (especially flat blocks),
					// because equal blocks could be in unequal folders and hierarchies
					downloadItem.Action = PlusDownloadAction.StructureTraverse;
				}
			}
			// Sorting by id puts parents before children; adding a child before its container
			// fails and loses the relationship.
			downloadableBlocks.Sort();

			// Download the blocks
			foreach (OnlineID downloadableBlockID in downloadableBlocks)
			{
				// Ids that are not runtime ids cannot be fetched from the controller and are
				// skipped.
				OnlineRid onlineBlockID = downloadableBlockID as OnlineRid;
				if (onlineBlockID == null)
				{
					continue;
				}

				ICoreObject offlineBlock = LoadContextData.OfflineModel.GetOfflineObject(onlineBlockID);

				Object onlineBlock = null;
				// Delete the block from the PLC if it exists and it needs to be overwritten
				IPlusDownloadItem item = LoadContextData.GetItem(onlineBlockID);
				// A block marked Replace is deleted first so that the following lookup reports it
				// missing and a fresh block is created.
				if (item != null && item.Action == PlusDownloadAction.Replace)
				{
					errRet = LoadContext.LoadConnection.ClientSession.ProxyObjectRoot.GetObjectFromID((uint) onlineBlockID, ref onlineBlock);
					if (errRet.Succeeded)
					{
						m_PlcProgram.ObjectGuarded.DeleteChildObject(onlineBlock);
					}
				}

				errRet = LoadContext.LoadConnection.ClientSession.ProxyObjectRoot.GetObjectFromID((uint) onlineBlockID, ref onlineBlock);
				if (errRet.Code == OnlineErrorCode.Error_ObjectDoesNotExist)
				{
					errRet = CreateBlock(offlineBlock, ref onlineBlock);
                    // A block whose type the controller model does not know is skipped without
                    // failing the download.
                    if (errRet.Code == MCDErrorCode.UnknownMetaObject)
					{
						errRet = new Error();
						continue;
					}
					if (errRet.Failed)
					{
						// Failed to create the block... probably has errors
						return errRet;
					}
				}
				else if (errRet.Failed)
				{
					// Any other lookup failure skips the block and resets the error so it does not
					// become the return value.
					errRet = new Error();
					continue;
				}

				errRet = EStoAS(offlineBlock, SPLOMSPlusObject.Create(ref onlineBlock, false));

				if (errRet.Failed)
				{
					// Failed to transfer the data
					return errRet;
				}

				// Only newly created blocks, which are still in the preoccupied state, need to be
				// added to the program; existing ones are already placed.
				if (onlineBlock.ObjectState == ObjectStateType.ObscPraeoccupied)
				{
					ObjectPlacement placement = new ObjectPlacement
						{
							NewPosition = PlacementHint.PlaceAutomatic
						};

					// Add the block to the program object (with a technological name if possible)
					errRet = PlcProgram.ObjectGuarded.AddObject(onlineBlock, placement, new Siemens.Automation.OMSPlus.Managed.Composition());
					if (errRet.Failed)
					{
						// Failed to add the block
						return errRet;
					}
				}
			}

			return errRet;
		}

		/// <summary>
		/// (Abstract) Transforms the configured types.
		/// </summary>
		/// <returns></returns>
		internal override Error TransformConfiguredTypes()
		{
			// Retrieve the object ids of the blocks that have to be downloaded
			m_ListOfDownloadedBlocks = GenerateDownloadBlocksList(LoadContextData.DownloadItems, LoadContextData.OfflineModel);
			// The list only lives for the duration of the base call, because
			// IsConfiguredTypeOnlineOfflineDifferent reads it; outside that window it is null.
			try
			{
				return base.TransformConfiguredTypes();
			}
			finally
			{
				m_ListOfDownloadedBlocks = null;
			}
		}

		/// <summary>
		/// Determines if the offline and online data are different
		/// </summary>
		/// <param name="offlineObject">the offline object</param>
		/// <param name="offlineCFType">the offline configured-type</param>
		/// <param name="onlineCFTypeData">the online configured-types' data</param>
		/// <returns>true, if offline and online data are different</returns>
		protected override bool IsConfiguredTypeOnlineOfflineDifferent(ICoreObject offlineObject, Object offlineCFType,
			Dictionary<uint, UInt64[]> onlineCFTypeData)
		{
			if (offlineObject == null)
			{
				throw new ArgumentNullException("offlineObject");
			}

			if (offlineCFType == null)
			{
				throw new ArgumentNullException("offlineCFType");
			}

			if (onlineCFTypeData == null)
			{
				throw new ArgumentNullException("onlineCFTypeData");
			}

			UInt64 offlineIde = 0;

			using (Value offlineValue = new Value())
			{
				offlineCFType.GetVariable(new Aid((uint) OnlinePropertyID.CfTypeIDE), offlineValue);
				offlineValue.GetValue(ref offlineIde);
			}

			// Only the first entry of the online data array is compared with the offline identity;
			// a missing RID key throws KeyNotFoundException.
			if (offlineIde != onlineCFTypeData[offlineCFType.RID.RID][0])
			{
				// blocks are not equal
				return true;
			}
			// blocks are equal, they have to be checked if they need to be downloaded
			return m_ListOfDownloadedBlocks.Contains(offlineObject.Id);
		}

		/// <summary>
		/// Links the program cycle to the program interface
		/// </summary>
		/// <returns></returns>
		private Error LinkProgramCyclePI()
		{
			// Get the online program pi
			Object prgram_pi = null;
			Error errRet = PlcProgram.ObjectGuarded.GetObjectFromID((uint) RootOIDs.ProgramPI, ref prgram_pi);
			if (errRet.Failed)
			{
				return errRet;
			}

			// Get the single program cycle ob
			Object programCycleOB = null;
			errRet = LoadContext.LoadConnection.ClientSession.ProxyObjectRoot.GetObjectFromID((uint) RootOIDs.ProgramCycleOB,
				ref programCycleOB);

			// Only the "does not exist" case triggers a search by class; a successful direct
			// lookup is linked as found, and any other error is returned.
			if (errRet.Code == OnlineErrorCode.Error_ObjectDoesNotExist)
			{
				// no program cycle found under its fixed id, search for it by its class.
				// can happen that there is no program cycle, but event is configured
				// in any case it is actually no error
				int exploreCount = -1;
				Filter[] filters = new Filter[1];
				filters[0] = new Filter();
				filters[0].AID = new Aid();
				filters[0].Operation = FilterOperation.IsClass;
				errRet = filters[0].OperationValue.SetValue(new Rid(3150u));

				Object[] foundObjects = null;
				errRet = LoadContext.LoadConnection.ClientSession.Explore(new Rid((uint) RootOIDs.ProgramCycleOB), new Aid(), true,
					filters, null, ref foundObjects, ref exploreCount);
				if (errRet.Failed)
				{
					return errRet;
				}
				// No program cycle block found is not an error; errRet holds the successful
				// explore result here.
				if (foundObjects.Length == 0)
				{
					return errRet;
				}
				programCycleOB = foundObjects[0];
			}
			else if (errRet.Failed)
			{
				return errRet;
			}

			// add a link to the program cycle
			errRet = prgram_pi.AddLink(programCycleOB);
			// A link that already exists is accepted, so repeated downloads do not fail at this
			// step.
			if (errRet.Failed && errRet.Code != OnlineErrorCode.Error_Object_Linked)
			{
				return errRet;
			}
			return new Error();
		}


	    protected override void AddAdditionalDownloadItems()
	    {
	        var description = LoadContextData;
            var rid = RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.Default);
            // The source-info item is forced to Overwrite with an error compare state so it is
            // written on every download; it is only added when no item for that RID exists yet.
            if (!description.ChangeItem(rid, PlusDownloadAction.Overwrite, PlusDownloadCompareState.Error,
                    PlusDownloadCompareDescription.UnknownObject, PlusDownloadSyncDescription.Undefined))
	        {
                LoadContextData.DownloadItems.Add(rid, new PlusLoadContextData.PlusDownloadConstants(
                        rid,
                        PlusDownloadCompareState.Error,
                        PlusDownloadCompareDescription.UnknownObject,
                        PlusDownloadSyncDescription.Undefined,
                        PlusDownloadAction.Overwrite));
	        }
		}

	    /// <summary>
	    /// This variant has nothing to do for program changes or checksums and always reports
	    /// success.
	    /// </summary>
	    protected override Error TransformPlcProgramChange()
	    {
	        return new Error(ErrorCode.None);
	    }

        protected override Error TransformSoftwareChecksum()
        {
            return new Error(ErrorCode.None);
        }

        /// <summary>
		/// try to retrieve a transformer for the given mapper;
		/// </summary>
		/// <param name="mapper">the mapper to get the transformer for</param>
		/// <returns>the transformer or null, if none is available</returns>
		private ITransformerAdapter GetTransformer(IAsDataMapper mapper)
		{
			// A mapper of a deleted part can be null; EStoAS then reports NotExistToSmbl.
			if (mapper == null)
			{
				// can happen that a mapper of a deleted part gets passed
				// no mapping can be done in that case
				return null;
			}

		    // The first adapter whose class matches wins, either by class check or by the mapper's
		    // own RID equalling the class RID, so list order in InitInstance decides which adapter
		    // handles a mapper that fits several, such as a specific OB adapter before the general
		    // OB adapter.
		    return m_TransformerObjects.FirstOrDefault(transformer => mapper.IsClass(transformer.ClassRid) || mapper.RID.RID == transformer.ClassRid);
		}
		#endregion

	}

	#endregion
}
