/*
 * Base visitors for the cause-and-effect model. Their Visit overloads only reject a null element,
 * so a subclass overrides just the element kinds it handles and inherits a no-op for the rest. The
 * non-generic class covers thirteen element kinds. The generic class mirrors the same overloads
 * and also passes a caller-chosen TArg value into each call. Neither base method descends into
 * child elements, so any walk from the model root down to groups, causes, effects, functions, pins
 * and operands has to happen in overriding code.
 */
using System;
using Siemens.Welrator.Lang.Cem.Logic.DOLInternal.Logic.Model.ModelElements;


namespace Siemens.Welrator.Lang.Cem.Logic.DOLInternal.Logic.Model
{
    /// <summary>
    /// An override that wants the null check must call the base method first; otherwise a null
    /// element reaches the override's own code unchecked.
    /// </summary>
    public abstract class AbstractModelVisitor : IModelVisitor
    {
        /// <summary>
        /// This is the visit of the whole model, but the base only validates the argument, so a
        /// subclass that traverses the tree must do so in its override.
        /// </summary>
        public virtual void Visit(IModelRoot modelRoot)
        {
            if (modelRoot == null)
            {
                throw new ArgumentNullException(nameof(modelRoot));
            }
        }

        /// <summary>
        /// The cause and effect group-list overloads differ only in the generic argument, so the
        /// compiler picks one by the static type IGroupList&lt;ICause&gt; or
        /// IGroupList&lt;IEffect&gt; at the call site.
        /// </summary>
        public virtual void Visit(IGroupList<ICause> groupList)
        {
            if (groupList == null)
            {
                throw new ArgumentNullException(nameof(groupList));
            }
        }

        public virtual void Visit(IGroupList<IEffect> groupList)
        {
            if (groupList == null)
            {
                throw new ArgumentNullException(nameof(groupList));
            }
        }

        /// <summary>
        /// Groups are also split by element type, mirroring the group-list pair above.
        /// </summary>
        public virtual void Visit(IGroup<ICause> causeGroup)
        {
            if (causeGroup == null)
            {
                throw new ArgumentNullException(nameof(causeGroup));
            }
        }

        public virtual void Visit(IGroup<IEffect> effectGroup)
        {
            if (effectGroup == null)
            {
                throw new ArgumentNullException(nameof(effectGroup));
            }
        }

        public virtual void Visit(ICause cause)
        {
            if (cause == null)
            {
                throw new ArgumentNullException(nameof(cause));
            }
        }

        public virtual void Visit(IEffect effect)
        {
            if (effect == null)
            {
                throw new ArgumentNullException(nameof(effect));
            }
        }

        /// <summary>
        /// A function argument reaches this overload only when its static type is
        /// ICauseOrEffectFunction; additional functions have their own overload below.
        /// </summary>
        public virtual void Visit(ICauseOrEffectFunction function)
        {
            if (function == null)
            {
                throw new ArgumentNullException(nameof(function));
            }
        }

        public virtual void Visit(IAdditionalFunction additionalFunction)
        {
            if (additionalFunction == null)
            {
                throw new ArgumentNullException(nameof(additionalFunction));
            }
        }

        public virtual void Visit(IPinList pinList)
        {
            if (pinList == null)
            {
                throw new ArgumentNullException(nameof(pinList));
            }
        }

        public virtual void Visit(IPin pin)
        {
            if (pin == null)
            {
                throw new ArgumentNullException(nameof(pin));
            }
        }

        public virtual void Visit(IOperandUsage operandUsage)
        {
            if (operandUsage == null)
            {
                throw new ArgumentNullException(nameof(operandUsage));
            }
        }

        public virtual void Visit(IIntersection intersection)
        {
            if (intersection == null)
            {
                throw new ArgumentNullException(nameof(intersection));
            }
        }
    }

    /// <summary>
    /// The TArg value is passed in unchanged and ignored by these bases. It lets per-call context
    /// travel with each call instead of being kept in visitor fields, so one instance can serve
    /// separate visits.
    /// </summary>
    public abstract class AbstractModelVisitor<TArg> : IModelVisitor<TArg>
    {
        /// <summary>
        /// This is the same entry point as the non-generic root visit, with the caller's argument
        /// added.
        /// </summary>
        public virtual void Visit(IModelRoot modelRoot, TArg arg)
        {
            if (modelRoot == null)
            {
                throw new ArgumentNullException(nameof(modelRoot));
            }
        }

        public virtual void Visit(IGroupList<ICause> groupList, TArg arg)
        {
            if (groupList == null)
            {
                throw new ArgumentNullException(nameof(groupList));
            }
        }

        public virtual void Visit(IGroupList<IEffect> groupList, TArg arg)
        {
            if (groupList == null)
            {
                throw new ArgumentNullException(nameof(groupList));
            }
        }

        public virtual void Visit(IGroup<ICause> causeGroup, TArg arg)
        {
        }

        public virtual void Visit(IGroup<IEffect> effectGroup, TArg arg)
        {
            if (effectGroup == null)
            {
                throw new ArgumentNullException(nameof(effectGroup));
            }
        }

        public virtual void Visit(ICause cause, TArg arg)
        {
            if (cause == null)
            {
                throw new ArgumentNullException(nameof(cause));
            }
        }

        public virtual void Visit(IEffect effect, TArg arg)
        {
            if (effect == null)
            {
                throw new ArgumentNullException(nameof(effect));
            }
        }

        public virtual void Visit(ICauseOrEffectFunction function, TArg arg)
        {
            if (function == null)
            {
                throw new ArgumentNullException(nameof(function));
            }
        }

        public virtual void Visit(IAdditionalFunction additionalFunction, TArg arg)
        {
            if (additionalFunction == null)
            {
                throw new ArgumentNullException(nameof(additionalFunction));
            }
        }

        public virtual void Visit(IPinList pinList, TArg arg)
        {
            if (pinList == null)
            {
                throw new ArgumentNullException(nameof(pinList));
            }
        }

        public virtual void Visit(IPin pin, TArg arg)
        {
            if (pin == null)
            {
                throw new ArgumentNullException(nameof(pin));
            }
        }

        public virtual void Visit(IOperandUsage operandUsage, TArg arg)
        {
            if (operandUsage == null)
            {
                throw new ArgumentNullException(nameof(operandUsage));
            }
        }

        public virtual void Visit(IIntersection intersection, TArg arg)
        {
            if (intersection == null)
            {
                throw new ArgumentNullException(nameof(intersection));
            }
        }
    }
}
