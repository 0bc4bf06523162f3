/*
 * Yields completion solutions for the members of a structure at the navigator's current position.
 * When the last part of the path is empty, the parent's own reference is yielded first. The
 * children matching the last identifier then follow in natural sort order. Each child's finishing
 * behaviour comes from its type data and is replaced by DerefIntermediate when it combines Adopt
 * with a dereferencing behaviour.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
using Siemens.Welrator.PlcLanguages.PCModel.GeneratorTools.Tools;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

    /// <summary>Filter structure members</summary>
    internal sealed class MemberFilter : InterfaceFilterBase
    {
        #region implementation

        /// <summary>
        /// The parent is yielded before and apart from the sorted children, so it stays at the top
        /// of the list.
        /// </summary>
        protected override IEnumerable<ISolution> DoFilter(AutoCompletionInput input, IInterfaceNavigator navigator)
        {
            var lastPart = input.Symbolic.Parts.Last;

            if (lastPart.IsEmpty)
            {
                //if the last part is empty, add the parent if it is valid
                var solution = GetStructuralMemberReference(navigator.Parent, false);

                if (solution != null)
                    yield return solution;
            }

            // then order the list
            var es = GetSolutionsForInterfaceMembers(navigator.Children, lastPart.Identifier).OrderBy(a => a, NaturalOrderSolutionComparer.Instance);

            foreach (var solution in es)
                yield return solution;
        }

        private IEnumerable<ISolution> GetSolutionsForInterfaceMembers(IEnumerable<InterfaceMember> children, string identifier)
        {
            // A null child collection yields nothing instead of throwing.
            if (children == null)
                yield break;

            foreach (var child in children)
            {
                var solutions = GetSolutionsForInterfaceMember(child, identifier, GetBehaviourForInterfaceMember);

                foreach (var solution in solutions)
                    yield return solution;
            }
        }

        /// <summary>Get behaviour for interface member</summary>
        private FinishingBehaviour GetBehaviourForInterfaceMember(InterfaceMember child)
        {
            var behaviour = GetMemberBehaviour(child.Member.TypeData);

            // For example, flags holding Adopt and DerefAndGoInside become DerefIntermediate,
            // whereas flags without Adopt are returned unchanged.
            var mightNeedDeref = AdoptAndSomeDerefBehavioursArePossible(behaviour);

            if (mightNeedDeref)
                behaviour = FinishingBehaviour.DerefIntermediate;

            return behaviour;
        }

        #endregion

        #region helpers

        private static bool AdoptAndSomeDerefBehavioursArePossible(FinishingBehaviour behaviour)
        {
            return behaviour.HasFlag(FinishingBehaviour.Adopt) && (behaviour.HasFlag(FinishingBehaviour.DerefAndAdopt) || behaviour.HasFlag(FinishingBehaviour.DerefAndTakeIndex) || behaviour.HasFlag(FinishingBehaviour.DerefAndGoInside));
        }

        #endregion
    }

}
