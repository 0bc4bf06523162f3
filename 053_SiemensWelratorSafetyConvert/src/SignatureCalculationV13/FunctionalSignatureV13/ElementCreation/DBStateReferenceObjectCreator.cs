/*
 * Reference-object creator for elements whose reference-object type is DBStateReferenceObject. It
 * overrides the creation step so that the element comes from the factory's
 * GetDBReferenceObjectFunctionalElement.
 */
using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal class DbStateReferenceObjectCreator : DefaultReferenceObjectCreator
    {
        public DbStateReferenceObjectCreator(IFunctionalElementFactory functionalElementFactory)
            : base(functionalElementFactory)
        {
        }

        public override bool HandlesElement(IFunctionalElement functionalElement)
        {
            // Casts without a type check, so the element must implement IReferenceObjectOwner. Any
            // other element throws InvalidCastException instead of returning false.
            return ((IReferenceObjectOwner)functionalElement).GetReferenceObjectType() == FunctionalElementType.DBStateReferenceObject;
        }

        protected override IFunctionalElement CreateAppropriateReferenceObjectFunctionalElement(ICodeBlockFunctionalElement parentFElement, IFunctionalElement localDataElement)
        {
            return m_FunctionalElementFactory.GetDBReferenceObjectFunctionalElement(parentFElement, localDataElement);
        }
    }
}
