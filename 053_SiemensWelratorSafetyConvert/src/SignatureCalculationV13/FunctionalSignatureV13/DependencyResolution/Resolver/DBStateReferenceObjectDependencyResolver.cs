/*
 * After the base resolution, walks the reference object's local data elements and chains the DB
 * states among them: the first is marked initial, each later state references the previous state's
 * element signature, and the last is marked exit. The inner signature holds a local reference
 * position. Whether the first local data element is global then decides the rest: global adds a
 * parent reference position to the outer signature, and local adds an identity value directly to
 * the element signature.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.DependencyResolution.Resolver
{
	internal class DBStateReferenceObjectDependencyResolver : ReferenceObjectDependencyResolver
	{
		//============================================================

        public DBStateReferenceObjectDependencyResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory)
            : base(feFactory, fSignatureFactory, fSignaturePartFactory)
		{
		}

		//============================================================

		public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
		{
            base.ResolveSelf(parentFElement, fElement);

            // The loop below reads LocalDataElements from this result, so the element must be a
            // ReferenceObjectFunctionalElement.
            ReferenceObjectFunctionalElement referenceObjectFE = fElement as ReferenceObjectFunctionalElement;
            bool firstRefObj = true;
            IDBState lastDBState = null;
            IFunctionalElement prevDBState = null;
            // Example: for locals [A state, X other, B state, C state], A is initial, X is
            // skipped, B references A, C references B, and C is the exit. Non-state elements
            // neither break the chain nor join it.
            foreach (IReferenceObjectOwner referenceObject in referenceObjectFE.LocalDataElements)
            {
                IDBState dbStateFE = referenceObject as IDBState;
                if (dbStateFE != null)
                {
                    if (firstRefObj)
                    {
                        dbStateFE.IsInitialState = true;
                        firstRefObj = false;
                    }
                    else
                    {
                        ((IFunctionalElement) dbStateFE).AddReferencedSignature(prevDBState.GetFElementFSignature(FSignatureType.ElementSignature));
                    }

                    // The previous state is kept as an IFunctionalElement because the next state
                    // reads its element signature through that interface.
                    prevDBState = referenceObject as IFunctionalElement;
                    lastDBState = dbStateFE;
                }
            }

            // With no DB states among the locals, no flags are set and nothing is chained.
            if (lastDBState != null)
            {
                lastDBState.IsExitState = true;
            }

        }

		//============================================================

        public override void DefineSignatureContents(IFunctionalElement fElement)
        {
            IFSignatureContentDefinable fSigObj = fElement as IFSignatureContentDefinable;
            fSigObj.AddSignaturePart(FSignatureType.InnerSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.LocalRefPosition, fElement));
            // Index 0 is read directly, so at least one local data element is required, and only
            // that first element decides between the global and local cases.
            if (((ReferenceObjectFunctionalElement)fElement).LocalDataElements[0].IsGlobal)
            {
                // The parent must be a CodeBlockFunctionalElement; its dedicated reference handler
                // is passed to the factory as an extra argument.
                IReferenceHandler refHandler = ((CodeBlockFunctionalElement)fElement.ParentElement).DedicatedReferenceHandler;
                fSigObj.AddSignaturePart(FSignatureType.OuterSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.ParentRefPosition, fElement, refHandler));
            }
            else
            {
                // In the local case the identity goes straight into the element signature, and
                // this method adds nothing to the outer signature.
                fSigObj.AddSignaturePart(FSignatureType.ElementSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.IdentityValue, fElement));
            }
            // The inner and outer signatures are wrapped only after the steps above have filled
            // them.
            fSigObj.AddSignaturePart(FSignatureType.ElementSignature, fElement.GetFElementFSignature(FSignatureType.InnerSignature).AsPart());
            fSigObj.AddSignaturePart(FSignatureType.ElementSignature, fElement.GetFElementFSignature(FSignatureType.OuterSignature).AsPart());
                 }

		//============================================================

	}
}
