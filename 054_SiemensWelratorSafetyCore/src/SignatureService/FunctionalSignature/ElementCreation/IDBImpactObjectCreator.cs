/*
 * Builds impact elements for functional elements that implement IInstanceDBCallUser, by overriding
 * the default creator's impact-element step with a DB-state impact element.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    internal class IDBImpactObjectCreator : DefaultImpactObjectCreator
    {
        public IDBImpactObjectCreator(SatelliteElementsCreatorProvider satelliteElementsCreatorProvider, IFunctionalElementFactory functionalElementFactory)
            : base(satelliteElementsCreatorProvider, functionalElementFactory)
        {
        }

        /// <summary>
        /// Only elements implementing IInstanceDBCallUser are claimed, so other elements are left
        /// to other creators.
        /// </summary>
        public override bool HandlesElement(IFunctionalElement functionalElement)
        {
            return functionalElement is IInstanceDBCallUser;
        }

        protected override IFunctionalElement CreateAppropriateImpactFunctionalElement(ICodeBlockFunctionalElement parentFElement, IFunctionalElement declaringFElement)
        {
            return CreateDBStateFunctionalElementForIDB(parentFElement, declaringFElement);
        }

        private IFunctionalElement CreateDBStateFunctionalElementForIDB(ICodeBlockFunctionalElement parentFElement, IFunctionalElement declaringFElement)
        {
            // The cast throws InvalidCastException if declaringFElement does not implement
            // IInstanceDBCallUser. Its CallInstanceDBDataAccess is passed to the factory alongside
            // the parent and declaring elements.
            return m_FunctionalElementFactory.GetDBStateImpactFunctionalElement(parentFElement, declaringFElement, ((IInstanceDBCallUser)declaringFElement).CallInstanceDBDataAccess);
        }
    }
}
