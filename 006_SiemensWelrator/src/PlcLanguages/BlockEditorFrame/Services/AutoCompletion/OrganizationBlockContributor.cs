/*
 * Offers organization blocks by handing the context and input to the strategy given at
 * construction. IsResponsible needs the organization block search kind and a controller target.
 * Filter rejects local, absolute and invalid symbolic input before calling the strategy, and
 * stores a non-null result as Solutions.
 */
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
	internal class OrganizationBlockContributor : ContributorBase
	{
		private readonly ISolutionCreatorStrategy m_ObSolutionStrategy;

		public OrganizationBlockContributor(ISolutionCreatorStrategy obSolutionStrategy)
		{
			m_ObSolutionStrategy = obSolutionStrategy ?? throw new ArgumentNullException("obSolutionStrategy");
		}

		protected override bool IsResponsible
		{
			get
			{
				if (!Context.Scope.HasFlag(SearchKind.OrganizationBlock))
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
			ISolutionCollection solutionCollection = m_ObSolutionStrategy.CreateSolutionCollection(Context, input);
			// A null collection means no entries, so Solutions stays unchanged and false is
			// returned.
			if (solutionCollection != null)
			{
				base.Solutions = solutionCollection;
				return true;
			}
			return false;
		}
	}
}
