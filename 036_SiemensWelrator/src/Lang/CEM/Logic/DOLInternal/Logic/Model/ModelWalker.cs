/*
 * Walks a cause-and-effect model depth first, handing each element to one visitor before its
 * children: the root, then cause groups, then effect groups. Within each group it visits the
 * causes or effects, their function and timer function, pin lists, pins and operands.
 * Intersections are visited only under causes. Every level throws ArgumentNullException on a null
 * argument, which stops the walk after the elements already visited. Child collections are copied
 * with ToArray before looping, so a visitor that adds or removes items does not break the
 * enumeration.
 */
using System;
using System.Linq;
using Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.Model.ModelElements;

namespace Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.Model
{
    public class ModelWalker : IModelWalker
    {
        public ModelWalker(IModelVisitor visitor)
        {
            m_Visitor = visitor ?? throw new ArgumentNullException(nameof(visitor));
        }

        #region Modelitems

        public void TraverseModel(IModelRoot modelRoot)
        {
            if (modelRoot == null)
            {
                throw new ArgumentNullException(nameof(modelRoot));
            }

            ((IModelVisitable)modelRoot).Accept(m_Visitor);

            // Cause groups pass true and effect groups pass false, so intersections are walked
            // from the cause side only.
            TraverseGroupList(modelRoot.CauseGroups, true);
            TraverseGroupList(modelRoot.EffectGroups, false);
        }

        public void TraverseGroupList(IGroupList<ICauseOrEffect> groupList, bool traverseIntersections)
        {
            if (groupList == null)
            {
                throw new ArgumentNullException(nameof(groupList));
            }

            ((IModelVisitable)groupList).Accept(m_Visitor);
            foreach (var group in groupList.Items.ToArray())
            {
                TraverseGroup(group, traverseIntersections);
            }
        }

        public void TraverseGroup(IGroup<ICauseOrEffect> group, bool traverseIntersections)
        {
            if (group == null)
            {
                throw new ArgumentNullException(nameof(group));
            }

            ((IModelVisitable)group).Accept(m_Visitor);
            foreach (var causeOrEffect in group.Items.ToArray())
            {
                TraverseCauseOrEffect(causeOrEffect, traverseIntersections);
            }
        }

        public void TraverseCauseOrEffect(ICauseOrEffect causeOrEffect, bool traverseIntersections)
        {
            if (causeOrEffect == null)
            {
                throw new ArgumentNullException(nameof(causeOrEffect));
            }

            ((IModelVisitable)causeOrEffect).Accept(m_Visitor);
            // The function and all its pins are visited before any intersection of the same cause.
            TraverseCauseOrEffectFunction(causeOrEffect.Function);

            if (traverseIntersections)
            {
                TraverseIntersections(causeOrEffect);
            }
        }

        public void TraverseIntersections(ICauseOrEffect causeOrEffect)
        {
            if (causeOrEffect == null)
            {
                throw new ArgumentNullException(nameof(causeOrEffect));
            }

            // A cause orders its intersections by effect index, then by column index; an effect
            // orders them by column index, then by cause index. For example, a cause with
            // intersections at (effect 2, column 0), (effect 1, column 3) and (effect 1, column 1)
            // visits them in the order (1,1), (1,3), (2,0).
            var ordering = (causeOrEffect.ElementType == CemModelElementType.Cause)
                ? causeOrEffect.Intersections.OrderBy(intersection => intersection.Effect.Index).ThenBy(intersection => intersection.ColumnIndex)
                : causeOrEffect.Intersections.OrderBy(intersection => intersection.ColumnIndex).ThenBy(intersection => intersection.Cause.Index);

            foreach (var intersection in ordering.ToArray())
            {
                ((IModelVisitable)intersection).Accept(m_Visitor);
            }
        }

        #endregion Modelitems

        #region Functions

        public void TraverseCauseOrEffectFunction(ICauseOrEffectFunction function)
        {
            if (function == null)
            {
                throw new ArgumentNullException(nameof(function));
            }

            // All pins of the main function are visited before the timer function is entered; a
            // null timer function is skipped rather than rejected.
            TraverseFunction(function);
            var timerFunction = function.TimerFunction;
            if (timerFunction != null)
            {
                TraverseFunction(timerFunction);
            }
        }

        public void TraverseFunction(ICemFunction function)
        {
            if (function == null)
            {
                throw new ArgumentNullException(nameof(function));
            }

            ((IModelVisitable)function).Accept(m_Visitor);
            TraversePinlist(function.Inputs);
            TraversePinlist(function.Outputs);
        }

        #endregion Functions

        #region Pins

        public void TraversePinlist(IPinList pinList)
        {
            if (pinList == null)
            {
                throw new ArgumentNullException(nameof(pinList));
            }

            ((IModelVisitable)pinList).Accept(m_Visitor);
            foreach (var pin in pinList.Items.ToArray())
            {
                TraversePin(pin);
            }
        }

        /// <summary>
        /// The operand is optional: a null Operand is skipped, while a null pin throws.
        /// </summary>
        public void TraversePin(IPin pin)
        {
            if (pin == null)
            {
                throw new ArgumentNullException(nameof(pin));
            }

            ((IModelVisitable)pin).Accept(m_Visitor);
            ((IModelVisitable)pin.Operand)?.Accept(m_Visitor);
        }

        #endregion Pins

        private readonly IModelVisitor m_Visitor;
    }
}
