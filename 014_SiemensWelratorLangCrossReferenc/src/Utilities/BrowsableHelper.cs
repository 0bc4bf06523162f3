using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Common.BlockInterface;
using Siemens.Welrator.Lang.CrossReference.XRefBrowsable;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Model.ProgUnit;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.CrossReference.Utilities
{
	/// <summary>
	/// What the cross-reference's browsables and texts need of blocks and their interfaces: the member at an id path
	/// (with the indexes of the reference), the access parts with those indexes, how a block's name is shown, the
	/// software unit an object lies in.
	/// </summary>
	internal static class BrowsableHelper
	{
		/// <summary>The member of the block's interface at the id path, with the indexes given; null where there is none.</summary>
		public static IMember GetInterfaceMember(ICoreObject block, ArrayOfUInt idPath, XRefIndexInformation indexInformation)
		{
			if (block == null || idPath == null)
			{
				return null;
			}
			IMemberDataView memberRootView = block.CreateMemberDataView(ViewElements.All);
			if (memberRootView == null)
			{
				return null;
			}
			int[][] indices = indexInformation?.GetIndices();
			return indices != null && indices.Any(index => index != null)
				? memberRootView.Find(new MemberID(idPath.ToArray(), indices))
				: memberRootView.Find(new MemberID(idPath.ToArray()));
		}

		/// <summary>
		/// The access parts of a member's path with the indexes the reference gives for them (a variable index stays
		/// variable); the parts end with the member, as the id path does.
		/// </summary>
		public static IEnumerable<AccessPathPart> GetAccessParts(ArrayOfUInt idPath, XRefIndexInformation indexInformation, AccessPathPart[] accessParts)
		{
			if (accessParts == null)
			{
				yield break;
			}
			int[][] indices = indexInformation?.GetIndices() ?? new int[0][];
			int offset = (idPath?.Count ?? accessParts.Length) - accessParts.Length;
			for (int i = 0; i < accessParts.Length; i++)
			{
				int member = i + offset;
				int[] memberIndices = member >= 0 && member < indices.Length ? indices[member] : null;
				yield return memberIndices != null && memberIndices.Length > 0 ? new AccessPathPart(accessParts[i].Name, memberIndices) : accessParts[i];
			}
		}

		/// <summary>Whether a member's name starts with its block's: the members of a data block are global ("DB".a).</summary>
		public static bool ShouldDisplayRootName(ICoreObject block)
		{
			return block != null && block.IsTypeOf(typeof(DataBlockData));
		}

		/// <summary>Names of blocks and tags are always quoted where they stand first in a path.</summary>
		public static XRefStringBuilder.Quote GetQuotingStrategy(ICoreObject rootObject)
		{
			return rootObject != null && (rootObject.IsTypeOf(typeof(DataBlockData)) || rootObject.IsTypeOf(typeof(CodeBlockData)))
				? XRefStringBuilder.Quote.Always
				: XRefStringBuilder.Quote.OnSpecialCharacter;
		}

		/// <summary>The name of the software unit the object lies in; null where it lies in none.</summary>
		public static string TryGetUnitName(ICoreObject coreObject)
		{
			for (ICoreObject parent = coreObject?.GetParent(); parent != null; parent = parent.GetParent())
			{
				if (parent.IsTypeOf(UnitData.FullName))
				{
					return parent.GetName();
				}
			}
			return null;
		}
	}
}
