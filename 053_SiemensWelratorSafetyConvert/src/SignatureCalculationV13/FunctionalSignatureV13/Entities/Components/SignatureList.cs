/*
 * A calculable signature part that aggregates other signature parts for a functional element.
 * Signatures are added as parts through AddSignature. The list's own value is computed on demand
 * by the part calculator for its order algorithm, and AddCalculationValue then passes that value
 * into the shared CRC. Unlike FSignature it applies no compensation value, and its stored value is
 * never null because resets fall back to the factory's empty value.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    internal class SignatureList: BaseFSignaturePart, IVisualizable
    {
        /// <summary>
        /// Cached result, replaced by calculation or reset, and never null after construction.
        /// </summary>
        private IFSignatureValue m_SignatureValue;

        private IFSignatureFactory FSignatureFactory { get; }

        /// <summary>
        /// Lets subclasses choose their own name suffix, such as IL for ImpactList; the bit width
        /// comes from the factory.
        /// </summary>
        protected SignatureList(IFunctionalElement aggregator,
                                IFSignatureFactory fSignatureFactory, 
                                string typeSuffix,
                                FSignatureOrderAlgorithm orderAlgorithm = FSignatureOrderAlgorithm.OrderInvariant)
            : base((IFEFSignatureCalculationDataProvider) aggregator,
                   typeSuffix,
                   fSignatureFactory.BitWidth,
                   orderAlgorithm)
        {
            FSignatureFactory = fSignatureFactory;
            m_SignatureValue = FSignatureFactory.GetEmptySignatureValue();
        }

        /// <summary>
        /// Lists created through this public constructor use the suffix SL.
        /// </summary>
        public SignatureList(IFunctionalElement aggregator, 
                             IFSignatureFactory fSignatureFactory,
                             FSignatureOrderAlgorithm orderAlgorithm = FSignatureOrderAlgorithm.OrderInvariant)
            : this(aggregator, 
                   fSignatureFactory,
                   "SL",
                   orderAlgorithm)
        {
        }

        internal void AddSignature(IFSignatureProvider signature)
        {
            // Accepts either a signature or a proxy, since both provide AsPart; a proxy
            // contributes the wrapped signature's part.
            AddSignaturePart(signature.AsPart());
        }

        public override bool AddCalculationValue(IFSignatureCalculatorFactory calculatorFactory,
                                                 FSignatureTypeGroup signatureTypeGroup,
                                                 ref IFSignatureCrc crcCalculator)
        {
            // Calculates first so the CRC receives the current list value; HasPartSignature is
            // always true, so every call feeds it.
            var retVal = PerformCalculatePart(calculatorFactory, signatureTypeGroup);
            if (HasPartSignature)
                crcCalculator.CalcFuncSigCRC_NextValue(PartSignature);
            return retVal;
        }

        public override bool HasPartSignature => true;

        public override IFSignatureValue PartSignature => m_SignatureValue;

        /// <summary>
        /// No null check is needed because the value is never null.
        /// </summary>
        public override bool IsCalculated => m_SignatureValue.HasValue;

        /// <summary>
        /// With a null initialValue, the stored value becomes an empty signature value, so
        /// IsCalculated is false until the list is calculated again.
        /// </summary>
        public override void ReInitializeValues(
            HashSet<IFSignaturePart> partsResetted,
            FSignatureBitWidth bitWidth,
            IFSignatureValue initialValue = null)
        {
            // Stored before the base reset runs, in the same order as FSignature.
            m_SignatureValue = initialValue ?? FSignatureFactory.GetEmptySignatureValue();
            base.ReInitializeValues(partsResetted, bitWidth, initialValue);
        }

        public override bool NeedsCalculation => true;

        public override bool PerformCalculatePart(IFSignatureCalculatorFactory calculatorFactory,
                                                  FSignatureTypeGroup signatureTypeGroup)
        {
            // Only an uncalculated list is recalculated; a list that already has a value keeps it
            // even if its parts change, until ReInitializeValues resets it.
            if (NeedsCalculation && !IsCalculated)
            {
                m_SignatureValue =
                    calculatorFactory.GetPartCalculator(OrderAlgorithm).Calculate(this, signatureTypeGroup);
            }

            // Always true, whether or not a calculation ran.
            return true;
        }

        void IVisualizable.Visualize(IVisualizer visualizer, int level)
        {
            visualizer.Visualize(this, level);
        }
    }
}
