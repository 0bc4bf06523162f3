/*
 * Offers the labels known to the reference block's identifier manager as completion entries.
 * IsResponsible needs the label search kind and a reference block. Filter checks the allowed types
 * and asks the identifier manager for label strings, passing the typed text, or an empty string in
 * full-list mode. It then sorts the labels and stores them as Solutions, returning false when none
 * come back.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
	internal class LabelContributor : ContributorBase
	{
		protected override bool IsResponsible
		{
			get
			{
				if (!Context.Scope.HasFlag(SearchKind.Label))
				{
					return false;
				}
				if (Context.ReferenceBlock == null)
				{
					return false;
				}
				return true;
			}
		}

		protected override bool Filter(AutoCompletionInput input)
		{
			// An empty allowed-types set means no restriction; otherwise Label must be among the
			// allowed types.
			if (Context.AllowedTypes.Count > 0 && !Context.AllowedTypes.Contains(TypeClass.Label))
			{
				return false;
			}
			string identifier = GetIdentifier(input, Context.ListMode);
			IIdentManager identManager = (IIdentManager)Context.ReferenceBlock.IdentManager;
			// The identifier manager is queried only inside a read-only registration, which the
			// using block releases once the list is built, also on the early return.
			using (((IBaseIdentManager)identManager).Register(IdentManagerRegisterMode.ReadOnly))
			{
				IEnumerable<LabelSolution> source = from label in identManager.GetLabelStrings(identifier)
					select new LabelSolution(label);
				IList<ISolution> list = source.OrderBy((LabelSolution a) => (ISolution)a, NaturalOrderSolutionComparer.Instance).Cast<ISolution>()
					.ToPEList();
				if (list.Count == 0)
				{
					return false;
				}
				base.Solutions = SolutionCollection.FromSolutions(list);
				return true;
			}
		}

		private static string GetIdentifier(AutoCompletionInput input, AutoCompletionListMode mode)
		{
			if (mode == AutoCompletionListMode.FullList)
			{
				return string.Empty;
			}
			return input.Text;
		}
	}
}
