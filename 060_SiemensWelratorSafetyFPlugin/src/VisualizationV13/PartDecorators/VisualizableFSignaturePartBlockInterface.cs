/*
 * Wraps a signature part and forwards its members to the wrapped object. The exceptions are
 * ConsumeAndVisualize, which writes the block interface output, and OnNotification, which does
 * nothing. The wrapped object is stored as object and cast to the needed interface on each call. A
 * wrapped part that lacks one of those interfaces therefore fails with InvalidCastException only
 * when that member is used. Calculation, ordering, observation and resolution state all live in
 * the wrapped part; the decorator holds none of its own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.FPlugin.VisualizationV13.PartDecorators
{        
    /// <summary>
    /// Class decorating FSignaturePartBlockInterface to respect interface changes within tia platform.
    /// </summary>
    internal class VisualizableFSignaturePartBlockInterface : IVisualizationFormatterConsumer, IFSignaturePart, IObservedObserver, IComparable<BaseFSignaturePart>, IFSignaturePartCalculatable, IEnumerable<IFSignaturePart>, IVisualizable, IFSignaturePartVisualizable, IResolvable
    {
        /// <summary>
        /// Set once in the constructor without a null check, so a null argument surfaces as a
        /// NullReferenceException on the first forwarded call.
        /// </summary>
        private readonly object m_DecoratedElement;

        /// <summary>
        /// Visualization children come from the wrapped part's ValueElements and not from Parts.
        /// The formatter output therefore shows value elements, while enumeration and calculation
        /// see the signature parts. The wrapped part must also implement IPartValueElementsProvider
        /// for this cast to succeed.
        /// </summary>
        private IEnumerable<IVisualizationFormatterConsumer> Children
        {
            get
            {
                return ((IPartValueElementsProvider)m_DecoratedElement).ValueElements;
            }
        }

        /// <summary>
        /// Constructs a decorator around the given signature part.
        /// </summary>
        public VisualizableFSignaturePartBlockInterface(IFSignaturePart decoratedElement)
        {
            m_DecoratedElement = decoratedElement;
        }

        #region IVisualizationFormatterConsumer

        /// <summary>
        /// Consumes and visualizes a block interface member or nested interface members including its display data.
        /// </summary>
        public void ConsumeAndVisualize(IVisualizationFormatter visualizationFormatter)
        {
            // A missing formatter is reported as InvalidOperationException rather than
            // ArgumentNullException.
            if (visualizationFormatter != null)
            {
                // Everything the children write lands inside one BlockInterfaceMemberParts scope.
                // With the XML formatter, that is a single element holding each child's output in
                // ValueElements order.
                visualizationFormatter.Begin("BlockInterfaceMemberParts");
                foreach (IVisualizationFormatterConsumer child in Children)
                {
                    child.ConsumeAndVisualize(visualizationFormatter);
                }
                // Closes the scope opened above. If a child throws, this line is not reached and
                // the scope stays open in the formatter.
                visualizationFormatter.Finish();
            }
            else
            {
                throw new System.InvalidOperationException("VisualizationFormatterConsumer must have a formatter when data for visualization is claimed.");
            }
        }

        #endregion


        #region Methods implemented for IObservedObserver

        /// <summary>
        /// Notifications delivered to the decorator itself are not passed on to the wrapped part.
        /// </summary>
        public void OnNotification(string key)
        {
        }

        /// <summary>
        /// The observer is registered with the wrapped part; the decorator keeps no observer list
        /// of its own.
        /// </summary>
        public void Subscribe(IObservedObserver observer)
        {
            ((IObservedObserver)m_DecoratedElement).Subscribe(observer);
        }

        public string Key
        {
            get
            {
                return ((IObservedObserver)m_DecoratedElement).Key;
            }
        }

        public void NotifyObserver()
        {
            ((IObservedObserver)m_DecoratedElement).NotifyObserver();
        }

        public int ObservedCount
        {
            get
            {
                return ((IObservedObserver)m_DecoratedElement).ObservedCount;
            }
        }

        public IEnumerable Observeds
        {
            get
            {
                return ((IObservedObserver)m_DecoratedElement).Observeds;
            }
        }

        #endregion

        #region Methods implemented for IFSignaturePart

        public void Initialize(string suffix)
        {
            ((IFSignaturePart)m_DecoratedElement).Initialize(suffix);
        }

        public string ElementName
        {
            get
            {
                return ((IFSignaturePartVisualizable)m_DecoratedElement).ElementName;
            }
        }

        public bool HasPartSignature
        {
            get
            {
                return ((IFSignaturePartVisualizable)m_DecoratedElement).HasPartSignature;
            }
        }

        /// <summary>
        /// PartSignature is declared by both IFSignaturePartVisualizable and IFSignaturePart. Each
        /// therefore gets an explicit implementation that forwards through the matching interface
        /// on the wrapped part.
        /// </summary>
        IFSignatureValue IFSignaturePartVisualizable.PartSignature
        {
            get
            {
                return ((IFSignaturePartVisualizable)m_DecoratedElement).PartSignature;
            }
        }

        public FSignatureBitWidth BitWidth
        {
            get
            {
                return ((IFSignaturePartVisualizable)m_DecoratedElement).BitWidth;
            }
        }

        public string Data
        {
            get
            {
                return ((IFSignaturePartVisualizable)m_DecoratedElement).Data;
            }
        }

        public bool HasData
        {
            get
            {
                return ((IFSignaturePartVisualizable)m_DecoratedElement).HasData;
            }
        }

        IFSignatureValue IFSignaturePart.PartSignature
        {
            get
            {
                return ((IFSignaturePart)m_DecoratedElement).PartSignature;
            }
        }

        public void AddSignaturePart(IFSignaturePart part)
        {
            ((IFSignaturePart)m_DecoratedElement).AddSignaturePart(part);
        }

        public IEnumerable<IFSignaturePart> Parts
        {
            get
            {
                return ((IFSignaturePart)m_DecoratedElement).Parts;
            }
        }

        /// <summary>
        /// The wrapped part receives the caller's own HashSet instance, not a copy.
        /// </summary>
        public void ReInitializeValues(HashSet<IFSignaturePart> partsResetted, FSignatureBitWidth bitWidth, IFSignatureValue initialValue)
        {
            ((IFSignaturePart)m_DecoratedElement).ReInitializeValues(partsResetted, bitWidth, initialValue);
        }

        #endregion

        #region Methods implemented for BaseFSignaturePart

        /// <summary>
        /// Comparison delegates to the wrapped part, so a decorator sorts where its wrapped part
        /// would. The other operand must be a BaseFSignaturePart, which this decorator does not
        /// derive from.
        /// </summary>
        public int CompareTo(BaseFSignaturePart other)
        {
            return ((IComparable<BaseFSignaturePart>)m_DecoratedElement).CompareTo(other);
        }

        #endregion


        #region Methods implemented for IFSignaturePartCalculatable

        public FSignatureOrderAlgorithm OrderAlgorithm
        {
            get
            {
                return ((IFSignaturePartCalculatable)m_DecoratedElement).OrderAlgorithm;
            }
        }

        public bool IsCalculated
        {
            get
            {
                return ((IFSignaturePartCalculatable)m_DecoratedElement).IsCalculated;
            }
        }

        public bool NeedsCalculation
        {
            get
            {
                return ((IFSignaturePartCalculatable)m_DecoratedElement).NeedsCalculation;
            }
        }

        /// <summary>
        /// The ref parameter passes straight through, so any CRC calculator the wrapped part
        /// assigns reaches the caller.
        /// </summary>
        public bool AddCalculationValue(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup, ref IFSignatureCrc crcCalculator)
        {
            return ((IFSignaturePartCalculatable)m_DecoratedElement).AddCalculationValue(calculatorFactory, signatureTypeGroup, ref crcCalculator);
        }

        public IEnumerator<IFSignaturePart> GetEnumerator()
        {
            return ((IEnumerable<IFSignaturePart>)m_DecoratedElement).GetEnumerator();
        }

        /// <summary>
        /// The non-generic enumerator reuses the generic one, so both walk the wrapped part's
        /// sequence.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return (GetEnumerator());
        }

        #endregion


        #region Methods implemented for IVisualizable

        /// <summary>
        /// Visualization through IVisualizable uses the wrapped part's own output and not
        /// ConsumeAndVisualize. An IVisualizer therefore sees the undecorated part's rendering.
        /// </summary>
        public void Visualize(IVisualizer visualizer, int level)
        {
            ((IVisualizable)m_DecoratedElement).Visualize(visualizer, level);
        }

        #endregion

        public bool PerformCalculatePart(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup)
        {
            // Calculation is performed entirely by the wrapped part; its result is returned
            // unchanged.
            return ((IFSignaturePartCalculatable)m_DecoratedElement).PerformCalculatePart(calculatorFactory, signatureTypeGroup);
        }

        #region Methods implemented for IResolvable

        public int UnresolvedCount
        {
            get
            {
                return ((IResolvable)m_DecoratedElement).UnresolvedCount;
            }
        }

        public bool IsResolved
        {
            get
            {
                return ((IResolvable)m_DecoratedElement).IsResolved;
            }
        }

        #endregion
    }
}
