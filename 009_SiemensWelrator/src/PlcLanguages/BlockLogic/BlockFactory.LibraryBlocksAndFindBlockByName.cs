/*
 * Creates data blocks and organization blocks from library types, and resolves blocks by runtime
 * id or by name on online and offline targets, as part of the block factory. Library-based
 * creation gathers attribute values into a NameObjectCollection of initial values, picks the
 * parent folder and the library part, and then hands off to the shared data block or organization
 * block creation helpers. Name lookups first check whether the name is a library reference and
 * then whether the software target is online. The runtime id lookup depends on the static table
 * that the type constructor fills.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Location.Services;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Metadata;
using Siemens.Automation.ObjectFrame.Schema;
using Siemens.Automation.Openness.State;
using Siemens.Automation.Opns.Mapper;
using Siemens.Automation.Opns.ObjectModel;
using Siemens.Automation.OnlineAccess;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.Utilities;
using Siemens.Automation.Wizard.Services;
using Siemens.Welrator.Data.Comprimizer.Domain.Services;
using Siemens.Welrator.Data.Decomprimizer.Domain;
using Siemens.Welrator.Data.Decomprimizer.Domain.Services;
using Siemens.Welrator.Diagnose.Domain;
using Siemens.Welrator.Hmi.Domain.Services;
using Siemens.Welrator.Hmi.Utilities.Plan;
using Siemens.Welrator.Hmi.Utilities.Plan.Xml;
using Siemens.Welrator.Lang.Block.Compiler;
using Siemens.Welrator.Lang.Block.OutputAdaptor;
using Siemens.Welrator.Lang.BlockHandling;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.Finder;
using Siemens.Welrator.Lang.BlockLogic;
using Siemens.Welrator.Lang.Blocks;
using Siemens.Welrator.Lang.Blocks.Allocation;
using Siemens.Welrator.Lang.Blocks.DAC;
using Siemens.Welrator.Lang.Blocks.Interface;
using Siemens.Welrator.Lang.Blocks.Interface.Enums;
using Siemens.Welrator.Lang.Blocks.Notification;
using Siemens.Welrator.Lang.Blocks.Source;
using Siemens.Welrator.Lang.Build;
using Siemens.Welrator.Lang.CallStructure;
using Siemens.Welrator.Lang.DataTypes;
using Siemens.Welrator.Lang.DataTypes.Attributes;
using Siemens.Welrator.Lang.Diagnose;
using Siemens.Welrator.Lang.DiagnosticServices;
using Siemens.Welrator.Lang.Documents;
using Siemens.Welrator.Lang.DOLInternal.ABContainerHandling;
using Siemens.Welrator.Lang.ECAD.Converter.Wizard.Services;
using Siemens.Welrator.Lang.Folders;
using Siemens.Welrator.Lang.GraphML.LL;
using Siemens.Welrator.Lang.GraphML.LL.Model;
using Siemens.Welrator.Lang.GraphML.LL.Model.Metadata;
using Siemens.Welrator.Lang.GraphML.LL.StructuredText;
using Siemens.Welrator.Lang.GraphML.LL.Xml;
using Siemens.Welrator.Lang.GraphML.Services;
using Siemens.Welrator.Lang.HWCommunication.APILib.Impl.Organizations;
using Siemens.Welrator.Lang.IDBConvertion;
using Siemens.Welrator.Lang.Infrastructure.Internal;
using Siemens.Welrator.Lang.Infrastructure.Internal.Services;
using Siemens.Welrator.Lang.KOPDiagram;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.AccessViaTarget;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.AccessViaTarget.SystemFunctions;
using Siemens.Welrator.Lang.Loader.Core;
using Siemens.Welrator.Lang.Loader.Extern;
using Siemens.Welrator.Lang.Loader.IO;
using Siemens.Welrator.Lang.Loader.Persist.Multibackup;
using Siemens.Welrator.Lang.Loader.Persist.MultiBackup;
using Siemens.Welrator.Lang.Loader.ProgramMigration;
using Siemens.Welrator.Lang.MasterCopy;
using Siemens.Welrator.Lang.Migration;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.DataTypes;
using Siemens.Welrator.Lang.Model.Reporting;
using Siemens.Welrator.Lang.Model.Symbols;
using Siemens.Welrator.Lang.OOC;
using Siemens.Welrator.Lang.OptimizedTripleVar;
using Siemens.Welrator.Lang.Pack;
using Siemens.Welrator.Lang.PackAndGo;
using Siemens.Welrator.Lang.ParsedStLayouter;
using Siemens.Welrator.Lang.PartialInterfaceUpdate.DOLInternal;
using Siemens.Welrator.Lang.Platform.Internal.Transfer;
using Siemens.Welrator.Lang.ProDiagSv.Interfaces;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.ProjPlc;
using Siemens.Welrator.Lang.Reconnect;
using Siemens.Welrator.Lang.Replace;
using Siemens.Welrator.Lang.Safety.Graph;
using Siemens.Welrator.Lang.Safety.Widgets;
using Siemens.Welrator.Lang.SimaticBlocksPublish;
using Siemens.Welrator.Lang.Structured;
using Siemens.Welrator.Lang.SwTarget.HwcnDataMap;
using Siemens.Welrator.Lang.Symbols.Internal;
using Siemens.Welrator.Lang.Symbols.Internal.Converter;
using Siemens.Welrator.Lang.Symbols.Internal.DataTypes;
using Siemens.Welrator.Lang.Symbols.Internal.Utilities;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Toolbox.DotNet.Collections;
using Siemens.Welrator.Lang.Toolbox.SafeHandling;
using Siemens.Welrator.Lang.Toolbox.Tia;
using Siemens.Welrator.Lang.Toolbox.TraceLog;
using Siemens.Welrator.Lang.Transforms;
using Siemens.Welrator.Lang.Types.DOLExternal.DAC;
using Siemens.Welrator.Lang.Types.DOLExternal.DataTags;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.UserDataTypes;
using Siemens.Welrator.MasterCopy;
using Siemens.Welrator.NetSoftware.ConfigurationRuntime.Project.ConfigurationInterface;
using Siemens.Welrator.PlcLanguages.BlockHandling.Core.Interfaces.ABContainers;
using Siemens.Welrator.PlcLanguages.BlockHandling.EventManager;
using Siemens.Welrator.PlcLanguages.BlockHandling.Generation.Helpers;
using Siemens.Welrator.PlcLanguages.BlockHandling.Generation.Misc;
using Siemens.Welrator.PlcLanguages.BlockHandling.Generation.Symbols;
using Siemens.Welrator.PlcLanguages.BlockLogic.ABContainerHandling;
using DatablockType = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType;
using DataBlockTechnology = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DataBlockTechnology;
using static Siemens.Welrator.PlcLanguages.BlockLogic.Constants;
using Siemens.Welrator.PlcLanguages.BlockLogic.CrossReferences;
using Siemens.Welrator.PlcLanguages.BlockLogic.Files.DPB;
using Siemens.Welrator.PlcLanguages.BlockLogic.SourceServices;
using Siemens.Welrator.PlcLanguages.BlockLogic.SourceServices.Generator.LegacySrcServicesPolyfill;
using Siemens.Welrator.PlcLanguages.BlockLogic.SourceServices.Generator.Oscat;
using Siemens.Welrator.PlcLanguages.PackAndGo.Archiver.Environment;
using Siemens.Welrator.PlcLanguages.PackAndGo.Building;
using Siemens.Welrator.PlcLanguages.PackAndGo.Frontend.Commands.Archive;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.PLInternal.Language;
using Siemens.Welrator.PlcLanguages.PLInternal.Language.Environments;
using Siemens.Welrator.PlcLanguages.PLInternal.Language.Environments.Interface;
using Siemens.Welrator.PlcLanguages.PLInternal.WriteProtection.TargetStore;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.DOLExternal.Blocks;
using Siemens.Welrator.PlcLanguages.Public.DOLExternal.Generation.PreCompile;
using Siemens.Welrator.PlcLanguages.Public.DOLExternal.MessageAndLog;
using Siemens.Welrator.PlcLanguages.Skeleton;
using Siemens.Welrator.PlcLanguages.Transformation.Transformer.Block;
using Siemens.Welrator.PlcLanguages.Transformation.Transformer.IdbToMc;
using Siemens.Welrator.PlcLanguages.Transformation.Transformer.Instance;
using Siemens.Welrator.PlcLanguages.Transformation.Transformer.OB;
using Siemens.Welrator.PlcLanguages.Transformation.Transformer.OBS;
using Siemens.Welrator.PlcLanguages.Transformation.Transformer.SourceRepository;
using Siemens.Welrator.PlcLanguages.Transformation.Transformer.Templates;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.EventManager;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Simbase.Projection;
using Siemens.Welrator.SimObjectQueries;
using Siemens.Welrator.Telegram.Impl.Services.ApplicationPort;
using Siemens.Welrator.Telegram.Impl.Services.Configuration;
using Siemens.Welrator.WinLC.UmacUnits.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	internal partial class BlockFactory : IBlockLookupLegacy, IBlockEventsLegacy, IObjectChangedHook, ICoreHook, IDeletingHook, IDeleteHook, ICommandTarget, IBusinessLogicObjectFactory, IDlc, IBlockServiceInternal, IBlockService, IBlockFactoryLegacy, ICopyHook, ICanCopyHook, IMoveHook, ICanMoveHook, ICheckRepairHook, IIecplObjectReleaseState
	{
		/// <summary>
		/// Builds a data block from a library type object. The library type's version and
		/// type-object ids, the library part name and an optional subtype are written into
		/// localInitialValues, which is the caller's collection changed in place. After that the
		/// language and the parent folder may be replaced, and the technological-object check on
		/// the resolved library part decides which creation path runs.
		/// </summary>
		private ICoreObject CreateDatablockFromLibraryType(ICoreObject parent, string name, int number, bool autoNumber, DatablockTypeStructure datablockType, ProgrammingLanguage language, NameObjectCollection localInitialValues, ICoreObject ofBlock, ICoreObject libraryTypeObject)
		{
			// Get type attribute set of 'libraryTypeObject'
			ICoreTypeObjectAttributes attributeSet = (ICoreTypeObjectAttributes)libraryTypeObject.GetAttributeSet(typeof(ICoreTypeObjectAttributes));
			// Add version and type ids to the initial values
			localInitialValues.Add("VersionId", attributeSet.VersionId);
			localInitialValues.Add("TypeObjectId", attributeSet.TypeObjectId);

			// cocab_parent starts as the requested parent and is replaced only when a system block
			// folder applies. The library part search below still uses the original parent's
			// target.
			ICoreObject cocab_parent = parent;

			//Add the name of OF-DB to the initial values to make it available for tooling to remove the 'Copy_from_' prefix from the generated instance dbs (as required by the tags with the same name)
			string libraryPartName = PLCLibraryUtilities.GetLibraryPartName(ofBlock);
			localInitialValues.Add("OfName", libraryPartName);

			//Get language from ofblock
			ProgrammingLanguage copiedOFDBLanguage = PLCLibraryUtilities.GetDBCreationLanguage(ofBlock);
			if (copiedOFDBLanguage != ProgrammingLanguage.NONE)
			{
				language = copiedOFDBLanguage;
			}

			// Unlike the Add calls above, TypePostfix is assigned through the indexer. Nothing is
			// written for a null or empty subtype.
			string subType = PLCLibraryUtilities.GetDBSubtype(ofBlock);
			if(!string.IsNullOrEmpty(subType))
			{
				localInitialValues["TypePostfix"] = subType;
			}

			//Get Target Info
			ITargetInfoContainer targetInfoContainer = IecplUtilities.GetTargetInfo(cocab_parent);
			
			// System DBs have to be created in OB-Nr.-folder.
			if(!string.IsNullOrEmpty(PLCLibraryUtilities.GetDBSystemBlockFolderName(ofBlock)))
			{
				// The redirect into the system block folder happens only when engineering mode is
				// off or migration mode is on. With engineering mode active outside migration, the
				// block stays under parent.
				bool isGraph = EngineeringState.ModeActive && !EngineeringState.MigrationMode;
				if(!isGraph)
				{
					ISplSwUnitManager SplUnitManager = (ISplSwUnitManager)targetInfoContainer.UnitManager;
					ICoreObject unitContainer = null;
					// Without a unit manager, the controller target itself is the container
					// searched for the system folder. Otherwise the unit that holds cocab_parent
					// is used, and at this point cocab_parent is still the original parent.
					if (SplUnitManager == null)
					{
						unitContainer = targetInfoContainer.ControllerTarget;
					}
					else
					{
						unitContainer = ((IBusinessLogicObject)SplUnitManager.GetContainingUnit(cocab_parent)).CoreObject;
					}
					ICoreObject systemBlockFolder = WorkingContextExtensionFacade.Instance.GetCommonService<IIECPLSystemfolderService>(m_WorkingContext).GetSystemfolder(unitContainer, PLCLibraryUtilities.GetDBSystemBlockFolderName(ofBlock));
					// SelectApplicableParentFolder chooses between the requested parent and the
					// system folder, so the result is not necessarily the system folder.
					cocab_parent = FolderUtilities.SelectApplicableParentFolder(parent, systemBlockFolder);
				}
			}
			
			// Search the library part with the version id
			ICoreObject foundLibraryPart = null;
			// Online targets are searched in the PLC library by version guid. Offline targets
			// follow links from ofBlock instead, so the version guid drives only the online
			// search.
			if (targetInfoContainer.IsOnline)
			{
				VELVOTROLibraryElement plcLibraryElement = WorkingContextExtensionFacade.Instance.GetCommonService<VELVOTROLibraryServiceInternal>(WorkingContext).FindPlcTypeByVersionGuid(attributeSet.VersionId, parent.GetTarget());
				if (plcLibraryElement != null)
					foundLibraryPart = plcLibraryElement.CoreObject;
			}
			else
			{
				foundLibraryPart = ofBlock.GetLinkedObject(SWObjectData.IsDerivedFrom);
				// When ofBlock has no IsDerivedFrom link and lives in a storage environment, its
				// parent is taken as the library part. In any other environment the part stays
				// null, and the non-technological path is taken below.
				if (foundLibraryPart == null && ofBlock.Context.EnvironmentType == EnvironmentType.Storage)
				{
					foundLibraryPart = ofBlock.GetParent();
				}
				// An instruction proxy is resolved one step further through its own IsDerivedFrom
				// link, so the technological check below sees the proxied part rather than the
				// proxy.
				if(foundLibraryPart != null && foundLibraryPart.IsTypeOf(IECPLInstructionProxyData.FullName))
				{
					foundLibraryPart = foundLibraryPart.GetLinkedObject(IECPLInstructionProxyData.IsDerivedFrom);
				}
			}

			ICoreObject datablockCreated;
			// A null library part counts as non-technological, so every case where no part was
			// found goes through CreateDatablockImplementation.
			if (foundLibraryPart != null && PLCLibraryUtilities.IsTechnologicalObject(foundLibraryPart))
			{
				datablockCreated = CreateTODatablockImplementation(cocab_parent, name, number, autoNumber, datablockType, language, localInitialValues, ofBlock);
			}
			else
			{
				datablockCreated = CreateDatablockImplementation(cocab_parent, name, number, autoNumber, datablockType, language, localInitialValues, ofBlock);
				// Signature usage is activated only on this path, with the same initial values.
				// Technological-object data blocks skip it.
				BlockBuilder.ActivateSignatureUsage(datablockCreated, localInitialValues);
			}
			return datablockCreated;
		}

		/// <summary>
		/// Binary search that reports whether number is absent from blocks, comparing against each
		/// block's GetBlockNumber. The halving only gives correct answers when blocks is ordered by
		/// ascending block number. startPos may be -1, meaning the range has no lower neighbour,
		/// and a null or empty list counts every number as free. Example with numbers [3,5,8],
		/// startPos -1, endPos 2 and number 4: middle 0 holds 3 &lt; 4, so the search goes to
		/// (0,2). Middle 1 holds 5 &gt; 4, so it goes to (0,1). Neither 5 nor 3 equals 4, which
		/// gives true. With number 5 the second step hits 5 and returns false.
		/// </summary>
		private static bool IsNumberFree(int number, int startPos, int endPos, IList blocks)
		{
			if (blocks == null || blocks.Count == 0)
			{
				return true;
			}
			int intAtPos;
			
			// A span of one leaves only the two bounding entries to compare. A startPos of -1
			// leaves just the entry at endPos to check.
			if (endPos - startPos == 1)
			{
				intAtPos = ((ICoreObject)blocks[endPos]).GetBlockNumber();
				if (intAtPos != number)
				{ 
					if(startPos > -1)
					{
						intAtPos = ((ICoreObject)blocks[startPos]).GetBlockNumber();
						if (intAtPos != number)
						{
							// number not equal to neighbors -> number is free
							return true;
						}

					}
					else
					{
						return true;
					}

				}
				//number equal to one of the neighbors -> number not free
                return false;
            }
        
			// coreObject in the middle, startPos = endPos
			if (endPos - startPos == 0)
            {
				// Reached only when the initial bounds are equal, because the halving below always
				// leaves a span of at least one.
				intAtPos = ((ICoreObject)blocks[endPos]).GetBlockNumber();
				if (intAtPos != number)
				{
					// number not equal to neighbors -> number is free
					return true;
				}
				//number equal to one of the neighbors -> number not free
				return false;
			}

			// With a span of at least two, middle lies strictly between the bounds; for example,
			// (-1+1)/2 is 0. Both recursive calls keep middle as a bound, so the range shrinks
			// each step until one of the two cases above returns.
			int middle = (startPos + endPos) / 2;
			intAtPos = ((ICoreObject)blocks[middle]).GetBlockNumber();
			if (intAtPos < number)
            {
				// left side from middle is freed, analyze right side
				return IsNumberFree(number, middle, endPos, blocks);
			}
			if (intAtPos == number)
			{
				//number matches with own number, is not free
				return false;
			}
			// right side freed, analyze left side
			return IsNumberFree(number, startPos, middle, blocks);
		}

		/// <summary>
		/// Converts a classic OB into a plus block by resetting its load type and target group and
		/// choosing a subtype from the OB number. For example, number 35 lies in 30–38 and yields
		/// OB.CyclicInterrupt. An unlisted number such as 90 keeps the plain OB subtype.
		/// </summary>
		private static void AdaptPlusFromClassicOB(IGeneralBlockSourceData generalBlockSourceData)
		{
			ICoreObject coreObject = generalBlockSourceData.CoreObject;
			// LoadType and the target group are set before the subtype switch, so they change for
			// every OB number, including unlisted ones.
			coreObject.GetAttributeSet<ILoadObject>().LoadType = "PLUSBLOCK";
			generalBlockSourceData.TargetGroup = TargetGroup.Unspecified;

			int blockNumber = generalBlockSourceData.Number;
			string oBSubtypeByNumber = "OB";
			switch (blockNumber)
			{
			case 1:
				oBSubtypeByNumber = "OB.ProgramCycle";
				break;
			case 10:
			case 11:
			case 12:
			case 13:
			case 14:
			case 15:
			case 16:
			case 17:
				oBSubtypeByNumber = "OB.TimeOfDay";
				break;
			case 20:
			case 21:
			case 22:
			case 23:
				oBSubtypeByNumber = "OB.TimeDelayInterrupt";
				break;
			case 30:
			case 31:
			case 32:
			case 33:
			case 34:
			case 35:
			case 36:
			case 37:
			case 38:
				oBSubtypeByNumber = "OB.CyclicInterrupt";
				break;
			case 40:
			case 41:
			case 42:
			case 43:
			case 44:
			case 45:
			case 46:
			case 47:
				oBSubtypeByNumber = "OB.HWProcessInterrupt";
				break;
			case 55:
				oBSubtypeByNumber = "OB.Status";
				break;
			case 56:
				oBSubtypeByNumber = "OB.Update";
				break;
			case 57:
				oBSubtypeByNumber = "OB.Profile";
				break;
			case 61:
			case 62:
			case 63:
			case 64:
				oBSubtypeByNumber = "OB.SynchronousCycle";
				break;
			case 80:
				oBSubtypeByNumber = "OB.TimeErrorInterrupt";
				break;
			case 82:
				oBSubtypeByNumber = "OB.DiagnosticErrorInterrupt";
				break;
			case 83:
				oBSubtypeByNumber = "OB.PullPlug";
				break;
			case 86:
				oBSubtypeByNumber = "OB.RackStationFailure";
				break;
			case 100:
				oBSubtypeByNumber = "OB.Startup";
				break;
			case 121:
				oBSubtypeByNumber = "OB.ProgrammingError";
				break;
			case 122:
				oBSubtypeByNumber = "OB.IOAccessError";
				break;
			}

			// The subtype is written first. With the plain OB subtype, the business-logic reset,
			// the default PIP and the event handler steps are all skipped.
			coreObject.GetCoreAttributes().Subtype = oBSubtypeByNumber;
			if (oBSubtypeByNumber != "OB")
			{
				coreObject.ResetBusinessLogic("PlcLanguages.BlockLogic.BlockService");
				// The cast assumes the reset business logic yields an IPlusCodeBlock. When OBData
				// is null, no default PIP is set.
				IPlusCodeBlock obPlusBlock = (IPlusCodeBlock)IecplUtilities.GetIECPLObject(coreObject);
				obPlusBlock.OBData?.SetDefaultPip();
				IOBEventManager languageService = InternalUtilities.GetLanguageService<IOBEventManager>(obPlusBlock);
				// OB attributes are set only when the event manager exists and AddEventHandler
				// reports success.
				if (languageService != null && languageService.AddEventHandler(coreObject))
				{
					OrganisationBlockCreationUtil.SetAttributesOfOrganisationblock(obPlusBlock, languageService);
				}
			}
		}

		/// <summary>
		/// Copies a plus block from the symbol (generated from the plus xml). If the initial Value "OBType" is transmitted the corresponding method for copy by OBType will be used. 
		/// If this initial Value is null a method for copy by event class will be used.
		/// </summary>
		private ICodeBlock CopyPlusOBFromLibrary(ICoreObject parent, string name, int number, ProgrammingLanguage language, NameObjectCollection initialValues)
		{
			// A present OBType hands the whole request to the overload below, which does its own
			// numbering, so the Number handling here is skipped.
			if ((object)initialValues["OBType"] != null)
			{
				return CopyPlusOBFromLibrary(parent, name, number, (string)initialValues["OBType"], language, initialValues);
			}
			// An explicit number replaces any Number already in initialValues. With number -1, an
			// existing Number is kept, and -1 itself is stored only when none exists. Example:
			// number 7 with Number 3 present ends with 7, while number -1 with 3 present keeps 3.
			if (number != -1 && initialValues["Number"] != null)
			{
				initialValues.Remove("Number");
			}
			if (initialValues["Number"] == null)
			{
				initialValues.Add("Number", number);
			}

			ICodeBlock codeBlock = null;
			object isTextLadImportValue = initialValues["IsTextLadImport"];
			// Only a boxed true counts. A missing value, or a value of another type, takes the
			// normal copy path.
			if (isTextLadImportValue is bool && (bool)isTextLadImportValue)
			{ 
				// Import TextLad progCycleBlocks in special way that reuses the attributes of already existing progCycleBlocks (copied from insert dialog)
				codeBlock = OrganisationBlockCreationUtil.CopyProgramCycleblock(parent, name, language, initialValues);
				if (codeBlock != null)
        {    
					codeBlock.SetEntityName(name);
				} 
			}
			else
			{
				codeBlock = OrganisationBlockCreationUtil.CopyOrganisationblock(parent, name, language, initialValues);
			}
			

			if (codeBlock != null)
			{
				// Every copied OB must expose a constant manager, otherwise a BlockLogicException
				// ends the copy. The constant tag is "OB_" plus the block's name, for example
				// "OB_Main" for a block named Main.
				IOBConstantManger languageService = InternalUtilities.GetLanguageService<IOBConstantManger>(codeBlock);
				if (languageService == null)
				{
					throw new BlockLogicException("Didn't expect OB constant manager at block OB to be null");
				}
				languageService.SetConstantTagName(codeBlock.CoreObject, "OB_" + codeBlock.Name);
			}
			return codeBlock;
		}

		/// <summary>
		/// Copies a plus block from the symbol (generated from the plus xml) from a library specified by obType
		/// </summary>
		private ICodeBlock CopyPlusOBFromLibrary(ICoreObject parent, string name, int number, string obType, ProgrammingLanguage language, NameObjectCollection initialValues)
		{
			bool valueOrDefault = initialValues.GetValueOrDefault("ThrowOnError", false);
			ITargetInfoContainer targetInfo = IecplUtilities.GetTargetInfo(parent);
			ICoreObject controllerTarget = targetInfo.ControllerTarget;
			// An obType not present in the MDD's OB type table yields a null IOBType and stops the
			// copy here.
			IOBType iOBType = targetInfo.MDD.OBTypes[obType];
			if (iOBType == null)
			{
				if (valueOrDefault)
				{
					throw new UnsupportedOBTypeException("OB type '" + obType + "' isn't supported");
				}
				return null;
			}
			else
			{
				if (number != -1)
				{
					if (!iOBType.IsValidNumber(number))
					{
						if (valueOrDefault)
						{
							throw new NumberOutOfRangeException(string.Format("Invalid OB number {0} for type '{1}'", number, iOBType.TypeName));
						}
						return null;
					}
				}
				else
				{
					// With number -1, each number range of the OB type is scanned. For every
					// candidate, the next free OB number from that candidate is requested and kept
					// only if the type accepts it. Example: for range 30–38, if candidate 30 gives
					// next free 32 and 32 is valid, both loops stop. If it gave an invalid 40,
					// number drops back to -1 and candidate 31 is tried.
					foreach (MinMax minMax in iOBType.Numbers)
					{
						for (long candidateNumber = minMax.minimum; candidateNumber <= minMax.maximum; candidateNumber += 1L)
						{
							number = GetNextFreeBlockNumber(controllerTarget, BlockClass.OB, (int)candidateNumber);
							if (iOBType.IsValidNumber(number))
							{
								break;
							}
							number = -1;
						}
						if (number != -1)
						{
							break;
						}
					}
				}
				// A value of -1 after the scan means no range yielded a valid free number. Any
				// negative number stops here.
				if (number < 0)
				{
					if (valueOrDefault)
					{
						throw new NumberOutOfRangeException("Next free OB number not found");
					}
					return null;
				}
				else
				{
					// The unique name is computed for the OB class against parent. This unique
					// name, not the requested one, is what goes into initialValues.
					string uniqueName = GetUniqueName(parent, name, new ExtendedBlockType(BlockClass.OB, DataBlockTechnology.NONE));
					// A negative library number means the OB type offers no "improved" library
					// element for this PLC. That case throws InvalidOperationException only when
					// ThrowOnError is set.
					int libraryNumber = iOBType.GetLibraryNumber("improved");
					if (libraryNumber < 0)
					{
						if (valueOrDefault)
						{
							string str = "OB type ";
							string typeName = iOBType.TypeName;
							string str2 = " doesn't support improved interface description in current PLC";
							throw new InvalidOperationException(str + typeName + str2);
						}
						return null;
					}
					else
					{
						// The library OB is looked up by the type's library number in the
						// controller target's library, not by the number chosen for the new block.
						ICoreObject libraryOBType = WorkingContextExtensionFacade.Instance.GetCommonService<VELVOTROLibraryService>(m_WorkingContext).FindBlock(BlockClass.OB, libraryNumber, controllerTarget);
						if (libraryOBType == null)
						{
							throw new InvalidDataException(string.Format("Incsonsistent system library: Didn't find library element with number {0}!", libraryNumber));
						}
						// Name and Number are overwritten in the caller's collection before the
						// copy, so CopyOrganisationblock reads the resolved values from
						// initialValues.
						initialValues["Name"] = uniqueName;
						initialValues["Number"] = number;
						return OrganisationBlockCreationUtil.CopyOrganisationblock(parent, libraryOBType, language, 0U, initialValues);
					}
				}
			}
		}

		/// <summary>
		/// Builds the initial values for an array data block from createParams and creates it
		/// through CreateDatablock as an ArrayDB with the ARRAY language. OnlySymbolicAccess is
		/// always set to true. HasNamespace and InternalData are left out of the collection when
		/// unset.
		/// </summary>
		public IDataBlock CreateArrayDB(BlockCreateParams blockCreateParams, ArrayDBCreateParams createParams)
		{
			if (blockCreateParams == null)
			{
				throw new ArgumentNullException("blockCreateParams");
			}
			NameObjectCollection nameObjectCollection = new NameObjectCollection(6)
			{
				{
					"ArrayDBType",
					createParams.TypeName
				},
				{
					"ArrayDBLowerBound",
					createParams.LowerBound
				},
				{
					"ArrayDBUpperBound",
					createParams.UpperBopund
				},
				{
					"SetHMIAccessible",
					createParams.HMIAccessible
				},
				{
					"SetHMIWritable",
					createParams.HmiWritable
				},
				{
					"OnlySymbolicAccess",
					true
				}
			};
			if (createParams.HasNamespace)
			{
				nameObjectCollection.Add("HasNamespace", true);
			}
			
			if (createParams.InternalData != null)
			{
				nameObjectCollection.Add("InternalData", createParams.InternalData);
			}
			DatablockTypeStructure datablockType = new DatablockTypeStructure
			{
				Type = DatablockType.ArrayDB
			};
			return CreateDatablock(blockCreateParams.Parent, blockCreateParams.Name, blockCreateParams.Number, datablockType, ProgrammingLanguage.ARRAY, nameObjectCollection);
		}

		/// <summary>
		/// Fills the table that FindBlockByRID uses to turn the type part of a runtime id into a
		/// block class. Several keys share a class; for example, 512 and 513 both give SDT.
		/// </summary>
		static BlockFactory()
		{
			s_RidTypeToBlockType = new PEDictionary<ushort, BlockClass>();
			s_RidTypeToBlockType.Add(37120, BlockClass.UDT);
			s_RidTypeToBlockType.Add(37376, BlockClass.DB);
			s_RidTypeToBlockType.Add(37632, BlockClass.FB);
			s_RidTypeToBlockType.Add(37888, BlockClass.FC);
			s_RidTypeToBlockType.Add(38144, BlockClass.OB);
			s_RidTypeToBlockType.Add(38400, BlockClass.FBT);
			s_RidTypeToBlockType.Add(512, BlockClass.SDT);
			s_RidTypeToBlockType.Add(513, BlockClass.SDT);
			s_RidTypeToBlockType.Add(514, BlockClass.SFC);
			s_RidTypeToBlockType.Add(515, BlockClass.SFB);
			s_RidTypeToBlockType.Add(516, BlockClass.FBT);
			s_RidTypeToBlockType.Add(517, BlockClass.FB);
			s_RidTypeToBlockType.Add(518, BlockClass.FC);
			s_RidTypeToBlockType.Add(520, BlockClass.UDT);
			s_RidTypeToBlockType.Add(4098, BlockClass.SFC);
			s_RidTypeToBlockType.Add(4099, BlockClass.SFB);
			s_RidTypeToBlockType.Add(2554, BlockClass.UDT);
			s_RidTypeToBlockType.Add(2574, BlockClass.DB);
			s_RidTypeToBlockType.Add(2578, BlockClass.FB);
			s_RidTypeToBlockType.Add(2579, BlockClass.FC);
			s_RidTypeToBlockType.Add(2610, BlockClass.OB);
		}

		/// <summary>
		/// Neither accessor keeps state in this class. The getter reads the working context's
		/// current mnemonic, and the setter changes the user setting through the parser utilities
		/// service, so the getter shows whatever the working context reports.
		/// </summary>
		public Mnemonic Mnemonic
		{
			get
			{
				return WorkingContext.GetCurrentMnemonic();
			}
			set
			{
				IParserUtilities commonService = new DlcLocater(WorkingContext).GetCommonService<IParserUtilities>();
				commonService.ChangeMnemonicUserSetting(value);
			}
		}

		/// <summary>
		/// Returns null for any target type other than online objects and card reader slots. For
		/// those two types, the online block service DLC is loaded from the target.
		/// </summary>
		private static IOnlineBlockService GetOnlineBlockService(ICoreObject target)
		{
			IObjectTypeInfo objectType = target.GetObjectType();
			if (!objectType.IsTypeOf(OnlineObjectData.FullName) && !objectType.IsTypeOf(CardReaderSlotData.FullName))
			{
				return null;
			}
			return target.LoadDlc<IOnlineBlockService>("PlcLanguages.BlockLogic.OnlineBlockService");
		}

		/// <summary>
		/// Splits a runtime id into a type part and a block number; the low 16 bits are the number
		/// passed to FindBlockByAddress. The top four bits select how the type part is read. With 0
		/// or 1, the whole upper half is looked up. With 9, the upper half is first masked with
		/// 0xF700. Any other value, or a key missing from the table, yields an empty array rather
		/// than null.
		/// </summary>
		ICoreObject[] IBlockLookupLegacy.FindBlockByRID(ICoreObject parent, uint rid)
		{
			BlockClass blockClass;
			byte b = (byte)(rid >> 28);
			if (b != 0U && b != 1U)
			{
				if (b != 9)
				{
					return new ICoreObject[0];
				}
				// Example: an id whose upper half is 0x9A00 has 9 as its top four bits. 0x9A00 &
				// 0xF700 is 0x9200, which is 37376 and maps to DB.
				if (!BlockFactory.s_RidTypeToBlockType.TryGetValue((ushort)((rid >> 16) & 0xF700u), out blockClass))
				{
					return new ICoreObject[0];
				}
			}
			else if (!BlockFactory.s_RidTypeToBlockType.TryGetValue((ushort)(rid >> 16), out blockClass))
			{
				return new ICoreObject[0];
			}
			return FindBlockByAddress(parent, blockClass, (ushort)rid);
		}

		/// <summary>
		/// A null parent throws, and an empty name or a software target without a controller target
		/// returns null. A name that parses as a library reference is resolved against the library:
		/// online by part name and version guid, offline through the PLC library. Any other name
		/// goes to the online or offline block lookup.
		/// </summary>
		public ICoreObject FindBlockByName(ICoreObject parent, BlockClass type, string name)
		{
			if (parent == null)
			{
				throw new ArgumentNullException("parent");
			}
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			VELVOTROInfo swTarget = GetSwTarget(parent);
			if (((swTarget != null) ? swTarget.ControllerTarget : null) == null)
			{
				return null;
			}
			LibBlockRef libBlockRef = LibBlockRef.ParseReference(name);
			if (libBlockRef != null)
			{
				if (swTarget.IsOnline)
				{
					return FindLibraryBlockByNameOnlineLegacy(swTarget, type, libBlockRef);
				}
				// Offline, the library lookup yields the concrete part of the matching version. A
				// reference with no match, or a match without a concrete part, gives null.
				var versionOfPlc = swTarget.PlcLibrary.LookupInLibrary(libBlockRef, null);
				return versionOfPlc?.ConcretePart?.CoreObject;
			}
			else
			{
				if (swTarget.IsOnline)
				{
					return FindBlockByNameOnline(swTarget, type, name);
				}
				return FindBlockByNameOffline(swTarget, parent, type, name);
			}
		}

		/// <summary>
		/// Scans the objects linked to the controller target through the inverse target link,
		/// limited to the object types listed for the requested class. Classes not listed, such as
		/// DB and OB, return null at once. An object matches when its original part name equals the
		/// reference's part name ignoring case and its VersionId equals the reference's version
		/// guid. The first match in enumeration order wins.
		/// </summary>
		private ICoreObject FindLibraryBlockByNameOnlineLegacy(VELVOTROInfo plc, BlockClass type, LibBlockRef libRef)
		{
			IObjectTypeInfo[] candidateTypes;
			switch (type)
			{
			case BlockClass.ANY:
				candidateTypes = new IObjectTypeInfo[]
				{
					m_CodeBlockTypeInfo,
					m_FunctionBlockTemplateDataTypeInfo,
					m_SystemDataTypeInfo,
					m_UserDataTypeInfo
				};
				break;
			case BlockClass.SDT:
				candidateTypes = new IObjectTypeInfo[]
				{
					m_SystemDataTypeInfo
				};
				break;
			case BlockClass.UDT:
				candidateTypes = new IObjectTypeInfo[]
				{
					m_UserDataTypeInfo
				};
				break;
			case BlockClass.FBT:
				candidateTypes = new IObjectTypeInfo[]
				{
					m_FunctionBlockTemplateDataTypeInfo
				};
				break;
			case BlockClass.FC:
			case BlockClass.SFC:
			case BlockClass.FB:
			case BlockClass.SFB:
				candidateTypes = new IObjectTypeInfo[]
				{
					m_CodeBlockTypeInfo
				};
				break;
			default:
				return null;
			}
			// The using block disposes the linked-object collection even when a match returns
			// early from inside the loop.
			using (ICoreObjectCollection linkedObjects = plc.ControllerTarget.GetLinkedObjects(CoreTarget.InverseTarget, candidateTypes, GetLinkedObjectsFlags.UseSpecializations))
			{
				foreach (ICoreObject coreObject in linkedObjects)
				{
					IGeneralBlockSourceData attributeSet = coreObject.GetAttributeSet<IGeneralBlockSourceData>();
					if (attributeSet.OriginalPartName.Equals(libRef.PartName, StringComparison.OrdinalIgnoreCase))
					{
						ICoreTypeObjectAttributes attributeSet2 = coreObject.GetAttributeSet<ICoreTypeObjectAttributes>();
						if (attributeSet2.VersionId == (Guid)libRef.VersionGuid)
						{
							switch (type)
							{
							// ANY and the data type classes return the first version match without
							// a further check, because the candidate types already restrict the
							// kind.
							case BlockClass.ANY:
							case BlockClass.UDT:
							case BlockClass.FBT:
							case BlockClass.SDT:
								return coreObject;
							case BlockClass.FC:
							case BlockClass.SFC:
							case BlockClass.FB:
							case BlockClass.SFB:
								// Code block classes additionally require a CodeBlockData object
								// whose BlockType has the same numeric value as the requested
								// class, so an FC request skips an FB with the same part name and
								// version.
								if (coreObject.IsTypeOf(CodeBlockData.FullName) && (int)attributeSet.BlockType == (int)type)
								{
									return coreObject;
								}
								break;
							}
						}
					}
				}
			}
			return null;
		}

		private static ICoreObject FindBlockByNameOnline(VELVOTROInfo plc, BlockClass type, string name)
		{
			ICoreObject controllerTarget = plc.ControllerTarget;
			IOnlineBlockService onlineBlockService = controllerTarget.LoadDlc<IOnlineBlockService>("PlcLanguages.BlockLogic.OnlineBlockService");
			// On a plus PLC, blocks of the requested class are read as a list and matched by
			// exact, case-sensitive name. When several blocks share the name, the one with the
			// lowest block number is returned, and a count of zero or less gives null.
			if (plc.IsPlusPLC)
			{
				IList blockObjects;
				if (onlineBlockService.GetBlockObjects(controllerTarget, type, out blockObjects) <= 0)
				{
					return null;
				}
				return (from ICoreObject d in blockObjects
				where d.GetName().Equals(name)
				orderby d.GetBlockNumber()
				select d).FirstOrDefault<ICoreObject>();
			}
			else
			{
				// Other PLCs address blocks by class and number, so the name must parse as a block
				// address. Its class must equal the requested class unless ANY was requested, and
				// the parsed class, not the requested one, is passed to GetBlockObject.
				BlockClass type2;
				ushort blockNumber;
				if (!BlockLookupUtil.TryParseBlockAddress(name, out type2, out blockNumber))
				{
					return null;
				}
				if (type != BlockClass.ANY && type2 != type)
				{
					return null;
				}
				return onlineBlockService.GetBlockObject(controllerTarget, type2, (int)blockNumber);
			}
		}
	}
}
