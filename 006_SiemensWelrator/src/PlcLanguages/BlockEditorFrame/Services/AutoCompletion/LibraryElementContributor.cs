/*
 * Offers library instructions from the context's instruction service as completion entries.
 * IsResponsible needs the instruction search kind and an instruction service. When allowed types
 * are restricted, it also needs function block, function, method block or static method block
 * among them. Filter skips local and absolute inputs and walks an InstructionCollection built over
 * the service, keeping the elements that match the typed text. It sorts them and stores them as
 * Solutions.
 */
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
	internal class LibraryElementContributor : ContributorBase
	{
		protected override bool IsResponsible
		{
			get
			{
				if (!Context.Scope.HasFlag(SearchKind.Instruction))
				{
					return false;
				}
				if (Context.InstructionService == null)
				{
					return false;
				}
				// An empty allowed-types set passes; a non-empty set holding none of these four
				// type classes rules instructions out.
				if (Context.AllowedTypes.Count > 0 && !Context.AllowedTypes.Contains(TypeClass.FunctionBlock) && !Context.AllowedTypes.Contains(TypeClass.Function) && !Context.AllowedTypes.Contains(TypeClass.MethodBlock) && !Context.AllowedTypes.Contains(TypeClass.StaticMethodBlock))
				{
					return false;
				}
				return true;
			}
		}

		protected override bool Filter(AutoCompletionInput input)
		{
			if (input.Scope == InputScope.Local || input.Scope == InputScope.Absolute)
			{
				return false;
			}
			InstructionCollection instructions = new InstructionCollection(Context.InstructionService);
			IEnumerable<LibraryElementSolution> source = from element in instructions
				where MatchesInput(element, input)
				select new LibraryElementSolution(element);
			IList<ISolution> list = source.OrderBy((LibraryElementSolution a) => (ISolution)a, NaturalOrderSolutionComparer.Instance).Cast<ISolution>()
				.ToPEList();
			if (list.Count == 0)
			{
				return false;
			}
			base.Solutions = SolutionCollection.FromSolutions(list);
			return true;
		}

		private bool MatchesInput(ILibraryElementAccess access, AutoCompletionInput input)
		{
			if (Context.ListMode == AutoCompletionListMode.FullList)
			{
				return true;
			}
			// This is a case-insensitive prefix match; in full-list mode every element passes
			// without its name being looked at.
			if (access.Name.StartsWith(input.Text, System.StringComparison.InvariantCultureIgnoreCase))
			{
				return true;
			}
			return false;
		}
	}
}
