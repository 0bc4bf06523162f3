/*
 * Turns core objects into block business-logic wrappers, creates raw code blocks and resolves
 * blocks by name or number, bringing a block in from the PLC library when the project has none.
 * CreateBusinessLogicObject picks a wrapper from the object's type id and its Plus or Classic
 * target group, which GetTargetGroup falls back to deriving from the software target.
 * CreateRawCodeblock checks the parent folder, assigns an auto number if asked, builds and
 * initializes the block and deletes it again if any step throws. Migrated blocks are registered
 * with a migration finalize manager, and some data blocks have read-only header properties filled
 * from their linked type. Services come from m_WorkingContext through the facade, and two helpers
 * are created lazily and cached in fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.ObjectProxies.ObjectFrame;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Feedback;
using Siemens.Automation.CommonServices.Language;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.Copying;
using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainObject.Folder;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.Features;
using Siemens.Automation.NotificationSystem;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Actions;
using Siemens.Automation.ObjectFrame.Actions.Check;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.BusinessLogic.Actions;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Serializer;
using Siemens.Automation.Openness.ObjectModel.DataExchange;
using Siemens.Automation.Openness.State;
using ImportOptions = Siemens.Automation.DataExchange.Import.ImportOptions;
using Siemens.Automation.Utilities;
using Siemens.Welrator.Hwcn;
using Siemens.Welrator.Hwcn.Interfaces;
using Siemens.Welrator.Lang.BlockHandling;
using Siemens.Welrator.Lang.BlockHandling.Conversion;
using Siemens.Welrator.Lang.BlockHandling.DAC;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.Properties;
using Siemens.Welrator.Lang.BlockLogic.Catalog.CatalogData;
using Siemens.Welrator.Lang.BlockLogic.Catalog.Cta;
using Siemens.Welrator.Lang.Blocks.DOL.OB;
using Siemens.Welrator.Lang.Build.BlockSourceGenerator;
using Siemens.Welrator.Lang.Build.Internal;
using Siemens.Welrator.Lang.Build.Internal.BOA;
using Siemens.Welrator.Lang.Build.Internal.BOA.DAF;
using Siemens.Welrator.Lang.Build.Internal.FileBuild;
using Siemens.Welrator.Lang.Common;
using Siemens.Welrator.Lang.Common.Documents.ArchivingData;
using Siemens.Welrator.Lang.Common.Interfaces;
using Siemens.Welrator.Lang.Config.Internal;
using Siemens.Welrator.Lang.Datatypes;
using Siemens.Welrator.Lang.Datatypes.DOL;
using Siemens.Welrator.Lang.Datatypes.DOLExternal;
using Siemens.Welrator.Lang.Documents;
using Siemens.Welrator.Lang.DT;
using Siemens.Welrator.Lang.Engine.Build.Internal;
using Siemens.Welrator.Lang.ErrorHandling;
using Siemens.Welrator.Lang.ISource2;
using Siemens.Welrator.Lang.Layout;
using Siemens.Welrator.Lang.Load;
using Siemens.Welrator.Lang.Loader.PlcContent;
using Siemens.Welrator.Lang.Loader.PlcContent.Interface;
using Siemens.Welrator.Lang.Loader.PlcContent.PlcCrossref;
using Siemens.Welrator.Lang.Log;
using Siemens.Welrator.Lang.Log.Internal;
using Siemens.Welrator.Lang.Messages;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Internal;
using Siemens.Welrator.Lang.Model.OOP;
using Siemens.Welrator.Lang.Openness.Notifications;
using Siemens.Welrator.Lang.OOC.BL;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Lang.PLInternal;
using Siemens.Welrator.Lang.Platform.Internal;
using Siemens.Welrator.Lang.Resource.Core;
using Siemens.Welrator.Lang.SourceParser;
using Siemens.Welrator.Lang.SwTarget;
using Siemens.Welrator.Lang.SwTarget.Interfaces;
using Siemens.Welrator.Lang.Telemetry.DOLInternal;
using Siemens.Welrator.Lang.TextBlockView;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Toolbox.Tia;
using Siemens.Welrator.Lang.Types;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.Interfaces;
using Siemens.Welrator.Lang.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic.Base;
using Siemens.Welrator.PlcLanguages.BlockLogic.DeleteRefMessages;
using Siemens.Welrator.PlcLanguages.BlockLogic.FunctionBlockFolderModification;
using Siemens.Welrator.PlcLanguages.BlockLogic.MigrationFinalize;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Classic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Properties;
using Siemens.Welrator.PlcLanguages.BlockLogic.SemanticErrorCheck;
using Siemens.Welrator.PlcLanguages.Blocks;
using Siemens.Welrator.PlcLanguages.Blocks.Interfaces;
using Siemens.Welrator.PlcLanguages.Build.Internal;
using Siemens.Welrator.PlcLanguages.Build.Internal.BOA.SourceClosure;
using Siemens.Welrator.PlcLanguages.Build.Public;
using Siemens.Welrator.PlcLanguages.BuildManager.PlcContent;
using Siemens.Welrator.PlcLanguages.BuildManager.Public;
using Siemens.Welrator.PlcLanguages.BuildManager.Public.Infrastructure;
using Siemens.Welrator.PlcLanguages.BuildManager.Public.Internal;
using Siemens.Welrator.PlcLanguages.BuildManager.Public.SourceClosures;
using Siemens.Welrator.PlcLanguages.BusLogic.Model.Intern;
using Siemens.Welrator.PlcLanguages.ControllerTarget.Internal;
using Siemens.Welrator.PlcLanguages.Datatypes.DOL.Partners;
using Siemens.Welrator.PlcLanguages.Datatypes.DOL.TimeDate;
using Siemens.Welrator.PlcLanguages.Datatypes.Impl.Internal.Datatypes;
using Siemens.Welrator.PlcLanguages.Datatypes.Impl.Public.Datatypes.ArrayTypes;
using Siemens.Welrator.PlcLanguages.Datatypes.Impl.Public.Datatypes.Conversion;
using Siemens.Welrator.PlcLanguages.Datatypes.Impl.Public.Datatypes.CrossrefHandling;
using Siemens.Welrator.PlcLanguages.Datatypes.Impl.Public.Datatypes.ElementaryTypes;
using Siemens.Welrator.PlcLanguages.Datatypes.Impl.Public.Datatypes.NewStringTypes;
using Siemens.Welrator.PlcLanguages.Datatypes.Impl.Public.Datatypes.NonElementaryTypes;
using Siemens.Welrator.PlcLanguages.Datatypes.Impl.Public.Datatypes.Online;
using Siemens.Welrator.PlcLanguages.Datatypes.Impl.Public.Datatypes.StringTypes;
using Siemens.Welrator.PlcLanguages.Datatypes.Impl.Public.Datatypes.TimeAndDateTypes;
using Siemens.Welrator.PlcLanguages.Datatypes.Impl.Public.Datatypes.UserDefinedTypes;
using Siemens.Welrator.PlcLanguages.Datatypes.Impl.Public.Inspect;
using Siemens.Welrator.PlcLanguages.Datatypes.Interface;
using Siemens.Welrator.PlcLanguages.Datatypes.Public.Attributes;
using Siemens.Welrator.PlcLanguages.Datatypes.Public.Datatypes.Datamodel;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using DatablockType = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType;
using ProgrammingLanguage = Siemens.Welrator.Lang.Model.Blocks.ProgrammingLanguage;
using BlockProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;
namespace Siemens.Welrator.PlcLanguages.BlockLogic {
	internal partial class BlockFactory :
		IBlockLookupLegacy, 
		IBlockEventsLegacy, 
		IObjectChangedHook,
		ICoreHook,
		IDeletingHook,
		IDeleteHook,
		ICommandTarget,
		IBusinessLogicObjectFactory,
		IDlc,
		IBlockServiceInternal,
		IBlockService,
		IBlockFactoryLegacy,
		ICopyHook,
		ICanCopyHook,
		IMoveHook,
		ICanMoveHook,
		ICheckRepairHook,
		IIecplObjectReleaseState
	{
		/// <summary>
		/// A null provider throws ArgumentNullException, so m_OpnsUndoDescriptionProvider is never
		/// null after this constructor returns.
		/// </summary>
		public BlockFactory(IOpnsUndoDescriptionProvider opnsUndoDescriptionProvider)
		{
			if (opnsUndoDescriptionProvider == null)
			{
				throw new ArgumentNullException("opnsUndoDescriptionProvider");
			}
			this.m_OpnsUndoDescriptionProvider = opnsUndoDescriptionProvider;
		}
		/// <summary>
		/// Builds a default OpnsUndoDescriptionProvider, so either constructor leaves the provider
		/// set; the working context read by other members is not assigned here.
		/// </summary>
		public BlockFactory()
		{
			this.m_OpnsUndoDescriptionProvider = new OpnsUndoDescriptionProvider();
		}

		#region Block Creation

		#region IBlockFactory Members

		
		/// <summary>
		/// Can register the block with the migration finalize manager twice: once under a
		/// caller-supplied key from the "Initializer" dictionary, and once under the standard
		/// handler name when its language or block class matches. If arguments["Initializer"] is
		/// missing or is not a Dictionary&lt;string, object&gt;, only the second check runs. A
		/// manager that fails to load throws InvalidOperationException in either branch.
		/// </summary>
		private void CollectMigrationFinalizeHandler(NameObjectCollection arguments, IBlock migratedBlock)
		{
			Dictionary<string, object> dictionary = arguments["Initializer"] as Dictionary<string, object>;
			object key;
			// Only a string value counts; a "MigrationFinalize" entry holding null or any other
			// type is ignored.
			if (dictionary != null && dictionary.TryGetValue("MigrationFinalize", out key) && key is string)
			{
				// The manager is loaded from the DlcManager on each call, not cached in a field.
				IMigrationFinalizeManager migrationFinalizeManager = this.m_WorkingContext.DlcManager.Load("PlcLanguages.Blocklogic.MigrationFinalizeManager") as IMigrationFinalizeManager;
				if (migrationFinalizeManager == null)
				{
					throw new InvalidOperationException("Could not load migration finalize manager");
				}

				migrationFinalizeManager.Add((string)key, migratedBlock);
			}

			// Graphical, BRIVOBEX and external-source blocks, and every data type and data block,
			// always get the standard migration finalize handler, whatever the initializer holds.
			if (migratedBlock.Language == BlockProgrammingLanguage.FunctionBlockDiagram
				|| migratedBlock.Language == BlockProgrammingLanguage.BRIVOBEX
				|| migratedBlock.Language == BlockProgrammingLanguage.LAD
				|| migratedBlock.Language == BlockProgrammingLanguage.ExternalSource
				|| migratedBlock.Language == BlockProgrammingLanguage.BRIVOBEXDriver
				|| migratedBlock.Blocktype == BlockClass.Datatype
				|| migratedBlock.Blocktype == BlockClass.DataBlock)
			{
				// This load does not depend on the first branch, so a block with both a custom key
				// and a listed language is added once under each key.
				var migrationFinalizeManager = this.m_WorkingContext.DlcManager.Load("PlcLanguages.Blocklogic.MigrationFinalizeManager")as IMigrationFinalizeManager;
				if (migrationFinalizeManager == null)
				{
					throw new InvalidOperationException("Could not load migration finalize manager");
				}

				migrationFinalizeManager.Add("PlcLanguages.Blocklogic.StandardMigrationFinalize", migratedBlock);
			}
		}


		/// <summary>
		/// Does nothing when the optimization key is missing from initData or the container has no
		/// OnlySymbolicAccess property. Otherwise that property becomes true only for
		/// Optimization.Optimized and false for every other value.
		/// </summary>
		private static void SetOptimization(Dictionary<string, object> initData, IPropertyContainer propertyContainer)
		{
			if(!initData.ContainsKey("PlcLanguages.BlockLogic.Block.Optimization"))
			{
				return;
			}
			// The property key is the full type name of IGeneralBlockSourceData, a dot and
			// "OnlySymbolicAccess".
			IPropertyAdapter propertyAdapter = propertyContainer[typeof(IGeneralBlockSourceData).FullName + "." + nameof(IDataTypeSection.OnlySymbolicAccess)];
			if(propertyAdapter == null)
			{
				return;
			}
			// This is an unboxing cast, so the stored value must be an Optimization; any other
			// type throws InvalidCastException.
			Optimization value = (Optimization)initData["PlcLanguages.BlockLogic.Block.Optimization"];
			propertyAdapter.PropertyValue = (value == Optimization.Optimized) ;

		}

		/// <summary>
		/// Builds a code block under a program blocks folder, giving it the next free number when
		/// requireAutoNumber is set. Creation, the interface setup and the optional empty compile
		/// unit form one unit: if any of them throws, the created core object is deleted and the
		/// exception is rethrown. The caller gets a block with an initialized interface and, by
		/// default, one compile unit in the given language.
		/// </summary>
		private ICodeBlock CreateRawCodeblock(
			ICoreObject              parent,
			string                   name,
			BlockClass               type,
			int                      number,
			bool                     requireAutoNumber,
			ProgrammingLanguage      language,
			NameObjectCollection     initialValues
			)
		{
			// Passed to CreateCodeblockImplementation so it knows whether the number came from the
			// free-number search or from the caller.
			bool assignedAutoNumber = false;

			// Any parent that is not a program blocks folder throws BlockLogicException before
			// anything is created.
			if (!IsProgramBlocksFolder(parent))
				throw new BlockLogicException("The type " + parent.GetName() + " is not a valid parent for " + type.ToString() );

			// The software target is used here only for its controller target in the free-number
			// search.
			VELVOTROInfo swTarget = GetSwTarget(parent);
            if (requireAutoNumber)
            {

                // Outside Opns create-action mode the caller's number is replaced by 1 as the
                // value passed to GetNextFreeBlockNumber. In that mode the caller's number is
                // passed on, so a requested 5 goes in as 5.
                if (!IsOpnsCreateActionMode())
                {
                    number = 1;
                }

                number = this.GetNextFreeBlockNumber(swTarget.ControllerTarget, type, number);                                
                assignedAutoNumber = true;
            }


			ICodeBlockInternal codeblock = null;
			try
			{
				// If CreateCodeblockImplementation or the ICodeBlockInternal cast throws,
				// codeblock is still null and the catch block only rethrows.
				codeblock = (ICodeBlockInternal) IecplUtilities.GetIECPLObject(
					this.CreateCodeblockImplementation(parent, name, type, number, assignedAutoNumber, language, initialValues)
					);
			
                // Interface setup and the first compile unit run while timestamp changes are
                // locked out; the using block ends the lockout even when an exception escapes.
                using(codeblock.TimeStamps.LockoutChanges())
				{
					codeblock.BlockInterface.Initialize(null, null);

					// A missing AddEmptyUnit entry counts as true, so only an explicit false skips
					// the unit. A non-bool value fails the unboxing cast and takes the
					// delete-and-rethrow path.
					if (initialValues["AddEmptyUnit"] == null ||(bool) initialValues["AddEmptyUnit"])
					{
						ICompileUnitCollection cuc = codeblock .CompileUnits;
						// Inserting at index Count appends the unit after any units the
						// implementation already created.
						cuc.InsertNewCompileUnitAt(cuc.Count, language.ToBlockHandlingLanguage());
					}
				}
			}
			catch
			{
				// Deleting the core object keeps a half-initialized block out of the project; the
				// bare throw keeps the original stack trace.
				if (codeblock != null)
				{
					codeblock.CoreObject.Delete();
				}
				throw;
			}

			return codeblock;
		}
		#endregion

		#region Generate UDT
		/// <summary>
		/// True for exactly four type names: code block, data block, user type and technological
		/// data block. Any other type name returns false.
		/// </summary>
		private static bool IsCoreObjectTypeRelevantForNameValidating(string typename)
		{
			bool result = false;
			if (typename == CodeBlockData.FullName || typename == DataBlockData.FullName || typename == UserTypeData.FullName ||typename == TechnologicalDataBlockData.FullName )
			{
				result = true;
			}
			return result;
		}
		#endregion 
		private ReleaseCount CurrentReleaseCount { get; set; }
		private readonly PEDictionary<string, IQueryExpression> m_QueryDictionary = new PEDictionary<string, IQueryExpression>();
		/// <summary>
		/// Keyed by core object, so each object maps to at most one BlockCollectionHandler here and
		/// one delete hook in the next map.
		/// </summary>
		private readonly PEDictionary<ICoreObject, BlockCollectionHandler> m_CollectionHandler = new PEDictionary<ICoreObject, BlockCollectionHandler>();
		private readonly PEDictionary<ICoreObject, IIECPLDeleteHook> m_BlockDeleteHookMap = new PEDictionary<ICoreObject, IIECPLDeleteHook>();
		/// <summary>
		/// Unlike the maps above this field is not readonly; each ObjectId key maps to a list of
		/// ObjectIds.
		/// </summary>
		private Dictionary<ObjectId, List<ObjectId>> m_EventObject = new Dictionary<ObjectId, List<ObjectId>>();
		
        /// <summary>
        /// Fills read-only header properties (author, family, name, version) that initData leaves
        /// out, taking the values from the header of the type linked to the block's "THIS" system
        /// constant. It acts only on one exact data block type combination, in external application
        /// mode with migration mode off. The header is looked up once, on the first property that
        /// needs it, and reused for the rest.
        /// </summary>
        private void CheckAndSetDynamicAttributesOpns(IPropertyContainer propertyContainer, Dictionary<string, object> initData, DatablockType datablockType, IDataBlock newDatablock)
        {
            const string VelvoTroHeaderData_Author = "PlcLanguages.BlockLogic.Block.VelvoTroHeaderData.HeaderAuthor";
            const string VelvoTroHeaderData_Family = "PlcLanguages.BlockLogic.Block.VelvoTroHeaderData.HeaderFamily";
            const string VelvoTroHeaderData_Name = "PlcLanguages.BlockLogic.Block.VelvoTroHeaderData.HeaderName";
            const string VelvoTroHeaderData_Version = "PlcLanguages.BlockLogic.Block.VelvoTroHeaderData.HeaderVersion";


            // This is an equality test, not a flag test: a value with more or fewer of these flags
            // returns at once.
            if (datablockType != (DatablockType.PredefinedType | DatablockType.UnnamedDatatype| DatablockType.BitArray))
            {
                return;
            }

            // Runs only when external application mode is on and migration mode is off; every
            // other combination returns.
            if (this.EngineeringState.MigrationMode || !this.EngineeringState.ExternalApplicationMode)
            {
                return;
            }

            string[] setAttributes = { VelvoTroHeaderData_Author, VelvoTroHeaderData_Family, VelvoTroHeaderData_Name, VelvoTroHeaderData_Version };

            IBlockHeader blockHeader = null;

            foreach (string attribute in setAttributes)
            {
                IPropertyAdapter propertyAdapter = propertyContainer[attribute];
                // Values the caller gives in initData take priority; writable properties are never
                // touched here.
                if ((!initData.Keys.Contains(attribute)) && (propertyAdapter.ReadOnly))
                {
                    string headerAttributeValue;
                    if (blockHeader == null)
                    {
                        // Reads the interface's system-constant view, takes its "THIS" child, and
                        // gets the external block logic of that child's type.
                        IIECPLObject thisDatablock = ((IIECPLObject)newDatablock).BlockInterface.CreateDataView(ViewElements.InterfaceInformationSystemConstant).Children["THIS"].TypeData.GetExternalBlockLogic();
                        if (thisDatablock==null)
                        {

                            // The header is looked up on the first attribute that needs it, so
                            // returning here leaves every attribute of this call unset.
                            return;
                        }
                        else
                        {
                           blockHeader = thisDatablock.Header;
                        }
                    }

                    // GetHeaderValue matches on these same constant strings; a key it does not
                    // know would write an empty string.
                    headerAttributeValue = this.GetHeaderValue(attribute, blockHeader);
                    propertyAdapter.PropertyValue = headerAttributeValue;
                }
            }
        }

        /// <summary>
        /// Maps each of the four header property keys to the matching IBlockHeader member. An
        /// unknown key yields an empty string. The case labels must stay identical to the constants
        /// in CheckAndSetDynamicAttributesOpns.
        /// </summary>
        private string GetHeaderValue(string headerAttribute, IBlockHeader headerAttributeValues)
        {
            string propertyValue = string.Empty;
            switch (headerAttribute)
            {
                case "PlcLanguages.BlockLogic.Block.VelvoTroHeaderData.HeaderAuthor":
                    propertyValue = headerAttributeValues.Author;
                    break;
                case "PlcLanguages.BlockLogic.Block.VelvoTroHeaderData.HeaderFamily":
                    propertyValue = headerAttributeValues.Family;
                    break;
                case "PlcLanguages.BlockLogic.Block.VelvoTroHeaderData.HeaderName":
                    propertyValue = headerAttributeValues.HeaderName;
                    break;
                case "PlcLanguages.BlockLogic.Block.VelvoTroHeaderData.HeaderVersion":
                    propertyValue = headerAttributeValues.Version;
                    break;
                default:
                    break;
            }
            return propertyValue;
        }
        /// <summary>
        /// Builds a new command with the same ID and target. It copies the arguments key by key
        /// into a fresh NameObjectCollection and the command objects into a new ArrayList. The
        /// values themselves are added as they are, so reference-type arguments and objects are
        /// shared with the source command. Null arguments or objects stay null in the clone.
        /// </summary>
        private ICommand CloneCommand(ICommand command)
        {
            var arguments = new NameObjectCollection();
            if (command.Arguments != null)
            {

                foreach (string key in command.Arguments.AllKeys)
                    arguments.Add(key, command.Arguments[key]);
            }

            return this.CommandProcessor.CreateCommand(command.CommandID,
                command.CommandObjects == null ? null : new ArrayList(command.CommandObjects),
                command.Arguments == null ? null : arguments,
                command.CommandTarget);

        }
        /// <summary>
        /// Looks in the project first and returns any block found there. Otherwise it copies the
        /// library element with that name from the Blocks namespace into the project. When the copy
        /// is an instruction proxy, the visible part of its source instruction with the same name
        /// replaces it. Returns null when the name is found in neither place or there is no
        /// controller target; type is used only for the project search.
        /// </summary>
        private ICoreObject FindBlockByNameSearchInLibrary(ICoreObject programBlocksFolder, BlockClass type, string name)
        {
            ICoreObject blockCoreObj = FindBlockByName(programBlocksFolder, type, name);

            if (blockCoreObj != null)
                return blockCoreObj;

            // With no software target the null-conditional gives a null controller target, so the
            // method returns the null project result.
            ICoreObject controllerTarget = GetSwTarget(programBlocksFolder)?.ControllerTarget;

            if (null != controllerTarget)
            {
                var plcSf = this.PLCLibraryService.FindPlcLibraryElement(name, controllerTarget, LibraryElementNamespace.Blocks);
                if (null != plcSf)
                {
                    blockCoreObj = this.PLCLibraryService.CopyPlcLibraryObjectToProject(plcSf, controllerTarget, true);
                    if (blockCoreObj.IsTypeOf(IECPLInstructionProxyData.FullName))
                    {
                        var decl = blockCoreObj.GetLinkedObject(IECPLInstructionProxyData.IsDerivedFrom);
                        if (decl != null)
                        {
                            using (var libBlocks = decl.GetLinkedObjects(IECPLLibraryTypeData.VisibleParts, GetLinkedObjectsFlags.SkipDeleted))
                            {
                                foreach (ICoreObject visiblePart in libBlocks)
                                {
                                    // Names are compared case-insensitively with the invariant
                                    // culture, and the break keeps only the first matching part.
                                    if (String.Equals(visiblePart.GetName(), name, StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        // The copied proxy is passed in with the part, and the
                                        // returned object becomes the result.
                                        blockCoreObj = this.PLCLibraryService.CopyLibraryPartToProject(visiblePart, blockCoreObj, controllerTarget, true);
                                        break;
                                    }
                                }
                            }
                        }
                    }                        
                }
            }

            return blockCoreObj;

        }
        /// <summary>
        /// Returns the project's blocks with this class and number if there are any. Otherwise it
        /// copies a matching library element into the project. If that copy is an instruction
        /// proxy, the first visible part whose number, block type and platform availability match
        /// is copied and returned as a one-element array. The source instruction's own parts are
        /// searched first, then each DependsOn version's parts. In every other case, including when
        /// the copied library object is not a proxy, the empty project result is returned.
        /// </summary>
        private ICoreObject[] FindBlockByAddressSearchInLibrary(ICoreObject programBlocksFolder, BlockClass type, int number)
        {
            Argument.CheckNotNull(programBlocksFolder, "programBlocksFolder");
            ICoreObject[] blockCoreObject = FindBlockByAddress(programBlocksFolder, type, number);
            if (blockCoreObject.Length != 0)
                return blockCoreObject;
            ICoreObject controllerTarget = GetSwTarget(programBlocksFolder).ControllerTarget;
            if (controllerTarget == null)
                return blockCoreObject;
            VELVOTROLibraryElement velvotroLibraryElement;
            //We have to check for conflicting SFX numbers
            if (type == BlockClass.Systemfunction || type == BlockClass.Systemfunctionblock)
            {
                // For system functions and system function blocks the element comes from
                // GetConflictFreePlcSfx; all other block classes use a plain lookup by type and
                // number.
                velvotroLibraryElement = this.PLCLibraryService.GetConflictFreePlcSfx(type, number, controllerTarget);
            }
            else
            {
                velvotroLibraryElement = this.PLCLibraryService.FindPlcLibraryElement(type, number, controllerTarget);
            }
            if (velvotroLibraryElement == null)
                return blockCoreObject;
            ICoreObject plcObject = this.PLCLibraryService.CopyPlcLibraryObjectToProject(velvotroLibraryElement, controllerTarget, true);
            if (plcObject.IsTypeOf(IECPLInstructionProxyData.FullName))
            {
                ICoreObject sourceInstruction = plcObject.GetLinkedObject(IECPLInstructionProxyData.IsDerivedFrom);
                if (sourceInstruction != null)
                {
                    using (ICoreObjectCollection libBlocks = sourceInstruction.GetLinkedObjects(IECPLLibraryTypeData.VisibleParts, GetLinkedObjectsFlags.SkipDeleted))
                    {
                        foreach (ICoreObject visiblePart in libBlocks)
                        {
                            // Sequence parts are skipped, so only block parts are checked for a
                            // number match.
                            if (!visiblePart.IsTypeOf(IECPLSequence.FullName))
                            {
                                IGeneralBlockSourceData attribute = visiblePart.GetAttributeSet<IGeneralBlockSourceData>();
                                // BlockType and BlockClass are compared through their int values,
                                // so the two enums must keep matching numbers for the same block
                                // kind.
                                if (attribute.Number == number && (int)attribute.BlockType == (int)type 
                                     //Check that this block is available on the target's platform
                                    && this.PLCLibraryService.IsPartAvailableForPLC(sourceInstruction, visiblePart, controllerTarget))                                
                                {
                                    plcObject = this.PLCLibraryService.CopyLibraryPartToProject(visiblePart, plcObject, controllerTarget, true);
                                    // A null copy leaves only this part loop, and the search goes
                                    // on with the dependent versions below.
                                    if (plcObject == null)
                                        break;
                                    return new ICoreObject[] { plcObject };
                                }
                            }
                        }

                    }
                    //Add versions
                    if (blockCoreObject.Length == 0)
                    {

                        // Versions are scanned in link order, and the first matching part in any
                        // version is copied and returned.
                        using (var libraryVersions = sourceInstruction.GetLinkedObjects(CoreLibraryType.DependsOn, GetLinkedObjectsFlags.SkipDeleted))
                        {
                            foreach (var libraryVersion in libraryVersions)
                            {
                                using (var libBlocks = libraryVersion.GetLinkedObjects(IECPLLibraryTypeData.VisibleParts, GetLinkedObjectsFlags.SkipDeleted))
                                {
                                    foreach (ICoreObject visiblePart in libBlocks)
                                    {
                                        if (!visiblePart.IsTypeOf(IECPLSequence.FullName))
                                        {
                                            IGeneralBlockSourceData attribute = visiblePart.GetAttributeSet<IGeneralBlockSourceData>();
                                            if (attribute.Number == number && (int)attribute.BlockType == (int)type
                                                 //Check that this block is available on the target's platform
                                                && this.PLCLibraryService.IsPartAvailableForPLC(sourceInstruction, visiblePart, controllerTarget))
                                            {
                                                plcObject = this.PLCLibraryService.CopyLibraryPartToProject(visiblePart, plcObject, controllerTarget, true);
                                                // A null copy leaves only this version's part loop;
                                                // the next version is still searched.
                                                if (plcObject == null)
                                                    break;
                                                return new ICoreObject[] { plcObject };
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return blockCoreObject;
        }

        /// <summary>
        /// True only when the OB type exists and has exactly one interface type, named "Improved"
        /// under an exact, case-sensitive compare. A missing OB type, zero interface types or more
        /// than one give false.
        /// </summary>
        private static bool IsOnlySymbolicAccessDeclared(ICoreObject coreObject)
		{
			IOBType obType = OBEventUtil.GetOBType(IecplUtilities.GetIECPLObject(coreObject));
            return obType != null && (obType.OBInterfaceTypes.Count == 1 && obType.OBInterfaceTypes[0].typename.Equals("Improved"));            
        }

		/// <summary>
		/// True whenever the Override flag is not set; the other import option flags make no
		/// difference.
		/// </summary>
		private static bool IsImportOptionsDoesnotHaveOverride(IImportState importState)
		{
			return !((importState.Options & ImportOptions.Override) == ImportOptions.Override);
		}

		#endregion

		/// <summary>
		/// Resolved through the service facade on every read, like the next two services, whereas
		/// the telemetry source and namespace handler below are cached after first use.
		/// </summary>
		private IFeedbackService FeedbackService
		{
			get
			{
				return ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<IFeedbackService>(WorkingContext);
			}
		}

		private ISettingsService SettingsService
		{
			get
			{
				return ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<ISettingsService>(WorkingContext);
			}
		}

		private VELVOTROLibraryServiceInternal PLCLibraryService
		{
			get
			{
				return ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<VELVOTROLibraryServiceInternal>(WorkingContext);
			}
		}

		private ISplBlockHandlingEventSource SplBlockHandlingTelemetry
		{
			get
			{
				// Resolved from the DlcResolver on the first read and then served from
				// m_SplBlockHandlingTelemetry.
				return m_SplBlockHandlingTelemetry ?? (m_SplBlockHandlingTelemetry = WorkingContext.DlcResolver.Get<ISplBlockHandlingEventSource>());
			}
		}

		private AdaptBlockAndTypeNamespaceHandler AdaptBlockAndTypeNamespaceHandler
		{
			get
			{
				// Created once, with the current working context, and kept in
				// m_AdaptBlockAndTypeNamespaceHandler.
				return m_AdaptBlockAndTypeNamespaceHandler ?? (m_AdaptBlockAndTypeNamespaceHandler = new AdaptBlockAndTypeNamespaceHandler(WorkingContext));
			}
		}

		/// <summary>
		/// Depends only on the one feature flag: V18 when it is enabled, otherwise V17.
		/// </summary>
		internal ReleaseCount GetCurrentReleaseCount()
		{
			if (FeatureSet.Current.IsEnabled("ReleaseManagement-FeatureCycle18-Phase"))
			{
				return ReleaseCount.V18;
			}
			return ReleaseCount.V17;
		}

		/// <summary>
		/// A null core object throws and a deleted one gives null. User types need a non-None
		/// target group, while system data types and function block templates are wrapped whatever
		/// their group. Every other type gets a Plus or Classic wrapper by target group; for
		/// example, a CodeBlockData object on a Plus PLC becomes a PlusCodeBlock and on a classic
		/// PLC a ClassicCodeBlock. Methods, classes and unknown type ids have no Classic wrapper
		/// and give null.
		/// </summary>
		public IBusinessLogicObject CreateBusinessLogicObject(ICoreObject coreObject, int serviceCookie)
		{
			if (coreObject == null)
			{
				throw new ArgumentNullException("coreObject");
			}
			if (coreObject.IsDeleted)
			{
				return null;
			}

			TypeId typeId = coreObject.GetObjectType().Id;

			if (typeId == UserTypeData.TypeId)
			{
				// A user type whose target group cannot be resolved gets no wrapper.
				if (GetTargetGroup(coreObject) == TargetGroup.None)
				{
					return null;
				}
				IInternalUserDataType userDatatype = new UserDatatype(coreObject, serviceCookie);
				return userDatatype;
			}
			if (typeId == SystemDatatypeData.TypeId)
			{
				return new SystemDatatype(coreObject, serviceCookie);
			}
			if (typeId == FunctionBlockTemplateData.TypeId)
			{
				return new FunctionBlockTemplate(coreObject, serviceCookie);
			}

			// The earlier type checks return first, so the target group is computed only once on
			// every path.
			TargetGroup targetGroup = GetTargetGroup(coreObject);
			if (targetGroup == TargetGroup.None)
			{
				return null;
			}

			// Technological data blocks share the ordinary data block wrappers, and their online
			// forms share the online ones.
			bool isDataBlock = typeId == DataBlockData.TypeId || typeId == TechnologicalDataBlockData.TypeId;
			bool isOnlineDataBlock = typeId == OnlineDataBlockData.TypeId || typeId == OnlineTechnologicalDataBlockData.TypeId;

			if (targetGroup == TargetGroup.Plus)
			{
				if (typeId == CodeBlockData.TypeId)
					return new PlusCodeBlock(coreObject, serviceCookie);
				if (isDataBlock)
					return new PlusDataBlock(coreObject, serviceCookie);
				if (typeId == OnlineCodeBlockData.TypeId)
					return new OnlinePlusCodeBlock(coreObject, serviceCookie);
				if (isOnlineDataBlock)
					return new OnlinePlusDataBlock(coreObject, serviceCookie);
				if (typeId == MethodData.TypeId)
				{
					// The owning class is the parent when the method is a TRef, and otherwise the
					// object linked through MethodData.Class; it must wrap to an IClassBlock or
					// the cast throws.
					ICoreObject classObject = coreObject.IsTRef ? coreObject.GetParent() : coreObject.GetLinkedObject(MethodData.Class);
					return new MethodBlock((IClassBlock)IecplUtilities.GetIECPLObject(classObject), coreObject, serviceCookie);
				}
				if (typeId == ClassData.TypeId)
					return new ClassBlock(coreObject, serviceCookie);
				if (typeId == OnlineUserTypeData.TypeId)
					return new OnlinePlusUserDatatype(coreObject, serviceCookie);
			}
			else
			{
				if (typeId == CodeBlockData.TypeId)
					return new ClassicCodeBlock(coreObject, serviceCookie);
				if (isDataBlock)
					return new ClassicDataBlock(coreObject, serviceCookie);
				if (typeId == OnlineCodeBlockData.TypeId)
					return new OnlineClassicCodeBlock(coreObject, serviceCookie);
				// Of all the wrappers, only the online classic data block gets a new
				// BlockHandlingContainer.
				if (isOnlineDataBlock)
					return new OnlineClassicDataBlock(coreObject, serviceCookie, new BlockHandlingContainer());
				if (typeId == OnlineUserTypeData.TypeId)
					return new OnlineUserDataType(coreObject, serviceCookie);
			}
			// Reached by unknown type ids, and by method, class and online user type ids that have
			// no branch for the current group.
			return null;
		}

		/// <summary>
		/// Uses the group stored in the block's source data and falls back to the software target
		/// only when that is None. The fallback gives Plus for a Plus PLC and Classic otherwise,
		/// including when there is no software target. An object without a parent keeps None, and
		/// CreateBusinessLogicObject then returns null for it.
		/// </summary>
		private static TargetGroup GetTargetGroup(ICoreObject coreObject)
		{
			TargetGroup targetGroup = coreObject.GetAttributeSet<IGeneralBlockSourceData>().TargetGroup;
			if (targetGroup == TargetGroup.None && coreObject.GetParent() != null)
			{
				VELVOTROInfo swTarget = GetSwTarget(coreObject);
				targetGroup = (swTarget != null && swTarget.IsPlusPLC) ? TargetGroup.Plus : TargetGroup.Classic;
			}
			return targetGroup;
		}

		public IWorkingContext WorkingContext
		{
			get
			{
				return m_WorkingContext;
			}
		}

		void IDlc.PostAttach()
		{
		}
	}
}
