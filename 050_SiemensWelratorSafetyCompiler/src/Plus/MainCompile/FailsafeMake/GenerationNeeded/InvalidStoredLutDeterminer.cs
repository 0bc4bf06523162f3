/*
 * Reports that a code block needs generating when it has a stored old block name lookup table and
 * any entry of that table, resolved against the block's direct references, has a null value.
 */
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.GenerationNeeded
{
  internal class InvalidStoredLutDeterminer : IGenerationNeededSelector
  {
    public bool GenerationNeeded(IFCodeBlock codeBlock, ICodedTree codedTree)
    {
      return codeBlock.HasOldBlockNameLookupTable && codeBlock.GetOldBlockNameLookupTable(codedTree.BlockReferenceResolver.GetBlockReferencesFor(codeBlock, BlockReferenceType.Direct), true).Any(t => t.Value == null);
    }
  }
}
