/*
 * Offers completion entries after a member has been dereferenced. If the matched member's type
 * allows it, the first entry adopts the dereferenced target as a whole. After it come the members
 * found from the match for the identifier of the last input part, in natural order. Each
 * candidate's behaviour is computed from its dereferenced type, and a candidate whose type cannot
 * be dereferenced gets no finishing behaviour.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework.Parser;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    internal sealed class DereferencedMemberFilter : InterfaceFilterBase
    {
        protected override IEnumerable<ISolution> DoFilter(AutoCompletionInput input, IInterfaceNavigator navigator)
        {
            InterfaceMember match = navigator.Match;
            // This is null when nothing matched or the type lacks DerefAndAdopt, and then only the
            // member list follows.
            ISolution solutionForReference = GetSolutionForReference(match);
            if (solutionForReference != null)
            {
                yield return solutionForReference;
            }

            // Wir suchen eine Übereinstimmung im Bildschirmtext.
            Part part = input.Symbolic.Parts.Last;
            IEnumerable<ISolution> solutions = GetSolutionsForDereferencedInterfaceMember(match, part.Identifier);
            // OrderBy reads the whole candidate sequence before the first sorted entry is yielded.
            foreach (ISolution solution in solutions.OrderBy(a => a, NaturalOrderSolutionComparer.Instance))
            {
                yield return solution;
            }
        }

        /// <summary>
        /// The dereferenced reference itself, where its target can be adopted as a whole.
        /// </summary>
        private ISolution GetSolutionForReference(InterfaceMember match)
        {
            if (match == null || !GetMemberBehaviour(match.Member.TypeData).HasFlag(FinishingBehaviour.DerefAndAdopt))
            {
                return null;
            }
            return CreateSolution(match, FinishingBehaviour.DerefAndAdopt);
        }

        private IEnumerable<ISolution> GetSolutionsForDereferencedInterfaceMember(InterfaceMember match, string identifier)
        {
            if (match == null)
            {
                yield break;
            }

            IEnumerable<ISolution> solutions = GetSolutionsForInterfaceMember(match, identifier, GetBehaviourForDereferencedInterfaceMember);
            foreach (ISolution solution in solutions)
            {
                yield return solution;
            }
        }

        private FinishingBehaviour GetBehaviourForDereferencedInterfaceMember(InterfaceMember child)
        {
            ITypeData typeData = DereferencingTypeData.TryCreate(child.Member.TypeData);
            // The object cast compares the reference itself and bypasses any overloaded == on the
            // type. A null from TryCreate marks a type that cannot be dereferenced.
            if ((object)typeData == null)
            {
                return FinishingBehaviour.None;
            }

            return GetNonReferenceMemberBehaviour(typeData);
        }
    }
}
