/*
 * Pairs a predicate with the transition it selects. Handles rejects null groups and otherwise
 * returns whatever the predicate decides.
 */
using System;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
	internal class GlobalContextGroupTransitionSelector
	{
		public Func<IGlobalContextGroup, bool> Selector { get; }

		public IGlobalContextGroupTransition Transition { get; }

		public GlobalContextGroupTransitionSelector(Func<IGlobalContextGroup, bool> selector, IGlobalContextGroupTransition transition)
		{
			Selector = selector;
			Transition = transition;
		}

		/// <summary>
		/// Throws ArgumentNullException on null so the selector predicate never receives a null
		/// group.
		/// </summary>
		public bool Handles(IGlobalContextGroup contextGroup)
		{
			if (contextGroup == null)
			{
				throw new ArgumentNullException("contextGroup");
			}
			return Selector(contextGroup);
		}
	}
}
