/*
 * Turns plain source block content into the sequence of source elements that
 * IBlockParser.ParseInstructions and IFETreeCreator.AddCodeBlock take.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   using System.Collections.Generic;
   using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
   using Siemens.Welrator.Safety.Interface.TreeBuilder;

   internal interface IPlainInstructionsListBuilder
   {
      IEnumerable<ISourceElement> BuildInstructions(IPlainSourceBlockContent plainSourceBlockContent);
   }
}
