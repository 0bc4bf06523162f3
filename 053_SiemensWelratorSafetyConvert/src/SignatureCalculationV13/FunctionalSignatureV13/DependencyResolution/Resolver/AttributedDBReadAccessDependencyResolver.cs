/*
 * Builds the signature of a read-access element and adds no references for its inputs. The
 * signature has two levels: an inner signature holds the data type part and is then embedded as
 * one part of the element signature. After it come an optional UDT interface part and the
 * identity, negation and signature list parts. All other resolution behaviour is inherited from
 * AttributedReferenceObjectOwnerDependencyResolver.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System;

#nullable disable
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.DependencyResolution.Resolver
{
    internal class AttributedDBReadAccessDependencyResolver<TSource, TConn> : 
        AttributedReferenceObjectOwnerDependencyResolver<TSource, TConn>
        where TSource : class, ISourceElement, ISourceElementConnections<TConn>
    {
        public AttributedDBReadAccessDependencyResolver(
            IFunctionalElementFactory feFactory,
            IFSignatureFactory fSignatureFactory,
            IFSignaturePartFactory fSignaturePartFactory)
            : base(feFactory, fSignatureFactory, fSignaturePartFactory)
        {
        }

        /// <summary>
        /// Only checks for null; no referenced signatures are added for inputs.
        /// </summary>
        protected override void AttributedResolveInputs(
            IAttributedFunctionalElement<TSource> fElement)
        {
            if (fElement == null)
                throw new ArgumentNullException(nameof(fElement));
            _ = fElement.SourceData.Connections;
        }

        protected override void AttributedDefineSignatureContents(
            IAttributedFunctionalElement<TSource> fElement)
        {
            if (fElement == null)
                throw new ArgumentNullException(nameof(fElement));
            if (!(fElement is IFSignatureContentDefinable signatureContentDefinable))
                return;
            // The InnerSignature is filled first, because the next step takes it from the element
            // and embeds it as a part of the element signature.
            signatureContentDefinable.AddSignaturePart(FSignatureType.InnerSignature, this.FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.DataType, fElement));
            signatureContentDefinable.AddSignaturePart(FSignatureType.ElementSignature, fElement.GetFElementFSignature(FSignatureType.InnerSignature).AsPart());
            // fElement must implement IIdentOwner or this cast throws. The UDT interface part is
            // added only when the element has an ident whose operand type is Structure, so an
            // element without an ident skips it.
            if (((IIdentOwner) fElement).HasIdent && ((IIdentOwner) fElement).IdentDataAccess.OperandType == TypeClass.Structure)
                signatureContentDefinable.AddSignaturePart(FSignatureType.ElementSignature, this.FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.UdtInterface, fElement));
            // Identity, negation and signature list follow in this order, which differs from the
            // call resolvers, and this element gets no Identificator part.
            signatureContentDefinable.AddSignaturePart(FSignatureType.ElementSignature, this.FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.IdentityValue, fElement));
            signatureContentDefinable.AddSignaturePart(FSignatureType.ElementSignature, this.FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.NegationProperty, fElement));
            signatureContentDefinable.AddSignaturePart(FSignatureType.ElementSignature, this.FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.SignatureList, fElement));
        }
    }
}
