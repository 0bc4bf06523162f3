/*
 * A reference-object creator variant that accepts only owners whose reference object type is
 * DBStateReferenceObject, and builds their reference objects through the factory's DB reference
 * object method.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
	class DbStateReferenceObjectCreator : DefaultReferenceObjectCreator
	{
		public DbStateReferenceObjectCreator(IFunctionalElementFactory functionalElementFactory) : base(functionalElementFactory)
		{
		}

		public override bool HandlesElement(IFunctionalElement functionalElement)
		{
			// The direct cast throws InvalidCastException for elements that do not implement
			// IReferenceObjectOwner.
			return ((IReferenceObjectOwner)functionalElement).GetReferenceObjectType() == FunctionalElementType.DBStateReferenceObject;
		}

		protected override IFunctionalElement CreateAppropriateReferenceObjectFunctionalElement(ICodeBlockFunctionalElement parentFElement, IFunctionalElement localDataElement)
		{
			return m_FunctionalElementFactory.GetDBReferenceObjectFunctionalElement(parentFElement, localDataElement);
		}
	}
}
