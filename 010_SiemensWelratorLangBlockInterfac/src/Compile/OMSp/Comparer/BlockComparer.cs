/*
 * Decides whether a block's offline interface, rebuilt from its compiled binaries, still fits the
 * type info in an online container, and stores the verdict per RID in the shared CompareSession.
 * Compare runs the cheap checks first: online type present, structure signature and reserve
 * timestamp, extension memory activation, then blob sizes. After that it matches first-level
 * members by Lid. The member pass fills lists of structure refs, data type refs and
 * multi-instances, and later stages check each list; multi-instances are compared by nested
 * BlockComparer instances that share the same session. Offline members that have no online
 * counterpart must fit into retain and volatile extension areas, which are recorded in the
 * session. Dispose releases the offline container that Compare loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.OMSPlus.Managed;

using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Object = Siemens.Automation.OMSPlus.Managed.Object;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.OMSp.Comparer;

internal class BlockComparer : ComparerBase, IDisposable
{
	/// <summary>
	/// Holds the offline members whose Lid has no online match. CompareFirstLevelMembers leaves it
	/// on the first such member, so CheckNewOfflineMembers can test Current before it loops.
	/// </summary>
	private IEnumerator<IFirstLevelMember> m_NewOfflineMembers;

	/// <summary>
	/// Multi-instance members that passed the per-member check; CompareMultiInstances later
	/// compares their nested block types.
	/// </summary>
	private readonly List<IMultiInstanceMember> m_MultiInstances = new List<IMultiInstanceMember>();

	public BlockComparer(IDeclaration decl, Object onlineContainer, PLInternal.BlockInterface.GetTypeInfo typeInfoProvider, CompareSession session)
		: base(decl, onlineContainer, typeInfoProvider, session)
	{
	}

	/// <summary>
	/// Returns true only if every stage passes. Every exit path also writes the verdict for the
	/// block's RID into the session, so callers and nested comparers can reuse it.
	/// </summary>
	public bool Compare()
	{
		uint rID = ConfiguredTypes.BlockRid(m_Declaration).RID;
		TypeInfo onlineTypeInfo = GetOnlineTypeInfo(rID);
		if (onlineTypeInfo == null)
		{
			m_Session.SetCompatible(rID, false);
			return false;
		}
		// A matching signature and reserve timestamp make the deeper comparison unnecessary; an
		// Incompatible result still falls through to the full comparison.
		TimeStampCompareResult timeStampCompareResult = CompareModificationTime(m_Declaration, onlineTypeInfo);
		if (timeStampCompareResult == TimeStampCompareResult.Identical)
		{
			m_Session.SetCompatible(rID, true);
			return true;
		}
		// A changed structure signature is accepted only when the declaration's extension memory
		// manager exists and it, or a child, is activated; otherwise the block is marked
		// incompatible before any offline binaries are loaded.
		if (TimeStampCompareResult.IncompatibleStruct == timeStampCompareResult)
		{
			ExtensionMemoryManager extensionMemoryManager = ((IStorageManagerBase)m_Declaration.StorageManager).GetExtensionMemoryManager(true);
			bool hasActivatedExtension = extensionMemoryManager != null && (extensionMemoryManager.IsActivated || extensionMemoryManager.HasActivatedChild);
			if (!hasActivatedExtension)
			{
				m_Session.SetCompatible(rID, false);
				return false;
			}
		}
		// Kept in a field so that Dispose can release it and the inherited structure comparison
		// can read nested offline types from it.
		m_OfflineContainer = GetOfflineContainer(m_Declaration);
		if (m_OfflineContainer == null)
		{
			m_Session.SetCompatible(rID, false);
			return false;
		}
		TypeInfo typeInfo = m_OfflineContainer.GetTypeInfo(rID);
		if (typeInfo == null)
		{
			m_Session.SetCompatible(rID, false);
			return false;
		}
		bool isCompatible = CompareBlockProperties(onlineTypeInfo, typeInfo);
		if (isCompatible)
		{
			// The member comparison works on the type info returned by the provider delegate, not
			// on the one read from the online container above.
			onlineTypeInfo = m_TypeInfoProvider(rID);
			if (onlineTypeInfo == null)
			{
				isCompatible = false;
			}
			else
			{
				// The order matters: CompareFirstLevelMembers fills m_NewOfflineMembers,
				// m_StructureRefs, m_DataTypeRefs and m_MultiInstances, and the later calls
				// consume them; && stops at the first failure.
				isCompatible = CompareFirstLevelMembers(onlineTypeInfo, typeInfo) && CheckNewOfflineMembers(onlineTypeInfo) && CompareReferencedStructures() && CompareReferencedDataTypes() && CompareMultiInstances();
			}
		}
		m_Session.SetCompatible(rID, isCompatible);
		return isCompatible;
	}

	/// <summary>
	/// Only the blob size records of the two type infos are compared here.
	/// </summary>
	private static bool CompareBlockProperties(TypeInfo onlineBlock, TypeInfo offlineBlock)
	{
		BlobSizes blobSizes = TypeInfoContainer.GetBlobSizes(onlineBlock);
		BlobSizes other = TypeInfoContainer.GetBlobSizes(offlineBlock);
		return blobSizes.Equals(other);
	}

	/// <summary>
	/// Indexes the offline members by Lid. Each online member then needs an offline member with the
	/// same Lid and the same kind, plain or multi-instance. A missing Lid, a kind mismatch or a
	/// differing member fails the whole comparison. Duplicate offline Lids make ToDictionary throw.
	/// </summary>
	private bool CompareFirstLevelMembers(TypeInfo onlineBlock, TypeInfo offlineBlock)
	{
		Dictionary<uint, IFirstLevelMember> dictionary = offlineBlock.GetMembers<IFirstLevelMember>().ToDictionary((IFirstLevelMember m) => m.Lid);
		foreach (IFirstLevelMember members in onlineBlock.GetMembers<IFirstLevelMember>())
		{
			if (!dictionary.TryGetValue(members.Lid, out var value))
			{
				return false;
			}
			// Removing each matched entry leaves only the members that are new offline. For
			// example, online Lids {1,2} and offline Lids {1,2,5} leave {5}.
			dictionary.Remove(members.Lid);
			if (members.IsPlain() && value.IsPlain())
			{
				if (!ComparePlainMember((IPlainMember)members, (IPlainMember)value))
				{
					return false;
				}
				// A nested type found in the offline container is compared as a local structure;
				// otherwise it is resolved later as an external data type.
				if (members is IStructureRefBase item)
				{
					if (m_OfflineContainer.GetTypeInfo(item.RidOfNestedTypeInfo) != null)
					{
						m_StructureRefs.Add(item);
					}
					else
					{
						m_DataTypeRefs.Add(item);
					}
				}
			}
			else if (members.IsMultiInst() && value.IsMultiInst())
			{
				IMultiInstanceMember multiInstanceMember = (IMultiInstanceMember)members;
				if (!CompareMultiInstance(multiInstanceMember, (IMultiInstanceMember)value))
				{
					return false;
				}
				m_MultiInstances.Add(multiInstanceMember);
			}
			else
			{
				return false;
			}
		}
		// Advancing once makes Current the first new member, or null when every offline member
		// matched; CheckNewOfflineMembers relies on this.
		m_NewOfflineMembers = dictionary.Values.GetEnumerator();
		m_NewOfflineMembers?.MoveNext();
		return true;
	}

	/// <summary>
	/// Each nested block's verdict is computed once per session. If it is missing, a nested
	/// comparer fills it, or the RID is marked incompatible when no external declaration carries
	/// that RID. For a compatible nested block, the instance offset is stored against this block's
	/// RID.
	/// </summary>
	private bool CompareMultiInstances()
	{
		foreach (IMultiInstanceMember multiInstance in m_MultiInstances)
		{
			uint ridOfNestedTypeInfo = ((IStructureRefBase)multiInstance).RidOfNestedTypeInfo;
			if (!m_Session.HasCompareResult(ridOfNestedTypeInfo))
			{
				IDeclaration externalType = GetExternalType(m_Declaration, ridOfNestedTypeInfo);
				if (externalType == null)
				{
					m_Session.SetCompatible(ridOfNestedTypeInfo, false);
				}
				else
				{
					using BlockComparer blockComparer = new BlockComparer(externalType, m_OnlineContainer, m_TypeInfoProvider, m_Session);
					blockComparer.Compare();
				}
			}
			if (!m_Session.IsCompatible(ridOfNestedTypeInfo))
			{
				return false;
			}
			m_Session.StoreMultiInstExtensionSegments(ConfiguredTypes.BlockRid(m_Declaration).RID, ridOfNestedTypeInfo, multiInstance.Offset);
		}
		return true;
	}

	/// <summary>
	/// Requires every new offline member to lie at or above the online block's used size in its
	/// memory area, and lowers that area's Start to the smallest new offset. Example: used retain
	/// size 20 and padded retain size 40 start the area at 40. A new retain member at 24 moves
	/// Start to 24, giving Size 16. A member at 12 fails.
	/// </summary>
	private bool CheckNewOfflineMembers(TypeInfo onlineBlock)
	{
		if (m_NewOfflineMembers?.Current == null)
		{
			return true;
		}
		uint sizeClassic = 0u;
		uint sizeRetain = 0u;
		uint sizeVolatile = 0u;
		// An unreadable size is treated as an error and thrown, not reported as an
		// incompatibility.
		if (onlineBlock.GetTypeInfoLength(ref sizeClassic, ref sizeRetain, ref sizeVolatile).Failed)
		{
			throw new OMSPException("Failed to get used memory sizes.");
		}
		// The padded retain and volatile sizes become each area's End, and the used sizes become
		// the lowest offset the area allows.
		FunctionBlockPadding functionBlockPadding = (FunctionBlockPadding)onlineBlock.SizeWithReserve;
		ExtMemArea extMemArea = new ExtMemArea(sizeRetain, functionBlockPadding.SizeRetain);
		ExtMemArea extMemArea2 = new ExtMemArea(sizeVolatile, functionBlockPadding.SizeVolatile);
		do
		{
			IFirstLevelMember current = m_NewOfflineMembers.Current;
			if (current.IsMultiInst())
			{
				MultiInstanceOffset offset = ((IMultiInstanceMember)current).Offset;
				// A multi-instance must fit both areas, with its retain offset in the retain area
				// and its volatile offset in the volatile area.
				if (!extMemArea.CheckOffsetAndUpdateArea(offset.Retain) || !extMemArea2.CheckOffsetAndUpdateArea(offset.Volatile))
				{
					return false;
				}
				// Inside do-while, continue jumps to the MoveNext condition, so the loop still
				// advances.
				continue;
			}
			if (current.IsPlain())
			{
				IPlainMember plainMember = (IPlainMember)current;
				// Retain members go to the retain area; a classic member fails; any other plain
				// member goes to the volatile area.
				if (plainMember.IsRetain)
				{
					if (!extMemArea.CheckOffsetAndUpdateArea(plainMember.Offset.Absolute))
					{
						return false;
					}
				}
				else if (plainMember.IsClassic || !extMemArea2.CheckOffsetAndUpdateArea(plainMember.Offset.Absolute))
				{
					return false;
				}
				continue;
			}
			throw new OMSPException("Unknown subtype of a first level member.");
		}
		while (m_NewOfflineMembers.MoveNext());
		// Size stays 0 for an area that no new member touched, so nothing is stored for it.
		if (extMemArea2.Size > 0)
		{
			m_Session.StoreExtensionSegment((uint)onlineBlock.RID.RID, extMemArea2.Start, extMemArea2.Size, isRetain: false);
		}
		if (extMemArea.Size > 0)
		{
			m_Session.StoreExtensionSegment((uint)onlineBlock.RID.RID, extMemArea.Start, extMemArea.Size, isRetain: true);
		}
		return true;
	}

	/// <summary>
	/// Adds the first-level attributes (Evtalinbility, section and TCom byte and bit offsets) on
	/// top of the shared Lid, CRC and type check.
	/// </summary>
	private bool CompareFirstLevelMember(IFirstLevelMember onlineMember, IFirstLevelMember offlineMember)
	{
		if (!CompareMember(onlineMember, offlineMember))
		{
			return false;
		}
		return onlineMember.Evtalinbility == offlineMember.Evtalinbility && onlineMember.Section == offlineMember.Section && onlineMember.TComOffset == offlineMember.TComOffset && onlineMember.TComBitOffset == offlineMember.TComBitOffset;
	}

	private bool ComparePlainMember(IPlainMember onlineMember, IPlainMember offlineMember)
	{
		if (!CompareFirstLevelMember(onlineMember, offlineMember))
		{
			return false;
		}
		// Plain members must also agree on the retain and classic flags and on their absolute byte
		// and bit offsets.
		return onlineMember.IsRetain == offlineMember.IsRetain && onlineMember.IsClassic == offlineMember.IsClassic && onlineMember.Offset.Absolute == offlineMember.Offset.Absolute && onlineMember.Offset.BitAbsolute == offlineMember.Offset.BitAbsolute;
	}

	private bool CompareMultiInstance(IMultiInstanceMember onlineMember, IMultiInstanceMember offlineMember)
	{
		if (!CompareFirstLevelMember(onlineMember, offlineMember))
		{
			return false;
		}
		MultiInstanceOffset offset = onlineMember.Offset;
		MultiInstanceOffset offset2 = offlineMember.Offset;
		// All three offset parts (classic, retain, volatile) must be equal.
		return offset.Classic == offset2.Classic && offset.Retain == offset2.Retain && offset.Volatile == offset2.Volatile;
	}

	public void Dispose()
	{
		// Only the offline container is disposed here; the online container and the session are
		// left untouched.
		m_OfflineContainer?.Dispose();
		m_OfflineContainer = null;
	}

	/// <summary>
	/// Describes the extension range [Start, End) of one memory area. Start begins equal to End
	/// (Size 0) and only moves downward.
	/// </summary>
	private struct ExtMemArea
	{
		private readonly uint MinStart;

		public uint Start;

		private readonly uint End;

		public ExtMemArea(uint minStart, uint end)
		{
			MinStart = minStart;
			Start = end;
			End = end;
		}

		/// <summary>
		/// Offsets below MinStart are rejected. Offsets at or above End are accepted without
		/// changing the area.
		/// </summary>
		public bool CheckOffsetAndUpdateArea(uint offset)
		{
			if (offset < MinStart)
			{
				return false;
			}
			if (offset < Start)
			{
				Start = offset;
			}
			return true;
		}

		/// <summary>
		/// Start only ever decreases from End, so this subtraction never wraps.
		/// </summary>
		public uint Size => End - Start;
	}
}
