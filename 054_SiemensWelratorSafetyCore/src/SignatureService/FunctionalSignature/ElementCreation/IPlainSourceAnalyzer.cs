namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   using Siemens.Welrator.Safety.Interface.FOM;

   internal interface IPlainSourceAnalyzer
   {
      /// <summary>
      /// Determines if the functional element tree is up to date with the source code of the F-Program.
      /// It's checked if additional information of the source code is already included by the functional element tree.
      /// For CFCs this check is mandatory because in the CFC editing process the source code download will not change the blockstate and the blocksignature.
      /// Additionally, it's necessary to consider whether an F-CPU was used for online collection because online collected source code is always different to the offline representation.
      /// </summary>
      /// <param name="fProgram"> F-Program</param>
      /// <returns>True, when the functional element tree is up to date with the source code otherwise false.</returns>
      bool IsTreeUpToDate(IFProgram fProgram);
   }
}
