/*
 * Holds the state shared by the comparers: declaration, online container, type-info provider
 * delegate, offline container, session, and the structure and data type references collected while
 * members are walked. Subclasses fill the reference lists during their member pass and then call
 * CompareReferencedStructures and CompareReferencedDataTypes to resolve them. Member equality is
 * layered: Lid, CRC and small type first, then data type details such as array dimensions,
 * padding, nested RID and string length. The helpers also build offline type info containers from
 * a declaration's binaries, read online type info by RID, find external declarations by RID, and
 * classify signature and timestamp differences.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.OMSPlus.Managed;
using IMember = Siemens.Automation.OMSPlus.Managed.IMember;

using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Online;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLExternal.OpnsData;
using Siemens.Welrator.Lang.Platform.DOLExternal.Extensions;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Object = Siemens.Automation.OMSPlus.Managed.Object;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.OMSp.Comparer;

internal class ComparerBase
{
	/// <summary>
	/// Shared with every nested comparer, so each RID stored here is evaluated once per session.
	/// </summary>
	protected CompareSession m_Session;

	/// <summary>
	/// Nested structure references whose type exists in the offline container; m_DataTypeRefs holds
	/// the rest.
	/// </summary>
	protected readonly List<IStructureRefBase> m_StructureRefs = new List<IStructureRefBase>();

	protected readonly List<IStructureRefBase> m_DataTypeRefs = new List<IStructureRefBase>();

	protected Object m_OnlineContainer;

	protected PLInternal.BlockInterface.GetTypeInfo m_TypeInfoProvider;

	/// <summary>
	/// BlockComparer loads and disposes it itself; LocalStructComparer receives one from the
	/// comparer that created it.
	/// </summary>
	protected TypeInfoContainer m_OfflineContainer;

	protected IDeclaration m_Declaration;

	protected ComparerBase(IDeclaration decl, Object onlineContainer, PLInternal.BlockInterface.GetTypeInfo typeInfoProvider, CompareSession session)
	{
		m_Session = session;
		m_OnlineContainer = onlineContainer;
		m_TypeInfoProvider = typeInfoProvider;
		m_Declaration = decl;
	}

	/// <summary>
	/// A data type is judged only by signature and reserve timestamp, never member by member. A
	/// missing external declaration or online type counts as incompatible, and a verdict already in
	/// the session is reused.
	/// </summary>
	protected bool CompareReferencedDataTypes()
	{
		foreach (IStructureRefBase dataTypeRef in m_DataTypeRefs)
		{
			uint ridOfNestedTypeInfo = dataTypeRef.RidOfNestedTypeInfo;
			CompareResult compareResult = m_Session.GetCompareResult(ridOfNestedTypeInfo);
			if (compareResult == null)
			{
				IDeclaration externalType = GetExternalType(m_Declaration, ridOfNestedTypeInfo);
				TypeInfo onlineTypeInfo = GetOnlineTypeInfo(ridOfNestedTypeInfo);
				bool isCompatible = externalType != null && onlineTypeInfo != null && CompareModificationTime(externalType, onlineTypeInfo) == TimeStampCompareResult.Identical;
				m_Session.SetCompatible(ridOfNestedTypeInfo, isCompatible);
			}
			if (!m_Session.IsCompatible(ridOfNestedTypeInfo))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Each reference gets a fresh LocalStructComparer with empty reference lists, sharing this
	/// comparer's containers, provider and session.
	/// </summary>
	protected bool CompareReferencedStructures()
	{
		foreach (IStructureRefBase structureRef in m_StructureRefs)
		{
			LocalStructComparer localStructComparer = new LocalStructComparer(m_Declaration, m_OnlineContainer, m_OfflineContainer, m_TypeInfoProvider, m_Session);
			if (!localStructComparer.Compare(structureRef.RidOfNestedTypeInfo))
			{
				return false;
			}
		}
		return true;
	}

	protected bool CompareMember(IMember onlineMember, IMember offlineMember)
	{
		// Lid, CRC and small type must match before the data type details are examined.
		bool sameLidCrcAndSmallType = onlineMember.Lid == offlineMember.Lid && onlineMember.CRC.Equals(offlineMember.CRC) && onlineMember.SmallType == offlineMember.SmallType;
		return sameLidCrcAndSmallType && CompareDataType((IDataType)onlineMember, (IDataType)offlineMember);
	}

	/// <summary>
	/// Sdt must match first; after that, each subtype check casts the offline type to the interface
	/// the online type implements.
	/// </summary>
	protected bool CompareDataType(IDataType onlineType, IDataType offlineType)
	{
		if (onlineType.Sdt != offlineType.Sdt)
		{
			return false;
		}
		if (onlineType is IArray)
		{
			IArray onlineArray = (IArray)onlineType;
			IArray offlineArray = (IArray)offlineType;
			if (!CompareDimensions(onlineArray.Dimensions, offlineArray.Dimensions))
			{
				return false;
			}
			if (!ComparePadding(onlineArray.Padding, offlineArray.Padding))
			{
				return false;
			}
		}
		if (onlineType is IStructureRefBase && ((IStructureRefBase)onlineType).RidOfNestedTypeInfo != ((IStructureRefBase)offlineType).RidOfNestedTypeInfo)
		{
			return false;
		}
		if (onlineType is IStringBase && ((IStringBase)onlineType).StringLength != ((IStringBase)offlineType).StringLength)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Dimensions must agree in count and, pairwise, in lower bound and element count. For example,
	/// 0..9 and 1..10 both hold 10 elements but differ in lower bound.
	/// </summary>
	private bool CompareDimensions(ArrayDimension[] onlineDims, ArrayDimension[] offlineDims)
	{
		if (onlineDims.Length != offlineDims.Length)
		{
			return false;
		}
		for (int i = 0; i < onlineDims.Length; i++)
		{
			if (onlineDims[i].LowerBound != offlineDims[i].LowerBound || onlineDims[i].Count != offlineDims[i].Count)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Two null paddings are equal, while one null is not. The two paddings must be the same kind,
	/// and an unknown kind throws.
	/// </summary>
	private bool ComparePadding(IPadding onlinePadding, IPadding offlinePadding)
	{
		if (onlinePadding == null || offlinePadding == null)
		{
			return onlinePadding == null && offlinePadding == null;
		}
		if (onlinePadding is ISimplePadding)
		{
			return offlinePadding is ISimplePadding offlineSimple && CompareSimplePadding((ISimplePadding)onlinePadding, offlineSimple);
		}
		if (onlinePadding is IFunctionBlockPadding)
		{
			return offlinePadding is IFunctionBlockPadding offlineFunctionBlock && CompareFunctionBlockPadding((IFunctionBlockPadding)onlinePadding, offlineFunctionBlock);
		}
		throw new OMSPException("Unknown padding type.");
	}

	private bool CompareSimplePadding(ISimplePadding onlinePadding, ISimplePadding offlinePadding)
	{
		return onlinePadding.SizeClassic == offlinePadding.SizeClassic && onlinePadding.SizeNena == offlinePadding.SizeNena;
	}

	private bool CompareFunctionBlockPadding(IFunctionBlockPadding onlinePadding, IFunctionBlockPadding offlinePadding)
	{
		return onlinePadding.SizeClassic == offlinePadding.SizeClassic && onlinePadding.SizeRetain == offlinePadding.SizeRetain && onlinePadding.SizeVolatile == offlinePadding.SizeVolatile;
	}

	/// <summary>
	/// Returns null when the block logic is not a block or its loadable binary is missing. If the
	/// declaration is a library block or IDB but not an instance DB, the binaries come from the
	/// online interface; otherwise they come from the block's loadable binary.
	/// </summary>
	internal static TypeInfoContainer GetOfflineContainer(IDeclaration decl)
	{
		if (!(decl.BlockLogicObject is PlcLanguages.BlockLogic.IBlock block))
		{
			return null;
		}
		List<byte[]> omspBinaries;
		if (decl.IsLibraryBlockOrIDB && !decl.IsInstanceDB)
		{
			omspBinaries = ((IBlockInterfaceOnline)decl).GetOMSpBinaries();
		}
		else
		{
			PlcLanguages.BlockLogic.IPlusLoadableBinary plusLoadableBinary = (PlcLanguages.BlockLogic.IPlusLoadableBinary)block.LoadableBinary;
			if (plusLoadableBinary == null)
			{
				return null;
			}
			omspBinaries = ((IPlusLoadableBinaryBase)plusLoadableBinary).GetOmspStructData();
		}
		return TypeInfoContainer.Create(omspBinaries);
	}

	/// <summary>
	/// Returns null if the RID is not in the online container or its object cannot be attached to a
	/// TypeInfo.
	/// </summary>
	protected TypeInfo GetOnlineTypeInfo(uint rid)
	{
		Object @object = new Object();
		TypeInfo typeInfo = new TypeInfo();
		if (m_OnlineContainer.GetObjectFromID(rid, ref @object).Failed || typeInfo.SetObject(@object).Failed)
		{
			return null;
		}
		return typeInfo;
	}

	/// <summary>
	/// For each external type, looks up the declaration through the member of its first usage. If
	/// that yields none, it asks the externals manager inside a transaction. It returns the first
	/// declaration whose block RID equals extTypeRid, or null.
	/// </summary>
	protected IDeclaration GetExternalType(IDeclaration rootDecl, uint extTypeRid)
	{
		IStorageManager storageManager = rootDecl.StorageManager;
		foreach (IExternalType externalType3 in storageManager.ExternalTypeInstanceManager.ExternalTypes)
		{
			ILine line = rootDecl.LookupPath(externalType3.Usages[0].MemberID);
			IDeclaration externalDeclaration = line?.TypeData.GetExternalDeclaration();
			if (externalDeclaration == null)
			{
				using (BlockInterfaceContext.RequireTransaction())
				{
					externalDeclaration = ExternalsManagerUtilities.GetExternalDeclaration(externalType3, storageManager);
				}
			}
			if (externalDeclaration != null && extTypeRid == ConfiguredTypes.BlockRid(externalDeclaration).RID)
			{
				return externalDeclaration;
			}
		}
		return null;
	}

	/// <summary>
	/// First compares the offline structure signature with the online ModificationTime field; a
	/// mismatch gives IncompatibleStruct. With an equal signature, the identification time
	/// converted to PLC time decides between Identical and Incompatible by comparison with
	/// ReserveDataModified.
	/// </summary>
	protected TimeStampCompareResult CompareModificationTime(IDeclaration offlineObject, TypeInfo onlineObject)
	{
		ulong structureSignature = DOL.Services.MemoryLayoutSignature.SignatureFacade.Instance.GetStructureSignature(offlineObject.CoreObject);
		if (structureSignature != onlineObject.ModificationTime)
		{
			return TimeStampCompareResult.IncompatibleStruct;
		}
		System.DateTime date = TargetInfo.RetrieveIdentificationTime(offlineObject.BlockTimestamps);
		if (date.ConvertESToPLCTime() == onlineObject.ReserveDataModified)
		{
			return TimeStampCompareResult.Identical;
		}
		return TimeStampCompareResult.Incompatible;
	}
}
