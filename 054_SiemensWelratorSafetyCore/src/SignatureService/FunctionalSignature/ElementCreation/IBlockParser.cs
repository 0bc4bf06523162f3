/*
 * Declares parsing of a sequence of source elements into a code block functional element; the
 * coded and plain parser builders return instances of it.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   using System.Collections.Generic;
   using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
   using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Filter;

   internal interface IBlockParser
   {
      void ParseInstructions(ICodeBlockFunctionalElement blockFunctionalElement, IEnumerable<ISourceElement> instructions);
   }
}
