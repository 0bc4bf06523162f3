/*
 * Declares the entry points for signature compensation on an F-CPU.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Compensation
{
   using System.Collections.Generic;
   using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Compensation.Context;
   using Siemens.Welrator.Safety.Interface.FOM;
   using Siemens.Welrator.Safety.Interface.SignatureService;

   internal interface IFSignatureCompensationService
   {
      /// <summary>
      /// Its parameters carry the same data as the members of ICompensationContext, plus a
      /// CompensationTarget of the kind ICompensatorFactory takes.
      /// </summary>
      bool CompensateSignatures(IFCpu cpu, CompensationTarget compensationTarget, FunctionalSignatureVersion oldFunctionalSignatureVersion, FunctionalSignatureVersion newFunctionalSignatureVersion, IEnumerable<FunctionalSignatureType> functionalSignatureTypesToCompensate, bool verifyMatchOfNewlyCalculatedOldSignatureWithBlockStoredOne);

      /// <summary>
      /// Takes signatures per object keyed by signature type, the same shape as
      /// IModifiedBlockCompensationContext.CalculatedCurrentSignatures.
      /// </summary>
      bool CheckForAdaptationOfBlocksSignatureCompensation(IFCpu fCpu, IDictionary<IFObject, IDictionary<FSignatureType, uint>> blocksToCheckForCompensationWithSignatures);

      bool StoreCompensationInformationToKhpBlocks(IFCpu fCpu, FunctionalSignatureVersion oldFunctionalSignatureVersion);
   }
}
