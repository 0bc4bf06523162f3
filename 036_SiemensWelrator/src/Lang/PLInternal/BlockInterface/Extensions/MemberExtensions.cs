/*
 * Extension helpers for block interface members, views and containers. Some read user attributes
 * through IUserAttributeService, with a missing service giving null or false. Others yield a
 * member's comments from the outermost ancestor down, find a member's 1-based position among call
 * parameters, or tell whether a member lies below an array. SyncViewWithOpenMode sets a view's
 * flags from the open mode, and the two CreateQuotedName overloads quote names that clash with
 * keywords, block-type words, spaces or special characters, reattaching the index for array
 * elements.
 */
#region Using
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Siemens.Automation.ObjectFrame;

using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Common.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.Internal;
using Siemens.Welrator.Lang.BlockInterface.Internal.MemberDataView;

using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.Internal;
using Siemens.Welrator.Lang.Types.Internal.NamedValueTypes;

using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Model.BlockInterface;

using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider;

using Siemens.Welrator.Lang.BlockInterface.DOL.Services.TypeRestriction;

using Siemens.Welrator.Lang.Toolbox;
#endregion Using

namespace Siemens.Welrator.Lang.PLInternal.BlockInterface.Extensions
{
	public static class MemberExtensions
	{
		public static string GetPredefinedAssignment(this IMember member)
		{
			if (member == null)
			{
				throw new ArgumentNullException(nameof(member));
			}

			IUserAttributeService attributeService = member.GetService<IUserAttributeService>();

			return attributeService?.GetAttributeValue("S7_PredefinedAssignment");
		}

		public static bool GetHidden(this IMember member)
		{
			if (member == null)
			{
				throw new ArgumentNullException(nameof(member));
			}

			IUserAttributeService attributeService = member.GetService<IUserAttributeService>();

			// The string comparison is exact and case-sensitive, so only "Hide" counts;
			// "HideIfNoParamAssigned" is read by the next method.
			return (attributeService?.GetAttributeValue("S7_HiddenAssignment") == "Hide");
		}

		public static bool GetHiddenIfNoParameterIsAssigned(this IMember member)
		{
			if (member == null)
			{
				throw new ArgumentNullException(nameof(member));
			}

			IUserAttributeService attributeService = member.GetService<IUserAttributeService>();

			return (attributeService?.GetAttributeValue("S7_HiddenAssignment") == "HideIfNoParamAssigned");
		}

		public static bool ShowAssignmentIfParamsNotIdentical(this IMember member)
		{
			var attributeService = member.GetService<IUserAttributeService>();

			var value = attributeService?.GetAttributeValue("S7_ShowAssignmentIfParamsNotIdentical");

			// Only the lowercase literal "true" counts; a missing service or attribute gives
			// false.
			return value == "true";
		}

		/// <summary>
		/// A deferred iterator, so even the null check runs only when enumerated. It recurses while
		/// the parent is an IMember; for member b inside structure a it yields a's comment, then
		/// b's.
		/// </summary>
		public static IEnumerable<string> GetHierarchicalComment(this IMember member)
		{
			if (member == null)
			{
				yield break;
			}

			if (member.Parent is IMember parent)
			{
				foreach (var item in parent.GetHierarchicalComment())
				{
					yield return item;
				}
			}

			yield return member.Comment;
		}

		public static bool IsDataView(this IMemberView view)
		{
			return view is IMemberDataView;
		}

		/// <summary>
		/// Returns the 1-based position among the view's call parameters, e.g. 3 for the third one.
		/// It returns -1 for a null member, a view without call parameters, a member that is not a
		/// call parameter, or no matching id.
		/// </summary>
		public static int GetCallParameterIndex(this IMember member)
		{
			if (member == null)
			{
				return -1;
			}

			if (!member.MemberView.HasCallParameters())
			{
				return -1;
			}

			if (!member.IsCallParameter())
			{
				return -1;
			}

			MemberID memberId = member.MemberID;

			int index = 1;
			foreach (IMember callParameter in member.MemberView.CallParameters())
			{
				if (callParameter.MemberID == memberId)
				{
					return index;
				}
				index++;
			}

			return -1;
		}

		private static bool IsCallParameter(this IMember member)
		{
			// Nested members are excluded; only first-level members of the input, output, in/out
			// or return sections qualify.
			if (member.FirstLevelMember != member)
			{
				return false;
			}

			switch (member.Section)
			{
				case Section.Input:
				case Section.Output:
				case Section.InOut:
				case Section.Return:
					return true;
			}

			return false;
		}

		public static IMember GetRetValMember(this IMemberView memberView)
		{
			// A missing return section gives null; otherwise the first member of that section is
			// returned.
			IMemberContainer members = memberView.GetSection(Section.Return, false);

			if (members == null)
			{
				return null;
			}

			return members.First();
		}

