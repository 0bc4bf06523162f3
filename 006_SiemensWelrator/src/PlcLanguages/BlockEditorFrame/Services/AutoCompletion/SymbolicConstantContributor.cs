/*
 * Offers symbolic constants by delegating the list to the strategy given at construction, which
 * must not be null. IsResponsible needs the constant search kind and a controller target. Filter
 * passes only non-local, non-absolute, valid symbolic input to the strategy, stores its collection
 * as Solutions, and returns false when that collection is null.
 */
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
	internal class SymbolicConstantContributor : ContributorBase
	{
		private readonly ISolutionCreatorStrategy m_SolutionCreatorStrategy;

		public SymbolicConstantContributor(ISolutionCreatorStrategy symbolicConstantSolutionCreateCreatorStrategy)
		{
			m_SolutionCreatorStrategy = symbolicConstantSolutionCreateCreatorStrategy ?? throw new ArgumentNullException("symbolicConstantSolutionCreateCreatorStrategy");
		}

		protected override bool IsResponsible
		{
			get
			{
				// The same constant kind also enables the named value and named value type
				// contributors.
				if (!Context.Scope.HasFlag(SearchKind.Constant))
				{
					return false;
				}
				if (Context.ControllerTarget == null)
				{
					return false;
				}
				return true;
			}
		}

		protected override bool Filter(AutoCompletionInput input)
		{
			if (input.Scope == InputScope.Absolute || input.Scope == InputScope.Local)
			{
				return false;
			}
			if (!input.Symbolic.IsValid)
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
