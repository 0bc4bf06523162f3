/*
 * Declares one compensation step that takes all its inputs from an ICompensationContext and
 * reports its outcome as a bool.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Compensation.Compensators
{
   using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Compensation.Context;

   internal interface ISignatureCompensator
   {
      bool Compensate(ICompensationContext compensationContext);
   }
}
