/*
 * Declares storing of compensation information for one old signature version at blocks of an
 * F-CPU, where the caller's predicate picks which blocks count as relevant.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Compensation.Compensators
{
   using System;
   using Siemens.Welrator.Safety.Interface.FOM;
   using Siemens.Welrator.Safety.Interface.SignatureService;

   internal interface IKhpBlocksCompensationInformationStorer
   {
      void StoreKhpInfoAtRelevantBlocks(IFCpu fCpu, FunctionalSignatureVersion functionalSignatureVersionToCompensate, Func<IFBlock, bool> blockRelevancyCheck);
   }
}
