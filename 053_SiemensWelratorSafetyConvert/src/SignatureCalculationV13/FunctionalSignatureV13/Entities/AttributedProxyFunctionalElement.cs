/*
 * Stands in for another functional element. Once SubstitutedElement is set, FSignatures, the
 * signature parts, identity and position data, relevant signatures and the calculation itself are
 * all forwarded to it through casts to the matching calculation interfaces. Only IdentityValue,
 * the type name and Visualize are answered locally. The substituted element must implement each of
 * those calculation interfaces and be assigned before any forwarding member is used; otherwise the
 * call fails with a null reference or an invalid cast.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    internal class AttributedProxyFunctionalElement<TSource> : AttributedBaseFunctionalElement<TSource>, ISubstitute,
        Calculation.IFSignatureCalculatableElement, Calculation.IFSignatureCalculationPartProvider,
        Calculation.IFSignatureCalculationDataProvider, Calculation.IFEFSignatureCalculationDataProvider
       where TSource : class, ISourceElement
    {
        public AttributedProxyFunctionalElement(ICodeBlockFunctionalElement parent, IFSignatureFactory fSignatureFactory)
            : base(parent, fSignatureFactory)
        { }

        /// <summary>
        /// Assigned after construction and not checked anywhere in this class, so whoever sets up
        /// the proxy must set it before any forwarding member runs.
        /// </summary>
        public IFunctionalElement SubstitutedElement { get; set; }

        /// <summary>
        /// This protected value is empty, whereas callers going through
        /// IFEFSignatureCalculationDataProvider.GetIdentityValue get the substituted element's
        /// identity.
        /// </summary>
        protected override Calculation.IFSignatureValue IdentityValue
        {
            get { return SignatureFactory.GetEmptySignatureValue(); }
        }

        /// <summary>
        /// Reads through to the substitute on every access, so reassigning SubstitutedElement
        /// changes what this returns.
        /// </summary>
        public override IFSignatureContainer FSignatures
        {
            get { return SubstitutedElement.FSignatures; }
        }

        protected override string GetTypeSpecificationName(TSource sourceData)
        {
            // The type name is built from this proxy's own source data through
            // GetFElementUniqueName, not taken from the substitute.
            return GetFElementUniqueName(sourceData);
        }

        IFSignaturePart Calculation.IFSignatureCalculationPartProvider.GetListSignaturePart()
        {
            return ((Calculation.IFSignatureCalculationPartProvider)SubstitutedElement).GetListSignaturePart();
        }

        IFSignaturePart Calculation.IFSignatureCalculationPartProvider.GetImpactSignaturePart()
        {
            return ((Calculation.IFSignatureCalculationPartProvider)SubstitutedElement).GetImpactSignaturePart();
        }

        IFSignaturePart Calculation.IFSignatureCalculationPartProvider.GetFSignaturePart(FSignatureType sigType)
        {
            return ((Calculation.IFSignatureCalculationPartProvider)SubstitutedElement).GetFSignaturePart(sigType);
        }

        IFSignatureValue Calculation.IFEFSignatureCalculationDataProvider.GetIdentityValue()
        {
            return ((Calculation.IFEFSignatureCalculationDataProvider)SubstitutedElement).GetIdentityValue();
        }

        IFSignatureValue Calculation.IFEFSignatureCalculationDataProvider.GetSystemIdentityValue()
        {
            return ((Calculation.IFEFSignatureCalculationDataProvider)SubstitutedElement).GetSystemIdentityValue();
        }

        uint Calculation.IFEFSignatureCalculationDataProvider.GetGlobalReferencePosition()
        {
            return ((Calculation.IFEFSignatureCalculationDataProvider)SubstitutedElement).GetGlobalReferencePosition();
        }

        uint Calculation.IFEFSignatureCalculationDataProvider.GetFirstUsagePosition()
        {
            return ((Calculation.IFEFSignatureCalculationDataProvider)SubstitutedElement).GetFirstUsagePosition();
        }

        uint Calculation.IFEFSignatureCalculationDataProvider.NegationValue
        {
            get { return ((Calculation.IFEFSignatureCalculationDataProvider)SubstitutedElement).NegationValue; }
        }

        uint Calculation.IFEFSignatureCalculationDataProvider.OpType
        {
            get { return ((Calculation.IFEFSignatureCalculationDataProvider)SubstitutedElement).OpType; }
        }

        uint Calculation.IFEFSignatureCalculationDataProvider.PositionID
        {
            get { return ((Calculation.IFEFSignatureCalculationDataProvider)SubstitutedElement).PositionID; }
        }

        /// <summary>
        /// Goes through the substitute's FSignatures instead of casting it to
        /// IFSignatureCalculationDataProvider, so for this member the substitute needs only a
        /// signature container.
        /// </summary>
        IEnumerable<IFSignature> Calculation.IFSignatureCalculationDataProvider.GetRelevantSignatures(FSignatureTypeGroup fSignatureTypeGroup)
        {
            return SubstitutedElement.FSignatures.GetRelevantSignatures(fSignatureTypeGroup);
        }

        /// <summary>
        /// The substitute performs the calculation with the same factory and type group, and its
        /// boolean result is passed back unchanged.
        /// </summary>
        bool Calculation.IFSignatureCalculatableElement.PerformCalculate(IFSignatureCalculatorFactory fSignatureCalculatorFactory, FSignatureTypeGroup fSignatureTypeGroup)
        {
            return ((Calculation.IFSignatureCalculatableElement)SubstitutedElement).PerformCalculate(fSignatureCalculatorFactory, fSignatureTypeGroup);
        }

        public override void Visualize(Visualization.IVisualizer visualizer, int level)
        {
            visualizer.Visualize(this, level);
        }
    }
}
