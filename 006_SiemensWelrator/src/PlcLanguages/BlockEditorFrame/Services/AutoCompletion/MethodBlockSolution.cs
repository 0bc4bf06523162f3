/*
 * Offers a block under its plain name, bypassing the namespace-aware display, while matching still
 * uses the legacy strategy's entity-name prefix test.
 */
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    internal class MethodBlockSolution : BlockSolution
    {
        public MethodBlockSolution(IBlockAccess access, FinishingBehaviour behaviour) 
            : base(access, behaviour, new LegacyAutoCompleteSolutionStrategy())
        {
        }

        public override string Name => DataObject.Name;
    }
}
