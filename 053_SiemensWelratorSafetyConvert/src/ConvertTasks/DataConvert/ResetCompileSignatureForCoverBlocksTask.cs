using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.DataConvert
{
    /// <summary>
    /// Clears the stored compile signature of safety-origin cover code blocks in the Plus group, so
    /// they no longer carry a signature from before the upgrade.
    /// </summary>
    internal class ResetCompileSignatureForCoverBlocksTask : BaseConvertTask<IMainConvertContext>
    {
        private void Convert(IEnumerable<IFBlock> fBlocks)
        {
            // Only code blocks are considered; data blocks in AllFBlocks are filtered out by
            // OfType.
            foreach (var fCodeBlock in fBlocks.OfType<IFCodeBlock>())
            {
                // All six conditions must hold; a block without a compile signature is left
                // untouched, so it does not get a zero it never had.
                if (fCodeBlock.IsPlusBlock &&
                    fCodeBlock.HasBlockExtension &&
                    fCodeBlock.FBlockExtension.Group == BlockGroup.Plus &&
                    fCodeBlock.FBlockExtension.Role == BlockMainRole.Cover &&
                    fCodeBlock.FBlockExtension.Origin == BlockOrigin.Safety &&
                    fCodeBlock.HasCompileSignature)
                {
                    fCodeBlock.CompileSignature = 0;
                }
            }
        }

        public override void Run()
        {
            Convert(Context.AllFBlocks);
        }
    }
}
