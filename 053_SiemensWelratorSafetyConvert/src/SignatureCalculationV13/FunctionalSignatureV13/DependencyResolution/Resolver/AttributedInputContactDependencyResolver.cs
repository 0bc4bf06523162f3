/*
 * Handles input-contact functional elements on top of the reference-object-owner resolver. The
 * self and input steps add no dependencies, so an input contact's signature is not linked to its
 * parent block or to its input connections. Only its own element signature is given content: an
 * optional UDT interface part, then negation and signature-list parts.
 */
using System;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.DependencyResolution.Resolver
{
    // Resolve special impacts for InputContacts
    internal class AttributedInputContactDependencyResolver<TSource, TConn> : AttributedReferenceObjectOwnerDependencyResolver<TSource, TConn>
        where TSource : class, ISourceElement, ISourceElementConnections<TConn>
    {
        /// <summary>
        /// Creates AttributedInputContactDependencyResolver instance.
        /// </summary>
        /// <param name="feFactory">Functional element factory</param>
        /// <param name="fSignatureFactory">FSignature factory</param>
        /// <param name="fSignaturePartFactory">FSignature part factory</param>
        public AttributedInputContactDependencyResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory)
            : base(feFactory, fSignatureFactory, fSignaturePartFactory)
        {
        }

        /// <summary>
        /// Left empty on purpose, so an input contact registers nothing with its parent code block.
        /// </summary>
        protected override void AttributedResolveSelf(ICodeBlockFunctionalElement parentFElement, IAttributedFunctionalElement<TSource> fElement)
        {
        }

        /// <summary>
        /// Resolve attributed inputs dependency.
        /// </summary>
        /// <param name="fElement">Functional element.</param>
        protected override void AttributedResolveInputs(IAttributedFunctionalElement<TSource> fElement)
        {
            // After the null check this method adds no referenced signatures, so the contact's
            // inputs do not feed its signature.
            if (fElement == null) throw new ArgumentNullException("fElement");
            var connections = fElement.SourceData.Connections;
        }

        /// <summary>
        /// Define attributed signature contents.
        /// </summary>
        /// <param name="fElement">Functional element.</param>
        protected override void AttributedDefineSignatureContents(IAttributedFunctionalElement<TSource> fElement)
        {
            if (fElement == null) throw new ArgumentNullException("fElement");

            // Elements that cannot take signature parts get nothing, and no error is raised.
            IFSignatureContentDefinable contentDefinable = fElement as IFSignatureContentDefinable;

            if (contentDefinable != null)
            {
                // This is a hard cast, so content-definable input contacts must also implement
                // IIdentOwner.
                IIdentOwner identOwner = (IIdentOwner)fElement;
                // HasIdent is tested first, which keeps IdentDataAccess from being read on an
                // element without an ident. The extra part is added only for UDT operands.
                if (identOwner.HasIdent && identOwner.IdentDataAccess.OperandType == TypeClass.UDT)
                {
                    contentDefinable.AddSignaturePart(
                        FSignatureType.ElementSignature,
                        FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.UdtInterface,
                            fElement));
                }

                // Unlike the DB state and macro resolvers, no identity-value part is added. The
                // element signature holds negation and the signature list, after any UDT part.
                contentDefinable.AddSignaturePart(
                    FSignatureType.ElementSignature,
                    FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.NegationProperty,
                        fElement));

                contentDefinable.AddSignaturePart(
                    FSignatureType.ElementSignature,
                    FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.SignatureList,
                        fElement));
            }
        }
    }
}
