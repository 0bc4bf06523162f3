/*
 * Stages of element tree creation; values run from 0 for Uninitialized up to 4 for Resolved.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   internal enum CreationState
   {
      Uninitialized,
      FProgramInitialized,
      RuntimegroupAdded,
      FobAdded,
      Resolved
   }
}
