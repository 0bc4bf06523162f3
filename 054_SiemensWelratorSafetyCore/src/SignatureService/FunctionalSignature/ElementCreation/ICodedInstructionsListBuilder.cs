/*
 * Turns a coded instruction block into the sequence of source elements that
 * IBlockParser.ParseInstructions takes.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   using System.Collections.Generic;
   using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
   using Siemens.Welrator.Safety.Interface.Trees.Coded;

   internal interface ICodedInstructionsListBuilder
   {
      IEnumerable<ISourceElement> BuildInstructions(IInstructionBlock instructionBlock);
   }
}
