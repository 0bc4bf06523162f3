/*
 * Creates code blocks, user data types and data blocks in a target folder from a name/attribute
 * collection and reports problems through a feedback logger. Each public create method builds a
 * fully qualified name when the folder's unit supports namespaces, then calls PreStep, which
 * resolves the block service and either clears the way or logs a name conflict and stops with
 * null. After the block service creates the object, attribute-specific settings are applied, and
 * PostStep sets accessibility, the namespace and the per-culture header texts. Data block creation
 * keeps the block in progress in m_CurrentDataBlock, which helper methods read and may set to null
 * to signal failure, so creations on one instance share that field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices.Block;
using Siemens.Automation.DomainServices.Documents;
using Siemens.Automation.DomainServices.ProgUnit;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Blocks;
using Siemens.Welrator.Lang.Blocks.DOLInternal;
using Siemens.Welrator.Lang.Documents.DACPrivate;
using Siemens.Welrator.Lang.Documents.DOLInternal;
using Siemens.Welrator.Lang.FLD.TextLad.Internal;
using Siemens.Welrator.Lang.FLD.TextLad.TIA.Internal;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Tag;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.UserInputHandling;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Support.Diagnostics;
using Siemens.Welrator.Support.Diagnostics.Message;

namespace Siemens.Welrator.Lang.Documents.DOL;

internal partial class TiaEntityCreator : ITiaEntityCreator
{
	/// <summary>
	/// Used to resolve the working context, and through it the block service, for a folder, and to
	/// fetch IECPL objects by core object when setting access qualifiers.
	/// </summary>
	private readonly ICoreObjectExtensionWrapper m_CoreObjectExtensionWrapper;

	/// <summary>
	/// Taken from the wrapper once in the constructor and used for all unit service lookups except
	/// the one in TryCreateArrayDB, which uses CoreExtensionFacade.Instance.
	/// </summary>
	private readonly ICoreExtensionFacade m_coreExtensionFacade;

	/// <summary>
	/// Data block being built by CreateDataBlock; HandleUnsupportedLanguage,
	/// IDBAndBlockPresentInSameWorld and CreateIDBof read or change it, and null means the creation
	/// failed. It keeps its last value after a call returns.
	/// </summary>
	private IDataBlock m_CurrentDataBlock;

	public TiaEntityCreator(ICoreObjectExtensionWrapper coreObjectExtensionWrapper)
	{
		m_CoreObjectExtensionWrapper = coreObjectExtensionWrapper;
		m_coreExtensionFacade = coreObjectExtensionWrapper.GetCoreExtensionFacade();
	}

	/// <summary>
	/// Returns null when PreStep finds a conflicting block it may not delete; otherwise creates the
	/// block under the plain blockName with number and language taken from the attributes, and
	/// PostStep applies the namespace afterwards.
	/// </summary>
	public IIECPLObject CreateCodeBlock(ICoreObject targetFolder, string blockName, NameObjectCollection blockAttributes, DocumentFeedbackLogger feedbackLogger, string namespaceName, BlockClass blockType)
	{
		string fullyQualifiedName = blockName;
		// Quotes are removed before the emptiness check, so both the check and the qualified name
		// use the unquoted namespace.
		namespaceName = StringHelper.RemoveDoubleQuotes(namespaceName);
		bool isNamespaceSupported = !string.IsNullOrEmpty(namespaceName) && IsNamespaceSupported(targetFolder);
		if (isNamespaceSupported)
		{
			// The qualified name is used only for the conflict lookup in PreStep; the block itself
			// is created under blockName.
			fullyQualifiedName = NamespaceUtilities.GetFullyQualifiedName(blockName, namespaceName);
		}
		IBlockService blockService;
		if (!PreStep(targetFolder, fullyQualifiedName, blockType, feedbackLogger, out blockService))
		{
			return null;
		}
		ICodeBlock codeBlock = blockService.CreateCodeblock(targetFolder, blockName, blockType, GetBlockNumber(blockAttributes), GetLanguage(blockAttributes), blockAttributes);
		SetupCompilerSettings(codeBlock, blockAttributes);
		// bool.Parse accepts only "true" or "false" (case-insensitive) and throws FormatException
		// on any other text.
		if (blockAttributes.TryGetValue<string>("OnlySymbolicAccess", out var onlySymbolicAccess))
		{
			codeBlock.SetBlockAttribute(BlockAttribute.OnlySymbolicAccess, bool.Parse(onlySymbolicAccess));
		}
		// IecCheck is forced to false when the attribute is absent, whereas OnlySymbolicAccess is
		// left as the block service created it.
		if (blockAttributes.TryGetValue<string>("IecCheck", out var iecCheck))
		{
			codeBlock.SetBlockAttribute(BlockAttribute.IecCheck, bool.Parse(iecCheck));
		}
		else
		{
			codeBlock.SetBlockAttribute(BlockAttribute.IecCheck, false);
		}
		PostStep(blockName, blockAttributes, feedbackLogger, (IIECPLObject)(object)codeBlock, isNamespaceSupported, namespaceName);
		return (IIECPLObject)(object)codeBlock;
	}

	/// <summary>
	/// Writes BRIVOBEX.SetFlagAutomatically from the SetEnoFlagAutomatically attribute as text, or
	/// "false" when it is absent, and persists the settings with WriteXml in both branches.
	/// </summary>
	private void SetupCompilerSettings(ICodeBlock codeBlock, NameObjectCollection blockAttributes)
	{
		ICompilerSettings compilerSettings = ((IBlock)codeBlock).GetCompilerSettings();
		if (Siemens.Welrator.PlcLanguages.Utilities.Toolbox.EnumerableExtensions.Contains((IEnumerable)blockAttributes, (object)"SetEnoFlagAutomatically"))
		{
			compilerSettings.Set("BRIVOBEX.SetFlagAutomatically", blockAttributes["SetEnoFlagAutomatically"].ToString());
			compilerSettings.WriteXml();
		}
		else
		{
			compilerSettings.Set("BRIVOBEX.SetFlagAutomatically", "false");
			compilerSettings.WriteXml();
		}
	}

	/// <summary>
	/// Same flow as CreateCodeBlock, except that the namespace is used without removing double
	/// quotes and no language, number or compiler settings are set here.
	/// </summary>
	public IIECPLObject CreateDataType(ICoreObject targetFolder, string blockName, NameObjectCollection blockAttributes, DocumentFeedbackLogger feedbackLogger, string namespaceName)
	{
		string fullyQualifiedName = blockName;
		bool isNamespaceSupported = !string.IsNullOrEmpty(namespaceName) && IsNamespaceSupported(targetFolder);
		if (isNamespaceSupported)
		{
			fullyQualifiedName = NamespaceUtilities.GetFullyQualifiedName(blockName, namespaceName);
		}
		IBlockService blockService;
		// The block class given to PreStep only matters when a block with the same name exists:
		// CanBeDeleted compares it with that block's class.
		if (!PreStep(targetFolder, fullyQualifiedName, (BlockClass)1, feedbackLogger, out blockService))
		{
			return null;
		}
		IUserDataType userDataType = blockService.CreateUserDataType(targetFolder, blockName, blockAttributes);
		PostStep(blockName, blockAttributes, feedbackLogger, (IIECPLObject)(object)userDataType, isNamespaceSupported, namespaceName);
		return (IIECPLObject)(object)userDataType;
	}

	/// <summary>
	/// Creates a shared, instance or array data block. ElementType and IsArray pick the kind;
	/// element type and namespace parts are normalized, the conflict check runs, the block is
	/// created, and then an instance type is resolved and checked, or an array DB replaces the
	/// created one. Each failure logs an error and returns null.
	/// </summary>
	public IIECPLObject CreateDataBlock(ICoreObject targetFolder, string blockName, NameObjectCollection blockAttributes, DocumentFeedbackLogger feedbackLogger, string namespaceName, BlockClass blockClass)
	{
		blockAttributes.TryGetValue<string>("ElementType", out var elementType);
		blockAttributes.TryGetValue<bool>("IsArray", out var isArray);
		blockAttributes.TryGetValue<string>("InstanceType", out var instanceType);
		// For example, IsArray true gives SharedDB; IsArray false with ElementType "Motor" gives
		// Undef, which HandleUnsupportedLanguage later replaces with the instance structure of the
		// resolved type.
		DatablockTypeStructure datablockType = ((isArray || string.IsNullOrEmpty(elementType)) ? new DatablockTypeStructure
		{
			Type = DatablockType.SharedDB
		} : new DatablockTypeStructure
		{
			Type = DatablockType.Undef
		});
		string fullyQualifiedName = blockName;
		bool isNamespaceSupported = !string.IsNullOrEmpty(namespaceName) && IsNamespaceSupported(targetFolder);
		if (!string.IsNullOrEmpty(elementType))
		{
			List<string> elementTypeParts = new List<string>();
			// Each part is unquoted and unescaped separately; for example a part "\"My$$FB\""
			// becomes My$FB before the parts are joined with dots again.
			foreach (string part in NamespaceUtilities.SplitNamespaceToParts(elementType))
			{
				elementTypeParts.Add(RemoveDollarsPlusDoubleQuotesFromName(part));
			}
			elementType = string.Join(".", elementTypeParts);
			// Caught before any lookup or creation, so nothing exists in the project when this
			// error is logged.
			if (string.IsNullOrEmpty(elementType))
			{
				m_CurrentDataBlock = null;
				feedbackLogger.LogError("EmptyBlockNameErrorMessage", null, 0);
				return m_CurrentDataBlock;
			}
		}
		if (isNamespaceSupported)
		{
			// A dotted block name is rejected here, before the namespace is normalized and before
			// PreStep runs.
			if (!string.IsNullOrEmpty(blockName) && blockName.Contains('.'))
			{
				m_CurrentDataBlock = null;
				feedbackLogger.LogError("ImportBlockFailedMessage", new string[] { "The block Name cannot contain dot \".\" when the DB has a valid Namespace." }, 0);
				return m_CurrentDataBlock;
			}
			List<string> namespaceParts = new List<string>();
			foreach (string part in NamespaceUtilities.SplitNamespaceToParts(namespaceName))
			{
				namespaceParts.Add(RemoveDollarsPlusDoubleQuotesFromName(part));
			}
			namespaceName = string.Join(".", namespaceParts);
			// From here namespaceName holds the normalized form, which ResolveTypeName, the array
			// element qualification and PostStep all use.
			fullyQualifiedName = NamespaceUtilities.GetFullyQualifiedName(blockName, namespaceName);
		}
		IBlockService blockService;
		if (!PreStep(targetFolder, fullyQualifiedName, blockClass, feedbackLogger, out blockService))
		{
			return null;
		}
		// Only the presence of TypePostfix decides the language; its value is not read.
		ProgrammingLanguage language = ((blockAttributes["TypePostfix"] != null) ? ((ProgrammingLanguage)34) : ((ProgrammingLanguage)5));
		// Stored in the field because the helpers called below read and replace it.
		m_CurrentDataBlock = blockService.CreateDatablock(targetFolder, blockName, GetBlockNumber(blockAttributes), datablockType, language, blockAttributes);
		if (blockAttributes.TryGetValue<string>("NonRetain", out var nonRetain))
		{
			m_CurrentDataBlock.SetBlockAttribute(BlockAttribute.NonRetain, !bool.Parse(nonRetain));
		}
		if (blockAttributes.TryGetValue<string>("OnlySymbolicAccess", out var onlySymbolicAccess))
		{
			m_CurrentDataBlock.SetBlockAttribute(BlockAttribute.OnlySymbolicAccess, bool.Parse(onlySymbolicAccess));
		}
		if (!isArray && !string.IsNullOrEmpty(elementType))
		{
			// The type name is resolved relative to the new data block and the normalized
			// namespace.
			IIECPLObject iecplObject = ResolveTypeName(IecplUtilities.GetIECPLObject(m_CurrentDataBlock.CoreObject), elementType, namespaceName);
			if (iecplObject != null)
			{
				// When the block's target has an ISplSwUnitManager service, the type block must
				// also be accessible from the data block's unit; without that service the type is
				// applied directly.
				if (((ICoreExtensionServiceFacade)m_coreExtensionFacade).GetUnitService<ISplSwUnitManager>((ICoreObject)(object)((IBusinessLogicObject)m_CurrentDataBlock)?.CoreObject.GetTarget()) != null)
				{
					if (IDBAndBlockPresentInSameWorld(iecplObject))
					{
						HandleUnsupportedLanguage(iecplObject, elementType, feedbackLogger);
					}
					else
					{
						m_CurrentDataBlock = null;
						feedbackLogger.LogError("ImportBlockFailedMessage", new string[] { "Dependent objects does not belong to the same world or Unit or selected type Block is not published." }, 0);
						return m_CurrentDataBlock;
					}
				}
				else
				{
					HandleUnsupportedLanguage(iecplObject, elementType, feedbackLogger);
				}
			}
			else
			{
				// Without an early return, execution continues to PostStep, which sees the null
				// field and also logs CreationOfObjectFailedMessage for blockName.
				m_CurrentDataBlock = null;
				feedbackLogger.LogError("ImportBlockFailedMessage", new string[] { "Dependent object '" + elementType + "'not found in the Project." }, 0);
			}
		}
		else if (isArray)
		{
			// The element type must be a simple type or an existing block; the first lookup uses
			// the name as given.
			if (!string.IsNullOrEmpty(elementType) && !ArrayOfSimpleType(elementType) && blockService.FindBlockByName(targetFolder, (BlockClass)0, elementType) == null)
			{
				// Only a single-part name is qualified with the data block's namespace for a
				// second lookup, e.g. "Motor" in namespace "Plant" is looked up as the qualified
				// name of Motor in Plant.
				if (isNamespaceSupported && NamespaceUtilities.SplitNamespaceToParts(elementType).Count() < 2)
				{
					elementType = NamespaceUtilities.GetFullyQualifiedName(elementType, namespaceName);
				}
				if (blockService.FindBlockByName(targetFolder, (BlockClass)0, elementType) == null)
				{
					m_CurrentDataBlock = null;
					feedbackLogger.LogError("ImportBlockFailedMessage", new string[] { "Dependent object '" + elementType + "'not found in the Project." }, 0);
					return m_CurrentDataBlock;
				}
			}
			// The field now refers to the array DB; RecreateDB has deleted the block created
			// above.
			m_CurrentDataBlock = TryCreateArrayDB(m_CurrentDataBlock, targetFolder, blockService, blockAttributes, elementType);
		}
		PostStep(blockName, blockAttributes, feedbackLogger, (IIECPLObject)(object)m_CurrentDataBlock, isNamespaceSupported, namespaceName);
		return (IIECPLObject)(object)m_CurrentDataBlock;
	}

	/// <summary>
	/// Rejects a type block whose language IsUnsupportedLanguage flags by clearing the field;
	/// otherwise gives the data block the instance structure of that type. The name parameter only
	/// appears in the error text.
	/// </summary>
	private void HandleUnsupportedLanguage(IIECPLObject iecplBlock, string instanceDBName, DocumentFeedbackLogger feedbackLogger)
	{
		if (IsUnsupportedLanguage((ProgrammingLanguage?)((iecplBlock as IBlock)?.Language)))
		{
			m_CurrentDataBlock = null;
			feedbackLogger.LogError("ImportBlockFailedMessage", new string[] { "Dependent object '" + instanceDBName + "' is not supported" }, 0);
			return;
		}
		DatablockTypeStructure datablockTypeStructure = GetDatablockTypeStructure(iecplBlock);
		((IDataBlockInternal)m_CurrentDataBlock).DatablockType = datablockTypeStructure;
	}

	/// <summary>
	/// A null language, as for an object that is not an IBlock, counts as supported; only the value
	/// 500 is rejected.
	/// </summary>
	private bool IsUnsupportedLanguage(ProgrammingLanguage? blockLanguage)
	{
		if (blockLanguage.HasValue)
		{
			return (int)blockLanguage.GetValueOrDefault() == 500;
		}
		return false;
	}

	/// <summary>
	/// Asks the accessibility check of the data block's controller target whether the data block's
	/// unit code element may reach the type block's element; the returned state is discarded.
	/// </summary>
	private bool IDBAndBlockPresentInSameWorld(IIECPLObject iecplBlock)
	{
		ISplSwUnitAccessibilityCheck accessibilityCheck = ((ICoreExtensionServiceFacade)m_coreExtensionFacade).GetUnitService<ISplSwUnitAccessibilityCheck>(m_CurrentDataBlock.ControllerTarget);
		ISplSwUnitCodeElement dataBlockElement = ((ICoreExtensionServiceFacade)m_coreExtensionFacade).GetUnitService<ISplSwUnitCodeElement>((ICoreObject)(object)((IBusinessLogicObject)m_CurrentDataBlock)?.CoreObject);
		ISplSwUnitCodeElement typeBlockElement = ((ICoreExtensionServiceFacade)m_coreExtensionFacade).GetUnitService<ISplSwUnitCodeElement>((ICoreObject)(object)((IBusinessLogicObject)iecplBlock).CoreObject);
		SplSwUnitAccessibilityCheckState accessibilityState;
		return accessibilityCheck.IsAccessible((ISplSwUnitAccessibleElement)(object)dataBlockElement, (ISplSwUnitAccessibleElement)(object)typeBlockElement, out accessibilityState);
	}

	/// <summary>
	/// Maps the type block's class to an instance structure; any class other than the three handled
	/// leaves Type as Undef. Class 14 uses the ICodeBlock overload, which also copies
	/// OnlySymbolicAccess onto the current data block.
	/// </summary>
	private DatablockTypeStructure GetDatablockTypeStructure(IIECPLObject iecplBlock)
	{
		DatablockTypeStructure result = new DatablockTypeStructure
		{
			Type = DatablockType.Undef
		};
		switch (iecplBlock.Blocktype)
		{
		case (BlockClass)14:
			result = CreateIDBof((DatablockType)10, (ICodeBlock)(object)iecplBlock);
			break;
		case (BlockClass)1:
			result = CreateIDBof((DatablockType)12, new BlockId((BlockClass)1, iecplBlock.Number, iecplBlock.Name));
			break;
		case (BlockClass)258:
			result = CreateIDBof((DatablockType)258, new BlockId((BlockClass)258, iecplBlock.Number, string.Empty));
			break;
		}
		return result;
	}

	/// <summary>
	/// Replaces the created data block with an array DB of typeName, keeping its name, number and
	/// the settings that recreation would lose. int.TryParse leaves 0 on failure, so
	/// ArrayLowerBound "1" and ArrayUpperBound "abc" give bounds 1 and 0.
	/// </summary>
	private IDataBlock TryCreateArrayDB(IDataBlock oldDataBlock, ICoreObject parentFolder, IBlockService blockService, NameObjectCollection blockAttributes, string typeName)
	{
		int arrayLowerBound = 0;
		int arrayUpperBound = 0;
		if (blockAttributes["ArrayLowerBound"] != null)
		{
			int.TryParse(blockAttributes["ArrayLowerBound"].ToString(), out arrayLowerBound);
		}
		if (blockAttributes["ArrayUpperBound"] != null)
		{
			int.TryParse(blockAttributes["ArrayUpperBound"].ToString(), out arrayUpperBound);
		}
		// A null type name keeps the original block unchanged.
		if (typeName == null)
		{
			return oldDataBlock;
		}
		// Stays 0 when the old block has no unit code element, and a 0 qualifier is not written to
		// the new block below.
		UnitElementAccess unitElementAccess = (UnitElementAccess)0;
		ICoreExtensionFacade instance = CoreExtensionFacade.Instance;
		ISplSwUnitCodeElement unitService = ((ICoreExtensionServiceFacade)instance).GetUnitService<ISplSwUnitCodeElement>((ICoreObject)(object)((IBusinessLogicObject)oldDataBlock).CoreObject);
		if (unitService != null)
		{
			unitElementAccess = unitService.AccessQualifier;
		}
		// These values are read before RecreateDB deletes the old block, because it cannot be
		// queried afterwards.
		bool attribute0 = oldDataBlock.GetBlockAttribute(BlockAttribute.Unlinked);
		bool attribute9 = oldDataBlock.GetBlockAttribute(BlockAttribute.IsWriteProtectedInAS);
		object accessibleFromOpcUa = ((IExpandoAttributeAccess)oldDataBlock).GetExpandoBlockAttribute("DBAccessibleFromOPCUA");
		object accessibleFromWebserver = ((IExpandoAttributeAccess)oldDataBlock).GetExpandoBlockAttribute("DBAccessibleFromWebserver");
		bool hasNamespace = ((IBusinessLogicObject)oldDataBlock).CoreObject.GetAttributeSet<INamespaceElementAttributes>()?.HasNamespace ?? false;
		BlockCreateParams blockCreateInfo = new BlockCreateParams(parentFolder, ((IIECPLObject)oldDataBlock).Name, ((IIECPLObject)oldDataBlock).Number);
		ArrayDBCreateParams createInfo = new ArrayDBCreateParams(typeName, arrayLowerBound, arrayUpperBound, hasNamespace, null);
		// Deferred so that RecreateDB invokes it only after the old block has been deleted.
		Func<IDataBlock> dbCreateAction = () => ((IBlockServiceInternal)blockService).CreateArrayDB(blockCreateInfo, createInfo);
		IDataBlock dataBlock = RecreateDB(oldDataBlock, dbCreateAction);
		dataBlock.SetBlockAttribute(BlockAttribute.Unlinked, attribute0);
		dataBlock.SetBlockAttribute(BlockAttribute.IsWriteProtectedInAS, attribute9);
		if (accessibleFromOpcUa != null)
		{
			((IExpandoAttributeAccess)dataBlock).SetExpandoBlockAttribute("DBAccessibleFromOPCUA", accessibleFromOpcUa);
		}
		if (accessibleFromWebserver != null)
		{
			((IExpandoAttributeAccess)dataBlock).SetExpandoBlockAttribute("DBAccessibleFromWebserver", accessibleFromWebserver);
		}
		if (unitElementAccess != 0)
		{
			// The new block has its own unit code element, so it is fetched again before the saved
			// qualifier is restored.
			unitService = ((ICoreExtensionServiceFacade)instance).GetUnitService<ISplSwUnitCodeElement>((ICoreObject)(object)((IBusinessLogicObject)dataBlock).CoreObject);
			unitService.AccessQualifier = unitElementAccess;
		}
		return dataBlock;
	}

	/// <summary>
	/// Strips surrounding double quotes only when the name is quoted, then unescapes $$ and $". For
	/// example "\"A$$B$\"C\"" becomes A$B"C. Null yields null.
	/// </summary>
	private string RemoveDollarsPlusDoubleQuotesFromName(string typeName)
	{
		string name = typeName;
		if (name != null && name.IsQuoted())
		{
			name = StringHelper.RemoveDoubleQuotes(name);
		}
		return name?.Replace("$$", "$").Replace("$\"", "\"");
	}

	/// <summary>
	/// Saves the old block's header fields and AutoNumber, deletes the old block, creates the new
	/// one through the delegate and writes the saved values back. Per-culture titles and comments
	/// are applied later by PostStep.
	/// </summary>
	private IDataBlock RecreateDB(IDataBlock oldDataBlock, Func<IDataBlock> dbCreateAction)
	{
		IBlockHeader header = ((IIECPLObject)oldDataBlock).Header;
		string author = header.Author;
		string family = header.Family;
		string headerName = header.HeaderName;
		string title = header.Title;
		string comment = header.Comment;
		bool autoNumber = ((IIECPLObject)oldDataBlock).AutoNumber;
		((IBusinessLogicObject)oldDataBlock).CoreObject.Delete();
		IDataBlock dataBlock = dbCreateAction.Invoke();
		IBlockHeader newHeader = ((IIECPLObject)dataBlock).Header;
		newHeader.SetHeaderAuthor(author);
		newHeader.SetHeaderFamily(family);
		newHeader.SetHeaderName(headerName);
		newHeader.Title = title;
		newHeader.Comment = comment;
		((IIECPLObject)dataBlock).AutoNumber = autoNumber;
		return dataBlock;
	}

	/// <summary>
	/// A null object only logs CreationOfObjectFailedMessage with blockName; otherwise
	/// accessibility, namespace and header texts are applied in that order.
	/// </summary>
	private void PostStep(string blockName, NameObjectCollection blockAttributes, DocumentFeedbackLogger feedbackLogger, IIECPLObject splObject, bool isNamespaceSupported, string namespaceName)
	{
		if (splObject != null)
		{
			object accessibility = blockAttributes["Accessibility"];
			if (accessibility != null)
			{
				SetAccessSpecifier(splObject, accessibility.ToString());
			}
			// The namespace is set through the object's INamespaceEntity service, using the
			// object's own name and the namespace passed in by the caller.
			if (isNamespaceSupported)
			{
				((object)splObject).GetService<INamespaceEntity>().SetFullyQualifiedName(splObject.Name, namespaceName);
			}
			switch (splObject.Blocktype)
			{
			case (BlockClass)10:
				SetSplObjectHeaderDetails(splObject, blockAttributes);
				break;
			default:
				SetSplObjectHeaderDetails(splObject, blockAttributes);
				break;
			}
		}
		else
		{
			feedbackLogger.LogError("CreationOfObjectFailedMessage", new string[] { blockName }, 0);
		}
	}

	/// <summary>
	/// Writes one title and one comment per culture from the S7_BlockTitle and S7_BlockComment
	/// dictionaries; a null dictionary is skipped.
	/// </summary>
	private void SetSplObjectHeaderDetails(IIECPLObject splObject, NameObjectCollection blockAttributes)
	{
		Dictionary<CultureInfo, string> titles = blockAttributes["S7_BlockTitle"].As<Dictionary<CultureInfo, string>>();
		Dictionary<CultureInfo, string> comments = blockAttributes["S7_BlockComment"].As<Dictionary<CultureInfo, string>>();
		if (titles != null)
		{
			foreach (KeyValuePair<CultureInfo, string> title in titles)
			{
				splObject.Header.SetTitle(title.Value, title.Key);
			}
		}
		if (comments != null)
		{
			foreach (KeyValuePair<CultureInfo, string> comment in comments)
			{
				splObject.Header.SetComment(comment.Value, comment.Key);
			}
		}
	}

	/// <summary>
	/// Resolves the block service for the folder and looks for a block with the given name. It
	/// returns true when none exists, or deletes the existing block and returns true when it lives
	/// directly in targetFolder and CanBeDeleted allows it. Any other match logs
	/// ObjectAlreadyExistsFailedMessage and returns false.
	/// </summary>
	private bool PreStep(ICoreObject targetFolder, string blockName, BlockClass blockClass, DocumentFeedbackLogger feedbackLogger, out IBlockService blockService)
	{
		blockService = m_CoreObjectExtensionWrapper.GetWorkingContext(targetFolder).DlcResolver.Get<IBlockService>();
		ICoreObject coreObject = blockService.FindBlockByName(targetFolder, (BlockClass)0, blockName);
		if (coreObject == null)
		{
			return true;
		}
		// An existing block whose parent is another folder always blocks creation, whatever its
		// class.
		if (coreObject.GetParent() == targetFolder && CanBeDeleted(IecplUtilities.GetIECPLObject(coreObject), blockClass))
		{
			coreObject.Delete();
			return true;
		}
		feedbackLogger.LogError("ObjectAlreadyExistsFailedMessage", new string[] { blockName }, 0);
		return false;
	}

	private bool CanBeDeleted(IIECPLObject iecplObject, BlockClass blockClass)
	{
		// Deletion needs both a matching block class and a LibraryTypeState other than 0.
		if (iecplObject.Blocktype != blockClass || iecplObject.LibraryTypeState == 0)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Namespaces apply only when the folder's base unit data has an ISplSwUnit service that is not
	/// the default unit.
	/// </summary>
	private bool IsNamespaceSupported(ICoreObject targetFolder)
	{
		ISplSwUnit unitService = ((ICoreExtensionServiceFacade)m_coreExtensionFacade).GetUnitService<ISplSwUnit>(targetFolder.GetBaseUnitData());
		if (unitService != null && !((IUnit)unitService).IsDefaultUnit)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Only "Published", compared case-insensitively, changes the access qualifier, and only in a
	/// non-default unit; any other value is ignored.
	/// </summary>
	private void SetAccessSpecifier(IIECPLObject iecplObject, string accessibilityAttribute)
	{
		ISplSwUnit unitService = ((ICoreExtensionServiceFacade)m_coreExtensionFacade).GetUnitService<ISplSwUnit>((ICoreObject)(object)((IBusinessLogicObject)iecplObject).CoreObject.GetBaseUnitData());
		if (unitService != null && !((IUnit)unitService).IsDefaultUnit && string.Compare(accessibilityAttribute, "Published", StringComparison.InvariantCultureIgnoreCase) == 0)
		{
			m_CoreObjectExtensionWrapper.GetIECPLObject((ICoreObject)(object)((IBusinessLogicObject)iecplObject).CoreObject).UnitCodeElement.AccessQualifier = (UnitElementAccess)2;
		}
	}

	/// <summary>
	/// Returns -1 when there is no Number attribute; Convert.ToInt32 throws on text that is not a
	/// number.
	/// </summary>
	private int GetBlockNumber(NameObjectCollection blockAttributes)
	{
		int result = -1;
		object number = blockAttributes["Number"];
		if (number != null)
		{
			result = Convert.ToInt32(number);
		}
		return result;
	}

	private ProgrammingLanguage GetLanguage(NameObjectCollection blockAttributes)
	{
		object language = blockAttributes["Language"];
		object typePostfix = blockAttributes["TypePostfix"];
		// A missing or unknown language falls back to the same value used for BRIVOBEX; FBD and LAD
		// pick a separate value when TypePostfix is present.
		ProgrammingLanguage result = (ProgrammingLanguage)4;
		if (language != null)
		{
			// The comparison is case-insensitive through invariant upper-casing; e.g. "lad" with
			// TypePostfix present gives 32.
			switch (language.ToString().ToUpper(CultureInfo.InvariantCulture))
			{
			case "FBD":
				result = ((typePostfix != null) ? ((ProgrammingLanguage)33) : ((ProgrammingLanguage)3));
				break;
			case "LAD":
				result = ((typePostfix != null) ? ((ProgrammingLanguage)32) : ((ProgrammingLanguage)2));
				break;
			case "BRIVOBEX":
				result = (ProgrammingLanguage)4;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Besides building the structure, copies OnlySymbolicAccess from the type block onto
	/// m_CurrentDataBlock, so the field must already hold the new data block.
	/// </summary>
	private DatablockTypeStructure CreateIDBof(DatablockType type, ICodeBlock codeBlock)
	{
		DatablockTypeStructure result = new DatablockTypeStructure((IIECPLObject)codeBlock, type);
		bool blockAttribute = ((IBlockBase)codeBlock).GetBlockAttribute(BlockAttribute.OnlySymbolicAccess);
		((IBlockBase)m_CurrentDataBlock).SetBlockAttribute(BlockAttribute.OnlySymbolicAccess, blockAttribute);
		return result;
	}

	private static DatablockTypeStructure CreateIDBof(DatablockType type, BlockId blockId)
	{
		return new DatablockTypeStructure
		{
			Type = type,
			OfType = blockId
		};
	}

	/// <summary>
	/// A leading "_." is removed before the lookup, so "_.Motor" is looked up as Motor; other names
	/// are passed to LookupBlockService unchanged.
	/// </summary>
	private IIECPLObject ResolveTypeName(IIECPLObject currentBlockObject, string typeName, string namespaceName)
	{
		IIECPLObject resolvedObject = ((typeName?.StartsWith("_.") == true) ? LookupBlockService(currentBlockObject, typeName.Substring(2), namespaceName) : ((!typeName.IsQuoted()) ? LookupBlockService(currentBlockObject, typeName, namespaceName) : LookupBlockService(currentBlockObject, typeName, namespaceName)));
		return resolvedObject;
	}
}
