/*
 * Defines signature contents for functional elements that own a referenced object. For an element
 * that is an IAttributedFunctionalElement<TSource>, it first adds the referenced object's element
 * signature as a part of the element's own ElementSignature. It then runs
 * AttributedDefineSignatureContents, which is not overridden here. Any other element is left
 * untouched.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using System;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.DependencyResolution.Resolver
{
    /// <summary> Resolver of IReferenceObjectOwner </summary>
    internal class AttributedReferenceObjectOwnerDependencyResolver<TSource, TConn> : AttributedBaseDependencyResolver<TSource, TConn>
                                              where TSource : class, ISourceElement,  ISourceElementConnections<TConn>
    {
        public AttributedReferenceObjectOwnerDependencyResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory)
            : base(feFactory, fSignatureFactory, fSignaturePartFactory)
        {
        }

        #region IDependencyResolver Members

        public override void DefineSignatureContents(IFunctionalElement fElement)
        {
            IAttributedFunctionalElement<TSource> irefObjectOwner = fElement as IAttributedFunctionalElement<TSource>;
            if (irefObjectOwner != null)
            {
                // This runs before AttributedDefineSignatureContents, so the referenced signature
                // part is added ahead of any parts that call adds.
                this.Plain_AddReferenceObjectsSignatureContents(irefObjectOwner);
                this.AttributedDefineSignatureContents(irefObjectOwner);
            }
        }

        #endregion

        #region private methods

        private void Plain_AddReferenceObjectsSignatureContents(IAttributedFunctionalElement<TSource> fElement)
        {
            IFSignatureContentDefinable fSignatureContentDefinable = fElement as IFSignatureContentDefinable;
            if (fSignatureContentDefinable != null)
            {
                // The element must also implement IReferenceObjectOwner with ReferencedObject set,
                // because the direct cast throws InvalidCastException otherwise. An element that
                // is not IFSignatureContentDefinable gets no part.
                fSignatureContentDefinable.AddSignaturePart(FSignatureType.ElementSignature,
                    ((IReferenceObjectOwner)fElement).ReferencedObject.GetFElementFSignature(FSignatureType.ElementSignature).AsPart());
            }
        }

        #endregion
    }
}
