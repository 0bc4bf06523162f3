/*
 * Resolves a tab operand by substituting it with the functional element connected to its input,
 * then builds its element signature from that substitute. AttributedResolveInputs looks up the
 * element for each input connection and stores it as SubstitutedElement.
 * AttributedDefineSignatureContents then adds the negation property part and the substitute's
 * element signature. Inputs must be resolved before contents are defined, because the second step
 * reads SubstitutedElement.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using System;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.DependencyResolution.Resolver
{
    /// <summary> Resolver of Tab Operators </summary>
    internal class AttributedTabOperandDependencyResolver<TSource, TConn> : AttributedBaseDependencyResolver<TSource, TConn> where TSource : class, ISourceElement, ISourceElementConnections<TConn>
    {
        public AttributedTabOperandDependencyResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory) : base(feFactory, fSignatureFactory, fSignaturePartFactory)
        {
        }

        protected override void AttributedResolveInputs(IAttributedFunctionalElement<TSource> fElement)
        {
            if (fElement == null)
            {
                throw new ArgumentNullException("fElement");
            }
            // SourceData must implement IParameterTargetsResolver<TConn>. With several inputs,
            // each assignment overwrites the previous one, so the element of the final input
            // remains; with no inputs, SubstitutedElement is not set here.
            foreach (TConn inputTarget in ((ISourceElementConnections<TConn>)fElement.SourceData).Connections.Inputs)
            {
                // The direct cast throws InvalidCastException for an element of another type,
                // while a null result passes the cast and is caught below.
                IAttributedFunctionalElement<TSource> referencedOperand = (IAttributedFunctionalElement<TSource>)((IParameterTargetsResolver<TConn>)fElement.SourceData).GetFunctionalElementByParameter(inputTarget);
                if (referencedOperand == null)
                {
                    throw new FunctionalSignatureCalculationException("FunctionalElement for specified input was not found");
                }
                ((ISubstitute)fElement).SubstitutedElement = referencedOperand;
            }
        }

        protected override void AttributedDefineSignatureContents(IAttributedFunctionalElement<TSource> fElement)
        {
            IFSignatureContentDefinable fSignatureContentDefinable = fElement as IFSignatureContentDefinable;
            if (fSignatureContentDefinable != null)
            {
                // The negation part is added before the substitute's signature.
                fSignatureContentDefinable.AddSignaturePart(FSignatureType.ElementSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.NegationProperty, fElement));
                fSignatureContentDefinable.AddSignaturePart(FSignatureType.ElementSignature, ((ISubstitute)fElement).SubstitutedElement.GetFElementFSignature(FSignatureType.ElementSignature).AsPart());
            }
        }
    }
}
