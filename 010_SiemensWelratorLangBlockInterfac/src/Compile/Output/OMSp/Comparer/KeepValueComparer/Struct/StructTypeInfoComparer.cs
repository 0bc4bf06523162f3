/*
 * Decides whether a struct member's value can be kept. The result is either NoChange with one
 * segment covering the whole struct, or UnsupportedChange with no segments. Structs found in the
 * parent block's offline container are anonymous: they are matched member by member by name, and
 * nested structs are handled by recursing through CompareStructs. All other structs are named:
 * they are compared by modification time, their results are cached by rid, and a match also caches
 * every struct they nest. The parent block given at construction stays fixed through all
 * recursion.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.OMSPlus.Managed;
using IMember = Siemens.Automation.OMSPlus.Managed.IMember;
using Siemens.Welrator.Lang.BlockInterface.Compile.Output.OMSp.Comparer.KeepValueComparer.Interface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.Output.OMSp.Comparer.KeepValueComparer.Struct
{
	internal class StructTypeInfoComparer
	{
		private readonly IKeepValueEvaluator m_KeepValueEvaluator;

		private readonly IOmsPlusHelper m_OmsPlusHelper;

		private readonly KeepValueCache m_KeepValueCache;

		private readonly OfflineBlockMetadata m_ParentBlockInfo;

		public StructTypeInfoComparer(IKeepValueEvaluator keepValueEvaluator, IOmsPlusHelper omsPlusHelper, KeepValueCache keepValueCache, OfflineBlockMetadata parentBlockInfo)
		{
			m_KeepValueEvaluator = keepValueEvaluator ?? throw new System.ArgumentNullException("keepValueEvaluator");
			m_OmsPlusHelper = omsPlusHelper ?? throw new System.ArgumentNullException("omsPlusHelper");
			m_KeepValueCache = keepValueCache ?? throw new System.ArgumentNullException("keepValueCache");
			m_ParentBlockInfo = parentBlockInfo ?? throw new System.ArgumentNullException("parentBlockInfo");
		}

		public StructKeepValueResult CompareStructs(IMember onlineMember, IMember offlineMember)
		{
			if (onlineMember == null)
			{
				throw new System.ArgumentNullException("onlineMember");
			}
			if (offlineMember == null)
			{
				throw new System.ArgumentNullException("offlineMember");
			}
			IStructureRefBase structureRefBase = CopyBlockSegmentUtility.GetStructureRefBase(onlineMember);
			uint ridOfNestedTypeInfo = structureRefBase.RidOfNestedTypeInfo;
			// Anonymous results are never read from or written to the cache; only named structs
			// use it.
			bool isAnonymousStruct = m_OmsPlusHelper.IsAnonymousStruct(ridOfNestedTypeInfo, m_ParentBlockInfo.OfflineContainer);
			if (!isAnonymousStruct)
			{
				var (result, keepValueStructResult) = m_KeepValueCache.TryGetKeepValueStructResult(ridOfNestedTypeInfo);
				if (result)
				{
					return keepValueStructResult;
				}
			}
			ITypeInfo onlineTypeInfo = m_OmsPlusHelper.GetOnlineTypeInfo(ridOfNestedTypeInfo);
			EvaluationResult evaluationResult;
			if (isAnonymousStruct)
			{
				ITypeInfo offlineTypeInfoFromContainer = m_OmsPlusHelper.GetOfflineTypeInfoFromContainer(ridOfNestedTypeInfo, m_ParentBlockInfo.OfflineContainer);
				evaluationResult = CompareAnonymousStruct(onlineTypeInfo, offlineTypeInfoFromContainer);
			}
			else
			{
				OfflineBlockMetadata offlineObjectMetadata = m_OmsPlusHelper.GetOfflineObjectMetadata(ridOfNestedTypeInfo, m_ParentBlockInfo.Declaration);
				evaluationResult = CompareStruct(onlineTypeInfo, offlineObjectMetadata.TypeInfo);
			}
			// Named structs cache failures as well, so a later request for the same rid returns
			// UnsupportedChange without comparing again.
			if (evaluationResult == EvaluationResult.UnsupportedChange)
			{
				if (!isAnonymousStruct)
				{
					StructKeepValueResult keepValueStructResult2 = new StructKeepValueResult(evaluationResult, System.Array.Empty<StructMemberSegment>());
					m_KeepValueCache.AddKeepValueStructResult(ridOfNestedTypeInfo, keepValueStructResult2);
				}
				return new StructKeepValueResult(evaluationResult, System.Array.Empty<StructMemberSegment>());
			}
			// On success the whole struct is one segment at offset 0 in both source and
			// destination. For example, classicLength 12 and nenaLength 16 give
			// StructMemberSegment(0, 0, 12, 16).
			var (classicLength, nenaLength) = CopyBlockSegmentUtility.GetStructLength(onlineTypeInfo);
			StructKeepValueResult structKeepValueResult = new StructKeepValueResult(evaluationResult, new List<StructMemberSegment>
			{
				new StructMemberSegment(0u, 0u, classicLength, nenaLength)
			});
			if (!isAnonymousStruct)
			{
				m_KeepValueCache.AddKeepValueStructResult(ridOfNestedTypeInfo, structKeepValueResult);
			}
			return structKeepValueResult;
		}

		private EvaluationResult CompareAnonymousStruct(ITypeInfo onlineStruct, ITypeInfo offlineStruct)
		{
			List<IStructMember> onlineMembers = onlineStruct.GetMembers<IStructMember>().ToList();
			// Offline members are keyed by name ignoring case, so online "Speed" matches offline
			// "SPEED". Two offline members whose names differ only in case make ToDictionary
			// throw.
			Dictionary<string, IStructMember> dictionary = offlineStruct.GetMembers<IStructMember>().ToDictionary((IStructMember member) => member.Name, (IStructMember member) => member, System.StringComparer.OrdinalIgnoreCase);
			// Different member counts fail before any per-member work is done.
			if (dictionary.Count != onlineMembers.Count)
			{
				return EvaluationResult.UnsupportedChange;
			}
			List<IStructMember> unmatchedOnlineMembers = new List<IStructMember>();
			foreach (IStructMember onlineMember in onlineMembers)
			{
				string name = onlineMember.Name;
				if (dictionary.ContainsKey(name))
				{
					IStructMember structMember = dictionary[name];
					EvaluationResult evaluationResult = m_KeepValueEvaluator.EvaluateStructMember(onlineMember, structMember);
					if (evaluationResult == EvaluationResult.UnsupportedChange)
					{
						return evaluationResult;
					}
					// Nested struct references are compared recursively, using the offline member
					// as the offline side. Any nested failure ends the comparison.
					if (structMember is IStructureRefBase)
					{
						StructKeepValueResult structKeepValueResult = CompareStructs(onlineMember, structMember);
						if (structKeepValueResult.EvaluationResult == EvaluationResult.UnsupportedChange)
						{
							return structKeepValueResult.EvaluationResult;
						}
					}
					// Removing matched names means that only offline members with no online
					// counterpart remain in the dictionary.
					dictionary.Remove(name);
				}
				else
				{
					unmatchedOnlineMembers.Add(onlineMember);
				}
			}
			// Because the counts matched, an unmatched online member implies a leftover offline
			// one. In either case the result is UnsupportedChange.
			if (!dictionary.Any() && !unmatchedOnlineMembers.Any())
			{
				return EvaluationResult.NoChange;
			}
			return EvaluationResult.UnsupportedChange;
		}

		private EvaluationResult CompareStruct(ITypeInfo onlineStruct, ITypeInfo offlineStruct)
		{
			// Named structs are compared only by modification time. Equal times are taken as
			// NoChange without comparing any members.
			if (((IStruct)onlineStruct).ModificationTime != ((IStruct)offlineStruct).ModificationTime)
			{
				return EvaluationResult.UnsupportedChange;
			}
			List<IStructMember> onlineMembers = onlineStruct.GetMembers<IStructMember>().ToList();
			// This loop does not affect the result. It only caches nested structs so that their
			// later lookups hit the cache.
			foreach (IStructMember onlineMember in onlineMembers)
			{
				if (onlineMember is IStructureRefBase)
				{
					uint ridOfNestedTypeInfo = CopyBlockSegmentUtility.GetStructureRefBase(onlineMember).RidOfNestedTypeInfo;
					LoadChildStructIfRequired(ridOfNestedTypeInfo);
				}
			}
			return EvaluationResult.NoChange;
		}

		private void LoadChildStructIfRequired(uint structRid)
		{
			// Rids that are already cached, including cached failures, are left unchanged.
			bool item = m_KeepValueCache.TryGetKeepValueStructResult(structRid).Item1;
			if (item)
			{
				return;
			}
			ITypeInfo onlineTypeInfo = m_OmsPlusHelper.GetOnlineTypeInfo(structRid);
			List<IStructMember> onlineMembers = onlineTypeInfo.GetMembers<IStructMember>().ToList();
			// Children are handled depth first, before the parent's own entry is added.
			foreach (IStructMember onlineMember in onlineMembers)
			{
				if (onlineMember is IStructureRefBase)
				{
					uint ridOfNestedTypeInfo = CopyBlockSegmentUtility.GetStructureRefBase(onlineMember).RidOfNestedTypeInfo;
					LoadChildStructIfRequired(ridOfNestedTypeInfo);
				}
			}
			var (classicLength, nenaLength) = CopyBlockSegmentUtility.GetStructLength(onlineTypeInfo);
			// Every struct cached here is recorded as NoChange with one whole-struct segment,
			// without any offline comparison of its own.
			StructKeepValueResult keepValueStructResult = new StructKeepValueResult(EvaluationResult.NoChange, new List<StructMemberSegment>
			{
				new StructMemberSegment(0u, 0u, classicLength, nenaLength)
			});
			m_KeepValueCache.AddKeepValueStructResult(structRid, keepValueStructResult);
		}
	}
}
