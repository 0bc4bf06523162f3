/*
 * Static helpers, mostly extension methods, over core objects and IECPL objects. Business logic
 * comes from the object's IBusinessLogicConnector under one fixed service key, and GetIECPLObject
 * and TryGetBlockBL wrap that lookup with null and IsTRef guards. The name helpers join the block
 * class code with the block number. The environment and scope checks read the working context's
 * scope, the core attribute subtype, or an IObjectScopeProvider's scope path compared with the
 * arrays below. The target lookups take a device, block or browsable item to its controller
 * target, whose target info then comes from a cache that is loaded by name.
 */
using System;
using System.Diagnostics;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Model.Documents;
using Siemens.Welrator.Lang.Model.Libraries;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic;

[Obsolete("In v16, static utility methods are going to be replaced by their counterpart facades. Please use a facade interface!")]
[PublicUse]
public static class IecplUtilities
{
	/// <summary>
	/// Each scope array is passed to IsScope and tested against an object's scope path with
	/// StartsWithScopeTypes; every array begins with Persistence.
	/// </summary>
	private static readonly string[] s_MicroMemoryCardScope = new string[3] { "Persistence", "CardReader", "MicroMemoryCard" };

	private static readonly string[] s_MemoryCardScope = new string[3] { "Persistence", "CardReader", "MemoryCard" };

	private static readonly string[] s_MemoryCardFileScope = new string[3] { "Persistence", "CardReader", "File" };

	private static readonly string[] s_SDCardScopes = new string[3] { "Persistence", "CardReader", "WindowsFileSystem" };

	private const string s_Persistence = "Persistence";

	private static readonly string[] s_ProjectScope = new string[3] { "Persistence", "Project", "Target" };

	private static readonly string[] s_LibraryScope = new string[2] { "Persistence", "Library" };

	public static IBusinessLogicObject GetBusinessLogicBlock(this ICoreObject block)
	{
		if (block == null)
		{
			throw new ArgumentNullException("block");
		}
		// The cast throws InvalidCastException if the block has no connector. Unlike
		// GetIECPLObject, there is no IsTRef guard here.
		return ((IBusinessLogicConnector)block).GetBusinessLogic("PlcLanguages.BlockLogic.BlockService");
	}

	/// <summary>The block's business logic, as GetBusinessLogicBlock gives it, for the loader's own callers.</summary>
	public static IBusinessLogicObject GetBusinessLogicBlock_Internal(this ICoreObject block)
	{
		return GetBusinessLogicBlock(block);
	}

	public static IIECPLObject GetIECPLObject(this ICoreObject block)
	{
		// A null block or a TRef gives null rather than an exception; any other block has its
		// business logic cast hard to IIECPLObject, so logic of another kind throws.
		if (block == null || block.IsTRef)
		{
			return null;
		}
		return (IIECPLObject)GetBusinessLogicBlock(block);
	}

	public static IBlockBase GetBlockBL(this ICoreObject block)
	{
		// Gives null whenever TryGetBlockBL does, including logic that is not an IBlockBase.
		return block.TryGetBlockBL<IBlockBase>();
	}

	public static T TryGetBlockBL<T>(this ICoreObject block) where T : class, IBlockBase
	{
		if (block == null || block.IsTRef)
		{
			return null;
		}
		// The as cast turns logic of any other type into null instead of throwing.
		return GetBusinessLogicBlock(block) as T;
	}

	[Obsolete("Use coreObject.GetIECPLObject()?.TimeStamps instead.  Last usages are in SMC cpp code")]
	public static IIECPLTimeStamps GetIECPLTimeStamps(this ICoreObject coreObject)
	{
		return coreObject.GetIECPLObject()?.TimeStamps;
	}

	public static string GetAbsoluteName(this IIECPLObject iecplObject)
	{
		if (iecplObject == null)
		{
			throw new ArgumentNullException("iecplObject");
		}
		// No separator is added: a block whose class code is DB and whose Number is 5 gives "DB5".
		return AbsoluteType(iecplObject.Blocktype) + iecplObject.Number;
	}

