/*
 * Offers named value types for symbolic text that contains no hash, the counterpart of the
 * contributor that handles text with one. The list comes from the strategy given at construction.
 * IsResponsible needs only the constant search kind, and Filter returns false when the strategy
 * returns null.
 */
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
	internal class NamedValueTypeContributor : ContributorBase
	{
		private const string c_Hash = "#";

		private readonly ISolutionCreatorStrategy m_SolutionCreatorStrategy;

		public NamedValueTypeContributor(ISolutionCreatorStrategy namedValueTypeSolutionCreatorStrategy)
		{
			m_SolutionCreatorStrategy = namedValueTypeSolutionCreatorStrategy ?? throw new ArgumentNullException("namedValueTypeSolutionCreatorStrategy");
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
			// For example, "Col" reaches the strategy, while "Color#R" does not.
			if (input.Text.Contains("#"))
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
