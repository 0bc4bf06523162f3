/*
 * Hands out the compensation workers: an ISignatureCompensator chosen per F-CPU and
 * CompensationTarget, and a storer for compensation information at Khp blocks.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Compensation.Factory
{
   using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Compensation.Compensators;
   using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Compensation.Context;
   using Siemens.Welrator.Safety.Interface.FOM;

   internal interface ICompensatorFactory
   {
      ISignatureCompensator GetCompensator(IFCpu fCpu, CompensationTarget compensationTarget);

      IKhpBlocksCompensationInformationStorer CreateKhpBlocksCompensationInformationStorer();
   }
}
