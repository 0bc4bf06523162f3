/*
 * Offers tags by name through the strategy given at construction, which must not be null.
 * IsResponsible needs the tag search kind and a controller target. Filter rejects invalid symbolic
 * input but, unlike TagByAddress, does not check the input scope. It stores the strategy's
 * collection as Solutions unless that collection is null.
 */
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
	internal class TagByName : ContributorBase
	{
		private readonly ISolutionCreatorStrategy m_TagSolutionCreatorStrategy;

		public TagByName(ISolutionCreatorStrategy tagSolutionCreatorStrategy)
		{
			m_TagSolutionCreatorStrategy = tagSolutionCreatorStrategy ?? throw new ArgumentNullException("tagSolutionCreatorStrategy");
		}

		protected override bool IsResponsible
		{
			get
			{
				if (!Context.Scope.HasFlag(SearchKind.Tag))
				{
					return false;
				}
				return Context.ControllerTarget != null;
			}
		}

		protected override bool Filter(AutoCompletionInput input)
		{
			if (!input.Symbolic.IsValid)
			{
				return false;
			}
			ISolutionCollection solutionCollection = m_TagSolutionCreatorStrategy.CreateSolutionCollection(Context, input);
			if (solutionCollection == null)
			{
				return false;
			}
			base.Solutions = solutionCollection;
			return true;
		}
	}
}
