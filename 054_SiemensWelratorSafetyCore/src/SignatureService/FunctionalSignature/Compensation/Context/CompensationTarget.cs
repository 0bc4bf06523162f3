/*
 * Selects which plain blocks a compensation addresses; ICompensatorFactory takes it to choose a
 * compensator.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Compensation.Context
{
   public enum CompensationTarget
   {
      ConvertedPlainBlocks,
      UnlockedOrModifiedPlainBlocks
   }
}
