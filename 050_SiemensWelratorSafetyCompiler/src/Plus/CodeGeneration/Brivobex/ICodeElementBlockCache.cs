using Siemens.Welrator.PlcLanguages.PLInterface.BRIVOBEXExternalInterfaces;
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    /// <summary>
    /// Provides access to a cache which provides access to every needes code element and adapter.
    /// </summary>
    internal interface ICodeElementBlockCache : IBlockInvalidator
    {
        /// <summary>
        /// Gets the failsafe root element.
        /// </summary>
        /// <param name="codeBlock">The code block.</param>
        /// <returns>The root <see cref="IFailsafeCodeElement"/> element contained in the cache.</returns>
        IFailsafeCodeElement GetFailsafeRoot(IFCodeBlock codeBlock);

        /// <summary>
        /// Gets the f coded BRIVOBEX statement replacer.
        /// </summary>
        /// <param name="codeBlock">The code block.</param>
        /// <returns>The adapter contained in the cache.</returns>
        IFCodedBrivobexStatementReplacer GetFCodedBrivobexStatementReplacerFor(IFCodeBlock codeBlock);

        /// <summary>
        /// Clears this instance.
        /// </summary>
        void Clear();
    }
}