	/// <summary>The type of an absolute name: the model's block code, which a class's other names share (a data block's
	/// InstanceDataBlock is DB, a type's Datatype UDT); a class without a code by its own name.</summary>
	private static string AbsoluteType(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass blockClass)
	{
		var code = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClassConversion.ToBlockType(blockClass);
		return code == Siemens.Welrator.Lang.Model.Idents.BlockType.Undef ? blockClass.ToString() : code.ToString();
	}

	public static string GetExtendedName(this IIECPLObject iecplObject)
	{
		if (iecplObject == null)
		{
			throw new ArgumentNullException("iecplObject");
		}
		// A block named Motor with class code DB and Number 5 gives "Motor [DB5]".
		return string.Format("{0} [{1}{2}]", iecplObject.Name, AbsoluteType(iecplObject.Blocktype), iecplObject.Number);
	}

	public static string GetNameWithUnit(this IIECPLObject iecplObject)
	{
		// There is no null check, so a null object throws NullReferenceException when Name is
		// read.
		return ExtendNameWithUnit(iecplObject, iecplObject.Name);
	}

	private static string ExtendNameWithUnit(IIECPLObject iecplObject, string name)
	{
		// When there is no unit element, no unit, or only the default unit, the name is returned
		// unchanged; otherwise it becomes "unit name / name".
		ISwUnit swUnit = iecplObject.UnitCodeElement?.Unit;
		if (swUnit != null && !swUnit.IsDefaultUnit)
		{
			return swUnit.Name + " / " + name;
		}
		return name;
	}

	[Obsolete("Will be dropped in V16. Please use IIECPLObject.Kind instead")]
	public static bool IsFailsafeBlock(IBlock block)
	{
		if (block == null)
		{
			throw new ArgumentNullException("block");
		}
		// The classifier is loaded by service name. If it cannot be loaded the block counts as not
		// failsafe, and only a ClassifierResult of True counts as failsafe.
		Siemens.Welrator.Safety.Interfaces.IClassifier iClassifier = block.CoreObject.TryLoadDlc<Siemens.Welrator.Safety.Interfaces.IClassifier>("Siemens.Welrator.Safety.Tia.FClassifier.FailsafeClassifierService");
		if (iClassifier != null)
		{
			return iClassifier.IsInDomain(block) == Siemens.Welrator.Safety.Interfaces.ClassifierResult.True;
		}
		return false;
	}

	public static bool IsInsideLibaryEnvironment(this ICoreObject block)
	{
		if (block == null)
		{
			throw new ArgumentNullException("block");
		}
		// Only the TypeLibrary and SafetyLibrary environment types count as a library environment.
		EnvironmentType environmentType = block.Context.EnvironmentType;
		if (environmentType != EnvironmentType.TypeLibrary)
		{
			return environmentType == EnvironmentType.SafetyLibrary;
		}
		return true;
	}

	public static bool IsInsideMasterCopies(this ICoreObject block)
	{
		if (block == null)
		{
			throw new ArgumentNullException("block");
		}
		ICoreObject environment = block.GetEnvironment();
		// Either the block's environment or the block itself being of the master copy data type is
		// enough.
		if ((environment != null && environment.IsTypeOf(LibraryMasterCopyData.FullName)) || block.IsTypeOf(LibraryMasterCopyData.FullName))
		{
			return true;
		}
		return false;
	}

	public static bool IsInsideTypeLibrary(this ICoreObject block)
	{
		if (block == null)
		{
			throw new ArgumentNullException("block");
		}
		ICoreObject environment = block.GetEnvironment();
		// True only when the environment is one of the three by-copy version object types; a null
		// environment gives false.
		if (environment == null || (!environment.IsTypeOf(CodeBlockDataByCopyVersionObject.FullName) && !environment.IsTypeOf(UserTypeDataByCopyVersionObject.FullName)))
		{
			return environment?.IsTypeOf(DocumentDataByCopyVersionObject.FullName) == true;
		}
		return true;
	}

