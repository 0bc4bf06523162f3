/*
 * Holds one functional signature value for a single element and signature type, and feeds it into
 * the part-based calculation. PerformCalculatePart fills SignatureValue through the
 * order-invariant part calculator that the factory supplies, then XORs in the element's
 * compensation value for that type. AddCalculationValue runs that step and passes the resulting
 * value to the caller's running CRC. A signature marked fixed is never recalculated and keeps its
 * value across ReInitializeValues. The remaining members expose the same object through its
 * provider, target, part and visualization interfaces.
 */
using System.Collections.Generic;
using System.Diagnostics;

using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.Utilities;
using FSignatureTypeGroup = Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.FSignatureTypeGroup;
using IFSignatureVisualizable = Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization.IFSignatureVisualizable;
using FSignatureType = Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.FSignatureType;
using FReferenceType = Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.FReferenceType;
using IFunctionalElement = Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.IFunctionalElement;
using IFSignatureCrc = Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.IFSignatureCrc;
using FSignatureOrderAlgorithm = Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.FSignatureOrderAlgorithm;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    [DebuggerDisplay("VisualizedElementName=({ConcerningElement.Name}-{SignatureType}), FElementName=({FElement.Name}), ConcerningElement=({ConcerningElement.ToString()})")]
    internal class FSignature : BaseFSignaturePart, IFSignature, IFSignatureProvider, IVisualizable, IFSignatureVisualizable, IFSignaturePartVisualizable, IFixedSignature
    {
        public IFunctionalElement FElement { get; }
        public FSignatureType SignatureType { get; }
        public IFSignatureValue SignatureValue { get; set; }
        /// <summary>
        /// The element is cast to IFEFSignatureCalculationDataProvider for the base, so an element
        /// that does not implement it throws InvalidCastException here. The type's name becomes the
        /// part identifier, and the order algorithm is always OrderInvariant. SignatureValue starts
        /// as the factory's empty value, which PerformCalculatePart replaces while that value
        /// reports no HasValue.
        /// </summary>
        public FSignature(IFunctionalElement fElement, FSignatureType sigType, FSignatureBitWidth signatureBitWidth, IFSignatureFactory signatureFactory, bool mayHaveZeroValue = false) : base((IFEFSignatureCalculationDataProvider) fElement, sigType.ToString(), signatureBitWidth, FSignatureOrderAlgorithm.OrderInvariant)
        {
            FElement = fElement;
            SignatureType = sigType;
            MayHaveZeroValue = mayHaveZeroValue;
            SignatureValue = signatureFactory.GetEmptySignatureValue();
        }
        /// <summary>
        /// The signature is its own provider, target and part, so GetFSignature, AsTarget and
        /// AsPart all return this object.
        /// </summary>
        public IFSignature GetFSignature()
        {
            return this;
        }

        public IFSignature AsTarget()
        {
            return this;
        }

        public IFSignaturePart AsPart()
        {
            return this;
        }

        /// <summary>
        /// Calculates this part if needed and then always adds its value to the CRC, because
        /// HasPartSignature is always true. The CRC reference is used but never replaced here. The
        /// returned flag comes from PerformCalculatePart and is therefore always true.
        /// </summary>
        public override bool AddCalculationValue(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup, ref IFSignatureCrc crcCalculator)
        {
            bool performedCalculation = PerformCalculatePart(calculatorFactory, signatureTypeGroup);
            if (HasPartSignature)
            {
                crcCalculator.CalcFuncSigCRC_NextValue(PartSignature);
            }
            return performedCalculation;
        }

        public override bool HasPartSignature => true;

        public override void ReInitializeValues(HashSet<IFSignaturePart> partsResetted, FSignatureBitWidth bitWidth,
                                                IFSignatureValue initialValue)
        {
            // A fixed signature returns before both resets, so it keeps its value and the base
            // reset is skipped for it as well.
            if (IsFixedSignature) { return; }
            SignatureValue = initialValue;
            base.ReInitializeValues(partsResetted, bitWidth, initialValue);
        }

        public override IFSignatureValue PartSignature => SignatureValue;

        /// <summary>
        /// The calculated state depends only on the current value, so assigning a value with
        /// HasValue from outside also stops any recalculation.
        /// </summary>
        public override bool IsCalculated => SignatureValue.HasValue;

        public override bool MayHaveZeroValue { get; }

        public override bool NeedsCalculation => !IsFixedSignature;

        /// <summary>
        /// Acts only while the value is not yet calculated. A non-fixed signature gets its value
        /// from the part calculator for OrderAlgorithm and the given type group. The compensation
        /// is then XORed in, even for a fixed signature that has no value yet. Once the value has
        /// HasValue, later calls do nothing, so the compensation is never applied twice. Always
        /// returns true.
        /// </summary>
        public override bool PerformCalculatePart(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup)
        {
            if (!IsCalculated)
            {
                if (NeedsCalculation) { SignatureValue = calculatorFactory.GetPartCalculator(OrderAlgorithm).Calculate(this, signatureTypeGroup); }
                IntegrateCompensationValue();
            }
            return true;
        }

        /// <summary>
        /// Integrates the compensation value into the SignatureValue.
        /// </summary>
        private void IntegrateCompensationValue()
        {
            // Only a compensation defined for this exact signature type changes the value. The Xor
            // result is not kept, so the change comes from the call on SignatureValue itself.
            if (ConcerningElement.HasCompensationValue(SignatureType))
            {
                SignatureValue.Xor(ConcerningElement.GetCompensationValue(SignatureType));
            }
        }

        #region Visualization
        /// <summary>
        /// Casting to IFSignature selects the visualizer overload for signatures.
        /// </summary>
        void IVisualizable.Visualize(IVisualizer visualizer, int level)
        {
            visualizer.Visualize((IFSignature)this, level);
        }

        FSignatureType IFSignatureVisualizable.SigType => SignatureType;

        /// <summary>
        /// A signature owned by its element is not a reference, so the reference type is always
        /// NoRef.
        /// </summary>
        FReferenceType IFSignatureVisualizable.RefType => FReferenceType.NoRef;

        string IFSignatureVisualizable.Name => FElement.Name;

        string IFSignaturePartVisualizable.ElementName => $"{ConcerningElement.Name} - {SignatureType}";

        FSignatureBitWidth IFSignaturePartVisualizable.BitWidth => BitWidth;

        string IFSignaturePartVisualizable.Data => DataForVisualization;

        #endregion

        /// <summary>
        /// Set from outside; when true it makes NeedsCalculation false and turns ReInitializeValues
        /// into a no-op.
        /// </summary>
        public bool IsFixedSignature { get; set; }
    }
}
