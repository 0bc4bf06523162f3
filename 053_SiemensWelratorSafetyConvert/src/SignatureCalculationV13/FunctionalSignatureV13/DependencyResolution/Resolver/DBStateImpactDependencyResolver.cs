/*
 * Handles DB-state elements in the impact chain. ResolveInputs makes each state reference its base
 * element's element signature. ResolveSelf acts on IsInitialState and IsExitState, which
 * DBStateReferenceObjectDependencyResolver.ResolveSelf sets, so that resolver must run first for
 * the flags to hold. The initial state calls the inherited AddReferenceObjectsSignatureContents,
 * and the exit state's element signature becomes an impact signature of the parent code block.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.DependencyResolution.Resolver
{
	internal class DBStateImpactDependencyResolver : ImpactDependencyResolver
	{
		//============================================================

		public DBStateImpactDependencyResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory) : base(feFactory, fSignatureFactory, fSignaturePartFactory)
		{}

		//============================================================

		public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
		{
            IDBState dbStateFE = (IDBState)fElement;

			// A state can be both initial and exit: with a single DB state, the chaining loop
			// marks it first and also leaves it as the last, so both branches run.
			if(dbStateFE.IsInitialState)
			{
				AddReferenceObjectsSignatureContents(fElement);
			}

            if(dbStateFE.IsExitState)
            {
                // Here the parent must be a code-block element; an exit state under any other
                // parent throws InvalidCastException.
                ICodeBlockFunctionalElement codeBlockFunctionalElement = (ICodeBlockFunctionalElement)parentFElement;
                codeBlockFunctionalElement.AddImpactSignature(fElement.GetFElementFSignature(FSignatureType.ElementSignature));
            }
		}

		//============================================================

        public override void ResolveInputs(IFunctionalElement fElement)
        {
            ISatelliteElement satelliteElement = (ISatelliteElement)fElement;
            // The state references its base element's signature here, the opposite direction from
            // CalledBlockDependencyResolver, where the satellite's signature is handed to the
            // base.
            fElement.AddReferencedSignature(satelliteElement.BaseElement.GetFElementFSignature(FSignatureType.ElementSignature));
        }

		//============================================================

        public override void DefineSignatureContents(IFunctionalElement fElement)
        {
            IFSignatureContentDefinable fSigObj = fElement as IFSignatureContentDefinable;

            // The UDT part is added only when an ident exists and its operand type is UDT; the &&
            // short-circuit means IdentDataAccess is not read when HasIdent is false.
            if (((IIdentOwner)fElement).HasIdent && ((IIdentOwner)fElement).IdentDataAccess.OperandType == TypeClass.UDT)
            {
                fSigObj.AddSignaturePart(FSignatureType.ElementSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.UdtInterface, fElement));
            }
            fSigObj.AddSignaturePart(FSignatureType.ElementSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.NegationProperty, fElement));
            fSigObj.AddSignaturePart(FSignatureType.ElementSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.SignatureList, fElement));
        }
		//============================================================
	}
}