	public static ICoreObject GetControllerTarget(IBrowsable browsableObject)
	{
		if (browsableObject == null)
		{
			throw new ArgumentNullException("browsableObject");
		}
		// Fallback for browsables that are not core objects: it recurses into the domain context's
		// model representation, and gives null when there is no context or no representation.
		Func<IDomainContext, ICoreObject> func = delegate(IDomainContext domainContext)
		{
			IBrowsable iBrowsable = domainContext?.ModelRepresentation;
			return (iBrowsable != null) ? GetControllerTarget(iBrowsable) : null;
		};
		return GetControllerTarget(browsableObject, func);
	}

	public static ICoreObject GetControllerTarget(IBrowsable browsableObject, Func<IDomainContext, ICoreObject> func)
	{
		if (browsableObject == null)
		{
			throw new ArgumentNullException("browsableObject");
		}
		ICoreObject coreObject = browsableObject as ICoreObject;
		// A device is resolved to the one controller target linked through its DeviceItems. If
		// there are none or several, the result is null. If the controller target type is not
		// registered in the meta model, the device itself is returned.
		if (coreObject != null && coreObject.IsTypeOf(Siemens.Automation.DomainModel.DeviceData.FullName))
		{
			IObjectTypeInfo objectType = coreObject.Context.Meta.GetObjectType(ControllerTargetData.FullName);
			if (objectType != null)
			{
				using ICoreObjectCollection iCoreObjectCollection = coreObject.GetLinkedObjects(Siemens.Automation.DomainModel.DeviceData.DeviceItems, objectType, GetLinkedObjectsFlags.Default);
				// The using block disposes the linked collection once the single entry has been
				// taken from it.
				coreObject = ((iCoreObjectCollection != null && iCoreObjectCollection.Count == 1) ? iCoreObjectCollection[0] : null);
			}
		}
		else
		{
			if (coreObject != null)
			{
				// An exact ICoreObject match, so this goes to the core object overload below and
				// not back into this method.
				return GetControllerTarget(coreObject);
			}
			// A browsable that is neither a core object nor a domain context provider falls
			// through and yields null.
			if (browsableObject is IServiceProvider serviceProvider && serviceProvider.GetService(typeof(IDomainContext)) is IDomainContext domainContext)
			{
				return func(domainContext);
			}
		}
		return coreObject;
	}

	public static ICoreObject GetCoreObjectFromBrowsable(IBrowsable browserElement, bool tryDomainContext)
	{
		// The item is used directly if it is a core object, otherwise it is fetched as a service
		// of the item.
		ICoreObject coreObject = browserElement as ICoreObject ?? ServiceProviderHelper.AccessService<ICoreObject>(browserElement);
		if (coreObject == null && tryDomainContext)
		{
			IDomainContext iDomainContext = ServiceProviderHelper.AccessService<IDomainContext>(browserElement);
			if (iDomainContext != null)
			{
				IBrowsable modelRepresentation = iDomainContext.ModelRepresentation;
				// The retry passes false, so at most one step through a domain context is taken
				// and the recursion ends.
				return GetCoreObjectFromBrowsable(modelRepresentation, tryDomainContext: false);
			}
		}
		else if (coreObject != null && coreObject.IsTypeOf(Siemens.Automation.DomainModel.DeviceData.FullName))
		{
			IObjectTypeInfo objectType = coreObject.Context.Meta.GetObjectType(ControllerTargetData.FullName);
			if (objectType != null)
			{
				using ICoreObjectCollection iCoreObjectCollection = coreObject.GetLinkedObjects(Siemens.Automation.DomainModel.DeviceData.DeviceItems, objectType, GetLinkedObjectsFlags.HasNoTargetObject);
				if (iCoreObjectCollection != null && iCoreObjectCollection.Count == 1)
				{
					coreObject = iCoreObjectCollection[0];
				}
				else
				{
					coreObject = null;
				}
			}
		}
		return coreObject;
	}

