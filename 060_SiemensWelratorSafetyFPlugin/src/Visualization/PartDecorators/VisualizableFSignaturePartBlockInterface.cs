/*
 * Decorates one functional-signature part so it can feed a visualization formatter, while behaving
 * as that part everywhere else. Every interface member forwards to the wrapped object by casting
 * it to the interface it needs. Only ConsumeAndVisualize adds behaviour: it opens a
 * BlockInterfaceMemberParts element on the formatter, lets each value element of the wrapped part
 * write itself, and closes the element. Instances come from
 * FunctionalSignatureElementViewProvider.CreateViewFor, which rejects null before wrapping.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using PartValue = Siemens.Welrator.Safety.Interface.SignatureService.IFSignatureValue;

namespace Siemens.Welrator.Safety.FPlugin.Visualization.PartDecorators
{
    /// <summary>
    /// Wraps a F-Signature-Node and make it Visualizable
    /// </summary>
    internal class VisualizableFSignaturePartBlockInterface : IVisualizationFormatterConsumer, IFSignaturePart, IObservedObserver, IComparable<BaseFSignaturePart>, IFSignaturePartCalculatable, IEnumerable<IFSignaturePart>, IVisualizable, IFSignaturePartVisualizable, IResolvable
    {
        /// <summary>
        /// The field is stored as object and cast per member. The wrapped instance must therefore
        /// also implement IPartValueElementsProvider, IObservedObserver,
        /// IFSignaturePartVisualizable, IComparable&lt;BaseFSignaturePart&gt;,
        /// IFSignaturePartCalculatable, IEnumerable&lt;IFSignaturePart&gt;, IVisualizable and
        /// IResolvable. A missing one only surfaces as InvalidCastException when that member is
        /// used.
        /// </summary>
        private readonly object m_DecoratedElement;

        #region Methods

        /// <summary>
        /// This is evaluated on every access, so the children always reflect the wrapped element's
        /// current value elements.
        /// </summary>
        private IEnumerable<IVisualizationFormatterConsumer> Children => ((IPartValueElementsProvider)m_DecoratedElement).ValueElements;

        public VisualizableFSignaturePartBlockInterface(IFSignaturePart decoratedElement)
        {
            m_DecoratedElement = decoratedElement;
        }

        /// <summary>
        /// Begin and Finish bracket the children's output. With the XML formatter, this gives one
        /// BlockInterfaceMemberParts element that holds whatever each value element writes, in
        /// enumeration order.
        /// </summary>
        public void ConsumeAndVisualize(IVisualizationFormatter visualizationFormatter)
        {
            if (visualizationFormatter != null)
            {
                visualizationFormatter.Begin("BlockInterfaceMemberParts");
                foreach (IVisualizationFormatterConsumer visualizer in Children)
                {
                    visualizer.ConsumeAndVisualize(visualizationFormatter);
                }

                visualizationFormatter.Finish();
            }
            else
            {
                // Reached only for a null formatter. Nothing has been written at that point, so
                // the output is left untouched.
                throw new InvalidOperationException(
                    "VisualizationFormatterConsumer must have a formatter when data for visualization is claimed.");
            }
        }

        #endregion
        #region IObservedObserver
        /// <summary>
        /// If this object is used as Observer onNotification is called by the Observed KeyEntity.
        /// The KeyEntity is given as Argument.
        /// </summary>
        /// <param name="key"></param>
        public void OnNotification(string key)
        {

        }

        /// <summary>
        /// Observers are registered on the wrapped element, not on this wrapper. Notifications
        /// therefore come from the wrapped element, and the wrapper's own OnNotification does
        /// nothing.
        /// </summary>
        public void Subscribe(IObservedObserver observer)
        {
            ((IObservedObserver)m_DecoratedElement).Subscribe(observer);
        }

        public string Key => ((IObservedObserver)m_DecoratedElement).Key;

        public void NotifyObserver()
        {
            ((IObservedObserver)m_DecoratedElement).NotifyObserver();
        }

        public int ObservedCount => ((IObservedObserver)m_DecoratedElement).ObservedCount;

        public System.Collections.IEnumerable Observeds => ((IObservedObserver)m_DecoratedElement).Observeds;
 

        #endregion

        #region IFSignaturePart

        public void Initialize(string suffix)
        {
            ((IFSignaturePart)m_DecoratedElement).Initialize(suffix);
        }

        /// <summary>
        /// The descriptive properties all read through IFSignaturePartVisualizable, so they show
        /// exactly what the wrapped element exposes for display.
        /// </summary>
        public string ElementName => ((IFSignaturePartVisualizable)m_DecoratedElement).ElementName;

        public bool HasPartSignature => ((IFSignaturePartVisualizable)m_DecoratedElement).HasPartSignature;

        /// <summary>
        /// PartSignature is implemented twice, once per interface. Each copy forwards through the
        /// same interface on the wrapped element, so a caller gets that interface's value whichever
        /// way it asks.
        /// </summary>
        PartValue IFSignaturePartVisualizable.PartSignature => ((IFSignaturePartVisualizable)m_DecoratedElement).PartSignature;

        public Core.SignatureService.FunctionalSignature.FSignatureBitWidth BitWidth => ((IFSignaturePartVisualizable)m_DecoratedElement).BitWidth;

        public bool MayHaveZeroValue => ((IFSignaturePartVisualizable)m_DecoratedElement).MayHaveZeroValue;

        public string Data => ((IFSignaturePartVisualizable)m_DecoratedElement).Data;

        public bool HasData => ((IFSignaturePartVisualizable)m_DecoratedElement).HasData;

        PartValue IFSignaturePart.PartSignature => ((IFSignaturePart)m_DecoratedElement).PartSignature;

        public void AddSignaturePart(IFSignaturePart part)
        {
            ((IFSignaturePart)m_DecoratedElement).AddSignaturePart(part);
        }

        public IEnumerable<IFSignaturePart> Parts => ((IFSignaturePart)m_DecoratedElement).Parts;

        /// <summary>
        /// The reset set is passed on unchanged, so what it records is decided entirely by the
        /// wrapped element.
        /// </summary>
        public void ReInitializeValues(HashSet<IFSignaturePart> partsResetted, Core.SignatureService.FunctionalSignature.FSignatureBitWidth bitWidth, PartValue initialValue)
        {
            ((IFSignaturePart)m_DecoratedElement).ReInitializeValues(partsResetted, bitWidth, initialValue);
        }
        #endregion
        #region IComparable

        /// <summary>
        /// Ordering is delegated completely, so a wrapper sorts exactly where its wrapped element
        /// would.
        /// </summary>
        public int CompareTo(BaseFSignaturePart other)
        {
            return ((IComparable<BaseFSignaturePart>)m_DecoratedElement).CompareTo(other);
        }
        #endregion Comparable

        #region IFSignatureCalculatable
        public Core.SignatureService.FunctionalSignature.FSignatureOrderAlgorithm OrderAlgorithm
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
        /// The crc calculator is passed by reference, so any calculator the wrapped element assigns
        /// reaches the caller unchanged.
        /// </summary>
        public bool AddCalculationValue(Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories.IFSignatureCalculatorFactory calculatorFactory, Core.SignatureService.FunctionalSignature.FSignatureTypeGroup signatureTypeGroup, ref IFSignatureCrc crcCalculator)
        {
            return ((IFSignaturePartCalculatable)m_DecoratedElement).AddCalculationValue(calculatorFactory, signatureTypeGroup, ref crcCalculator);
        }

        public bool PerformCalculatePart(Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories.IFSignatureCalculatorFactory calculatorFactory, Core.SignatureService.FunctionalSignature.FSignatureTypeGroup signatureTypeGroup)
        {
            return ((IFSignaturePartCalculatable)m_DecoratedElement).PerformCalculatePart(calculatorFactory, signatureTypeGroup);
        }
        #endregion

        #region IEnumerable
        /// <summary>
        /// Enumeration yields the wrapped element's children as they are, not wrapped in this
        /// decorator.
        /// </summary>
        public IEnumerator<IFSignaturePart> GetEnumerator()
        {
            return ((IEnumerable<IFSignaturePart>)m_DecoratedElement).GetEnumerator();
        }

        /// <summary>
        /// The non-generic enumerator reuses the generic one, so both yield the same sequence.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion

        #region Visualize

        #region IVisualizable
        /// <summary>
        /// This path adds no BlockInterfaceMemberParts element. That element appears only when
        /// visualizing through ConsumeAndVisualize.
        /// </summary>
        public void Visualize(IVisualizer visualizer, int level)
        {
            ((IVisualizable)m_DecoratedElement).Visualize(visualizer, level);
        }
        #endregion
        #endregion

        #region IResolvable
        public int UnresolvedCount => ((IResolvable)m_DecoratedElement).UnresolvedCount;

        public bool IsResolved => ((IResolvable)m_DecoratedElement).IsResolved;

        /// <summary>
        /// Reads come from the wrapped element. The setter discards the value, so assigning through
        /// the wrapper never changes IsChecked.
        /// </summary>
        public bool IsChecked
        {
            get {
                return ((IResolvable)m_DecoratedElement).IsChecked;
            }
            set {
                //Impossible case.
            }
        }
        #endregion
    }
}
