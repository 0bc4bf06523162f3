/*
 * For each functional element, answers whether a reference, impact or called-block satellite
 * object is needed, and returns the ISatelliteObjectCreator for each of those three kinds. Every
 * Needs check has a matching Get method that takes the same element.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   interface ISatelliteElementsCreatorProvider
   {
      bool NeedsReferenceObject(IFunctionalElement functionalElement);
      
      bool NeedsImpactObject(IFunctionalElement functionalElement);
      
      bool NeedsCalledBlockObject(IFunctionalElement functionalElement);
      
      ISatelliteObjectCreator GetReferenceObjectCreator(IFunctionalElement functionalElement);

      ISatelliteObjectCreator GetImpactObjectCreator(IFunctionalElement functionalElement);

      ISatelliteObjectCreator GetCalledBlockObjectCreator(IFunctionalElement functionalElement);
  }
}
