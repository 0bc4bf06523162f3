/*
 * Assigns block numbers and names and finishes creating blocks for a controller program. Number
 * searches walk the existing blocks of a class from a start number, upward or downward, and skip
 * numbers that the target's edit attributes exclude from automatic numbering. Name calls first
 * resolve a scope with DetermineScope and then ask the uniqueness service, so reserving, releasing
 * and checking a name all use the same scope. Technological data block and user data type creation
 * validate the parent and derive a number, name and initial values. They then build the block
 * inside a notification suspension or an open transaction and run create hooks before returning
 * it.
 */
using BlockAttribute = Siemens.Welrator.PlcLanguages.PLInterface.BlockAttribute;
using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Diagnostics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Automation.DomainServices.ProgUnit;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.NameService;
using Siemens.Automation.ObjectFrame.NameService.TIA;
using Siemens.Automation.ObjectFrame.Storage.Xml;
using Siemens.Automation.ObjectFrame.Storage.Xml.TIA;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.DOLInternal;
using Siemens.Welrator.Lang.Blocks;
using Siemens.Welrator.Lang.Blocks.DAC;
using Siemens.Welrator.Lang.Blocks.DAC.CommandUtilities;
using Siemens.Welrator.Lang.Blocks.DAC.DocumentObjects;
using Siemens.Welrator.Lang.Blocks.DAC.NameService.TIA;
using Siemens.Welrator.Lang.Data;
using Siemens.Welrator.Lang.Libraries;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Make.TIA;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.NamedValueTypes.DOLInternal;
using Siemens.Welrator.Lang.Notification;
using Siemens.Welrator.Lang.PLInternal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.PLInternal.Dlc;
using Siemens.Welrator.Lang.PLInternal.Symbols;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.SharedServices.Transactions;
using Siemens.Welrator.Lang.SwTarget;
using Siemens.Welrator.Lang.SwTarget.Interfaces;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Toolbox.SPL;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.Interfaces;
using Siemens.Welrator.Lang.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic.DocumentObjects;
using Siemens.Welrator.PlcLanguages.BlockLogic.Programming;
using Siemens.Welrator.PlcLanguages.GraphBlockLogic;
using Siemens.Welrator.PlcLanguages.ServiceLinkResolver;
using Siemens.Welrator.PlcLanguages.Storage.Xml.Converter;
using Siemens.Welrator.PlcLanguages.Symbols;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Where;
using BlockId = Siemens.Welrator.Lang.Blocks.BlockId;
using BlockType = Siemens.Welrator.Lang.Model.Idents.BlockType;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;
using DatablockType = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	internal partial class BlockFactory : IBlockLookupLegacy, IBlockEventsLegacy, IObjectChangedHook, ICoreHook, IDeletingHook, IDeleteHook, ICommandTarget, IBusinessLogicObjectFactory, IDlc, IBlockServiceInternal, IBlockService, IBlockFactoryLegacy, ICopyHook, ICanCopyHook, IMoveHook, ICanMoveHook, ICheckRepairHook, IIecplObjectReleaseState
	{
		/// <summary>
		/// Runs after a code block exists. It optionally appends a first compile unit, sets graph
		/// or symbolic-access defaults for standard creation, and then enables the retain memory
		/// reserve if requested. Returns false only when graph initialisation fails, and in that
		/// case the retain step is never reached.
		/// </summary>
		private bool PostCreationCodeBlock(ICodeBlockInternal codeBlock, ProgrammingLanguage language, NameObjectCollection initialValues, bool standardCreation)
		{
			// AddEmptyUnit defaults to true, so a caller must pass false explicitly to get a block
			// with no compile unit.
			if (initialValues.GetValueOrDefault("AddEmptyUnit", @default: true))
			{
				ICompileUnitCollection compileUnits = ((IBlock)codeBlock).CompileUnits;
				// Inserting at Count appends the new unit after any units already present.
				compileUnits.InsertNewCompileUnitAt(compileUnits.Count, language);
			}
			// Graph and Sequence blocks go to the graph init service. Otherwise only a
			// FunctionPlus block on a plus PLC is touched: it gets symbolic-only access, unless
			// the application id is CreateSysLib or the flag is already set.
			if (standardCreation)
			{
				ProgrammingLanguage programmingLanguage = language;
				ProgrammingLanguage programmingLanguage2 = programmingLanguage;
				if (programmingLanguage2 == ProgrammingLanguage.Graph || language == ProgrammingLanguage.Sequence)
				{
					// DomainModelCreate defaults to false and is passed straight to
					// InitGraphBlock.
					bool valueOrDefault = initialValues.GetValueOrDefault("DomainModelCreate", @default: false);
					if (!codeBlock.GetGraphInitService().InitGraphBlock(valueOrDefault))
					{
						// The feedback message is posted only when a feedback service with a
						// default context exists; false is returned either way.
						if (FeedbackService?.DefaultContext != null)
						{
							FeedbackService.CreateMessageCell("FeedbackGraphBlocklogic", "MsgNoTextListsAvailable").FlushDelayed(FeedbackService.DefaultContext);
						}
						return false;
					}
				}
				else if (codeBlock.Blocktype == BlockClass.FunctionPlus && codeBlock.PLC.IsPlusPLC && (string)WorkingContext.ApplicationId != "CreateSysLib" && !codeBlock.OnlySymbolicAccess)
				{
					((IPlusCodeBlock)codeBlock).OnlySymbolicAccess = true;
				}
			}
			// Retain reserve is opt-in. A missing property adapter throws an internal exception. A
			// block that is not a Function, or that sits on a classic PLC, is rejected with a
			// user-facing exception naming the block and its type.
			if (initialValues.GetValueOrDefault("IsRetainMemResEnabled", @default: false))
			{
				IPropertyAdapter iPropertyAdapter = ((IIECPLObject)codeBlock).TryGetPropertyAdapter("PlcLanguages.BlockLogic.Block.RetainEnabled");
				if (iPropertyAdapter == null)
				{
					throw new BlockLogicException("Error getting PropertyAdapter 'PlcLanguages.BlockLogic.Block.RetainEnabled' from CoreObject of Type '" + codeBlock + "'!");
				}
				if (codeBlock.Blocktype != BlockClass.Function || codeBlock.PLC.IsClassicPLC)
				{
					throw new UserException("FeedbackOpenness", "Openness_FeedBack_MemoryReserveNotAllowedForBlock", codeBlock.Name, codeBlock.Blocktype.ToString());
				}
				// Set only after both checks pass, so a rejected block keeps its previous value.
				iPropertyAdapter.PropertyValue = true;
			}
			return true;
		}

		/// <summary>
		/// Returns the lowest number at or above fromNumber that no existing block of the class
		/// holds and that is not reserved. Returns -1 when that number is past 65535.
		/// </summary>
		public int GetNextFreeBlockNumber(ICoreObject parent, BlockClass type, int fromNumber)
		{
			if (parent == null)
			{
				throw new ArgumentNullException("parent");
			}
			// With no block list, endPos stays -1, so IsNumberFree is given an empty range.
			int endPos = -1;
			int number = fromNumber;
			// Blocks of every language hold numbers: Unknown is the language GetBlocksByTypeAndLanguage reads as none (by number order).
			IList blocksByTypeAndLanguage = GetBlocksByTypeAndLanguage(parent, type, ProgrammingLanguage.Unknown);
			if (blocksByTypeAndLanguage != null)
			{
				endPos = blocksByTypeAndLanguage.Count - 1;
			}
			// Reserved numbers come from the target info of parent, so the excluded ranges depend
			// on the controller that holds the blocks.
			List<int> reservedNumbers = GetReservedNumbers(IecplUtilities.GetTargetInfo(parent), type);
			// Example: fromNumber 1, existing blocks at 1 and 2, and 3 in the reserved list. The
			// loop rejects 1, 2 and 3 and returns 4.
			while (!IsNumberFree(number, 0, endPos, blocksByTypeAndLanguage) || reservedNumbers.Contains(number))
			{
				number++;
			}
			// The upper bound is checked only after the search, so a walk that ends above 65535
			// reports -1 rather than the number.
			if (number > 65535)
			{
				return -1;
			}
			return number;
		}

		/// <summary>
		/// Mirror of GetNextFreeBlockNumber that walks downward from fromNumber. Returns the
		/// highest free, unreserved number, or -1.
		/// </summary>
		public int GetPreviousFreeBlockNumber(ICoreObject parent, BlockClass type, int fromNumber)
		{
			if (parent == null)
			{
				throw new ArgumentNullException("parent");
			}
			int endPos = -1;
			int number = fromNumber;
			IList blocksByTypeAndLanguage = GetBlocksByTypeAndLanguage(parent, type, ProgrammingLanguage.Unknown);
			if (blocksByTypeAndLanguage != null)
			{
				endPos = blocksByTypeAndLanguage.Count - 1;
			}
			List<int> reservedNumbers = GetReservedNumbers(IecplUtilities.GetTargetInfo(parent), type);
			// Example: fromNumber 2 with blocks at 1 and 2 rejects 2 and 1, then tests 0; what
			// follows depends on the block class.
			while (!IsNumberFree(number, 0, endPos, blocksByTypeAndLanguage) || reservedNumbers.Contains(number))
			{
				number--;
			}
			// Zero is refused only for data blocks; other block classes can get 0 back.
			if (number == 0 && type == BlockClass.DataBlock)
			{
				return -1;
			}
			// Any number below zero, whether reached by the walk or passed in as fromNumber, maps
			// to -1.
			if (number < 0)
			{
				return -1;
			}
			return number;
		}

		/// <summary>
		/// Exclude lists come only from edit attributes that implement IMDDPlusServiceEdit.
		/// Function, Block and DataBlock each map to their own list; every other case gets a new
		/// empty list.
		/// </summary>
		private static List<int> GetReservedNumbers(VELVOTROInfo plc, BlockClass blockType)
		{
			if (plc.MDD.EditAttributes is IMDDPlusServiceEdit iMDDPlusServiceEdit)
			{
				switch (blockType)
				{
				case BlockClass.Function:
					return iMDDPlusServiceEdit.ExcludeRangesForAutoNumberOfFBs;
				case BlockClass.Block:
					return iMDDPlusServiceEdit.ExcludeRangesForAutoNumberOfFCs;
				case BlockClass.DataBlock:
					return iMDDPlusServiceEdit.ExcludeRangesForAutoNumberOfDBs;
				}
			}
			return new List<int>();
		}

		/// <summary>
		/// Creates a data block bound to a technological object and links that object to the new
		/// block. The kind of technological object decides the data block type and the block it
		/// refers to, and an unsupported kind throws.
		/// </summary>
		public IDataBlock CreateTechnologicalDatablock(ICoreObject parent, string name, int number, ICoreObject technologicalObject, ProgrammingLanguage language, NameObjectCollection initialValues)
		{
			if (parent == null)
			{
				throw new ArgumentNullException("parent");
			}
			if (technologicalObject == null)
			{
				throw new ArgumentNullException("technologicalObject");
			}
			if (language == ProgrammingLanguage.Undef)
			{
				throw new ArgumentException("Programming language isn't supposed to be undefined");
			}
			// A parent that is not IBrowsable skips this check. A browsable parent must have a
			// type name ending in one of the two folder suffixes.
			if (parent is IBrowsable iBrowsable)
			{
				string typeName = iBrowsable.GetBrowsableType().TypeName;
				if (!typeName.EndsWith(".TechnologicalParamFolder") && !typeName.EndsWith(".TechnologicalParamFolder.Subfolder"))
				{
					throw new BlockLogicException("The type " + typeName + " is not a valid parent for technological data blocks");
				}
			}
			// A null initialValues is replaced here, so InheritBlockAttributes below, which throws
			// on null, always receives a collection.
			NameObjectCollection nameObjectCollection = initialValues ?? new NameObjectCollection();
			ICoreObject targetObject = GetTargetObject(parent);
			ICoreAttributes coreAttributes = technologicalObject.GetCoreAttributes();
			// FromTypeBlock is only a starting value; each branch below sets both Type and OfType.
			DatablockTypeStructure value = new DatablockTypeStructure
			{
				Type = DatablockType.FromTypeBlock
			};
			// System data type branch: the DerivedFrom link must lead to a library element in the
			// system DB or controller data type folder. OfType takes the source's number and the
			// technological object's name.
			if (technologicalObject.IsTypeOf(m_SystemDataTypeInfo))
			{
				ICoreObject linkedObject = technologicalObject.GetLinkedObject(Siemens.Welrator.Lang.Model.Blocks.SystemDatatypeData.IsDerivedFrom);
				if (linkedObject == null)
				{
					throw new ArgumentException("Technological object is missing link to project library");
				}
				if (linkedObject.Context.EnvironmentType != EnvironmentType.FolderSystemDb && linkedObject.Context.EnvironmentType != EnvironmentType.FolderControllerDataType)
				{
					throw new ArgumentException("DerivedFrom object isn't a project library element");
				}
				value.Type = DatablockType.FromSystemDataType;
				IGeneralBlockSourceData attributeSet = technologicalObject.GetAttributeSet<IGeneralBlockSourceData>();
				value.OfType = new BlockId(BlockClass.SystemDataType, attributeSet.Number, coreAttributes.Name);
			}
			else if (technologicalObject.IsTypeOf(m_CodeBlockTypeInfo))
			{
				IGeneralBlockSourceData attributeSet2 = technologicalObject.GetAttributeSet<IGeneralBlockSourceData>();
				// Only an OB or BRIVOBEX FB is accepted as a code block source. The link is followed
				// twice, first to an instruction proxy and then to the library element behind it,
				// so each step can fail with its own message.
				if (attributeSet2.BlockType != BlockType.OB && attributeSet2.BlockType != BlockType.SCLFB)
				{
					throw new BlockLogicException("The type " + ((IBrowsable)technologicalObject).GetBrowsableType().TypeName + " is not a valid technological object for TO-DBs");
				}
				ICoreObject linkedObject2 = technologicalObject.GetLinkedObject(Siemens.Welrator.Lang.Model.Blocks.SystemDatatypeData.IsDerivedFrom);
				if (linkedObject2 == null)
				{
					throw new ArgumentException("Technological object isn't a library object");
				}
				if (!linkedObject2.IsTypeOf(IECPLInstructionProxyData.FullName))
				{
					throw new ArgumentException("Technological object isn't a library object");
				}
				// Second hop: from the instruction proxy to its library element, which must sit in
				// the same two folder environments the other branches require.
				linkedObject2 = linkedObject2.GetLinkedObject(IECPLInstructionProxyData.IsDerivedFrom);
				if (linkedObject2 == null)
				{
					throw new ArgumentException("Technological object is missing link to project library");
				}
				if (linkedObject2.Context.EnvironmentType != EnvironmentType.FolderSystemDb && linkedObject2.Context.EnvironmentType != EnvironmentType.FolderControllerDataType)
				{
					throw new ArgumentException("DerivedFrom object isn't a project library element");
				}
				value.Type = DatablockType.InstanceBlock;
				// An BRIVOBEX FB gives a multi-instance DB, and every other accepted code block gives a
				// plain instance DB.
				if (attributeSet2.BlockType == BlockType.SCLFB)
				{
					value.Type = DatablockType.MultiInstanceBlock;
				}
				value.OfType = new BlockId(attributeSet2.BlockType.ToBlockClass(), attributeSet2.Number, coreAttributes.Name);
			}
			else
			{
				// The last accepted kind is a function block template; its data block refers to it
				// as a Function block with the template's number.
				if (!technologicalObject.IsTypeOf(m_FunctionBlockTemplateDataTypeInfo))
				{
					throw new BlockLogicException("The type " + ((IBrowsable)technologicalObject).GetBrowsableType().TypeName + " is not a valid technological object for TO-DBs");
				}
				ICoreObject linkedObject3 = technologicalObject.GetLinkedObject(FunctionBlockTemplateData.IsDerivedFrom);
				if (linkedObject3 == null)
				{
					throw new ArgumentException("Technological object is missing link to project library");
				}
				if (linkedObject3.Context.EnvironmentType != EnvironmentType.FolderSystemDb && linkedObject3.Context.EnvironmentType != EnvironmentType.FolderControllerDataType)
				{
					throw new ArgumentException("DerivedFrom object isn't a project library element");
				}
				value.Type = DatablockType.FromTypeBlock;
				IGeneralBlockSourceData attributeSet3 = technologicalObject.GetAttributeSet<IGeneralBlockSourceData>();
				value.OfType = new BlockId(BlockClass.Function, attributeSet3.Number, coreAttributes.Name);
			}
			// A negative number requests automatic numbering. The search starts at 1 on the target
			// object, and autoNumber is passed on to creation with it.
			bool autoNumber = false;
			if (number < 0)
			{
				number = GetNextFreeBlockNumber(targetObject, BlockClass.DataBlock, 1);
				autoNumber = true;
			}
			string blockName = name;
			// A null or empty name is replaced by a unique name from the two-argument
			// GetUniqueName, which scopes to the controller target.
			if (string.IsNullOrEmpty(blockName))
			{
				blockName = GetUniqueName(parent, "");
			}
			// Header author, family, name and version from the technological object fill the
			// values the caller left empty, before creation reads the collection.
			InheritBlockAttributes(technologicalObject, nameObjectCollection);
			// Notifications raised while the block is created, linked and initialised are held
			// back. They are sent in one batch by SendNotifications just before returning; an
			// exception leaves the method before that call.
			using (NotificationSuspension suspension = BlockCreationWorkaround(targetObject).Suspend())
			{
				ICoreObject iCoreObject = CreateTODatablockImplementation(parent, blockName, number, autoNumber, value, language, nameObjectCollection, technologicalObject);
				// The business-logic object must be a data block; anything else aborts creation
				// inside the suspension.
				IDataBlock dataBlock = IecplUtilities.GetBlockBL(iCoreObject) as IDataBlock;
				if (dataBlock == null)
				{
					throw new BlockLogicException("Couldn't load data block business logic object");
				}
				// Instance and multi-instance blocks are linked through the functional object
				// relation, and the other kinds through the data type relation.
				if (value.Type == DatablockType.InstanceBlock || value.Type == DatablockType.MultiInstanceBlock)
				{
					technologicalObject.AddLink(FunctionalObjectData.GeneratedByThis, iCoreObject);
				}
				else
				{
					technologicalObject.AddLink(DataTypeData.GeneratedByThis, iCoreObject);
				}
				IBLBlockInterfaceInternal businessLogicBlockInterfacePlus = BlockUtil.GetBusinessLogicBlockInterfacePlus(iCoreObject);
				// These steps run only when the block has a plus business-logic interface. The
				// interface is hidden for system objects, know-how protection is copied, the
				// interface is initialised from the technological object, and the creation
				// timestamp is set to default(DateTime).
				if (businessLogicBlockInterfacePlus != null)
				{
					IIECPLObject iECPLObject = IecplUtilities.GetIECPLObject(technologicalObject);
					if (iECPLObject == null)
					{
						throw new BlockLogicException("Couldn't load IIECPL object");
					}
					((IBlockBase)dataBlock).SetBlockAttribute(BlockAttribute.HideInterfaceImported, iECPLObject.IsSystem);
					InstanceDBUtil.CopyKnowHowProtection(dataBlock, technologicalObject, value.Type);
					businessLogicBlockInterfacePlus.Initialize(technologicalObject, null);
					((IIECPLObject)dataBlock).TimeStamps.Set(TimestampType.BlockCreation, default(DateTime));
				}
				((IBlockBase)dataBlock).ExecuteCreateHook(default(HookingContext));
				// Sent only after the create hook has run.
				suspension.SendNotifications();
				return dataBlock;
			}
		}

		/// <summary>
		/// Creates a user data type in a controller or system data type folder; any non-empty
		/// TypePostfix in initialValues makes it fail-safe.
		/// </summary>
		public IUserDataType CreateUserDataType(ICoreObject parent, string name, NameObjectCollection initialValues)
		{
			if (parent == null)
			{
				throw new ArgumentNullException("parent");
			}
			// The subtype is matched by substring, so any subtype containing either folder name is
			// accepted.
			string coreSubtype = parent.GetCoreSubtype();
			if (!coreSubtype.Contains("ControllerDataTypeFolder") && !coreSubtype.Contains("SystemDataTypeFolder"))
			{
				string message = "The type " + coreSubtype + " is not a valid parent for " + BlockClass.DataType.ToString();
				throw new BlockLogicException(message);
			}
			int number = -1;
			bool isFailSafe = false;
			bool onlySymbolicAccess = false;
			Siemens.Welrator.Lang.Model.Blocks.ProgrammingLanguage programmingLanguage = Siemens.Welrator.Lang.Model.Blocks.ProgrammingLanguage.ST;
			if (initialValues != null)
			{
				// TypePostfix and AutoNumber are removed from the caller's own collection, so they
				// never reach the builder and the caller sees the collection changed.
				isFailSafe = !string.IsNullOrEmpty(initialValues["TypePostfix"]?.ToString());
				initialValues.Remove("TypePostfix");
				// Number defaults to -1 and BlockLanguage to ST; a BlockLanguage entry of another
				// type fails at the cast.
				number = initialValues.GetValueOrDefault("Number", -1);
				initialValues.Remove("AutoNumber");
				onlySymbolicAccess = initialValues.GetValueOrDefault("OnlySymbolicAccess", @default: false);
				programmingLanguage = (initialValues.Contains("BlockLanguage") ? ((Siemens.Welrator.Lang.Model.Blocks.ProgrammingLanguage)initialValues["BlockLanguage"]) : Siemens.Welrator.Lang.Model.Blocks.ProgrammingLanguage.ST);
			}
			// The transaction is opened first and disposed last; the builder inside it is disposed
			// before the transaction.
			using (DlcIdExtensions.LoadByDlcId<ISplTransactionManager>(WorkingContext.DlcManager, DlcIds.Iecpl.SplTransactionManager).OpenTransaction())
			{
				using BlockBuilder<IUserDataType> blockBuilder = new BlockBuilder<IUserDataType>(IecplUtilities.GetTargetInfo(parent), name, BlockClass.DataType, number, onlySymbolicAccess, initialValues, programmingLanguage);
				// The fail-safe initializer must be added before CreateInstance, so the instance
				// is created already marked as fail-safe compliant.
				if (isFailSafe)
				{
					blockBuilder.AddInitializer<IFailSafe>(new PEDictionary<string, object>
					{
						{ "IsFailsafeCompliant", true }
					});
				}
				IUserDataType instance = blockBuilder.CreateInstance(UserTypeData.TypeId, parent);
				// On a classic PLC a fail-safe type also gets the fail-safe data type make level;
				// every fail-safe type then runs the fail-safe create hook.
				if (isFailSafe)
				{
					if (blockBuilder.PLC.IsClassicPLC)
					{
						MakeUtilities.SetMakeLevel(((IIECPLObject)instance).CoreObject, MakeLevel.FailSafeDataType);
					}
					ExecuteFailsafeCreateHook(instance);
				}
				return blockBuilder.CreationDone();
			}
		}

		/// <summary>
		/// Loads the fail-safe create hook as a DLC by a fixed name from the new type's core
		/// object, and calls its OnCreate with a default hooking context.
		/// </summary>
		internal static void ExecuteFailsafeCreateHook(IIECPLObject newUserDataType)
		{
			newUserDataType.CoreObject.LoadDlc<IIECPLCreateHook>("Siemens.Simatic.Safety.Tia.BlockLogic.FailsafeCompilerDescriptionExtensions").OnCreate(newUserDataType, default(HookingContext));
		}

		/// <summary>
		/// Scopes by the block type of trefType and asks the uniqueness service for a name, passing
		/// false as the reserve flag.
		/// </summary>
		public string GetUniqueName(ICoreObject parent, string proposedName, ExtendedBlockType trefType)
		{
			if (parent == null)
			{
				throw new ArgumentNullException("parent");
			}
			ICoreObject parent2 = DetermineScope(parent, trefType.BlockType);
			return m_UniquenessService.GetUniqueName(parent2, proposedName, trefType, false, false);
		}

		/// <summary>
		/// Uses the Function scope, which resolves to the controller target, and passes
		/// ExtendedBlockType.Undef.
		/// </summary>
		public string GetUniqueName(ICoreObject parent, string proposedName)
		{
			ICoreObject parent2 = DetermineScope(parent, BlockClass.Function);
			return m_UniquenessService.GetUniqueName(parent2, proposedName, ExtendedBlockType.Undef, true, false);
		}

		/// <summary>
		/// Same scoping as the public overloads; reserveName is forwarded as the uniqueness
		/// service's reserve flag.
		/// </summary>
		string IBlockServiceInternal.GetUniqueName(ICoreObject parent, string proposedName, ExtendedBlockType trefType, bool reserveName)
		{
			ICoreObject parent2 = DetermineScope(parent, trefType.BlockType);
			return m_UniquenessService.GetUniqueName(parent2, proposedName, trefType, true, reserveName);
		}

		/// <summary>
		/// Resolves the scope the same way GetUniqueName does, so a release reaches the scope where
		/// the name was handed out.
		/// </summary>
		void IBlockServiceInternal.ReleaseUniqueName(ICoreObject parent, string uniqueName, ExtendedBlockType trefType)
		{
			if (parent == null)
			{
				throw new ArgumentNullException("parent");
			}
			if (uniqueName == null)
			{
				throw new ArgumentNullException("uniqueName");
			}
			ICoreObject parent2 = DetermineScope(parent, trefType.BlockType);
			m_UniquenessService.ReleaseUniqueName(parent2, uniqueName, trefType);
		}

		public bool IsNameUnique(ICoreObject scopeObject, string proposedName, ExtendedBlockType trefType, TRefBehaviour trefBehaviour)
		{
			if (scopeObject == null)
			{
				throw new ArgumentNullException("scopeObject");
			}
			ICoreObject parent = DetermineScope(scopeObject, trefType.BlockType);
			// An Undef type always checks tolerantly; reserved names are consulted for every
			// behaviour except Strict.
			if (trefType == ExtendedBlockType.Undef)
			{
				trefBehaviour = TRefBehaviour.Tolerant;
			}
			bool checkReservedNames = trefBehaviour != TRefBehaviour.Strict;
			return m_UniquenessService.IsNameUnique(parent, proposedName, trefType, checkReservedNames);
		}

		/// <summary>
		/// Adds program-unit parameters to createParams. The unit is named by initialValues, or by
		/// a lambda that yields the name of the unit containing parent, and it is created if it
		/// does not exist yet.
		/// </summary>
		private static void AddUnitCreateParam(ICoreObject parent, ICreateParams createParams, NameObjectCollection initialValues, bool enforceStdUnitSettings = true)
		{
			ISplSwUnitManager uMgr = (ISplSwUnitManager)((parent != null) ? ((VELVOTROInfo)IecplUtilities.GetTargetInfo(parent))?.UnitManager : null);
			// A null parent, a null createParams or a target without a unit manager makes this
			// method a no-op.
			if (createParams == null || uMgr == null)
			{
				return;
			}
			string unit = initialValues.GetUnit(() => ((ISwUnit)uMgr.GetContainingUnit(parent))?.Name);
			ISplSwUnit iSplSwUnit = uMgr.FindUnit(unit) ?? uMgr.CreateUnit(unit);
			BlockUtil.AddProgramUnitRelatedParams(createParams, ((IBusinessLogicObject)iSplSwUnit).CoreObject, initialValues.GetAccess());
			// For a non-default unit, when standard settings are enforced and an
			// IGeneralBlockSourceData initializer exists, AutoNumber is dropped and
			// OnlySymbolicAccess is forced to true.
			if (enforceStdUnitSettings && !((IUnit)iSplSwUnit).IsDefaultUnit && ((PEDictionary<Type, PEDictionary<string, object>>)(object)createParams.Initializer).TryGetValue(typeof(IGeneralBlockSourceData), out var value))
			{
				value.Remove("AutoNumber");
				value["OnlySymbolicAccess"] = true;
			}
		}

		/// <summary>
		/// External sources are scoped to the given parent. Every other block class is scoped to
		/// the controller target of parent's target info, and a missing target throws.
		/// </summary>
		private ICoreObject DetermineScope(ICoreObject parent, BlockClass blockType)
		{
			ICoreObject coreObject = parent;
			if (blockType != BlockClass.ExternalSource)
			{
				coreObject = IecplUtilities.GetTargetInfo(parent).ControllerTarget;
				if (coreObject == null)
				{
					throw new BlockLogicException("Target scope not found");
				}
			}
			return coreObject;
		}

		/// <summary>
		/// Copies header fields from ofBlock into initialValues wherever the caller gave none; a
		/// null ofBlock does nothing.
		/// </summary>
		private static void InheritBlockAttributes(ICoreObject ofBlock, NameObjectCollection initialValues)
		{
			if (ofBlock == null)
			{
				return;
			}
			if (initialValues == null)
			{
				throw new ArgumentNullException("initialValues");
			}
			VelvoTroHeaderData attributeSet = ofBlock.GetAttributeSet<VelvoTroHeaderData>();
			string headerAuthor = attributeSet.HeaderAuthor;
			// A value that is not a string reads as null here and so counts as empty.
			string explicitValue = initialValues["HeaderAuthor"] as string;
			if (!string.IsNullOrEmpty(headerAuthor) && string.IsNullOrEmpty(explicitValue))
			{
				initialValues["HeaderAuthor"] = headerAuthor;
			}
			headerAuthor = attributeSet.HeaderFamily;
			explicitValue = initialValues["HeaderFamily"] as string;
			if (!string.IsNullOrEmpty(headerAuthor) && string.IsNullOrEmpty(explicitValue))
			{
				initialValues["HeaderFamily"] = headerAuthor;
			}
			headerAuthor = attributeSet.HeaderName;
			explicitValue = initialValues["HeaderName"] as string;
			if (!string.IsNullOrEmpty(headerAuthor) && string.IsNullOrEmpty(explicitValue))
			{
				initialValues["HeaderName"] = headerAuthor;
			}
			// The version also overrides a caller value of exactly "0.1". Example: source "2.0"
			// with caller "0.1" or empty gives "2.0", while caller "1.5" keeps "1.5". With an
			// empty source, the caller's value is written back, and that value is null when none
			// was set.
			headerAuthor = attributeSet.HeaderVersion;
			explicitValue = initialValues["HeaderVersion"] as string;
			if (!string.IsNullOrEmpty(headerAuthor) && string.IsNullOrEmpty(explicitValue))
			{
				initialValues["HeaderVersion"] = headerAuthor;
			}
			else if (!string.IsNullOrEmpty(headerAuthor) && explicitValue == "0.1")
			{
				initialValues["HeaderVersion"] = headerAuthor;
			}
			else
			{
				initialValues["HeaderVersion"] = explicitValue;
			}
		}
	}
}
