using Siemens.Welrator.PlcLanguages.PLInterface.BRIVOBEXExternalInterfaces;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    /// <summary>
    /// Adds access to failsafe and iecpl brivobex statements.
    /// </summary>
    internal interface IBrivobexStatementAdapter
    {
        /// <summary>
        /// Gets the failsafe BRIVOBEX statement adapter.
        /// </summary>
        /// <returns>The failsafe BRIVOBEX statement adapter.</returns>
        IFailsafeBrivobexStatementAdapter GetFailsafeBrivobexStatementAdapter();

        /// <summary>
        /// Gets the f coded BRIVOBEX statement replacer.
        /// </summary>
        /// <returns>The f coded BRIVOBEX statement replacer.</returns>
        IFCodedBrivobexStatementReplacer GetFCodedBrivobexStatementReplacer();
    }
}
