/*
 * Adapts block-interface members and their type data to the unified type-data interfaces used for
 * structure views and OPC UA. RidProvider computes a type runtime id for a block, and builds a
 * substitute id when a data block is derived from a UDT or SDT. TypeDataBase wraps an ITypeData
 * together with the member container that owns it. It answers type questions from the type data,
 * the owner's compile errors, and library information found in the PLC library or in user-library
 * dependencies. TypeDataUsingIMemberView applies this to a whole member view and reads its version
 * GUID from the interface root part first. Two small services expose a member's root section and
 * its offline start value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Util;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Compile.ConfiguredTypes;
using Siemens.Welrator.Lang.BlockInterface.Exceptions;
using Siemens.Welrator.Lang.BlockInterface.StorageControl;
using Siemens.Welrator.Lang.BlockInterface.StructureInformation;
using Siemens.Welrator.Lang.BlockInterface.StructureInformation.Internal;
using Siemens.Welrator.Lang.Common.Interfaces.Notification;
using Siemens.Welrator.Lang.IPI.DOLInternal.StructureTypeInfoProvider;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.NamedValueTypes.Interfaces;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.PLInterface.Interfaces;
using Siemens.Welrator.Lang.SwTarget.Interfaces.Sw;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Welrator.Lang.Utilities.CommonServices.TextEditor;
using Siemens.Welrator.PlcLanguages.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockInterface.Ipi;
using Siemens.Welrator.PlcLanguages.BlockInterface.Services;
using Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider;
using Siemens.Welrator.PlcLanguages.BlockInterface.Validity;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Common.Interfaces;
using Siemens.Welrator.PlcLanguages.FwData;
using Siemens.Welrator.PlcLanguages.FwData.DataFormatConverting;
using Siemens.Welrator.PlcLanguages.LibraryTypes;
using Siemens.Welrator.PlcLanguages.Model;
using Siemens.Welrator.PlcLanguages.Model.Structures;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.XRef.IdentifierLink;

namespace Siemens.Welrator.Lang.BlockInterface.MemberStructureData;

internal class RidProvider : IRidProvider
{
	/// <summary>
	/// Order of resolution: a null block throws; a data block with an IECPL source object gets its
	/// id from that source; a data block without one gets an id from itself; any other block
	/// returns its interface's TypeRId.
	/// </summary>
	public uint CreateTypeRidFromBlock(IIECPLObject iecplObject)
	{
		if (iecplObject == null)
		{
			throw new ArgumentNullException("iecplObject");
		}
		if (iecplObject is IDataBlock dataBlock)
		{
			if (dataBlock.SourceObject is IIECPLObject sourceObject)
			{
				RId2 rId = RIdCreationHelper.CreateRidFromBlock(sourceObject);
				// A source that is a UDT or SDT does not give its plain rid; the id is replaced by
				// a substitute built from the instance data block's type specification, while
				// other sources (for example an FB) return their rid unchanged.
				if (!IsDbOfType(sourceObject))
				{
					return CreateSubstituteRId(iecplObject, rId, sourceObject);
				}
				return (uint)rId;
			}
			return (uint)RIdCreationHelper.CreateRidFromBlock(iecplObject);
		}
		return iecplObject.BlockInterface.TypeRId;
	}

	/// <summary>
	/// True means the source block is neither a UDT nor an SDT; every other block class returns
	/// true.
	/// </summary>
	private static bool IsDbOfType(IIECPLObject sourceBlock)
	{
		if (sourceBlock.Blocktype != BlockClass.UDT)
		{
			return sourceBlock.Blocktype != BlockClass.SDT;
		}
		return false;
	}

	/// <summary>
	/// Combines the source block's rid and core object with a substitute specification read from
	/// the instance data block's core object; both casts throw InvalidCastException if a block does
	/// not implement IBusinessLogicObject.
	/// </summary>
	private static uint CreateSubstituteRId(IIECPLObject instanceDataBlock, RId2 sourceBlockRid, IIECPLObject sourceBlock)
	{
		OMSPTypeSubstituteSpecification specification = OMSUtilities.TypeSpecificationFromDataBlockCoreObject(((IBusinessLogicObject)instanceDataBlock).CoreObject);
		return (uint)OMSUtilities.CreateSubstituteRIdForUDTSDT(sourceBlockRid, ((IBusinessLogicObject)sourceBlock).CoreObject, specification);
	}
}
internal abstract class TypeDataBase : IUnifiedTypeData, IOpcUaUnifiedTypeData
{
	protected ITypeData TypeData { get; }

	/// <summary>
	/// The owning container drives Count, the compile-error checks in IsValid, the PLC library
	/// lookup in TypeGuid and the block used for user-library searches.
	/// </summary>
	private IMemberContainer OwnerBase { get; }

	public abstract IUnifiedTypeData ElementTypeData { get; }

	bool IUnifiedTypeData.IsStructured
	{
		get
		{
			// Struct, DTL, UDT and SDT operand types are structured outright; any other type falls
			// back to the utility check.
			if (TypeData.OperandType != TypeClass.Struct && TypeData.OperandType != TypeClass.DTL && TypeData.OperandType != TypeClass.UDT && TypeData.OperandType != TypeClass.SDT)
			{
				return Siemens.Welrator.Lang.BlockInterface.Utilities.IsStructured(TypeData);
			}
			return true;
		}
	}

	IEnumerable<ArrayDimension> IUnifiedTypeData.ArrayDimensions
	{
		get
		{
			// Each bound is turned into a string, so a dimension 0..9 becomes ("0", "9"); the
			// result has one entry per dimension.
			ArrayDimension[] dimensions = new ArrayDimension[TypeData.ArrayDimensions.Length];
			int index = 0;
			IDimension[] arrayDimensions = TypeData.ArrayDimensions;
			foreach (IDimension dimension in arrayDimensions)
			{
				dimensions[index] = new ArrayDimension(dimension.LowerBound.ToString(), dimension.UpperBound.ToString());
				index++;
			}
			return dimensions;
		}
	}

	public int Count => OwnerBase.ChildrenCount;

	public bool IsArray => TypeData.IsArray;

	public string TypeName
	{
		get
		{
			// The external block is searched in the project first, then inside the library; its
			// library display name wins, and the type's own display name is used when either
			// lookup or the library info is null.
			IIECPLObject externalBlockLogic = TypeData.GetExternalBlockLogic();
			if (externalBlockLogic == null)
			{
				externalBlockLogic = ((ITypeDataPrivate)TypeData).GetExternalBlockLogicInsideLibrary();
			}
			return externalBlockLogic?.PlcLibraryInfo?.DisplayName ?? TypeData.DisplayName;
		}
	}

	public bool IsExternalType => TypeData.IsExternalType;

	bool IUnifiedTypeData.IsAnyStruct
	{
		get
		{
			// External types never count as AnyStruct, even when the utility says they are.
			if (Siemens.Welrator.Lang.BlockInterface.Utilities.IsAnyStruct(TypeData))
			{
				return !TypeData.IsExternalType;
			}
			return false;
		}
	}

	public bool IsAnyString => TypeData.IsAnyString;

	string IUnifiedTypeData.ElementTypeName
	{
		get
		{
			if (IsAnyString)
			{
				return TypeData.OperandType.AsString();
			}
			return ((ITypeDataPrivate)TypeData).ElementName;
		}
	}

	int IUnifiedTypeData.MaxStringLength => TypeData.MaxStringLength;

	bool IUnifiedTypeData.IsElementaryType => !IsArray && TypeData.IsElementary();

	bool IUnifiedTypeData.IsMultiInstance => TypeData.IsMultiInstance;

	bool IUnifiedTypeData.IsOptimized => TypeData.IsSymbolicAccessBlock;

	bool IUnifiedTypeData.IsLibraryType
	{
		get
		{
			if (TypeData.IsLibraryType)
			{
				return true;
			}
			// A type not flagged as a library type still counts as one when both its version and
			// type GUIDs are non-empty, so IsLibraryType can be true while IsSystemLibraryType is
			// false.
			if (VersionGuid != Guid.Empty && TypeGuid != Guid.Empty)
			{
				return true;
			}
			return false;
		}
	}

	bool IUnifiedTypeData.IsSystemLibraryType => TypeData.IsLibraryType;

	bool IUnifiedTypeData.IsValid
	{
		get
		{
			// The checks run in order: the type data itself, the owner's own Type errors, the DB
			// plain-struct rule, then each ancestor that is an IMember; the first error returns
			// false, and the walk stops at the first parent that is not an IMember.
			if (!TypeData.IsValid)
			{
				return false;
			}
			ICompileMessageCollection errors = ((IMemberBase)OwnerBase).GetErrors(MemberProperty.Type, false);
			if (errors != null && errors.HasErrors)
			{
				return false;
			}
			if (!IsDbStructMemberValid(OwnerBase as IMemberPrivate))
			{
				return false;
			}
			for (IMemberContainer parent = OwnerBase.Parent; parent is IMember; parent = parent.Parent)
			{
				errors = ((IMemberBase)parent).GetErrors(MemberProperty.Type, false);
				if (errors != null && errors.HasErrors)
				{
					return false;
				}
			}
			return true;
		}
	}

	private bool IsDbStructMemberValid(IMemberPrivate member)
	{
		// Applies only to a member declared in a DB whose type is a plain struct; any Type message
		// whose member id starts with this member's id path invalidates it, so errors on nested
		// children count too. A null member (owner not IMemberPrivate) is valid.
		if (member != null && member.Declaration.IsDB && TypeData.IsPlainStruct())
		{
			ICompileMessageCollection errors = member.Declaration.GetErrors(MemberProperty.Type);
			if (errors != null)
			{
				foreach (ICompileMessage item in errors)
				{
					if (item.MemberID.StartsWithIdPath(member.MemberID))
					{
						return false;
					}
				}
			}
		}
		return true;
	}

	public Guid TypeGuid
	{
		get
		{
			// Without a user-library-aware external type, the GUID comes from looking up
			// LibBlockRef in the PLC library. It is empty when there is no reference, the owner is
			// disposed, or no PLC, library or element is found.
			ICoreObject externalTypeUserLibAware = GetExternalTypeUserLibAware();
			if (externalTypeUserLibAware == null)
			{
				if (TypeData.LibBlockRef == null || OwnerBase.IsDisposed)
				{
					return Guid.Empty;
				}
				// The casts assume the member view is an IMemberRoot whose BlockBL implements
				// ITargetInfoProvider; otherwise they throw InvalidCastException.
				VelvoTroLibTargetAccess plcLibrary = ((ITargetInfoProvider)((IMemberRoot)((IMemberBase)OwnerBase).MemberView).BlockBL).PLC?.PlcLibrary;
				VelvoTroLibElement libElement = plcLibrary?.LookupInLibrary((LookupCriteria)TypeData.LibBlockRef, null);
				if (libElement == null)
				{
					return Guid.Empty;
				}
				return (Guid)libElement.TypeGuid;
			}
			// With an external type, the external block's library info is tried first, then the
			// GUIDs stored on the user-library instance.
			VelvoTroLibraryInfo plcLibraryInfo = TypeData.GetExternalBlockLogic()?.PlcLibraryInfo;
			if (plcLibraryInfo != null)
			{
				return (Guid)plcLibraryInfo.TypeGuid;
			}
			if (IecplLibraryTypeHelperInternal.TryGetTypeAndVersionGuidFromUserLibInstance(externalTypeUserLibAware, out var typeGuid, out var _))
			{
				return typeGuid;
			}
			return Guid.Empty;
		}
	}

	private bool IsRepresentedInCTS
	{
		get
		{
			if (!IsExternalType)
			{
				return true;
			}
			// An external type is represented only if its TypeName appears in the provider's list
			// of external types.
			return UnifiedDataTypeProvider.ExternalTypesInCTS.Contains(TypeName);
		}
	}

	public string CtsName
	{
		get
		{
			// An external type missing from the list maps to a generic name by the block class of
			// its external block logic, so an FB type gives "Multi_FB"; a null block logic or any
			// other class gives "Block_UDT".
			if (IsExternalType)
			{
				if (IsRepresentedInCTS)
				{
					return TypeName;
				}
				switch (TypeData.GetExternalBlockLogic()?.Blocktype)
				{
				case BlockClass.FB:
					return "Multi_FB";
				case BlockClass.SFB:
					return "Multi_SFB";
				case BlockClass.SDT:
					return "Block_SDT";
				case BlockClass.FB_T:
					return "Multi_FBT";
				default:
					return "Block_UDT";
				}
			}
			return TypeData.OperandType.AsString();
		}
	}

	string IUnifiedTypeData.TypeDefaultValue => TypeData.TypeDefaultValue;

	protected TypeDataBase(ITypeData typeData, IMemberContainer ownerBase)
	{
		TypeData = typeData;
		OwnerBase = ownerBase;
	}

	IMemberStructureDataView IUnifiedTypeData.GetExternalTypeView()
	{
		// Searches the project first and then the library, as TypeName does, and wraps the found
		// declaration in a view of its members only; returns null when neither search finds a
		// type.
		ICoreObject externalType = TypeData.GetExternalType();
		if (externalType == null)
		{
			externalType = ((ITypeDataPrivate)TypeData).GetExternalTypeInsideLibrary();
		}
		if (externalType != null)
		{
			IDeclaration declaration = Siemens.Welrator.Lang.BlockInterface.Utilities.GetDeclaration(externalType);
			return MemberStructureDataFactory.Instance.Wrap(declaration, MsdViewElements.Members);
		}
		return null;
	}

	public override string ToString()
	{
		return ((object)TypeData).ToString();
	}

	public bool IsDerivedFromSystemLibrary => TypeData.IsLibraryType;

	string IOpcUaUnifiedTypeData.TypeName
	{
		get
		{
			// The OPC UA name is the external block's plain Name rather than its library display
			// name; without external block logic it falls back to TypeName.
			IIECPLObject externalBlockLogic = TypeData.GetExternalBlockLogic();
			if (externalBlockLogic == null)
			{
				return TypeName;
			}
			return externalBlockLogic.Name;
		}
	}

	protected bool IsUserTypeVersionGuidSupported => TypeData.IsExternalType;

	public abstract Guid VersionGuid { get; }

	protected virtual Guid GetVersionGuidFromVersionElement()
	{
		// A library block reference supplies the version GUID first; otherwise an external type
		// uses the layout version GUID of its user-library instance; in all other cases the result
		// is empty.
		if (TypeData.LibBlockRef != null)
		{
			return (Guid)TypeData.LibBlockRef.VersionGuid;
		}
		if (IsUserTypeVersionGuidSupported)
		{
			ICoreObject externalTypeUserLibAware = GetExternalTypeUserLibAware();
			if (IecplLibraryTypeHelperInternal.TryGetTypeAndVersionGuidFromUserLibInstance(externalTypeUserLibAware, out var _, out var layoutVersionGuid))
			{
				return layoutVersionGuid;
			}
		}
		return Guid.Empty;
	}

	/// <summary>
	/// Returns null for non-external types; otherwise the resolved external type, or a search by
	/// name among the block's dependencies. For arrays the element type's name is used with quotes
	/// removed, so an array of "MyUdt" searches for MyUdt.
	/// </summary>
	private ICoreObject GetExternalTypeUserLibAware()
	{
		if (!TypeData.IsExternalType)
		{
			return null;
		}
		ICoreObject externalType = TypeData.GetExternalType();
		if (externalType != null)
		{
			return externalType;
		}
		ITypeData typeData = TypeData;
		string typeName = (typeData.IsArray ? typeData.ElementType.DisplayName : typeData.DisplayName).RemoveDoubleQuotes();
		TryGetExternalTypeInUserLib(typeName, out externalType);
		return externalType;
	}

	private bool TryGetExternalTypeInUserLib(string name, out ICoreObject externalType)
	{
		// For an instance DB the dependencies of its source block are searched when that block is
		// found; otherwise the owner's block itself is used.
		ICoreObject block = OwnerBase.MemberView.Block;
		IIECPLObject iecplObject = block.GetIECPLObject();
		if (iecplObject.Blocktype == BlockClass.IDB)
		{
			ICoreObject sourceBlockOfIDB = block.GetSourceBlockOfIDB(true);
			if (sourceBlockOfIDB != null)
			{
				block = sourceBlockOfIDB;
			}
		}
		externalType = IecplLibraryTypeHelperInternal.FindDependencyByName(block, name);
		return externalType != null;
	}
}
internal static class MemberStructureDataUtil
{
	public static Guid ReadUserTypeVersionGUID(this IMember usage)
	{
		// Reads the GUID from the core object of the member line's children part; a member without
		// a children part gives Guid.Empty.
		IXmlStructuralPartBase childrenPart = usage.GetLine().ChildrenPart;
		if (childrenPart != null)
		{
			ICoreObject partCoreObject = childrenPart.PartCoreObject;
			return InterfaceModelHelper.GetUserTypeVersionGuid(partCoreObject);
		}
		return Guid.Empty;
	}

	public static Guid ReadUserTypeVersionGUID(this IMemberView memberView)
	{
		ICoreObject rootPart = InterfaceModelHelper.GetRootPart(memberView.Block);
		// For an instance DB the GUID is read from the first part linked through UsedParts from
		// the root part, not from the root part itself.
		if (memberView.IsInstanceDB)
		{
			rootPart = rootPart.GetFirstLinkedObject(InterfaceVersionRootData.UsedParts, new Automation.ObjectFrame.Meta.TypeId[0]);
		}
		Guid userTypeVersionGuid = InterfaceModelHelper.GetUserTypeVersionGuid(rootPart);
		if (!(userTypeVersionGuid == Guid.Empty))
		{
			return userTypeVersionGuid;
		}
		return Guid.Empty;
	}
}
internal sealed class TypeDataUsingIMemberView : TypeDataBase
{
	/// <summary>
	/// Same object as the base owner, kept as IMemberView so VersionGuid can call the member-view
	/// overload of ReadUserTypeVersionGUID.
	/// </summary>
	private readonly IMemberView m_Owner;

	/// <summary>
	/// This wrapper never describes array elements, so callers always get null here.
	/// </summary>
	public override IUnifiedTypeData ElementTypeData => null;

	public override Guid VersionGuid
	{
		get
		{
			Guid guid = Guid.Empty;
			// The member view's own GUID is read only for external types not derived from a system
			// library; when that read is skipped or gives Guid.Empty, the version element decides.
			if (m_Owner != null && !IsDerivedFromSystemLibrary && IsUserTypeVersionGuidSupported)
			{
				guid = m_Owner.ReadUserTypeVersionGUID();
			}
			if (guid == Guid.Empty)
			{
				return GetVersionGuidFromVersionElement();
			}
			return guid;
		}
	}

	public TypeDataUsingIMemberView(ITypeData typeData, IMemberView owner)
		: base(typeData, owner)
	{
		m_Owner = owner;
	}
}
internal class UnifiedStructureItemLayoutService : IStructureItemLayoutService
{
	private readonly IMember m_Member;

	public UnifiedStructureItemLayoutService(IMember member)
	{
		m_Member = member;
	}

	public string GetRootSection()
	{
		IMember member = m_Member;
		// Gives the section of the top-level member that contains this member, as a string.
		return member.FirstLevelMember.Section.ToString();
	}
}
internal class UnifiedStructureItemValueService : IStructureItemValueService
{
	private readonly IMember m_Member;

	public UnifiedStructureItemValueService(IMember member)
	{
		m_Member = member;
	}

	public string GetOfflineStartValue()
	{
		IMember member = m_Member;
		// Reads the member's value from the StartValue source, returned as a string.
		return member.GetValue(ValueSource.StartValue);
	}
}
