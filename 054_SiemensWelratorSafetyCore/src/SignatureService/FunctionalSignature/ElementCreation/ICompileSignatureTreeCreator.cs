/*
 * Extends IFETreeCreator with an AddCodeBlock overload for an F code block that returns a compile
 * signature code block element.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
   using Siemens.Welrator.Safety.Interface.FOM;

   internal interface ICompileSignatureTreeCreator : IFETreeCreator
   {
      ICompileSignatureCodeBlockFunctionalElement AddCodeBlock(IFCodeBlock sourceBlock);
   }
}
