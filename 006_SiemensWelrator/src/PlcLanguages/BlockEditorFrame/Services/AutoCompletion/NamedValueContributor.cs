/*
 * Offers named values for symbolic text that holds a hash after some leading text, and delegates
 * building the list to the strategy given at construction. IsResponsible needs only the constant
 * search kind. Filter stores the strategy's collection as Solutions and returns false when it is
 * null.
 */
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
	internal class NamedValueContributor : ContributorBase
	{
		private const string c_Hash = "#";

		private readonly ISolutionCreatorStrategy m_SolutionCreatorStrategy;

		public NamedValueContributor(ISolutionCreatorStrategy namedValueSolutionCreatorStrategy)
		{
			m_SolutionCreatorStrategy = namedValueSolutionCreatorStrategy ?? throw new ArgumentNullException("namedValueSolutionCreatorStrategy");
		}

		protected override bool IsResponsible
		{
			get
			{
				if (!Context.Scope.HasFlag(SearchKind.Constant))
				{
					return false;
				}
				return true;
			}
		}

		protected override bool Filter(AutoCompletionInput input)
		{
			if (!input.Symbolic.IsValid)
			{
				return false;
			}
			// Text such as "#x", which starts with a hash, is rejected, while "Color#" passes;
			// text with no hash at all goes to the named value type contributor instead.
			if (input.Text.StartsWith("#"))
			{
				return false;
			}
			if (!input.Text.Contains("#"))
			{
				return false;
			}
			ISolutionCollection solutionCollection = m_SolutionCreatorStrategy.CreateSolutionCollection(Context, input);
			if (solutionCollection == null)
			{
				return false;
			}
			base.Solutions = solutionCollection;
			return true;
		}
	}
}
