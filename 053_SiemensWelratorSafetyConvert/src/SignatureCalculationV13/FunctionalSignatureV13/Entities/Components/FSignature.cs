/*
 * Represents one signature of a functional element as a calculable part: it keeps the element, the
 * signature type and the current value, and computes that value on demand through a part
 * calculator from the supplied factory, then XORs in any compensation value the element holds for
 * that type. AddCalculationValue is the entry point during a CRC pass: it calculates if needed and
 * then feeds the resulting value into the shared CRC calculator. ReInitializeValues clears the
 * value so that the next pass recalculates it. The explicit interface members expose the same data
 * to the visualizer.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    internal class FSignature : BaseFSignaturePart, IFSignature, IFSignatureProvider, IVisualizable, IFSignatureVisualizable, IFSignaturePartVisualizable
    {
        public IFunctionalElement FElement { get; }
        public FSignatureType SignatureType { get; }
        public IFSignatureValue SignatureValue { get; set; }

        /// <summary>
        /// Names the part after the signature type and starts from the factory's empty value. The
        /// element is cast to IFEFSignatureCalculationDataProvider for the base, so an element that
        /// does not implement that interface throws InvalidCastException here.
        /// </summary>
        public FSignature(IFunctionalElement fElement,
                          FSignatureType sigType,
                          FSignatureBitWidth signatureBitWidth,
                          IFSignatureFactory signatureFactory) : base((IFEFSignatureCalculationDataProvider) fElement,
                                                                      sigType.ToString(),
                                                                      signatureBitWidth,
                                                                      FSignatureOrderAlgorithm.OrderInvariant)
        {
            FElement = fElement;
            SignatureType = sigType;
            SignatureValue = signatureFactory.GetEmptySignatureValue();
        }

        /// <summary>
        /// Variant for a value that is already known: the caller supplies both the starting value
        /// and the name suffix instead of the type name, and a null value makes IsCalculated false.
        /// </summary>
        public FSignature(IFunctionalElement fElement,
                          FSignatureType sigType,
                          FSignatureBitWidth signatureBitWidth,
                          IFSignatureValue signatureValue,
                          string nameSuffix)
            : base((IFEFSignatureCalculationDataProvider) fElement,
                   nameSuffix,
                   signatureBitWidth,
                   FSignatureOrderAlgorithm.OrderInvariant)
        {
            FElement = fElement;
            SignatureType = sigType;
            SignatureValue = signatureValue;
        }

        public IFSignature GetFSignature()
        {
            return this;
        }

        public IFSignaturePart AsPart()
        {
            return (IFSignaturePart) this;
        }

        /// <summary>
        /// Runs PerformCalculatePart first so the CRC receives the final, compensated value; since
        /// HasPartSignature is always true, every call feeds this value into crcCalculator, which
        /// is passed by ref but not reassigned here.
        /// </summary>
        public override bool AddCalculationValue(IFSignatureCalculatorFactory calculatorFactory,
                                                 FSignatureTypeGroup signatureTypeGroup,
                                                 ref IFSignatureCrc crcCalculator)
        {
            var retVal = PerformCalculatePart(calculatorFactory, signatureTypeGroup);
            if (HasPartSignature)
                crcCalculator.CalcFuncSigCRC_NextValue(PartSignature);
            return retVal;
        }

        public override bool HasPartSignature => true;

        void IVisualizable.Visualize(IVisualizer visualizer, int level)
        {
            visualizer.Visualize((IFSignature) this, level);
        }

        /// <summary>
        /// The value is cleared before the base reset runs. With the default null initialValue,
        /// SignatureValue stays null until it is assigned again, and IsCalculated then reports
        /// the part as not calculated.
        /// </summary>
        public override void ReInitializeValues(
            HashSet<IFSignaturePart> partsResetted,
            FSignatureBitWidth bitWidth,
            IFSignatureValue initialValue = null)
        {
            SignatureValue = initialValue;
            base.ReInitializeValues(partsResetted, bitWidth, initialValue);
        }

        public override IFSignatureValue PartSignature => ((IFSignatureProvider) this).SignatureValue;

        /// <summary>
        /// The null check comes first because ReInitializeValues may leave the value null.
        /// </summary>
        public override bool IsCalculated => SignatureValue != null && SignatureValue.HasValue;

        public override bool NeedsCalculation => true;

        public override bool PerformCalculatePart(IFSignatureCalculatorFactory calculatorFactory,
                                                  FSignatureTypeGroup signatureTypeGroup)
        {
            // NeedsCalculation is always true, so this recalculates only when no usable value is
            // stored; a value already present is reused and compensation is not applied a second
            // time.
            if (NeedsCalculation && !IsCalculated)
            {
                SignatureValue = calculatorFactory.GetPartCalculator(OrderAlgorithm).Calculate(this, signatureTypeGroup);
                // Compensation is applied only right after a fresh calculation, which keeps it
                // from being XORed in on every pass.
                IntegrateCompensationValue();
            }

            // Always true, including when nothing was recalculated.
            return true;
        }

        private void IntegrateCompensationValue()
        {
            // Looks up the compensation by this signature's type on the base's ConcerningElement;
            // the return value of Xor is not assigned.
            if (ConcerningElement.HasCompensationValue(SignatureType))
                SignatureValue.Xor(ConcerningElement.GetCompensationValue(SignatureType));
        }

        FSignatureType IFSignatureVisualizable.SigType => SignatureType;
        /// <summary>
        /// A direct signature carries no reference, while FSignatureProxy supplies its own
        /// reference type.
        /// </summary>
        FReferenceType IFSignatureVisualizable.RefType => FReferenceType.NoRef;
        string IFSignatureVisualizable.Name => FElement.Name;
        /// <summary>
        /// For an element named Pump and type T this yields "Pump - T"; it uses ConcerningElement,
        /// while Name above uses FElement.
        /// </summary>
        string IFSignaturePartVisualizable.ElementName => $"{ConcerningElement.Name} - {SignatureType}";
        FSignatureBitWidth IFSignaturePartVisualizable.BitWidth => BitWidth;
        string IFSignaturePartVisualizable.Data => DataForVisualization;
    }
}