	[Obsolete("Use IIECPLObject.PLC.PlcScope instead. Is still used by TF")]
	public static bool Is1500PLC(ICoreObject block)
	{
		if (block == null)
		{
			throw new ArgumentNullException("block");
		}
		ITargetInfoContainer targetInfo = GetTargetInfo(block);
		// When no target info is found the result is false, not an exception.
		return targetInfo?.PlcScope == PlcScope.S71500;
	}

	[Obsolete("Please give VELVOTROInfo.IsClassicPLC a try (e.g. via myIecplObject.PLC.IsClassicPLC)")]
	public static bool IsClassicPLC(ICoreObject block)
	{
		if (block == null)
		{
			throw new ArgumentNullException("block");
		}
		ITargetInfoContainer targetInfo = GetTargetInfo(block);
		return targetInfo?.IsClassicPLC ?? false;
	}

	[Obsolete("Please give VELVOTROInfo.IsPlusPLC a try (e.g. via myIecplObject.PLC.IsPlusPLC)")]
	public static bool IsPlusPLC(ICoreObject block)
	{
		if (block == null)
		{
			throw new ArgumentNullException("block");
		}
		ITargetInfoContainer targetInfo = GetTargetInfo(block);
		return targetInfo?.IsPlusPLC ?? false;
	}

	[Obsolete("Please give VELVOTROInfo.Environment a try (e.g. via myIecplObject.PLC.Environment)")]
	public static bool IsWelratorMemoryCardContext(ICoreObject contextObject)
	{
		if (contextObject == null)
		{
			throw new ArgumentNullException("contextObject");
		}
		Siemens.Automation.ObjectFrame.ICoreAttributes attributeSet = contextObject.GetAttributeSet<Siemens.Automation.ObjectFrame.ICoreAttributes>();
		// A subtype that starts with WindowsFileSystem is accepted first; otherwise the scope path
		// is checked.
		if (attributeSet.Subtype.StartsWith("WindowsFileSystem"))
		{
			return true;
		}
		return IsScope(contextObject, s_SDCardScopes);
	}

	[Obsolete("Please give VELVOTROInfo.Environment a try (e.g. via myIecplObject.PLC.Environment)")]
	public static bool IsMicroMemoryCardContext(ICoreObject contextObject)
	{
		if (contextObject == null)
		{
			throw new ArgumentNullException("contextObject");
		}
		Siemens.Automation.ObjectFrame.ICoreAttributes attributeSet = contextObject.GetAttributeSet<Siemens.Automation.ObjectFrame.ICoreAttributes>();
		// Only an exact subtype match counts here; otherwise the scope path decides.
		if (attributeSet.Subtype == "BlockFileSystem.MMC")
		{
			return true;
		}
		return IsScope(contextObject, s_MicroMemoryCardScope);
	}

	[Obsolete("Please give VELVOTROInfo.Environment a try (e.g. via myIecplObject.PLC.Environment)")]
	public static bool IsMemoryCardContext(ICoreObject contextObject)
	{
		if (contextObject == null)
		{
			throw new ArgumentNullException("contextObject");
		}
		Siemens.Automation.ObjectFrame.ICoreAttributes attributeSet = contextObject.GetAttributeSet<Siemens.Automation.ObjectFrame.ICoreAttributes>();
		if (attributeSet.Subtype == "BlockFileSystem.MC")
		{
			return true;
		}
		return IsScope(contextObject, s_MemoryCardScope);
	}

