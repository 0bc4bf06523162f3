/*
 * Base accessor for a block's name, type, target block and local code template, extended by both
 * cover accessors.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   public interface IBlockInfoAccessor
   {
      string GetName();
      BlockType GetBlockType();

      TargetBlocks LocalTargetBlock { get; }
      CodeTemplate LocalCodeContent { get; }
   }
}
