/*
 * Declares read-only access to a block's type, its target block and its code template.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.BlockTemplateDatas
{
  interface IBlockTemplateData
   {
    BlockType LocalBlockType { get; }
    
     TargetBlocks LocalTargetBlock { get; }

    CodeTemplate LocalCodeContent { get; }
  }
}
