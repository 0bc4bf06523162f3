using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
	/// <summary>
	/// Handles the creation of target types.
	/// </summary>
	/// <typeparam name="TSource"> The source type on which decisions are based. </typeparam>
	internal class CreationHandler<TSource, TTarget>
	{
		/// <summary>
		/// Rules are held in the order they were added, and that order sets their priority.
		/// </summary>
		private readonly IList<Tuple<Predicate<TSource>, Func<TSource, TTarget>>> m_DecisionsList;

		private readonly Func<TSource, Tuple<Predicate<TSource>, Func<TSource, TTarget>>, bool> m_Checker =
			(source, tuple) => tuple.Item1(source);
		
		private readonly Func<TSource, Tuple<Predicate<TSource>, Func<TSource, TTarget>>, TTarget> m_Creator =
			(source, tuple) => tuple.Item2(source);

		/// <summary>
		/// Constructor with capacity information.
		/// </summary>
		/// <param name="capacity"> The capacity of stored rules. </param>
		public CreationHandler(int capacity)
		{
			m_DecisionsList =
				new List<Tuple<Predicate<TSource>, Func<TSource, TTarget>>>(capacity);
		}

		/// <summary>
		/// Adds a new decision rule for creation.
		/// </summary>
		/// <param name="predicate"> The predicate that answers if creation is needed. </param>
		/// <param name="creation"> The creation action. </param>
		public void AddDecisionRule(Predicate<TSource> predicate, Func<TSource, TTarget> creation)
		{
			m_DecisionsList.Add(new Tuple<Predicate<TSource>, Func<TSource, TTarget>>(predicate, creation));
		}

		/// <summary>
		/// Handles the creation of an target.
		/// </summary>
		/// <param name="source"> The source on which decisions are based.</param>
		/// <param name="target"> The created target. </param>
		public bool TryCreateTarget(TSource source, out TTarget target)
		{
			// The first rule whose predicate matches wins, and later matching rules are never run.
			// An empty list returns false with the default target.
			foreach (Tuple<Predicate<TSource>, Func<TSource, TTarget>> tuple in m_DecisionsList)
			{
				if (m_Checker.Invoke(source, tuple))
				{
					target = m_Creator.Invoke(source, tuple);
					return true;
				}
			}
			target = default(TTarget);
			return false;
		}
	}
}
