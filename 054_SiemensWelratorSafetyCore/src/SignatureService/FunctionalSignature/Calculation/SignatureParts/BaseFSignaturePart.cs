/*
 * Base for every node of the signature-part tree. It holds the element a part concerns, its bit
 * width and ordering algorithm, and its child parts, which are stored as observed elements of the
 * ObservedObserver base. The constructor builds an Identifier from the element name, position ID
 * and a type suffix, and parts compare by ordinal comparison of that Identifier.
 * AddCalculationValue walks the tree depth first, feeding the children into the shared CRC before
 * the part's own value, and ReInitializeValues visits each part once. The virtual defaults
 * describe a part that needs no calculation of its own and contributes no value.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Calculators.Factories;
    using Interface.SignatureService;
    using Visualization;

    internal abstract class BaseFSignaturePart :
        ObservedObserver<IFSignaturePart>,
        IFSignaturePart,
        IFSignaturePartCalculatable,
        IComparable<BaseFSignaturePart>,
        IVisualizable,
        IFSignaturePartVisualizable,
        IEnumerable<IFSignaturePart>
    {
        protected BaseFSignaturePart(IFEFSignatureCalculationDataProvider fElement, string typeSuffix, FSignatureBitWidth signatureBitWidth, FSignatureOrderAlgorithm orderAlgorithm = FSignatureOrderAlgorithm.OrderInvariant)
            : base(fElement != null ? fElement.Name : string.Empty)
        {
            if (typeSuffix == null)
            {
                throw new ArgumentNullException("typeSuffix");
            }
            // typeSuffix is checked before fElement. If fElement is null, the base constructor has
            // already run with an empty name, but the part is still rejected here.
            ConcerningElement = fElement ?? throw new ArgumentNullException("fElement");
            BitWidth = signatureBitWidth;
            OrderAlgorithm = orderAlgorithm;
            Initialize(typeSuffix);
        }

        #region Implementation of IFSignaturePart

        public void Initialize(string suffix)
        {
            if (ConcerningElement != null)
            {
                // For example, Name "Pump", PositionID 3 and suffix "X" give "Pump_3_X".
                Identifier = string.Format("{0}_{1}_{2}", ConcerningElement.Name, ConcerningElement.PositionID, suffix);
            }
        }

        public virtual bool AddCalculationValue(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup, ref IFSignatureCrc crcCalculator)
        {
            var res = true;

            foreach (var part in Parts.OfType<IFSignaturePartCalculatable>())
            {
                // &= does not short-circuit, so every child is still visited after one fails; the
                // result is true only if all children succeed.
                res &= part.AddCalculationValue(calculatorFactory, signatureTypeGroup, ref crcCalculator);
            }

            if (HasPartSignature)
            {
                // The own value is fed after all children, so the CRC depends on the child values
                // first and then on this part.
                crcCalculator.CalcFuncSigCRC_NextValue(PartSignature);
            }

            return res;
        }

        public virtual bool MayHaveZeroValue
        {
            get { return false; }
        }

        public virtual bool NeedsCalculation
        {
            get { return false; }
        }

        public virtual bool IsCalculated
        {
            // Reporting true by default lets GraphSortFirstCalculationStrategy skip
            // PerformCalculatePart for parts with nothing to compute.
            get { return true; }
        }

        public virtual bool PerformCalculatePart(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup)
        {
            return true;
        }

        public abstract IFSignatureValue PartSignature { get; }

        #endregion

        #region Implementation of IFSignaturePartCalculatable

        public IFEFSignatureCalculationDataProvider ConcerningElement { get; private set; }

        public FSignatureBitWidth BitWidth { get; private set; }

        public FSignatureOrderAlgorithm OrderAlgorithm { get; private set; }

        /// <summary>
        /// Children are kept as observed elements, so Parts and enumeration of this part return
        /// them in the order that ObservedElements yields.
        /// </summary>
        public void AddSignaturePart(IFSignaturePart part)
        {
            AddObserved(part);
        }

        public virtual bool HasPartSignature
        {
            get { return false; }
        }

        public IEnumerable<IFSignaturePart> Parts
        {
            get { return ObservedElements; }
        }

        public virtual void ReInitializeValues(HashSet<IFSignaturePart> partsResetted, FSignatureBitWidth bitWidth, IFSignatureValue initialValue)
        {
            BitWidth = bitWidth;
            // partsResetted.Add returns false for a part already in the set. A part shared by
            // several parents, or reached again through a cycle, is therefore reinitialized only
            // once. The set is filled lazily while the loop runs.
            foreach (var part in Parts.Where(partsResetted.Add))
            {
                part.ReInitializeValues(partsResetted, bitWidth, initialValue);
            }
        }

        #endregion

        #region Implementation of IComparable<in BaseFSignaturePart>

        int IComparable<BaseFSignaturePart>.CompareTo(BaseFSignaturePart other)
        {
            if (other == null)
            {
                // A null other sorts before this part.
                return 1;
            }
            return string.Compare(Identifier, other.Identifier, StringComparison.Ordinal);
        }

        #endregion

        #region Implementation of IEnumerable

        IEnumerator<IFSignaturePart> IEnumerable<IFSignaturePart>.GetEnumerator()
        {
            return ObservedElements.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ObservedElements.GetEnumerator();
        }

        #endregion

        #region Implementation of IVisualizable

        void IVisualizable.Visualize(IVisualizer visualizer, int level)
        {
            visualizer.Visualize((IFSignaturePart)this, level);
        }

        #endregion

        #region IFSignaturePartVisualizable

        string IFSignaturePartVisualizable.ElementName
        {
            // Generic type names contain a backtick, so for example "Part`1" becomes "Part_1".
            get { return ConcerningElement.Name + " - " + GetType().Name.Replace('`', '_'); }
        }

        string IFSignaturePartVisualizable.Data
        {
            get { return DataForVisualization; }
        }

        bool IFSignaturePartVisualizable.HasData
        {
            get { return HasDataForVisualization; }
        }

        /// <summary>
        /// The defaults give no visualization data: empty text, and HasData false.
        /// </summary>
        protected virtual string DataForVisualization
        {
            get { return string.Empty; }
        }

        protected virtual bool HasDataForVisualization
        {
            get { return false; }
        }
        #endregion
    }
}
