using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.LoopEndCorrectionElements
{
    /// <summary>
    /// Factorisation for loop end correction
    /// </summary>
    internal class LoopEndFactories : CorrectionElementFactoriesBase
    {
    }
}
