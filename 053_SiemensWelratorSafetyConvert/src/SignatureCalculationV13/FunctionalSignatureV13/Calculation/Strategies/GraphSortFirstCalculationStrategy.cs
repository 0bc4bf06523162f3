using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Strategies
{
	internal class GraphSortFirstCalculationStrategy : IFECalculationStrategy
	{
		private readonly IFSignatureCalculatorFactory m_CalculatorFactory;
		private readonly bool m_DebugMode;

		/// <summary>
		/// Initializes a new instance of the <see cref="GraphSortFirstCalculationStrategy"/> class.
		/// </summary>
		/// <param name="calculatorFactory">The calculator factory. Must not be null</param>
		/// <param name="debugMode">The debug mode.</param>
		/// <exception cref="System.ArgumentNullException">is thrown if calculatorFactory is null</exception>
		public GraphSortFirstCalculationStrategy(IFSignatureCalculatorFactory calculatorFactory, bool debugMode)
		{
			if (calculatorFactory == null) throw new ArgumentNullException("calculatorFactory");

			m_CalculatorFactory = calculatorFactory;
			m_DebugMode = debugMode;
		}

		/// <summary>
		/// Starts the calculate.
		/// </summary>
		/// <param name="calculatableElement">The calculatable element.</param>
		/// <param name="signatureTypeGroup">The signature type group.</param>
		/// <returns></returns>
		public bool StartCalculate(IFSignatureCalculationDataProvider calculatableElement, FSignatureTypeGroup signatureTypeGroup)
		{
			// Sorts all relevant parts into dependency order first, then calculates them in that
			// order.
			return CalculateContainerElement(calculatableElement, signatureTypeGroup);
		}

		private bool CalculateContainerElement(IFSignatureCalculationDataProvider element, FSignatureTypeGroup signatureTypeGroup)
		{
			// perform the inital graph sort with the container data
			var calculationQueue = new Queue<IFSignaturePartCalculatable>();
			SortSubElements(calculationQueue, element, signatureTypeGroup);
			return CalculateSortedElements(calculationQueue, signatureTypeGroup);
		}

		private bool CalculateSortedElements(Queue<IFSignaturePartCalculatable> calculationQueue, FSignatureTypeGroup signatureTypeGroup)
		{
			// contained data are sorted 
			// -> calculate the results
			while (calculationQueue.Count > 0)
			{
				var calculatableElement = calculationQueue.Dequeue();
				if (!calculatableElement.IsCalculated)
				{
					// Parts can be enqueued more than once when several parents share them. The
					// IsCalculated check keeps each part from being computed again.
					calculatableElement.PerformCalculatePart(m_CalculatorFactory, signatureTypeGroup);
				}
			}

			return calculationQueue.Count == 0;
		}

		private void SortSubElements(Queue<IFSignaturePartCalculatable> calculationQueue, IFSignatureCalculationDataProvider containerFElement, FSignatureTypeGroup signatureTypeGroup)
		{
			// sort the sub elements by topology using the internal reference holder of the subelement
			foreach (var subElement in containerFElement.GetRelevantSignatures(signatureTypeGroup).Cast<IFSignaturePartCalculatable>())
			{
				SortPart(calculationQueue, subElement);
			}

			if (m_DebugMode) DumpSortedElements(calculationQueue);
		}

		private void SortPart(Queue<IFSignaturePartCalculatable> calculationQueue, IFSignaturePartCalculatable part)
		{
			// A part without dependencies goes straight into the queue. Its notification marks it
			// resolved in every part that observes it.
			if (part.ObservedCount == 0)
			{
				// this part has no dependencies to other parts
				// -> it can be added into the calculation queue
				calculationQueue.Enqueue(part);
				part.NotifyObserver();
				return;
			}

			// check if the sub part is resolved
			// -> one reference is to resolve
			if (!((IResolvable) part).IsResolved)
			{
				// Recursion visits every observed child, including children already resolved
				// through another path.
				foreach (IFSignaturePartCalculatable subPart in part.Observeds)
				{
					SortPart(calculationQueue, subPart);
				}
			}

			// add the current item 
			// -> all subelements are resolved and added to the queue
			calculationQueue.Enqueue(part);
			// Notifying after enqueueing clears this part from its observers' unresolved lists.
			part.NotifyObserver();
		}


		private void DumpSortedElements(Queue<IFSignaturePartCalculatable> calculationQueue)
		{
			if (m_DebugMode)
			{
				foreach (var calculationPart in calculationQueue)
				{
				}
			}
		}
	}
}
