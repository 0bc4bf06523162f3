namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   using System.Collections.Generic;

   internal interface IOperandContext<out TOperand>
   {
      /// <summary>
      /// Gets all the operands
      /// </summary>
      IEnumerable<TOperand> Operands { get; }
   }
}
