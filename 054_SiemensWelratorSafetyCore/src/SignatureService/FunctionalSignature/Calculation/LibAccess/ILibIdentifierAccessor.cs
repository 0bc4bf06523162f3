/*
 * Declares lookups that turn library content into signature values: a functional identifier and a
 * system version identifier, taken from a source element for macros and from identification data
 * for library calls.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess
{
   using Siemens.Welrator.Safety.Interface.SignatureService;
   using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
   using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
   internal interface ILibIdentifierAccessor
   {
      IFSignatureValue GetMacroFunctionalIdentifier(ISourceElement sourceElement);

      IFSignatureValue GetLibCallFunctionalIdentifier(IIdentDataAccess identDataAccess);
      /// <summary>
      /// Second way to reach a library call's functional identifier, keyed by a version GUID string
      /// instead of identification data.
      /// </summary>
      IFSignatureValue GetLibCallFunctionalIdentifier(string versionGuid);

      IFSignatureValue GetMacroSystemVersionIdentifier(ISourceElement sourceElement);

      IFSignatureValue GetLibCallSystemVersionIdentifier(IIdentDataAccess identDataAccess);
   }
}
