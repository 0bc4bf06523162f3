/*
 * Declares queries over simple identification data for periphery: one signature value for the
 * periphery identification and one for its address, the F-module the data lead to, and whether
 * they denote F-periphery.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess
{
   using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
   using Siemens.Welrator.Safety.Interface.FOM;
   using Siemens.Welrator.Safety.Interface.SignatureService;

   internal interface IPeripheryIdentificationAccessor
   {
      IFSignatureValue GetPeripheryIdentification(ISimpleAccessIdentDataAccess identDataAccess);
      IFSignatureValue GetAddressIdentification(ISimpleAccessIdentDataAccess identDataAccess);

      IFModule GetFModule(ISimpleAccessIdentDataAccess identDataAccess);

      bool IsFPeriphery(ISimpleAccessIdentDataAccess identDataAccess);
   }
}