	public static ITargetInfoContainer GetTargetInfo(this ICoreObject blockOrTarget)
	{
		if (blockOrTarget == null)
		{
			throw new ArgumentNullException("blockOrTarget");
		}
		// The object is first resolved to its controller target, and without one the result is
		// null. The cache is then loaded from the target's working context, not from the object's
		// own.
		ICoreObject controllerTarget = GetControllerTarget(blockOrTarget);
		if (controllerTarget == null)
		{
			return null;
		}
		IWorkingContext workingContext = controllerTarget.GetWorkingContext();
		ITargetInfoCache targetInfoCache = (ITargetInfoCache)workingContext.DlcManager.Load("Siemens.Welrator.PlcLanguages.BlockLogic.TargetInfoCache", true);
		return targetInfoCache.GetTargetInfoContainer(controllerTarget);
	}

	internal static void PrepareTargetInfoLookup(ICoreObject controllerTarget, ITargetInfoContainer plc)
	{
	}

	[Obsolete("Please give VELVOTROInfo.FeatureSetProvider a try (e.g. via myIecplObject.PLC.FeatureSetProvider or GetFeatureSet<>)")]
	public static IFeatureSetProvider GetPlcFeatureSetProvider(ICoreObject blockOrTarget)
	{
		if (blockOrTarget == null)
		{
			throw new ArgumentNullException("blockOrTarget");
		}
		// Deleted objects are rejected. Unlike GetTargetInfo, the object goes to the cache as it
		// is, without being resolved to a controller target first.
		if (blockOrTarget.IsDeleted)
		{
			throw new ArgumentException("block is not allowed to be deleted", "blockOrTarget");
		}
		ITargetInfoCache targetInfoCache = blockOrTarget.LoadDlc<ITargetInfoCache>("Siemens.Welrator.PlcLanguages.BlockLogic.TargetInfoCache");
		ITargetInfoContainer targetInfoContainer = targetInfoCache.GetTargetInfoContainer(blockOrTarget);
		if (targetInfoContainer == null)
		{
			return null;
		}
		return targetInfoContainer.FeatureSetProvider;
	}

	public static ICoreObject GetControllerTarget(this ICoreObject coreObject)
	{
		if (coreObject == null)
		{
			throw new ArgumentNullException("coreObject");
		}
		// Controller targets, card readers and card reader slots are returned as they are.
		// Anything else is replaced by its GetTarget result, which is kept only if it is one of
		// those three types and is otherwise null.
		if (IsValidControllerTarget(coreObject))
		{
			return coreObject;
		}
		ICoreObject target = coreObject.GetTarget();
		if (target != null && !IsValidControllerTarget(target))
		{
			target = null;
		}
		return target;
	}

	private static bool IsValidControllerTarget(ICoreObject coreObject)
	{
		IObjectTypeInfo objectType = coreObject.GetObjectType();
		if (!objectType.IsTypeOf(ControllerTargetData.FullName) && !objectType.IsTypeOf(CardReaderData.FullName))
		{
			return objectType.IsTypeOf(CardReaderSlotData.FullName);
		}
		return true;
	}

	[Obsolete("Please give VELVOTROInfo.Environment a try (e.g. via myIecplObject.PLC.Environment)")]
	public static bool IsScopeNotOffline(ICoreObject scopeObject)
	{
		if (scopeObject == null)
		{
			throw new ArgumentNullException("scopeObject");
		}
		return IsScopeNotOffline(scopeObject.GetWorkingContext());
	}

	[Obsolete("Please give VELVOTROInfo.Environment a try (e.g. via myIecplObject.PLC.Environment)")]
	public static bool IsScopeNotOffline(IWorkingContext scopeObject)
	{
		if (scopeObject == null)
		{
			throw new ArgumentNullException("scopeObject");
		}
		string scope = scopeObject.Scope;
		// Exact, case-sensitive matches: only these three scopes count as not offline, and every
		// other scope counts as offline.
		if (scope == "OnlineProject" || scope == "CardReader" || scope == "LifeList")
		{
			return true;
		}
		return false;
	}

	[Obsolete("Please give VELVOTROInfo.Environment a try (e.g. via myIecplObject.PLC.Environment)")]
	public static bool IsScopeOffline(ICoreObject scopeObject)
	{
		// A null object still throws, because the null check is in IsScopeNotOffline.
		return !IsScopeNotOffline(scopeObject);
	}

