namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   using Siemens.Welrator.Safety.Interface.FOM;

   /// <summary>
   /// Pairs an up-to-date check with the call that records the current state after a build.
   /// </summary>
   internal interface IPlainTreeIsUpToDateCheck
   {
      /// <summary>
      /// Determines if the element tree for a fprogram is up to date
      /// </summary>
      bool IsTreeUpToDate(IFProgram fProgram);

      /// <summary>
      /// Sets the current state of a fProgram
      /// </summary>
      void SetCurrentState(IFProgram fProgram);
   }
}
