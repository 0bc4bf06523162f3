/*
 * Orders the signature parts of an element so that each part comes after the parts it observes,
 * then calculates them in that order. SortPart does a depth-first walk over each part's observed
 * parts, enqueuing them first and the part itself afterwards. It uses the IsChecked flag of
 * IResolvable to detect a cycle. CalculateSortedElements drains the queue and calls
 * PerformCalculatePart only for parts that do not report themselves calculated. The debug flag
 * only controls whether the sorted queue is walked after sorting.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Strategies
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Calculators.Factories;

    internal class GraphSortFirstCalculationStrategy : IFECalculationStrategy
    {
        private readonly IFSignatureCalculatorFactory m_CalculatorFactory;
        private readonly bool m_DebugMode;

        public GraphSortFirstCalculationStrategy(IFSignatureCalculatorFactory calculatorFactory, bool debugMode)
        {
            if (calculatorFactory == null)
            {
                throw new ArgumentNullException("calculatorFactory");
            }

            m_CalculatorFactory = calculatorFactory;
            m_DebugMode = debugMode;
        }

        public bool StartCalculate(IFSignatureCalculationDataProvider calculatableElement, FSignatureTypeGroup signatureTypeGroup)
        {
            return CalculateContainerElement(calculatableElement, signatureTypeGroup);
        }

        private bool CalculateContainerElement(IFSignatureCalculationDataProvider element, FSignatureTypeGroup signatureTypeGroup)
        {
            var calculationQueue = new Queue<IFSignaturePartCalculatable>();

            SortSubElements(calculationQueue, element, signatureTypeGroup);
            return CalculateSortedElements(calculationQueue, signatureTypeGroup);
        }

        private bool CalculateSortedElements(Queue<IFSignaturePartCalculatable> calculationQueue, FSignatureTypeGroup signatureTypeGroup)
        {
            while (calculationQueue.Count > 0)
            {
                var current = calculationQueue.Dequeue();
                // A part can be enqueued more than once when several parts observe it; this check
                // skips any occurrence that already reports itself calculated.
                if (current.IsCalculated == false)
                {
                    current.PerformCalculatePart(m_CalculatorFactory, signatureTypeGroup);
                }
            }
            return calculationQueue.Count == 0;
        }

        private void SortSubElements(Queue<IFSignaturePartCalculatable> calculationQueue, IFSignatureCalculationDataProvider containerFElement, FSignatureTypeGroup signatureTypeGroup)
        {
            // Only the parts relevant for the requested type group are sorted; Cast throws
            // InvalidCastException for one that is not IFSignaturePartCalculatable.
            foreach (var containedPart in containerFElement.GetRelevantSignatures(signatureTypeGroup).Cast<IFSignaturePartCalculatable>())
            {
                SortPart(calculationQueue, containedPart);
            }
            if (m_DebugMode)
            {
                DumpSortedElements(calculationQueue);
            }
        }

        private void SortPart(Queue<IFSignaturePartCalculatable> calculationQueue, IFSignaturePartCalculatable part)
        {
            // A part with no observed parts has nothing to wait for and is enqueued directly.
            if (part.ObservedCount == 0)
            {
                calculationQueue.Enqueue(part);
                part.NotifyObserver();
                return;
            }

            if (!((IResolvable)part).IsResolved)
            {
                // A part that is already checked but not yet resolved when reached again is
                // treated as a cycle. For example, if A observes B and B observes A, sorting A
                // reaches A again through B and throws.
                if (((IResolvable)part).IsChecked)
                {
                    throw new FunctionalSignatureCalculationException("Circular dependency detected at part " + part.Key);
                }
                ((IResolvable)part).IsChecked = true;
                foreach (IFSignaturePartCalculatable observed in part.Observeds)
                {
                    SortPart(calculationQueue, observed);
                }
            }
            // The part is enqueued after all of its observed parts, so those are calculated before
            // it.
            calculationQueue.Enqueue(part);
            part.NotifyObserver();
        }

        private void DumpSortedElements(Queue<IFSignaturePartCalculatable> calculationQueue)
        {
            if (m_DebugMode)
            {
                foreach (var item in calculationQueue)
                {
                }
            }
        }
    }
}
