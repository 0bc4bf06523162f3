/*
 * Compares one nested structure, identified by RID, between its online type info and the root
 * block's offline container. An equal ModificationTime is accepted at once. Otherwise the TCom
 * sizes must match, members are compared pairwise by position, and nested references are resolved
 * recursively through the inherited helpers. The verdict is returned to the caller but not written
 * to the session.
 */
using Siemens.Automation.OMSPlus.Managed;

using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.OMSp.Comparer;

internal class LocalStructComparer : ComparerBase
{
	public LocalStructComparer(IDeclaration rootDecl, Object onlineContainer, TypeInfoContainer offlineContainer, PLInternal.BlockInterface.GetTypeInfo typeInfoProvider, CompareSession session)
		: base(rootDecl, onlineContainer, typeInfoProvider, session)
	{
		// The offline container is borrowed from the creating comparer and is not disposed here.
		m_OfflineContainer = offlineContainer;
	}

	public bool Compare(uint structRid)
	{
		TypeInfo onlineTypeInfo = GetOnlineTypeInfo(structRid);
		if (onlineTypeInfo == null)
		{
			// A structure missing online is incompatible.
			return false;
		}
		TypeInfo typeInfo = m_OfflineContainer.GetTypeInfo(structRid);
		if (onlineTypeInfo.ModificationTime == typeInfo.ModificationTime)
		{
			return true;
		}
		// The detailed comparison uses type info from the provider delegate rather than from the
		// online container.
		onlineTypeInfo = m_TypeInfoProvider(structRid);
		if (onlineTypeInfo.TComSize != typeInfo.TComSize)
		{
			return false;
		}
		return CompareStructMembers(onlineTypeInfo, typeInfo) && CompareReferencedStructures() && CompareReferencedDataTypes();
	}

	/// <summary>
	/// Members are paired by position, not by Lid. Extra members on either side fail: online 3 and
	/// offline 4 leaves one more offline item, so the final MoveNext returns true and the result is
	/// false.
	/// </summary>
	private bool CompareStructMembers(TypeInfo onlineStruct, TypeInfo offlineStruct)
	{
		System.Collections.Generic.IEnumerator<IStructMember> enumerator = offlineStruct.GetMembers<IStructMember>().GetEnumerator();
		foreach (IStructMember members in onlineStruct.GetMembers<IStructMember>())
		{
			if (!enumerator.MoveNext())
			{
				return false;
			}
			IStructMember current = enumerator.Current;
			if (!CompareStructMember(members, current))
			{
				return false;
			}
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
		return !enumerator.MoveNext();
	}

	private bool CompareStructMember(IStructMember onlineMember, IStructMember offlineMember)
	{
		if (!CompareMember(onlineMember, offlineMember))
		{
			return false;
		}
		StructOffset offset = onlineMember.Offset;
		StructOffset offset2 = offlineMember.Offset;
		// Byte and bit offsets must match in both the classic and the Nena layouts.
		return offset.Classic == offset2.Classic && offset.BitClassic == offset2.BitClassic && offset.Nena == offset2.Nena && offset.BitNena == offset2.BitNena;
	}
}