		public static bool IsPartialArrayAccess(this IMember member)
		{
			// True only when both the member's type and its parent's type are arrays.
			return member != null && member.TypeData.IsArray && member.Parent.TypeData.IsArray;
		}

		public static bool IsBelowArray(this IMember member)
		{
			if (member == null)
			{
				throw new ArgumentNullException(nameof(member));
			}

			// Data views answer from the member id's indices; other views walk every ancestor
			// looking for an array type.
			if (member.MemberView.IsDataView())
			{
				return member.MemberID.HasIndices;
			}

			for (IMemberContainer parent = member.Parent; parent != null; parent = parent.Parent)
			{
				if (parent.TypeData.IsArray)
				{
					return true;
				}
			}

			return false;
		}

		public static void SyncViewWithOpenMode(this IMemberView view, IOpenMode state, bool disableContextValidation = false)
		{
			if (view == null)
			{
				throw new ArgumentNullException(nameof(view));
			}

			if (state == null)
			{
				throw new ArgumentNullException(nameof(state));
			}

			// Starts from the default flags and replaces the view's flags as a whole at the end.
			// Instance DBs clear HideInOutOfInstanceDB, Plain adds EditMode, Debug removes edit
			// and write rights and adds ReadOnly, and other modes keep the defaults.
			ViewElements viewElements = UI.MemberViewDefaultFlagsTemp;

			if (view.IsInstanceDB)
			{
				viewElements &= ~ViewElements.HideInOutOfInstanceDB;
			}

			switch (state.State)
			{
				case OpenMode.Plain:
					{
						viewElements |= ViewElements.EditMode;
						break;
					}
				case OpenMode.Debug:
					{
						viewElements &= ~ViewElements.Editable;
						viewElements &= ~ViewElements.Writeable;
						viewElements |= ViewElements.ReadOnly;
						break;
					}
			}

			if (disableContextValidation)
			{
				viewElements |= ViewElements.DisableContextValidation;
			}
			view.ViewElements = viewElements;
		}

		public static string CreateQuotedName(this IMemberContainer member)
		{
			var parser = member.MemberView.Block.GetCommonService<IParserUtilities>();

			if (parser == null)
			{
				throw new global::Siemens.Welrator.Lang.Toolbox.BusinesslogicException("Failed to retrieve ParserUtilities DLC");
			}

			// Names matching these words, in any case, are quoted as well.
			var registerSpecifier = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "OB", "FB", "FC", "DB", "NAMESPACE" };
			var name = member.Name;
			var isArrayElement = member.MemberID.IsArrayElement;

			// For an array element the parent's name is tested; if it needs quoting, the element's
			// last index is appended after the quoted parent name. If not, the element's own name
			// is kept.
			if (isArrayElement)
			{
				name = member.Parent.Name;
			}

			if (name.Contains(' ') || parser.IsKeywordInInterface(name) || StringUtils.HasSpecialCharacter(name) || registerSpecifier.Contains(name))
			{
				name = TypeDataUtilities.QuoteBlockName(name);
				if (isArrayElement)
				{
					var builder = new StringBuilder(name);
					MemberIdUtilities.AppendArray(builder, member.MemberID.LastIndexNoClone);
					name = builder.ToString();
				}
			}
			else if (isArrayElement)
			{
				name = member.Name;
			}

			return name;
		}

		public static string CreateQuotedName(this string inputName, IMemberContainer member)
		{
			// A null name is returned at once, before the member is used.
			if (inputName == null)
			{
				return inputName;
			}

			// A null member leaves the parser null and ends in BusinesslogicException.
			var parser = member?.MemberView.Block.GetCommonService<IParserUtilities>();

			if (parser == null)
			{
				throw new global::Siemens.Welrator.Lang.Toolbox.BusinesslogicException("Failed to retrieve ParserUtilities DLC");
			}

			// This set has no "NAMESPACE", unlike the member-only overload.
			var registerSpecifier = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "OB", "FB", "FC", "DB" };
			var isArrayElement = member.MemberID.IsArrayElement;

			// For array elements the given name is replaced by the parent's name and, when no
			// quoting is needed, by the member's own name, so the input only matters for
			// non-elements.
			if (isArrayElement)
			{
				inputName = member.Parent.Name;
			}

			if (inputName.Contains(' ') || parser.IsKeywordInInterface(inputName) || StringUtils.HasSpecialCharacter(inputName) || registerSpecifier.Contains(inputName))
			{
				inputName = TypeDataUtilities.QuoteBlockName(inputName);
				if (isArrayElement)
				{
					var builder = new StringBuilder(inputName);
					MemberIdUtilities.AppendArray(builder, member.MemberID.LastIndexNoClone);
					inputName = builder.ToString();
				}
			}
			else if (isArrayElement) //// if isArrayElement revert Name changes
			{
				inputName = member.Name;
			}

			return inputName;
		}
	}
}
