/*
 * Supplies two IBlockParser instances for coded sources: one for coded blocks, one for frame
 * blocks.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   internal interface ICodedBlockParserBuilder
   {
      IBlockParser GetCodedBlockParser();
      IBlockParser GetFrameBlockParser();
   }
}
