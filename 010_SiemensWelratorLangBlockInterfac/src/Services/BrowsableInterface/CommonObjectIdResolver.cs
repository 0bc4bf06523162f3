/*
 * Answers common-object-id resolution requests by passing them to a block-interface resolver that
 * is loaded on first use and kept, after checking Resolve's arguments for null. CombineFuse also
 * joins two member-id paths at a shared element into one path.
 */
using System;
using Siemens.Automation.CommonServices.CommonObjectIdService.Provider;
using Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider.MemberProject;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.Services.BrowsableInterface
{
	internal sealed class CommonObjectIdResolver : DlcBase, IStrongCommonObjectIdResolverWithPrefixDetection, IStrongCommonObjectIdResolver
	{
		private Siemens.Welrator.PlcLanguages.BlockInterface.CommonObjectIdResolver _ipiCommonObjectIdResolver;

		object IStrongCommonObjectIdResolver.Resolve(ICommonObjectIdReader reader, object parent)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}
			if (parent == null)
			{
				throw new ArgumentNullException("parent");
			}
			// Both interface methods go through the same lazily loaded resolver, so the first call
			// of either loads it.
			return IpiCommonIdObjectResolver.Resolve(reader, parent);
		}

		bool IStrongCommonObjectIdResolverWithPrefixDetection.IsPrefix(ICommonObjectIdReader shortElement, ICommonObjectIdReader longElement, object baseObject)
		{
			return IpiCommonIdObjectResolver.IsPrefix(shortElement, longElement, baseObject);
		}

		private Siemens.Welrator.PlcLanguages.BlockInterface.CommonObjectIdResolver IpiCommonIdObjectResolver
		{
			get
			{
				if (_ipiCommonObjectIdResolver == null)
				{
					_ipiCommonObjectIdResolver = LoadDlc<Siemens.Welrator.PlcLanguages.BlockInterface.CommonObjectIdResolver>(Siemens.Welrator.PlcLanguages.BlockInterface.CommonObjectIdInstance.ResolverDlcId);
				}
				return _ipiCommonObjectIdResolver;
			}
		}

		/// <summary>
		/// Returns null unless left's last id equals right's first id and right carries indices.
		/// Otherwise the result drops left's last element and appends all of right; for example
		/// left ids [10, 20] and right ids [20, 30] give [10, 20, 30], with depth 2 + 2 - 1 = 3.
		/// The indices array is built the same way, from left's first Depth-1 entries followed by
		/// all of right's.
		/// </summary>
		internal static MemberID? CombineFuse(MemberID left, MemberID right)
		{
			if (left.LastId != right.IdPathNoClone[0])
			{
				return null;
			}
			if (!right.HasIndices)
			{
				return null;
			}
			left = left.ReplaceLastArrayIndex(right.IndicesNoClone[0]);
			uint[] idPath = new uint[left.Depth + right.Depth - 1];
			Array.Copy(left.IdPathNoClone, 0, idPath, 0, left.Depth - 1);
			Array.Copy(right.IdPathNoClone, 0, idPath, left.Depth - 1, right.Depth);
			int[][] indices = new int[left.Depth + right.Depth - 1][];
			// A left id without indices leaves its part of the indices array as null entries.
			if (left.IndicesNoClone != null)
			{
				Array.Copy(left.IndicesNoClone, 0, indices, 0, left.Depth - 1);
			}
			Array.Copy(right.IndicesNoClone, 0, indices, left.Depth - 1, right.Depth);
			return new MemberID(idPath, indices);
		}
	}
}
