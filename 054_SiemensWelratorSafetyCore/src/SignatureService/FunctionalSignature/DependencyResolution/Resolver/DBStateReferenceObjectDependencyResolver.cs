/*
 * Links the DBState entries of a reference-object block into a chain and defines the block's own
 * signature layout. ResolveSelf first runs the base resolution and then walks the block's local
 * data elements in order. The first DBState becomes the initial state, each later one references
 * the element signature of the state before it, and the last one becomes the exit state.
 * DefineSignatureContents builds identity, inner and outer parts, then combines the inner and
 * outer signatures into the element signature.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver
{
    /// <summary>
    /// Resolver der im Fall der DBState Elemente die Funktionalitaet zum Festlgen des speziellen DBStates (letzter und naechster Zustand )
    /// beinhaltet.
    /// </summary>
    class DBStateReferenceObjectDependencyResolver : ReferenceObjectDependencyResolver
    {
        /// <summary>
        /// Passes the three factories to the base resolver unchanged and keeps no state of its own.
        /// </summary>
        public DBStateReferenceObjectDependencyResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory)
            : base(feFactory, fSignatureFactory, fSignaturePartFactory)
        { }

        public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
        {
            // The base resolution runs before the state chain is built, so the reference-object
            // work of the base class is done first.
            base.ResolveSelf(parentFElement, fElement);

            // fElement must be an IReferenceObjectFunctionalElement for the loop below to run.
            IReferenceObjectFunctionalElement currentDBStateBlock = fElement as IReferenceObjectFunctionalElement;
            bool isFirstDbState = true;
            IDBState previousState = null;
            // previousState and prevStateElement point to the same last-seen DBState, held through
            // its two interfaces.
            IFunctionalElement prevStateElement = null;

            //last DBState hinzufuegen
            foreach (IReferenceObjectOwner dbState in currentDBStateBlock.LocalDataElements)
            {
                // Entries that are not IDBState are skipped and leave the chain untouched, so a
                // state links to the nearest earlier state, not to the entry just before it.
                IDBState state = dbState as IDBState;
                if (state != null)
                {
                    if (isFirstDbState)
                    {
                        state.IsInitialState = true;
                        isFirstDbState = false;
                    }
                    else
                    {
                        (state as IFunctionalElement).AddReferencedSignature(prevStateElement.GetFElementFSignature(FSignatureType.ElementSignature));
                    }
                    // Example: states A, B and C make A initial, B reference A, C reference B, and
                    // C the exit state. A single state is both initial and exit.
                    prevStateElement = dbState as IFunctionalElement;
                    previousState = state;
                }
            }
            // With no DBState in the list, no state is marked as initial or as exit.
            if (previousState != null) { previousState.IsExitState = true; }
        }
        public override void DefineSignatureContents(IFunctionalElement fElement)
        {
            IFSignatureContentDefinable definableFElement = fElement as IFSignatureContentDefinable;
            // The identity comes from the element name part.
            definableFElement.AddIdentityPart(IdentityType.Functionaldentity, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.FElementName, fElement));
            definableFElement.AddSignaturePart(FSignatureType.InnerSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.LocalRefPosition, fElement));
            // Only the first local data element decides the branch, so the list must hold at least
            // one entry.
            if ((fElement as IReferenceObjectFunctionalElement).LocalDataElements[0].IsGlobal)
            {
                // In the global case the parent must be a CodeBlockFunctionalElement, and its
                // dedicated reference handler is handed to the factory for the parent reference
                // position part.
                IReferenceHandler refHandler = (fElement.ParentElement as CodeBlockFunctionalElement).DedicatedReferenceHandler;
                definableFElement.AddSignaturePart(FSignatureType.OuterSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.ParentRefPosition, fElement, refHandler));
            }
            else
            {
                // A non-global state instead puts its identity value straight into the element
                // signature, ahead of the inner and outer parts added below.
                definableFElement.AddSignaturePart(FSignatureType.ElementSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.IdentityValue, fElement));
            }
            // The element signature ends with the inner signature and then the outer signature as
            // parts. In the non-global case the outer signature receives no part from this method.
            definableFElement.AddSignaturePart(FSignatureType.ElementSignature, fElement.GetFElementFSignature(FSignatureType.InnerSignature).AsPart());
            definableFElement.AddSignaturePart(FSignatureType.ElementSignature, fElement.GetFElementFSignature(FSignatureType.OuterSignature).AsPart());
        }
    }
}
