/*
 * Supplies impact elements for functional elements that call an instance data block:
 * HandlesElement accepts only elements implementing IInstanceDBCallUser, and the overridden
 * creation hook asks the factory for a DB-state impact element built from that element's instance
 * DB data access.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    /// <summary>
    /// Datenbaustein(g)
    /// </summary>
    internal class IDBImpactObjectCreator : DefaultImpactObjectCreator
    {
        public override bool HandlesElement(IFunctionalElement functionalElement)
        {
            return functionalElement is IInstanceDBCallUser;
        }

        protected override IFunctionalElement CreateAppropriateImpactFunctionalElement(
            ICodeBlockFunctionalElement parentFElement,
            IFunctionalElement declaringFElement)
        {
            return CreateDBStateFunctionalElementForIDB(parentFElement, declaringFElement);
        }


        private IFunctionalElement CreateDBStateFunctionalElementForIDB(
            ICodeBlockFunctionalElement parentFElement,
            IFunctionalElement declaringFElement)
        {
            // The cast relies on declaringFElement being an IInstanceDBCallUser, as HandlesElement
            // tests; any other element would throw InvalidCastException here.
            return m_FunctionalElementFactory.GetDBStateImpactFunctionalElement(
                parentFElement,
                declaringFElement,
                ((IInstanceDBCallUser) declaringFElement).CallInstanceDBDataAccess);
        }

        /// <summary>
        /// Both dependencies are passed straight to the base constructor; this class adds no fields
        /// of its own.
        /// </summary>
        public IDBImpactObjectCreator(SatelliteElementsCreatorProvider satelliteElementsCreatorProvider, IFunctionalElementFactory functionalElementFactory) : base(satelliteElementsCreatorProvider, functionalElementFactory)
        {
        }
    }
}
