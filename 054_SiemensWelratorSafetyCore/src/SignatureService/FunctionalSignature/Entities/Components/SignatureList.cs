/*
 * Aggregates functional-signature parts into one value that can itself be fed into an enclosing
 * CRC. Parts are added through AddSignature; the list's own value starts as the factory's empty
 * value and is computed lazily by a part calculator the first time PerformCalculatePart runs. That
 * result is cached in m_SignatureValue, so later calls reuse it until ReInitializeValues replaces
 * it. AddCalculationValue first ensures the value is computed and then appends it to the caller's
 * CRC.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    /// <summary>
    /// A Signature List is a conjunction list of several Parts of Functional Signatures
    /// that were determined by the same or different FunctionalElement.
    /// It may contain further Signature Lists or Representatives or other simple Parts.
    /// All Parts are CRC Processed into the List's MainCalculator.
    /// </summary>
    internal class SignatureList : BaseFSignaturePart, IVisualizable
    {
        /// <summary>
        /// Cached result of the part calculation; HasValue on it decides whether a calculation is
        /// still pending.
        /// </summary>
        private IFSignatureValue m_SignatureValue;

        private IFSignatureFactory FSignatureFactory { get; }
        protected SignatureList(IFunctionalElement aggregator, IFSignatureFactory fSignatureFactory, string typeSuffix, FSignatureOrderAlgorithm orderAlgorithm = FSignatureOrderAlgorithm.OrderInvariant)
            : base((IFEFSignatureCalculationDataProvider)aggregator, typeSuffix, fSignatureFactory.BitWidth, orderAlgorithm)
        {
            FSignatureFactory = fSignatureFactory;
            // Starting from the empty value keeps IsCalculated false until the first
            // PerformCalculatePart.
            m_SignatureValue = FSignatureFactory.GetEmptySignatureValue();
        }

        public SignatureList(IFunctionalElement aggregator, IFSignatureFactory fSignatureFactory, FSignatureOrderAlgorithm orderAlgorithm = FSignatureOrderAlgorithm.OrderInvariant)
            : this(aggregator, fSignatureFactory, "SL", orderAlgorithm) { }

        internal void AddSignature(IFSignatureProvider signature)
        {
            // The provider is converted to its part form so it takes part in this list's
            // calculation.
            AddSignaturePart(signature.AsPart());
        }

        public override bool AddCalculationValue(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup, ref IFSignatureCrc crcCalculator)
        {
            // The list is calculated before its value is read, so the parent CRC never receives
            // the empty starting value.
            var bResult = PerformCalculatePart(calculatorFactory, signatureTypeGroup);
            // HasPartSignature is always true for a list, so its value is always appended to the
            // parent CRC.
            if (HasPartSignature)
            {
                crcCalculator.CalcFuncSigCRC_NextValue(PartSignature);
            }

            return bResult;
        }

        public override bool HasPartSignature => true;
        public override IFSignatureValue PartSignature => m_SignatureValue;

        public override bool IsCalculated => m_SignatureValue.HasValue;

        public override void ReInitializeValues(HashSet<IFSignaturePart> partsResetted, FSignatureBitWidth bitWidth, IFSignatureValue initialValue = null)
        {
            // Replacing the cache forces the next PerformCalculatePart to recompute from the
            // current parts.
            m_SignatureValue = initialValue;
            base.ReInitializeValues(partsResetted, bitWidth, initialValue);
        }
        public override bool NeedsCalculation => true;

        public override bool PerformCalculatePart(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup)
        {
            // NeedsCalculation is always true here, so IsCalculated alone decides whether to
            // recompute or reuse the cached value.
            if (NeedsCalculation && !IsCalculated)
            {
                // The calculator is chosen by this list's order algorithm, which is order
                // invariant by default.
                m_SignatureValue = calculatorFactory.GetPartCalculator(OrderAlgorithm).Calculate(this, signatureTypeGroup);
            }

            // Always reports success; any failure has to surface as an exception from the
            // calculator.
            return true;
        }

        void IVisualizable.Visualize(IVisualizer visualizer, int level)
        {
            visualizer.Visualize(this, level);
        }
    }
}
