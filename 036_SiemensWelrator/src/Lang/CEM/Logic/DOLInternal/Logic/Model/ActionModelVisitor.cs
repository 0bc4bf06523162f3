/*
 * Adapts the IModelVisitor interface to a single delegate, so a caller can react to every model
 * element kind with one lambda instead of writing a visitor class. Each overload forwards its
 * element, upcast to IModelElement, to the stored action and does nothing else.
 */
using System;
using Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.Model.ModelElements;

namespace Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.Model
{
	public class ActionModelVisitor : IModelVisitor
	{
		/// <summary>
		/// Called once per Visit. Null elements are not checked here and reach the delegate as they
		/// are.
		/// </summary>
		private readonly Action<IModelElement> m_Action;

		public ActionModelVisitor(Action<IModelElement> action)
		{
			// Rejecting a null delegate at construction means no Visit overload has to guard
			// against it.
			m_Action = action ?? throw new ArgumentNullException(nameof(action));
		}

		public void Visit(IModelRoot modelRoot)
		{
			m_Action.Invoke(modelRoot);
		}

		public void Visit(IGroupList<ICause> groupList)
		{
			m_Action.Invoke(groupList);
		}

		public void Visit(IGroupList<IEffect> groupList)
		{
			m_Action.Invoke(groupList);
		}

		public void Visit(IGroup<ICause> causeGroup)
		{
			m_Action.Invoke(causeGroup);
		}

		public void Visit(IGroup<IEffect> effectGroup)
		{
			m_Action.Invoke(effectGroup);
		}

		public void Visit(ICause cause)
		{
			m_Action.Invoke(cause);
		}

		public void Visit(IEffect effect)
		{
			m_Action.Invoke(effect);
		}

		public void Visit(ICauseOrEffectFunction function)
		{
			m_Action.Invoke(function);
		}

		public void Visit(IAdditionalFunction additionalFunction)
		{
			m_Action.Invoke(additionalFunction);
		}

		public void Visit(IPinList pinList)
		{
			m_Action.Invoke(pinList);
		}

		public void Visit(IPin pin)
		{
			m_Action.Invoke(pin);
		}

		public void Visit(IOperandUsage operandUsage)
		{
			m_Action.Invoke(operandUsage);
		}

		public void Visit(IIntersection intersection)
		{
			m_Action.Invoke(intersection);
		}
	}
}
