/*
 * Builds data-block state impact elements for functional elements whose ident resolves to a global
 * or multi-instance data-block member access. HandlesElement decides whether an element qualifies,
 * and the overridden CreateAppropriateImpactFunctionalElement passes that element's data access to
 * the factory held by the base class.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    /// <summary>
    /// Creates the element that records the effect on a data block's state, for elements that
    /// evtalin member of a global or multi-instance data block.
    /// </summary>
    class DBMemberImpactObjectCreator : DefaultImpactObjectCreator
    {
        public DBMemberImpactObjectCreator(SatelliteElementsCreatorProvider satelliteElementsCreatorProvider, IFunctionalElementFactory functionalElementFactory) : base(satelliteElementsCreatorProvider, functionalElementFactory)
        {
        }


        /// <summary>
        /// Returns true only when the element owns an ident, its data access is a
        /// DbMemberIdentDataAccess, and that access is global or multi-instance; every other case,
        /// including an element without an ident, returns false.
        /// </summary>
        public override bool HandlesElement(IFunctionalElement functionalElement)
        {
            if (functionalElement is IIdentOwner identOwner && identOwner.HasIdent)
            {
                if (identOwner.IdentDataAccess is DbMemberIdentDataAccess dbMemberIdentDataAccess)
                {
                    if (dbMemberIdentDataAccess.IsGlobal || dbMemberIdentDataAccess.IsMultiInstAccess)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        protected override IFunctionalElement CreateAppropriateImpactFunctionalElement(ICodeBlockFunctionalElement parentFElement, IFunctionalElement declaringFElement)
        {
            // The as-cast gives null for a non-IIdentOwner, and the next line dereferences it, so
            // declaringFElement must implement IIdentOwner.
            var declaringElement = declaringFElement as IIdentOwner;
            return CreateDBStateImpactFunctionalElement(parentFElement, declaringFElement, declaringElement.IdentDataAccess);
        }
        private IFunctionalElement CreateDBStateImpactFunctionalElement(ICodeBlockFunctionalElement parentFElement, IFunctionalElement declaringFElement, IIdentDataAccess identDataAccess)
        {
            // Uses the factory field inherited from the base class and passes the parent, the
            // declaring element and its data access through unchanged.
            return m_FunctionalElementFactory.GetDBStateImpactFunctionalElement(parentFElement, declaringFElement, identDataAccess);
        }

    }
}
