/*
 * Parameterless factory bundle for jump-label correction elements that adds nothing to its base
 * class.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.JumpLabelCorrectionElements
{
    internal class JumpLabelCorrectionElementFactories : CorrectionElementFactoriesBase
    {
        public JumpLabelCorrectionElementFactories()
        {
        }
    }
}
