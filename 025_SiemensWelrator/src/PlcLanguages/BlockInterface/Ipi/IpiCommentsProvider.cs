/*
 * Resolves an IpiMember's comments, either as a culture-to-text dictionary or as the text for one
 * culture. Three sources are tried in order until one is non-empty: overwrite comments, the
 * member's direct comment, then a default. The default comes from the array root, the matching
 * member of the first struct of an array of structs, or an external type's block comment.
 * Overwrite comments come from external-type ancestors (queried with the member's relative id),
 * the source view of an instance data block, and the root view's overwrite table. In both variants
 * the root view wins, then the instance data block source, then the outermost external type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockInterface.Ipi;
using Siemens.Welrator.Lang.BlockInterface;
using Siemens.Welrator.Lang.IPI.BL._Implementation.IpiMemberAccess;
using Siemens.Welrator.Lang.Common.BlockInterface.MemberStructureData;

namespace Siemens.Welrator.PlcLanguages.BlockInterface.Ipi
{
	static class IpiCommentsProvider
	{
		#region static methods

		/// <summary>
		/// The result is never null: GetOverwriteComment always builds a new dictionary and
		/// GetDefaultComment falls back to an empty one.
		/// </summary>
		public static IDictionary<String, String> GetCommentsForSupportedCultures(IpiMember member)
		{
			IDictionary<String, String> comments = GetOverwriteComment(member);
            if (comments.IsNullOrEmpty())
            {
				comments = member.MemberDirectComment.Comment;
			}
            if (comments.IsNullOrEmpty())
            {
				comments = GetDefaultComment(member);
			}
			return comments;
		}

		/// <summary>
		/// Unlike the dictionary variant, this returns null when no source has text for the
		/// culture.
		/// </summary>
		public static string GetCommentTextForCulture(IpiMember member, string culture)
		{
			string comment = GetOverwriteCommentTextForSpecificCulture(member, culture);
			if (comment.IsNullOrEmpty())
            {
				comment = member.MemberDirectComment.GetComment(culture);
			}
			if (comment.IsNullOrEmpty())
			{
				comment = GetDefaultCommentTextForSpecificCulture(member, culture);
			}
			return comment;
		}

		#endregion

		#region private static methods

		/// <summary>
		/// InsideStruct serves as the array-of-structs flag. Each step runs only while the previous
		/// ones gave nothing.
		/// </summary>
		private static IDictionary<String, String> GetDefaultComment(IpiMember member)
		{
			IDictionary<String, String> comments = null;
			Boolean insideAoS = member.InsideStruct;

			// A plain array element that is not inside a struct takes the array root's comments;
			// an element inside a struct uses the array-of-structs lookup instead.
			if (member.IsArrayElement && !insideAoS)
			{
				comments = GetDefaultCommentFromArrayRoot(member);
			}

			if (comments.IsNullOrEmpty() && insideAoS)
			{
				comments = GetCommentInAoS(member);
			}

			if (comments.IsNullOrEmpty() &&
				member.TypeData.IsExternalType && member.TypeData.ExternalType != null)
			{
				comments = member.TypeData.ExternalType.BlockComment.BlockComment;
			}

			return comments ?? new PEDictionary<string, string>();
		}

		private static String GetDefaultCommentTextForSpecificCulture(IpiMember member, string culture)
		{
			String commentText = null;
			Boolean insideAoS = member.InsideStruct;

			if (member.IsArrayElement && !insideAoS)
			{
				commentText = GetDefaultCommentTextFromArrayRoot(member, culture);
			}

			if (commentText.IsNullOrEmpty() && insideAoS)
			{
				commentText = GetCommentTextInAoS(member, culture);
			}

			if (commentText.IsNullOrEmpty() &&
				member.TypeData.IsExternalType && member.TypeData.ExternalType != null)
			{
				member.TypeData.ExternalType.BlockComment.BlockComment.TryGetValue(culture, out commentText);
			}

			return commentText;
		}

		/// <summary>
		/// The explicit cast throws InvalidCastException if the parent is not an IpiMember. Every
		/// caller first checks IsArrayElement, so the parent is the array root.
		/// </summary>
		private static String GetDefaultCommentTextFromArrayRoot(IpiMember member, string culture)
		{
			return ((IpiMember)member.Parent).GetComment(culture);
		}

		private static IDictionary<String, String> GetDefaultCommentFromArrayRoot(IpiMember member)
		{
			return ((IpiMember)member.Parent).Comments;
		}

		/// <summary>
		/// A member in a later struct of an array of structs borrows the text of its counterpart in
		/// the first struct; for example, a member of the third struct takes its counterpart's
		/// text. The counterpart's overwrite comment is tried first, then its direct comment, then,
		/// for an array element, its array root. Its external type is not consulted.
		/// </summary>
		private static String GetCommentTextInAoS(IpiMember member, string culture)
		{
			MSDMemberId firstIpiMemberIdInFirstStructOfAoS = member.IpiMemberView.FindMatchingMemberInFirstStructOfAoS(member);
			// If the member is its own counterpart, the caller has already found its overwrite and
			// direct comments empty. Only the array root remains; otherwise the result is null.
			if (member.IpiMemberID == firstIpiMemberIdInFirstStructOfAoS)
			{
				if (member.IsArrayElement)
				{
					return GetDefaultCommentTextFromArrayRoot(member, culture);
				}
				else
				{
					return null;
				}
			}
			IpiMember firstIpiMemberInFirstStructOfAoS = member.IpiMemberView.Lookup(firstIpiMemberIdInFirstStructOfAoS);

			string commentTextToUse = GetOverwriteCommentTextForSpecificCulture(firstIpiMemberInFirstStructOfAoS, culture);
			if (commentTextToUse.IsNullOrEmpty())
			{
				commentTextToUse = firstIpiMemberInFirstStructOfAoS.MemberDirectComment.GetComment(culture);
			}
			if (firstIpiMemberInFirstStructOfAoS.IsArrayElement && commentTextToUse.IsNullOrEmpty())
            {
				commentTextToUse = GetDefaultCommentTextFromArrayRoot(firstIpiMemberInFirstStructOfAoS, culture);
            }
			return commentTextToUse;
		}

		/// <summary>
		/// Dictionary counterpart of GetCommentTextInAoS, with the same order. When the member is
		/// its own counterpart and not an array element, it returns an empty dictionary instead of
		/// null.
		/// </summary>
		private static IDictionary<String, String> GetCommentInAoS(IpiMember member)
		{
			MSDMemberId firstIpiMemberIdInFirstStructOfAoS = member.IpiMemberView.FindMatchingMemberInFirstStructOfAoS(member);
			if (member.IpiMemberID == firstIpiMemberIdInFirstStructOfAoS)
			{
				if (member.IsArrayElement)
				{
					return GetDefaultCommentFromArrayRoot(member);
				}
				else
				{
					return new PEDictionary<String, String>();
				}
			}
			IpiMember firstIpiMemberInFirstStructOfAoSForComments = member.IpiMemberView.Lookup(firstIpiMemberIdInFirstStructOfAoS);

			IDictionary<String, String> commentsToUse = GetOverwriteComment(firstIpiMemberInFirstStructOfAoSForComments);
            if (commentsToUse.IsNullOrEmpty())
            {
				commentsToUse = firstIpiMemberInFirstStructOfAoSForComments.MemberDirectComment.Comment;
			}
			if (firstIpiMemberInFirstStructOfAoSForComments.IsArrayElement && commentsToUse.IsNullOrEmpty())
            {
				commentsToUse = GetDefaultCommentFromArrayRoot(firstIpiMemberInFirstStructOfAoSForComments);
            }
			return commentsToUse;
		}

		#region get overwrite comments

		/// <summary>
		/// Gets the overwrite comment of the member.
		/// </summary>
		/// <param name="member">The IPI member base.</param>
		/// <returns>The overwrite comment stored for the member.</returns>
		private static IDictionary<String, String> GetOverwriteComment(IpiMemberBase member)
		{
			IDictionary<String, String> returnValue = new PEDictionary<String, String>();
			IDictionary<String, String> newComment;
			IpiMember ipiMember = member as IpiMember;

			// The early exit dereferences ipiMember, so member must be an IpiMember. Members
			// outside any external type or struct, not in an instance data block and not array
			// members get an empty dictionary without walking the tree.
			if (!ipiMember.InsideExternalOrStruct && !member.IpiMemberView.IsInstanceDatablock &&
				!(member is IpiArrayMember))
			{
				return returnValue;
			}

			// After this loop, member is the IpiMemberView root. Ancestors are visited from the
			// nearest outwards, and JoinComments overwrites existing keys, so an outer external
			// type beats an inner one for the same culture.
			while (!(member is IpiMemberView))
			{
				member = member.Parent;

				//external type comment
				newComment = GetCommentFromExternalType(member as IpiMember, ipiMember);
				JoinComments(returnValue, newComment);
			}

			//StrucutureRootView of IDB comment
			newComment = GetCommentFromSourceViewOfIDB(member as IpiMemberView, ipiMember);
			// Joined after the external types, so the instance data block source overrides them
			// per culture; for other blocks it adds nothing.
			JoinComments(returnValue, newComment);

			//IpiMembersOverwriteCommentsView comment
			newComment = GetCommentFromRootIpiMemberView(member as IpiMemberView, ipiMember);
			// Joined last, so root view entries win over every other source.
			JoinComments(returnValue, newComment);

			return returnValue;
		}

		private static String GetOverwriteCommentTextForSpecificCulture(IpiMemberBase member, string culture)
		{
			String commentText = null;
			IpiMember ipiMember = member as IpiMember;
			String culturedComment;

			if (ipiMember != null && !ipiMember.InsideExternalOrStruct && !member.IpiMemberView.IsInstanceDatablock &&
				!(member is IpiArrayMember))
			{
				return commentText;
			}

			// This first climb only locates the root view. External types are consulted in a
			// second walk, and only if neither view source has text.
			while (!(member is IpiMemberView))
			{
				member = member.Parent;
			}

			//IpiMembersOverwriteCommentsView comment
			commentText = GetCommentTextFromRootIpiMemberView(member as IpiMemberView, ipiMember, culture);

			//StrucutureRootView of IDB comment
			if (commentText.IsNullOrEmpty())
			{
				commentText = GetCommentTextFromSourceViewOfIDB(member as IpiMemberView, ipiMember, culture);
			}

			if (!commentText.IsNullOrEmpty())
			{
				return commentText;
			}

			//now assign comments from external types
			member = ipiMember;
			// The walk restarts from the member. Each non-empty result replaces the previous one,
			// so the outermost external-type ancestor with text wins, matching the dictionary
			// merge order.
			while (!(member is IpiMemberView))
            {
				member = member.Parent;

				//external type comment
				culturedComment = GetCommentTextFromExternalType(member as IpiMember, ipiMember, culture);
				if (!culturedComment.IsNullOrEmpty())
				{
					commentText = culturedComment;
				}
			}

			return commentText;
		}

		/// <summary>
		/// Gets the comment defined for an IpiMember from IpiMembersOverwriteCommentsView.
		/// </summary>
		/// <param name="ipiView">The view where to look for comments.</param>
		/// <param name="member">The member to be commented.</param>
		/// <returns>The comments in text for each culture gathered or null.</returns>
		private static IDictionary<String, String> GetCommentFromRootIpiMemberView(IpiMemberView ipiView, IpiMember member)
		{
			// The root view's table is queried with the member's full id, whereas external types
			// are queried with a relative id.
			return ipiView.IpiMembersOverwriteComments.GetOverwriteComment(member.IpiMemberID);
		}

		/// <summary>
		/// Returns null when there are no overwrite entries; TryGetValue also yields null when the
		/// culture is missing.
		/// </summary>
		private static String GetCommentTextFromRootIpiMemberView(IpiMemberView ipiView, IpiMember member, string culture)
		{
			String commentText;
			IDictionary<String, String> comments = GetCommentFromRootIpiMemberView(ipiView, member);
			if (comments.IsNullOrEmpty())
			{
				return null;
			}
			comments.TryGetValue(culture, out commentText);
			return commentText;
		}

		/// <summary>
		/// Gets the comment defined for an IpiMember from the source view of a database.
		/// </summary>
		/// <param name="ipiView">The view where to look for comments.</param>
		/// <param name="member">The member to be commented.</param>
		private static String GetCommentTextFromSourceViewOfIDB(IpiMemberView ipiView, IpiMember member, string culture)
		{
			String commentText;
			IDictionary<String, String> comments = GetCommentFromSourceViewOfIDB(ipiView, member);
			if (comments.IsNullOrEmpty())
			{
				return null;
			}
			comments.TryGetValue(culture, out commentText);
			return commentText;
		}

		/// <summary>
		/// Gets the comment defined for an IpiMember from the source view of a database.
		/// </summary>
		/// <param name="ipiView">The view where to look for comments.</param>
		/// <param name="member">The member to be commented.</param>
		/// <returns>The comments in text for each culture gathered or null.</returns>
		private static IDictionary<String, String> GetCommentFromSourceViewOfIDB(IpiMemberView ipiView, IpiMember member)
		{
			// The check uses the member's own view. For an instance data block, the source view's
			// overwrite table is read with the same member id; other blocks get null.
			if (member.IpiMemberView.IsInstanceDatablock)
			{
				return ipiView.SourceView.IpiMembersOverwriteComments.GetOverwriteComment(member.IpiMemberID);
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Gets the textual comment for a specfic culture based on the external type.
		/// </summary>
		/// <param name="localParent">Indicates the parent in the structure.</param>
		/// <param name="originalMember">The original member to search the comment for.</param>
		/// <param name="culture">The culture.</param>
		/// <returns>The textual comment in the specific culture.</returns>
		private static String GetCommentTextFromExternalType(IpiMember localParent, IpiMember originalMember, string culture)
		{
			String commentText;

			IDictionary<String, String> comments = GetCommentFromExternalType(localParent, originalMember);
			if (comments.IsNullOrEmpty())
			{
				return null;
			}
			comments.TryGetValue(culture, out commentText);
			return commentText;
		}

		private static IDictionary<String, String> GetCommentFromExternalType(IpiMember localParent, IpiMember originalMember)
		{
			// localParent is null when the ancestor is not an IpiMember; then, as for non-external
			// ancestors, no comment is returned.
			if (localParent != null && localParent.TypeData.IsExternalType)
			{
				MSDMemberId relMS;
				// relMS is the member's id with the ancestor's id cut off as base path; the
				// external type's overwrite table is queried with it.
				originalMember.IpiMemberID.TryCutBasePath(localParent.IpiMemberID, out relMS);
				return localParent.TypeData.ExternalType.IpiMembersOverwriteComments.GetOverwriteComment(relMS);
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Copies every entry into dest through the indexer, so keys already present take the new
		/// value. A null or empty source leaves dest unchanged.
		/// </summary>
		private static void JoinComments(IDictionary<String, String> dest, IDictionary<String, String> appendFrom)
		{
			if(appendFrom.IsNullOrEmpty())
            {
				return;
            }

			appendFrom.ToList().ForEach(
				delegate (KeyValuePair<String, String> x)
				{
					dest[x.Key] = x.Value;
				});
		}
		#endregion
		#endregion
	}
}
