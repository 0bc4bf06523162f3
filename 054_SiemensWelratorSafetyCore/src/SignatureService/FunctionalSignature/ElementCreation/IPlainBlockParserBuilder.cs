/*
 * Supplies the IBlockParser for plain blocks, the counterpart of the coded builder.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   internal interface IPlainBlockParserBuilder
   {
      IBlockParser GetPlainBlockParser();
   }
}
