/*
 * Links operand elements to their parent through system signatures. DefineSignatureContents adds
 * an operand data part to the operand's system signature. ResolveSelf passes that same system
 * signature to the parent as a referenced signature.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver
{
    /// <summary>
    /// Dependency resolve stragety class for Operand FE's
    /// </summary>
    internal class OperandDependencyResolver : BaseDependencyResolver
    {
        public OperandDependencyResolver(IFunctionalElementFactory feFactory,
                                         IFSignatureFactory fSignatureFactory,
                                         IFSignaturePartFactory fSignaturePartFactory) :
            base(feFactory, fSignatureFactory, fSignaturePartFactory) { }

        /// <summary>
        /// The parent only needs to be an IContainerFunctionalElement. The operand's system
        /// signature is listed among the parent's referenced signatures.
        /// </summary>
        public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
        {
            parentFElement.AddReferencedSignature(fElement.GetFElementFSignature(FSignatureType.SystemSignature));
        }

        public override void DefineSignatureContents(IFunctionalElement fElement)
        {
            // The result of the as-cast is used without a null check, so operand elements have to
            // implement IFSignatureContentDefinable. The single part added here is the operand
            // data part.
            IFSignatureContentDefinable fElementSigDef = fElement as IFSignatureContentDefinable;

            fElementSigDef.AddSignaturePart(FSignatureType.SystemSignature,
                                            FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.OperandData, fElement));
        }
    }
}
