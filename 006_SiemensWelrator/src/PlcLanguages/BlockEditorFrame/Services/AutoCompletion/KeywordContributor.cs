/*
 * Offers language keywords as completion entries: IsResponsible needs the keyword search kind and
 * a keyword list, and Filter keeps the keywords whose names match the typed text, sorts them and
 * stores them as Solutions. It returns false, with Solutions left unchanged, when nothing matches.
 */
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
	internal class KeywordContributor : ContributorBase
	{
		protected override bool IsResponsible
		{
			get
			{
				if (!Context.Scope.HasFlag(SearchKind.Keyword))
				{
					return false;
				}
				if (Context.Keywords == null)
				{
					return false;
				}
				return true;
			}
		}

		protected override bool Filter(AutoCompletionInput input)
		{
			// When keywords are one of several requested kinds, local and absolute inputs are left
			// to other contributors; with keyword as the only kind they are still matched.
			if (Context.Scope != SearchKind.Keyword)
			{
				if (input.Scope == InputScope.Local)
				{
					return false;
				}
				if (input.Scope == InputScope.Absolute)
				{
					return false;
				}
			}
			IEnumerable<KeywordSolution> source = from keyword in Context.Keywords
				where MatchesInput(keyword, input)
				select new KeywordSolution(keyword);
			IList<ISolution> list = source.OrderBy((KeywordSolution a) => (ISolution)a, NaturalOrderSolutionComparer.Instance).Cast<ISolution>()
				.ToPEList();
			if (list.Count == 0)
			{
				return false;
			}
			base.Solutions = SolutionCollection.FromSolutions(list);
			return true;
		}

		private bool MatchesInput(IIntellisenseKeyword keyword, AutoCompletionInput input)
		{
			if (keyword.Name == null)
			{
				return false;
			}
			if (Context.ListMode == AutoCompletionListMode.FullList)
			{
				return true;
			}
			// This is a prefix match that ignores case, so "fo" matches "FOR", and an empty text
			// matches every name.
			return keyword.Name.StartsWith(input.Text, System.StringComparison.InvariantCultureIgnoreCase);
		}
	}
}
