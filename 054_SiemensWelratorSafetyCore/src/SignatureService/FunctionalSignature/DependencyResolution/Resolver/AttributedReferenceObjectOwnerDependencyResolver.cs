using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Source;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories.FENodeModel.OutputCoil;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories.FENodeModel.SetResetCoil;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories.FENodeModel.Call;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories.FENodeModel.MemoryAccess;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories.FENodeModel.ReferenceObjectOwner;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories.FENodeModel.CommEntry;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories.FENodeModel.SystemCall;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver
{
    /// <summary>
    ///   Resolves dependencies, for objects which own a reference object.
    /// </summary>
    /// <remarks>
    ///   Used for:
    ///     out wires
    ///     setresetcoils
    ///     asynchronous calls
    ///     memory access operations
    ///     referenceobjectowners
    ///     jumps and labels in LAD
    ///     nodes inside calls
    ///     nodes with system signatures
    ///   Source: CodeBlocks, Modules (as inputs for calls)
    /// </remarks>
    internal class AttributedReferenceObjectOwnerDependencyResolver<TSource, TConn> : AttributedBaseDependencyResolver<TSource, TConn>
        where TSource : class, ISourceElement, ISourceElementConnections<TConn>
    {
        /// <summary>
        /// Subclasses such as the output contact resolver build on this so the referenced object's
        /// signature always comes first.
        /// </summary>
        public AttributedReferenceObjectOwnerDependencyResolver(IFunctionalElementFactory feFactory,
            IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory) :
            base(feFactory, fSignatureFactory, fSignaturePartFactory)
        {
        }

        /// <summary>
        ///   Extends the base behaviour by adding the ReferenceObject's signature to the signature parts of the element.
        ///   For the case that the FElement has an Get or Set Ident and any IdentOwners, additional functional signature parts are added.
        /// </summary>
        /// <param name="fElement">The functional element.</param>
        public override void DefineSignatureContents(IFunctionalElement fElement)
        {
            // Elements that are not attributed for this source type are ignored and receive no
            // signature parts.
            var fElem = fElement as IAttributedFunctionalElement<TSource>;
            if (fElem != null)
            {
                // The referenced object's signature is added before the subclass parts, so it
                // stays the first element signature part whatever the subclass adds.
                Plain_AddReferenceObjectsSignatureContents(fElem);
                AttributedDefineSignatureContents(fElem);
            }
        }

        /// <summary>
        /// The cast to the reference object owner is unconditional, so an element mapped to this
        /// resolver without a referenced object throws here.
        /// </summary>
        private void Plain_AddReferenceObjectsSignatureContents(IAttributedFunctionalElement<TSource> fElement)
        {
            var localFElement = fElement as IFSignatureContentDefinable;
            if (localFElement != null)
            {
                // The referenced object's element signature has to be computed already, because
                // its value is taken as a part at this point.
                localFElement.AddSignaturePart(FSignatureType.ElementSignature, 
                    ((IReferenceObjectOwner)fElement).ReferencedObject.GetFElementFSignature(FSignatureType.ElementSignature).AsPart());
            }
        }
    }
}