	[Obsolete("Please give VELVOTROInfo.Environment a try (e.g. via myIecplObject.PLC.Environment)")]
	public static bool IsScopeOffline(IWorkingContext scopeObject)
	{
		return !IsScopeNotOffline(scopeObject);
	}

	[Obsolete("Please give VELVOTROInfo.Environment a try (e.g. via myIecplObject.PLC.Environment)")]
	public static bool IsScopeLifeList(ICoreObject scopeObject)
	{
		// GetCoreScope throws on null, so these scope-name checks do not return false for a null
		// object.
		return GetCoreScope(scopeObject) == "LifeList";
	}

	[Obsolete("Please give VELVOTROInfo.Environment a try (e.g. via myIecplObject.PLC.Environment)")]
	public static bool IsScopeCardReader(ICoreObject scopeObject)
	{
		return GetCoreScope(scopeObject) == "CardReader";
	}

	[Obsolete("Please give VELVOTROInfo.Environment a try (e.g. via myIecplObject.PLC.GetCardReaderType())")]
	public static bool IsScopeMicroMemoryCard(ICoreObject scopeObject)
	{
		// Same result as IsMicroMemoryCardContext, subtype check included.
		return IsMicroMemoryCardContext(scopeObject);
	}

	[Obsolete("Please give VELVOTROInfo.Environment a try (e.g. via myIecplObject.PLC.GetCardReaderType())")]
	public static bool IsScopeMemoryCard(ICoreObject scopeObject)
	{
		return IsMemoryCardContext(scopeObject);
	}

	[Obsolete("Please give VELVOTROInfo.Environment a try (e.g. via myIecplObject.PLC.GetCardReaderType())")]
	public static bool IsScopeMemoryCardFile(ICoreObject scopeObject)
	{
		return IsScope(scopeObject, s_MemoryCardFileScope);
	}

	[Obsolete("Please give VELVOTROInfo.Environment a try (e.g. via myIecplObject.PLC.GetCardReaderType())")]
	public static bool IsScopeSDCard(ICoreObject scopeObject)
	{
		// Same result as IsWelratorMemoryCardContext, subtype prefix check included.
		return IsWelratorMemoryCardContext(scopeObject);
	}

	[Obsolete("Please give VELVOTROInfo.Environment a try (e.g. via myIecplObject.PLC.Environment)")]
	public static bool IsScopeProject(ICoreObject scopeObject)
	{
		return IsScope(scopeObject, s_ProjectScope);
	}

	[Obsolete("Please give VELVOTROInfo.Environment a try (e.g. via myIecplObject.PLC.Environment)")]
	public static bool IsScopeLibrary(ICoreObject scopeObject)
	{
		return IsScope(scopeObject, s_LibraryScope);
	}

	private static bool IsScope(ICoreObject scopeObject, string[] scope)
	{
		if (scopeObject == null)
		{
			throw new ArgumentNullException("scopeObject");
		}
		// An object without a scope provider service gives false rather than an exception.
		if (!(scopeObject.GetCoreService(typeof(IObjectScopeProvider)) is IObjectScopeProvider objectScopeProvider))
		{
			return false;
		}
		if (objectScopeProvider.ScopePath.StartsWithScopeTypes(scope))
		{
			return true;
		}
		return false;
	}

	public static string GetCoreScope(this ICoreObject scopeObject)
	{
		if (scopeObject == null)
		{
			throw new ArgumentNullException("scopeObject");
		}
		return scopeObject.GetWorkingContext().Scope;
	}

	[Conditional("DEBUG")]
	public static void LAUNCH_DEBUGGER()
	{
		// Because of Conditional("DEBUG"), calls are compiled only into callers built with DEBUG
		// defined; when called, it asks to launch and attach a debugger.
		System.Diagnostics.Debugger.Launch();
	}
}
