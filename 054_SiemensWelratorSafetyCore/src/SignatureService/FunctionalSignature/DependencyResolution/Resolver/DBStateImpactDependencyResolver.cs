/*
 * Resolves a DB state element. The state takes its base element's element signature as its input.
 * An initial state also takes content from its referenced object. An exit state registers its
 * element signature as an impact signature on the parent code block. The element signature is
 * built from the IdentIdentity identity, an optional UDT interface part, and then the identity
 * value, negation property and signature list parts.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver
{
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;

    internal class DBStateImpactDependencyResolver : ImpactDependencyResolver
    {
        public DBStateImpactDependencyResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory)
            : base(feFactory, fSignatureFactory, fSignaturePartFactory)
        {
        }

        public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
        {
            var dbState = fElement as IDBState;

            // A state can be both initial and exit, in which case both branches run.
            if (dbState.IsInitialState)
            {
                this.AddReferenceObjectsSignatureContents(fElement);
            }

            if (dbState.IsExitState)
            {
                // For an exit state, the parent is expected to be a code block, because the cast
                // result is used without a null check.
                var codeBlock = parentFElement as ICodeBlockFunctionalElement;
                codeBlock.AddImpactSignature(fElement.GetFElementFSignature(FSignatureType.ElementSignature));
            }
        }

        public override void ResolveInputs(IFunctionalElement fElement)
        {
            // The state's input is the element signature of the base element it is a satellite of.
            var dbState = fElement as ISatelliteElement;
            fElement.AddReferencedSignature(dbState.BaseElement.GetFElementFSignature(FSignatureType.ElementSignature));
        }

        public override void DefineSignatureContents(IFunctionalElement fElement)
        {
            var defSign = fElement as IFSignatureContentDefinable;
            defSign.AddIdentityPart(IdentityType.Functionaldentity, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.IdentIdentity, fElement));

            var identOwner = (IIdentOwner)fElement;
            // The UDT interface part is added only for fail-safe idents. Because && binds tighter
            // than ||, a STRUCTURE operand always qualifies, while HasUdt is checked only for a
            // UDT operand. For example, a fail-safe UDT without HasUdt gets no such part.
            if (identOwner.HasIdent && identOwner.IdentDataAccess.IsFailSafe)
            {
                if (identOwner.IdentDataAccess.OperandType == TypeClass.STRUCTURE || identOwner.IdentDataAccess.OperandType == TypeClass.UDT && identOwner.IdentDataAccess.HasUdt)
                {
                    defSign.AddSignaturePart(FSignatureType.ElementSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.UdtInterface, fElement));
                }
            }

            // These three parts are added in every case, after the optional UDT interface part.
            defSign.AddSignaturePart(FSignatureType.ElementSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.IdentityValue, fElement));
            defSign.AddSignaturePart(FSignatureType.ElementSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.NegationProperty, fElement));
            defSign.AddSignaturePart(FSignatureType.ElementSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.SignatureList, fElement));
        }
    }
}
