/*
 * Bundles the inputs of one compensation run: the F-CPU, the old and new signature versions, the
 * signature types and objects to compensate, and a flag for checking recalculated old signatures
 * against those stored in blocks. The derived context adds signatures already calculated, per
 * object and signature type.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Compensation.Context
{
   using System.Collections.Generic;
   using Siemens.Welrator.Safety.Interface.FOM;
   using Siemens.Welrator.Safety.Interface.SignatureService;

   internal interface ICompensationContext
   {
      IFCpu FCpu { get; }

      FunctionalSignatureVersion OldFunctionalSignatureVersion { get; }

      FunctionalSignatureVersion NewFunctionalSignatureVersion { get; }

      IEnumerable<FunctionalSignatureType> FunctionalSignatureTypesToCompensate { get; }

      HashSet<IFObject> ObjectsToCompensate { get; }

      bool VerifyMatchOfNewlyCalculatedOldSignaturesWithStoredBlockSignature { get; }
   }

   internal interface IModifiedBlockCompensationContext : ICompensationContext
   {
      IDictionary<IFObject, IDictionary<FSignatureType, uint>> CalculatedCurrentSignatures { get; }
   }
}
