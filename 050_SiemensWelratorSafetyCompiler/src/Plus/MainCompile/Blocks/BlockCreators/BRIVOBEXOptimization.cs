/*
 * Switches debugging off for each F-block whose encapsulated block is a Plus code block and leaves
 * every other block untouched.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Blocks.BlockCreators
{
    internal class BRIVOBEXOptimization : IOptimizationConfigurator
    {
        #region IOptimizationConfigurator Members

        public void Optimize(IEnumerable<IFBlock> fBlocks)
        {
            foreach (var fBlock in fBlocks)
            {
                IPlusCodeBlock codeBlock;
                if (TryGetStandardBlock(fBlock, out codeBlock))
                {
                    codeBlock.DebugSwitch = DebugSwitch.Off;
                }
            }
        }
        #endregion

        private bool TryGetStandardBlock(IFBlock fBlock, out IPlusCodeBlock standardBlock)
        {
            // The as cast gives null when the extracted block is not an IPlusCodeBlock, so such
            // blocks return false instead of throwing.
            standardBlock = fBlock.ExtractEncapsulatedBlock<IBlock>() as IPlusCodeBlock;
            return (standardBlock != null);
        }
    }
}
