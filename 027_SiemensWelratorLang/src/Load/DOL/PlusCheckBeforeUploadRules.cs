/*
 * Runs the checks that decide whether an upload from an online target, either a device or a card
 * reader, into the offline project target may go ahead. Each public Check method returns true to
 * let the upload continue. On false it has usually posted a dialog message through
 * m_DialogMessages, but CheckMddServiceIsAvailable and CheckIsNoStationUpload post none. Some
 * messages carry callbacks that later set ReadyForLoad or UploadAction once the user answers.
 * Shared state lives in the load context (command arguments, LoadData.ObjectsToLoad,
 * LoadConnection) and the upload context (UploadAction, version access, offline-deletion queries).
 * CheckBlockUploadMode writes UploadAction and three other checks branch on it, so the order in
 * which the caller runs the checks affects their results.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;

using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Meta;


using Siemens.Welrator.Lang.BlockLogic.DOL;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Upload;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Upload;
using Siemens.Welrator.Lang.Loader;
using Siemens.Welrator.Lang.ProgUnit.DOL;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.SplTagService;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.AssertException;

namespace Siemens.Welrator.Lang.Load.DOL
{
	/// <summary>
	/// Holds no mutable state of its own: every field is a readonly collaborator set once in the
	/// constructor, and all changes go to the upload context or the dialog messages.
	/// </summary>
	class PlusCheckBeforeUploadRules : IPlusCheckBeforeUploadRules
	{

		/// <summary>
		/// Supplies the load command and its arguments, the connection with online target, offline
		/// target and card reader slot, the objects to load, and the tag service.
		/// </summary>
		readonly IPlusLoadContext               m_PlusLoadContext;
		/// <summary>
		/// Upload-specific state: UploadAction, which is both read and written here, MddService,
		/// version access, and the queries for offline objects to delete or the matching offline
		/// block.
		/// </summary>
		readonly IPlusUploadContext             m_PlusUploadContext;

		/// <summary>
		/// Maps core objects to language objects (block type, name, state) and supplies feature
		/// sets and target info.
		/// </summary>
		readonly IIecplFacade                   m_IecplFacade;
		readonly ICoreExtensionServiceFacade    m_CoreExtensionFacade;

		/// <summary>
		/// Used only by CheckIsNoUnitUpload, to drop load objects that match their offline
		/// counterparts.
		/// </summary>
		readonly IPlusCheckBeforeUploadObjectFilter m_UploadObjectFilter;
		/// <summary>
		/// Collects the messages shown before upload; several checks attach callbacks that run when
		/// the user answers.
		/// </summary>
		readonly IPlusCheckBeforeUploadDialogMessages  m_DialogMessages;

		#region Globals
		#region Constructors

		/// <summary>
		/// The dependencies are stored without null checks, so a null one only fails when a check
		/// dereferences it.
		/// </summary>
		internal PlusCheckBeforeUploadRules(IPlusLoadContext loadContext,
											IPlusUploadContext uploadContext,
											IIecplFacade iecplFacade,
											ICoreExtensionServiceFacade coreExtensionFacade,
											IPlusCheckBeforeUploadObjectFilter uploadObjectFilter,
											IPlusCheckBeforeUploadDialogMessages dialogMessages
											)
		{
			m_PlusLoadContext = loadContext;
			m_PlusUploadContext = uploadContext;
			m_IecplFacade = iecplFacade;
			m_CoreExtensionFacade = coreExtensionFacade;
			m_UploadObjectFilter = uploadObjectFilter;
			m_DialogMessages = dialogMessages;
		}
		#endregion
		#endregion

		#region IPlusCheckBeforeUpload implementation

		public bool CheckOnlineAndProjectVersionCompatibility()
		{
			Version onlineEsVersion = m_PlusUploadContext.OmsAccess.GetOnlineESVersion();

			if (onlineEsVersion == new Version(0, 0, 0, 0))
			{
				return true; // ET200SP device do not allow upload of compiler version if required.
			}

			Version currentProjectVersion = GetOfflineTargetCompatibilityVersion();
			if (!IsVersionWithoutUpdatePartEqual(onlineEsVersion, currentProjectVersion))
			{
				// version mismatch, upload can not be performed:
				string currentVersionString = BuildVersionStringWithoutUpdatePart(onlineEsVersion);
				string requiredVersionString = BuildVersionStringWithoutUpdatePart(currentProjectVersion);

				// The message text depends on IsUploadFromCardReader, so a card reader source gets
				// its own wording.
				m_DialogMessages.AddMessage(m_PlusLoadContext.LoadConnection.OfflineTarget,
												"IecplInvalidProgramVersion",
												IsUploadFromCardReader() ? "BL_RELEASE_INVALID_VERSION_CARDREADER" : "BL_RELEASE_INVALID_VERSION",
												currentVersionString,
												requiredVersionString);
				return false;
			}
			return true;
		}


		/// <summary>
		/// Posts no message on failure, so reporting a missing service is up to the caller.
		/// </summary>
		public bool CheckMddServiceIsAvailable()
		{
			return m_PlusUploadContext.MddService != null;
		}


		/// <summary>
		/// Fails and posts a message when any command object is a folder with subtype
		/// "ProgramUnitsFolder"; when the command has no object list, the check passes.
		/// </summary>
		public bool CheckSoftwareUnitsFolderIsNotSelected()
		{
			IList<ICoreObject> commandObjects = GetLoadObjectsFromLoadCommand();
			// A null list covers both a missing CommandObjects argument and one that is not a List
			// of ICoreObject.
			bool isSoftwareUnitsFolder = commandObjects != null && commandObjects.Any(IsSoftwareUnitsFolder);
			if (isSoftwareUnitsFolder)
			{
				m_DialogMessages.AddMessage(m_PlusLoadContext.LoadConnection.OfflineTarget, "IecplRegenerateBlocks", "BL_UNITFOLDER_UPLOAD_NOT_SUPPORTED");
			}
			return !isSoftwareUnitsFolder;
		}

		/// <summary>
		/// Scans every load object without stopping at the first failure, so each unsupported block
		/// gets its own message. Objects without a language object, and DB and DBPARAM blocks, are
		/// skipped.
		/// </summary>
		public bool CheckAreBlocksToUploadSupported()
		{
			bool result = true;

			foreach (var onlineEsObject in m_PlusLoadContext.LoadData.ObjectsToLoad)
			{
				IIECPLObject iecplObject = m_IecplFacade.GetIECPLObject(onlineEsObject);
				if (iecplObject != null &&
					iecplObject.Blocktype != BlockClass.DB && iecplObject.Blocktype != BlockClass.DBPARAM)
				{

					var state = iecplObject.ObjectState;
					// A missing state is reported as a failed regeneration, and the version test
					// is skipped for that block.
					if (state == null)
					{
						result = false;
						m_DialogMessages.AddMessage(onlineEsObject, "IecplRegenerateBlocks", "BL_REGENERATE_BLOCK_FAILED", iecplObject.Name);
						continue;
					}

					// Fails only when both IsSupported and CanUpload are false; either one being
					// true lets the block through.
					if (state.IsSupported == false && state.CanUpload == false)
					{
						result = false;
						// The message shows the block name, the block's compatibility version read
						// from the online object, and the project version.
						m_DialogMessages.AddMessage(onlineEsObject, "IecplRegenerateBlocks", "BL_RELEASE_INVALID_BLOCK_VERSION", iecplObject.Name,
							m_IecplFacade.GetTargetInfo(onlineEsObject).CompatibilityVersion.ToVersion().ToString(),
							GetOfflineTargetCompatibilityVersion().ToString());
					}
				}
			}
			return result;
		}


		/// <summary>
		/// Returns false, without a message, only when the command argument "DeviceUpload" is the
		/// string "true" in any casing. A missing command or a non-string argument returns true,
		/// because the as-cast yields null.
		/// </summary>
		public bool CheckIsNoStationUpload()
		{
			if (m_PlusLoadContext.Command != null)
			{
				string isDeviceUpload = m_PlusLoadContext.Command.Arguments["DeviceUpload"] as string;
				return !string.Equals(isDeviceUpload, "true", StringComparison.InvariantCultureIgnoreCase);
			}
			return true;
		}


		/// <summary>
		/// Applies only to SwComplete uploads. If any offline object would be deleted, it asks for
		/// confirmation and returns false; ConfirmDeletionCallback then sets ReadyForLoad from the
		/// user's answer.
		/// </summary>
		public bool CheckIsNoCompleteUpload()
		{
			if (m_PlusUploadContext.UploadAction == PlusBlockConsistencyService.UploadActionEnum.SwComplete)
			{
				// upload into cleared target
				// -> check whether offline target is empty
				var offlineTarget = m_PlusLoadContext.LoadConnection.OfflineTarget;
				var blockService = m_CoreExtensionFacade.GetCommonService<IBlockService>(offlineTarget);

				// The deletion set is computed from all objects to load, with no filtering of
				// unchanged ones.
				var esObjectsToDelete = m_PlusUploadContext.GetOfflineEsObjectsToDelete(offlineTarget, m_PlusLoadContext.LoadData.ObjectsToLoad, blockService);
				if (esObjectsToDelete.Count != 0)
				{
					m_DialogMessages.AddMessage(offlineTarget, "UploadToEmptyProject", "BL_UPLOAD_TO_EMPTY_PROJECT", null, ConfirmDeletionCallback);
					return false;
				}
			}
			return true;
		}


		/// <summary>
		/// For every upload action except SwComplete, gathers names that would clash across
		/// software units. These are online objects named like an offline tag, tag table entries
		/// named like offline blocks or tags, and offline objects whose unit is not part of the
		/// upload. Any clash posts an error and fails.
		/// </summary>
		public bool CheckIsUnitUploadAllowed()
		{
			if (m_PlusUploadContext.UploadAction == PlusBlockConsistencyService.UploadActionEnum.SwComplete)
			{
				return true;
			}

			var offlineTarget = m_PlusLoadContext.LoadConnection.OfflineTarget;
			var unitService = m_CoreExtensionFacade.GetUnitService<ISplSwUnitManager>(offlineTarget);
			// Without a unit manager on the offline target there are no units to conflict, so the
			// check passes.
			if (unitService == null)
			{
				return true;
			}

			var blockService = m_CoreExtensionFacade.GetCommonService<IBlockService>(offlineTarget);

			var esObjectsToDeleteOverall = m_PlusUploadContext.GetOfflineEsObjectsToDelete(offlineTarget, m_PlusLoadContext.LoadData.ObjectsToLoad, blockService);
			// Starts from the deletion candidates; same-named offline tag tables are added below
			// so that they also get the unit-membership test.
			var processedOfflineEsObjectsInPlusLoadContext = new List<ICoreObject>(esObjectsToDeleteOverall);

			List<string> confictingNames = new List<string>();
			ICollection<ICoreObject> allTagTablesOfflineTarget = null;
			ITagCache allTagsOfflineTarget = null;
			foreach (var onlineEsObject in m_PlusLoadContext.LoadData.ObjectsToLoad)
			{
				// The tag cache is fetched once, on the first iteration, and never when
				// ObjectsToLoad is empty; the offline tag tables are fetched lazily in the same
				// way.
				if (allTagsOfflineTarget == null)
				{
					allTagsOfflineTarget = m_PlusLoadContext.TagService.GetAllTags(m_PlusLoadContext.LoadConnection.OfflineTarget);
				}

				// Objects that are not tag tables are checked by their own name against the
				// offline tags. Tag tables instead check every entry name against offline blocks
				// and UDTs and against offline tags.
				if (!onlineEsObject.IsTypeOf(Lang.Model.Blocks.OnlineEAMTZTagTableData.FullName))
				{				
					GetConflictNameOfOnlineIecplObjectAndOfflineTag(onlineEsObject, allTagsOfflineTarget, confictingNames);	
				}
				else
				{
					var onlineTagTable = m_CoreExtensionFacade.GetService<IOnlineTagTableBL>(onlineEsObject);
					GetConflictNamesOfBlocksAndUdts(onlineEsObject, onlineTagTable, confictingNames);
					GetConflictNamesOfTags( onlineEsObject, onlineTagTable, allTagsOfflineTarget, confictingNames);

					if (allTagTablesOfflineTarget == null)
					{
						allTagTablesOfflineTarget = m_PlusLoadContext.TagService.GetAllTagTables(offlineTarget);
					}
					// Only the first offline tag table with the same name, compared
					// case-insensitively, is added to the processed list.
					var offlineEsObject = allTagTablesOfflineTarget.FirstOrDefault(x => x.GetName().Equals(onlineEsObject.GetName(), StringComparison.InvariantCultureIgnoreCase));
					if (offlineEsObject != null)
					{
						processedOfflineEsObjectsInPlusLoadContext.Add(offlineEsObject);
					}
				}
			}
			// Whether a command object counts as a unit itself or as a unit's code element depends
			// on UploadAction; see GetOnlineUnitNamesOfAllLoadObjects.
			var onlineUnitNamesOfLoadedObject = GetOnlineUnitNamesOfAllLoadObjects();

			// An offline object conflicts when it belongs to a unit, has no online partner by link
			// or by name, and its unit name is missing from the uploaded unit names. The Contains
			// test uses the set's default, case-sensitive comparison.
			foreach (var esObjectToDelete in processedOfflineEsObjectsInPlusLoadContext)
			{
				var offlineIecplSwUnitCodeElement = m_CoreExtensionFacade.GetUnitService<ISplSwUnitCodeElement>(esObjectToDelete);

				if (offlineIecplSwUnitCodeElement?.Unit != null)
				{
					if (FindOnlinePartner(esObjectToDelete, blockService) == null)
					{
						// all other offline ES-objects
						if (!onlineUnitNamesOfLoadedObject.Contains(offlineIecplSwUnitCodeElement.Unit.Name))
						{
							// and also no corresponding SW-unit found ( -> unit will not be part of upload )
							confictingNames.Add(offlineIecplSwUnitCodeElement.Name);

						}
					}
				}
			}

			if (confictingNames.Count > 0)
			{
				// All collected names go into one message, which is marked as an error so that the
				// user cannot confirm past it.
				var message = m_DialogMessages.AddMessage(offlineTarget, "UploadToEmptyProject", "BL_UPLOAD_TO_CONFLICT_UNIT", "SelectiveUnitConflictNames", "PreviewTargetColumnText", confictingNames);
				m_DialogMessages.AssignErrorState(message);
				return false;
			}

			return true;
		}


		/// <summary>
		/// Unit uploads always stop here with false: either a "software is up to date" note or a
		/// deletion confirmation whose callback decides ReadyForLoad. All other actions pass.
		/// </summary>
		public bool CheckIsNoUnitUpload()
		{
			if (m_PlusUploadContext.UploadAction != PlusBlockConsistencyService.UploadActionEnum.Unit)
			{
				return true;
			}

			var offlineTarget = m_PlusLoadContext.LoadConnection.OfflineTarget;
			var blockService = m_CoreExtensionFacade.GetCommonService<IBlockService>(offlineTarget);
			// Two copies let the loop enumerate the untouched list while the filter removes
			// entries from the other, so nothing is modified during enumeration.
			List<ICoreObject> filteredObjectsToUpload = new List<ICoreObject>(m_PlusLoadContext.LoadData.ObjectsToLoad);
			List<ICoreObject> unchangedObjectsToUpload = new List<ICoreObject>(m_PlusLoadContext.LoadData.ObjectsToLoad);
			foreach (var objectToLoad in unchangedObjectsToUpload)
			{
				m_UploadObjectFilter.RemoveEqualObject(PlusBlockConsistencyService.UploadActionEnum.None, objectToLoad, filteredObjectsToUpload);
			}
			var esObjectsToDelete = m_PlusUploadContext.GetOfflineEsObjectsToDelete(offlineTarget, filteredObjectsToUpload, blockService);

			// "Up to date" requires all three to be empty: nothing to delete, nothing left after
			// filtering, and no modified units among the selected ones.
			if (esObjectsToDelete.Count == 0 && filteredObjectsToUpload.Count == 0 && GetModifiedUnitsToUpload(offlineTarget).Count == 0)
			{
				m_DialogMessages.AddMessage(offlineTarget, "IecplRegenerateBlocks", "BL_SW_IS_UPTODATE");
			}
			else
			{
				// The category line is expanded so that the confirmation is visible without user
				// action.
				var categoryLine = m_DialogMessages.GetOrCreateCategoryLine("UploadToEmptyProject");
				m_DialogMessages.AddMessage(offlineTarget, categoryLine, "BL_UPLOAD_TO_EMPTY_UNIT", null, ConfirmDeletionCallback);
				m_DialogMessages.ExpandCategoryLine(categoryLine);
			}
			return false;
		}

		/// <summary>
		/// Only when the command selects a tag table or a controller tags folder does the offline
		/// target's feature set have to report online tag table support; otherwise the check
		/// passes.
		/// </summary>
		public bool CheckAreTagTablesSupported()
		{
			var offlineTarget = m_PlusLoadContext.LoadConnection.OfflineTarget;
			if (UploadObjectsContainTagTables())
			{
				var featureSetProvider = m_IecplFacade.GetPlcFeatureSetProvider(offlineTarget);
				if (!featureSetProvider.GetFeatureSet<IExternalFeatureSet>().IsOnlineTagTableSupported)
				{
					m_DialogMessages.AddMessage(offlineTarget, "IecplRegenerateTagTables", "BL_TAGTABLE_UPLOAD_NOT_SUPPORTED");
					return false;
				}
			}
			return true;
		}


		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Allow double to have better readable code")]
		public bool CheckLoadObjectsExist()
		{
			// With nothing to load, an "up to date" message is shown and the upload stops.
			if (m_PlusLoadContext.LoadData.ObjectsToLoad.Count == 0)
			{
				var offlineTarget = m_PlusLoadContext.LoadConnection.OfflineTarget;
				m_DialogMessages.AddMessage(offlineTarget, "IecplRegenerateBlocks", "BL_SW_IS_UPTODATE");
				return false;
			}
			return true;
		}


		/// <summary>
		/// For each object with no offline counterpart, looks up an offline block of any class with
		/// the same name. If exactly one of the two is a UDT, it reports the first such pair and
		/// returns false.
		/// </summary>
		public bool CheckBlockAndUdtNameConflict()
		{
			var offlineTarget = m_PlusLoadContext.LoadConnection.OfflineTarget;
			ISplOnlineService onlineService = m_CoreExtensionFacade.GetCommonService<ISplOnlineService>(offlineTarget);
			IBlockService blockService = m_CoreExtensionFacade.GetCommonService<IBlockService>(offlineTarget);

			foreach (ICoreObject onlineEsObject in m_PlusLoadContext.LoadData.ObjectsToLoad)
			{
				// check whether similar object is found in the offline target

				if (onlineService.FindOfflineObject(onlineEsObject) == null)
				{
					// upload of new object -> check blockService whether an object with the same name
					// but another kind (block <-> UDT) is available in
					// download target.

					var offlineObject = blockService.FindBlockByName(offlineTarget, BlockClass.Undefined, onlineEsObject.GetName());
					if (offlineObject != null)
					{
						var onlineIecplObject = m_IecplFacade.GetIECPLObject(onlineEsObject);
						var offlineIecplObject = m_IecplFacade.GetIECPLObject(offlineObject);

						// When either side has no language object, the pair is not compared.
						if (onlineIecplObject != null && offlineIecplObject != null)
						{
							bool onlineIsUdt = onlineIecplObject.Blocktype == BlockClass.UDT;
							bool offlineIsUdt = offlineIecplObject.Blocktype == BlockClass.UDT;
							if(onlineIsUdt != offlineIsUdt)
							{
								m_DialogMessages.AddMessage(offlineTarget, "IecplRegenerateBlocks", "BL_UPLOAD_BLOCK_UDT_MISMATCH", onlineIecplObject.Name);
								return false;
							}
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Asks the user to choose overwrite or rename when any non-tag-table object is
		/// UncompilableOrDirty, or any online block has an upload-relevant offline block.
		/// </summary>
		public bool CheckBlockUploadMode()
		{
			var offlineTargetEAMTZ = m_PlusLoadContext.LoadConnection.OfflineTarget;
			if (IsAtLeastOneBlockOnlineOfflineDifferent() || HasAtLeastOneOnlineBlockAnOfflinePartner(offlineTargetEAMTZ))
			{
				var loadMessage = m_DialogMessages.AddMessage(offlineTargetEAMTZ, "BL_OVERWRITE_OR_RENAME", "UploadMessage_Question", null, ChooseBlockUploadModeCallback);
				m_DialogMessages.AssignRequestState(loadMessage);
				// Overwrite is set as the default before the user answers;
				// ChooseBlockUploadModeCallback may later switch it to RenameBlocks.
				m_PlusUploadContext.UploadAction = PlusBlockConsistencyService.UploadActionEnum.OverwriteBlocks;
				return false;
			}
			return true;
		}

		#endregion IPlusCheckBeforeUpload implementation


		#region Private methods

		/// <summary>
		/// Recurses into the children of each folder, taken by reference, so nested folders are
		/// searched to any depth; the search stops at the first document handle found.
		/// </summary>
		private static bool IsDocumentSelected(IList<ICoreObject> loadObjects)
		{
			if (IsObjectTypeDocument(loadObjects))
			{
				return true;
			}

			foreach (var loadObject in loadObjects)
			{
				if (loadObject.IsTypeOf(typeof(FolderData)))
				{
					var listOfObjects = loadObject.GetLinkedObjects(CoreObject.Children, GetLinkedObjectsFlags.ByReference).Cast<ICoreObject>().ToList();
					if (IsDocumentSelected(listOfObjects))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Both online and offline document handle types count.
		/// </summary>
		private static bool IsObjectTypeDocument(IList<ICoreObject> loadObjects)
		{
			return loadObjects.Any(loadObject => loadObject.IsTypeOf(typeof(Lang.Model.Online.Documents.OnlineDocumentHandleData)) || loadObject.IsTypeOf(typeof(Lang.Model.Documents.DocumentHandleData)));
		}

		/// <summary>
		/// Tag tables are skipped; an object without a status service yields a null state, which
		/// never equals UncompilableOrDirty.
		/// </summary>
		private bool IsAtLeastOneBlockOnlineOfflineDifferent()
		{
			return
					m_PlusLoadContext.LoadData.ObjectsToLoad.Where(onlineEsObject => !onlineEsObject.IsTypeOf(Lang.Model.Blocks.OnlineEAMTZTagTableData.FullName))
					 .Select(onlineEsObject => m_CoreExtensionFacade.GetService<IOfflineOnlineStatus>(onlineEsObject)?.CompareState)
					 .Any(compareState => compareState == OnlineCompareState.UncompilableOrDirty);
		}

		/// <summary>
		/// Check, whether there is at least one online block with an offline partner. Function
		/// can only be called, if the download target consists of a "real" PLC (in that case, the
		/// download target is the offline partner of the PLC.
		/// </summary>
		/// <param name="offlineTarget"></param>
		/// <returns></returns>
		private bool HasAtLeastOneOnlineBlockAnOfflinePartner(ICoreObject offlineTarget)
		{
			IBlockService blockService = m_CoreExtensionFacade.GetCommonService<IBlockService>(offlineTarget);

			foreach (ICoreObject onlineEsObject in m_PlusLoadContext.LoadData.ObjectsToLoad)
			{
				if (!onlineEsObject.IsTypeOf(Lang.Model.Blocks.OnlineEAMTZTagTableData.FullName))
				{

					// The upload context decides which offline block is relevant; the first
					// non-null hit ends the scan.
					var offlineEsObject = m_PlusUploadContext.GetUploadRelevantOfflineBlock(offlineTarget, onlineEsObject, blockService);
					if (offlineEsObject != null)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Returns false when the CommandObjects argument is missing or not a List of ICoreObject;
		/// otherwise true on the first tag table or controller tags folder (including its subfolder
		/// subtype).
		/// </summary>
		private bool UploadObjectsContainTagTables()
		{
			var commandObjects = m_PlusLoadContext.Command.Arguments["CommandObjects"] as List<ICoreObject>;
			if (commandObjects == null)
			{
				return false;
			}
			foreach (var commandObject in commandObjects)
			{
				if (commandObject.IsTypeOf(EAMTZTagTableData.FullName))
				{
					return true;
				}
				if (commandObject.IsTypeOf(FolderData.FullName))
				{
					string folderSubType = commandObject.GetAttributeSet<ICoreAttributes>().Subtype;
					if (folderSubType == "ControllerTagsFolder" || folderSubType == "ControllerTagsFolder.Subfolder")
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Starts from all non-default units selected in the command and removes those whose
		/// offline unit reports a valid OnlineOwnCompareState of Uncompilable or OnlyUnitExistent.
		/// Units without that property stay in the result as modified.
		/// </summary>
		private IList<ISplSwUnit> GetModifiedUnitsToUpload(ICoreObject offlineTarget)
		{
			// option: consider only upload relevant units for the consitency status:
			IList<ISplSwUnit> unitsToUpload = GetUnitsToUpload();
			IList<ISplSwUnit> modifiedUnits = new List<ISplSwUnit>(unitsToUpload);

			var commonSplOnlineService = m_CoreExtensionFacade.GetCommonService<ISplOnlineService>(offlineTarget);
			foreach (var swUnitToUpload in unitsToUpload)
			{
				ISplSwUnit offlinePartnerUnit = null;
				// Online unit objects are first mapped to their offline partner, because the
				// property container is only read from the offline unit.
				if (((IBusinessLogicObject)swUnitToUpload).CoreObject.IsOnlineObject())
				{
					// interface can only be retrieved for offline objects:
					offlinePartnerUnit = m_CoreExtensionFacade.GetUnitService<ISplSwUnit>(commonSplOnlineService?.FindOfflineObject(((IBusinessLogicObject)swUnitToUpload).CoreObject));
				}
				else
				{
					offlinePartnerUnit = swUnitToUpload;
				}

				var propertyContainer = m_CoreExtensionFacade.GetService<IPropertyContainer>(offlinePartnerUnit);
				var onlineOwnCompareProperty = propertyContainer?["OnlineOwnCompareState"];

				if (onlineOwnCompareProperty != null)
				{
					// The direct cast requires the property value to be a
					// PropertyCompareStateInfo.
					var onlineOwnCompareStateInformation = (Siemens.Welrator.PlcLanguages.BlockLogic.Online.PropertyCompareStateInfo)onlineOwnCompareProperty.PropertyValue;
					if (onlineOwnCompareStateInformation.StateValid)
					{
						if (onlineOwnCompareStateInformation.CompareState == OnlineCompareState.Uncompilable ||
							onlineOwnCompareStateInformation.CompareState == OnlineCompareState.OnlyUnitExistent)
						{
							// unit not to be considered in consistency check
							modifiedUnits.Remove(swUnitToUpload);
						}
					}
				}
			}
			return modifiedUnits;
		}

		/// <summary>
		/// Collects the units behind the command objects, skipping objects without a unit and the
		/// default unit.
		/// </summary>
		private IList<ISplSwUnit> GetUnitsToUpload()
		{
			IList<ISplSwUnit> result = new List<ISplSwUnit>();
			var commandObjects = GetLoadObjectsFromLoadCommand();
			if (commandObjects != null)
			{
				foreach (var obj in commandObjects)
				{
					ISplSwUnit unit = m_CoreExtensionFacade.GetUnitService<ISplSwUnit>(obj);
					if (unit != null && !unit.IsDefaultUnit)
					{
						result.Add(unit);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Collects names into a set, so a unit selected through several objects appears once;
		/// objects with no unit name are skipped.
		/// </summary>
		private HashSet<string> GetOnlineUnitNamesOfAllLoadObjects()
		{
			HashSet<string> onlineUnits = new HashSet<string>();
			var commandObjects = GetLoadObjectsFromLoadCommand();
			if (commandObjects != null)
			{
				foreach (var obj in commandObjects)
				{
					ICoreObject onlineObject = obj;
					if (onlineObject != null)
					{
						// Unit uploads select units directly, so the object's own unit name is
						// used; otherwise the name of the unit that owns the code element is used.
						var objName = m_PlusUploadContext.UploadAction == PlusBlockConsistencyService.UploadActionEnum.Unit ?
										m_CoreExtensionFacade.GetUnitService<ISplSwUnit>(onlineObject)?.Name :
										m_CoreExtensionFacade.GetUnitService<ISplSwUnitCodeElement>(onlineObject)?.Unit?.Name;

						if (objName != null)
						{
							onlineUnits.Add(objName);
						}
					}
				}
			}
			return onlineUnits;
		}


		/// <summary>
		/// Adds each entry name of the online tag table that exists as an offline tag whose table
		/// belongs to a different unit, compared case-insensitively. For example, an entry "Speed"
		/// found in an offline table of unit "A" conflicts when the online table is in unit "B", or
		/// when the online table has no unit.
		/// </summary>
		private void GetConflictNamesOfTags(ICoreObject onlineEsObject, IOnlineTagTableBL onlineTagTable, ITagCache allOfflineTags, List<string> conflictNames)
		{
			string onlineUnitName = m_CoreExtensionFacade.GetUnitService<ISplSwUnitCodeElement>(onlineEsObject)?.Unit?.Name;

			conflictNames.AddRange(onlineTagTable.TagAndConstantNames
												 .Select(onlineTagNameToCheck => new { onlineTagNameToCheck, offlineTag = allOfflineTags.FindTag(onlineTagNameToCheck) })
												 .Where(b => b.offlineTag != null)
												 .Select(b => new { b, offlineUnitName = m_CoreExtensionFacade.GetUnitService<ISplSwUnitCodeElement>(b.offlineTag.TagTable).Unit.Name })
												 .Where(b => !string.Equals(b.offlineUnitName, onlineUnitName, StringComparison.InvariantCultureIgnoreCase))
												 .Select(b => b.b.onlineTagNameToCheck));
		}

		/// <summary>
		/// Same rule as GetConflictNamesOfTags, but the entry names are looked up as offline blocks
		/// of any class instead of tags.
		/// </summary>
		private void GetConflictNamesOfBlocksAndUdts(ICoreObject onlineEsObject, IOnlineTagTableBL onlineTagTable, List<string> conflictNames)
		{
			string onlineUnitName = m_CoreExtensionFacade.GetUnitService<ISplSwUnitCodeElement>(onlineEsObject)?.Unit?.Name;

			IBlockService blockService = m_CoreExtensionFacade.GetCommonService<IBlockService>(m_PlusLoadContext.LoadConnection.OfflineTarget);

			conflictNames.AddRange(onlineTagTable.TagAndConstantNames
												 .Select(onlineTagNameToCheck => new { onlineTagNameToCheck, offlineEsObject = blockService.FindBlockByName(m_PlusLoadContext.LoadConnection.OfflineTarget, BlockClass.Undefined, onlineTagNameToCheck) })
												 .Where(b => b.offlineEsObject != null)
												 .Select(b => new { b.onlineTagNameToCheck, offlineUnitCodeElement = m_CoreExtensionFacade.GetUnitService<ISplSwUnitCodeElement>(b.offlineEsObject) })
												 .Where(b => !string.Equals(b.offlineUnitCodeElement.Unit.Name, onlineUnitName, StringComparison.InvariantCultureIgnoreCase))
												 .Select(b => b.onlineTagNameToCheck));
		}

		/// <summary>
		/// Adds the object's name when an offline tag with that name lives in a unit other than the
		/// object's own unit.
		/// </summary>
		private void GetConflictNameOfOnlineIecplObjectAndOfflineTag(ICoreObject onlineEsObject, ITagCache allOfflineTags, List<string> conflictNames)
		{
			var iecplObj = m_IecplFacade.GetIECPLObject(onlineEsObject);
			if (iecplObj != null)
			{
				var offlineTag = allOfflineTags.FindTag(iecplObj.Name);
				if (offlineTag != null)
				{
					string offlineUnitName = m_CoreExtensionFacade.GetUnitService<ISplSwUnitCodeElement>(offlineTag.TagTable).Unit.Name;
					string onlineUnitName = iecplObj.UnitCodeElement.Unit.Name;
					if (!string.Equals(offlineUnitName, onlineUnitName, StringComparison.InvariantCultureIgnoreCase))
					{
						conflictNames.Add(iecplObj.Name);
					}
				}
			}
		}

		/// <summary>
		/// Looks for a linked online partner first; if there is none, it looks for a block with the
		/// same type and name on the online target.
		/// </summary>
		private ICoreObject FindOnlinePartner(ICoreObject offlineObject, IBlockService blockService)
		{
			var result = FindOnlinePartner(offlineObject);
			if (result != null)
			{
				return result;
			}

			// Identical symbol names are not allowed between one offline and one online block.      
			// We are checking if a given Block is in the target by name and memory layout. This is because 
			// we allow to delete a Block or change symbol names in a Block.

			// check if we find an equal block in the online target block tree (e.g. on the device):
			var iecplObject = m_IecplFacade.GetIECPLObject(offlineObject);
			// The name lookup needs an online target, so for card reader uploads only a linked
			// partner is found.
			if (iecplObject != null && m_PlusLoadContext.LoadConnection.OnlineTarget != null)
			{
				var onlineObject = blockService.FindBlockByName(m_PlusLoadContext.LoadConnection.OnlineTarget,
																iecplObject.Blocktype,
																iecplObject.Name);

				var unitName = m_CoreExtensionFacade.GetUnitService<ISplSwUnitCodeElement>(onlineObject)?.Unit?.Name;
				var offlineUnitName = m_CoreExtensionFacade.GetUnitService<ISplSwUnitCodeElement>(offlineObject)?.Unit?.Name;
				// Returns the found block only when the unit names match case-insensitively; a
				// same-named block in another unit is not treated as a partner.
				if (string.Compare(offlineUnitName, unitName, StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					return onlineObject;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns null without a lookup when the service says this object type has no online
		/// partner type.
		/// </summary>
		private ICoreObject FindOnlinePartner(ICoreObject offlineObject)
		{
			ISplOnlineService commonSplOnlineService = m_CoreExtensionFacade.GetCommonService<ISplOnlineService>(offlineObject);

			if (!commonSplOnlineService.HasOnlinePartnerType(offlineObject))
			{
				return null;
			}

			return commonSplOnlineService.FindOnlineObject(offlineObject);
		}

		/// <summary>
		/// Always returns true; the user's answer travels through ReadyForLoad. An input value of
		/// "true" in any casing resets the status to Unknown so loading can continue. Null or any
		/// other value, which includes closing the dialog, sets CheckFailed.
		/// </summary>
		private bool ConfirmDeletionCallback(ILoadMessage message)
		{
			if (message.Parent.InputValue != null && message.Parent.InputValue.ToLower(CultureInfo.InvariantCulture) == "true")
			{
				// Load Confirmation was checked -> proceed with download
				message.Parent.ReadyForLoad = LoadMessageStatus.Unknown;
			}
			else
			{
				// accept "no" as well as hitting escape or close "x" in dialog as "no" 
				// stop download:
				message.Parent.ReadyForLoad = LoadMessageStatus.CheckFailed;
			}
			return true;
		}

		/// <summary>
		/// A selected resource id of "Overwrite" or "Rename" sets the matching action; any other
		/// choice keeps the action set before the question. ReadyForLoad is reset to Unknown in
		/// every case.
		/// </summary>
		private bool ChooseBlockUploadModeCallback(ILoadMessage message)
		{
			if (message.Parent.SelectedComboboxItemText.ResourceId.Equals("Overwrite"))
			{
				m_PlusUploadContext.UploadAction = PlusBlockConsistencyService.UploadActionEnum.OverwriteBlocks;
			}
			if (message.Parent.SelectedComboboxItemText.ResourceId.Equals("Rename"))
			{
				m_PlusUploadContext.UploadAction = PlusBlockConsistencyService.UploadActionEnum.RenameBlocks;
			}

			message.Parent.ReadyForLoad = LoadMessageStatus.Unknown;
			return true;
		}

		private string BuildVersionStringWithoutUpdatePart(Version version)
		{
			if (version.Major == 10) // FW4 = '10' -> determine, whether this is a FW4-project, based on the major version
			{
				// string representation only includes major and minor version:
				return "10.5";
			}

			if (version.Major == 18 && version.Build == 1) // TIA 18 -> does not exist on device, version is "18.0.0.1" (estimated), but has to be displayed as "V18"
			{
				return "18";
			}

			// String representation: V'Major'.'Minor'.'Build'
			var target = new Version(version.Major, version.Minor, version.Build, 0);
			var versionString = VersionConverter.ConvertToFullVersionString(target);
			versionString = versionString.Substring(1); // remove the 'V'
			return versionString;
		}

		/// <summary>
		/// The revision is ignored, so versions differing only in the fourth part count as equal.
		/// </summary>
		bool IsVersionWithoutUpdatePartEqual(Version onlineEsVersion, Version currentProjectVersion)
		{
			if (onlineEsVersion.Major == currentProjectVersion.Major &&
				onlineEsVersion.Minor == currentProjectVersion.Minor &&
				onlineEsVersion.Build == currentProjectVersion.Build)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// A card reader upload is recognised by a missing online target together with a set card
		/// reader slot.
		/// </summary>
		private bool IsUploadFromCardReader()
		{
			return m_PlusLoadContext.LoadConnection.OnlineTarget == null
				&& m_PlusLoadContext.LoadConnection.CardReaderSlot != null;
		}

		/// <summary>
		/// Read from the offline target's feature set; also used as the project version shown in
		/// CheckAreBlocksToUploadSupported.
		/// </summary>
		private Version GetOfflineTargetCompatibilityVersion()
		{
			var featureSetProvider = m_IecplFacade.GetPlcFeatureSetProvider(m_PlusLoadContext.LoadConnection.OfflineTarget);
			var compatibilityFeatureSet = featureSetProvider.GetFeatureSet<IProjectCompatibilityFeatureSet>();
			return compatibilityFeatureSet.ProjectVersion();
		}
		
		/// <summary>
		/// Returns null when the CommandObjects argument is missing or not a List of ICoreObject;
		/// every caller checks for null.
		/// </summary>
		private IList<ICoreObject> GetLoadObjectsFromLoadCommand()
		{
			List<ICoreObject> result = null;
			ICommand command = m_PlusLoadContext.Command;
			if (command.Arguments["CommandObjects"] != null)
			{
				result = command.Arguments["CommandObjects"] as List<ICoreObject>;
			}
			return result;
		}

		/// <summary>
		/// The subtype comparison is ordinal and case-sensitive.
		/// </summary>
		private bool IsSoftwareUnitsFolder(ICoreObject objectToTest)
		{
			return objectToTest.IsTypeOf(FolderData.FullName) &&
				   objectToTest.GetAttributeSet<ICoreAttributes>().Subtype == "ProgramUnitsFolder";
		}
		#endregion
	}
}
