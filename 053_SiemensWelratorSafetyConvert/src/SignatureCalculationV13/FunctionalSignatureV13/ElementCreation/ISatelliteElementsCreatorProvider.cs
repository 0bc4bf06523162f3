/*
 * Decides for each functional element which of three kinds of satellite object it needs:
 * reference, impact or called block. For each kind it hands out the matching creator. Each Needs
 * method pairs with one Get…Creator method of the same kind.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal interface ISatelliteElementsCreatorProvider
    {
        bool NeedsReferenceObject(IFunctionalElement functionalElement);

        bool NeedsImpactObject(IFunctionalElement functionalElement);

        bool NeedsCalledBlockObject(IFunctionalElement functionalElement);

        ISatelliteObjectCreator GetReferenceObjectCreator(IFunctionalElement functionalElement);

        ISatelliteObjectCreator GetImpactObjectCreator(IFunctionalElement functionalElement);

        ISatelliteObjectCreator GetCalledBlockObjectCreator(IFunctionalElement functionalElement);
    }
}
