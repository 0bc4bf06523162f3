using Siemens.Welrator.PlcLanguages.PLInterface.BRIVOBEXExternalInterfaces;
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    /// <summary>
    /// An element in the code element block cache.
    /// </summary>
    internal interface ICodeElementBlockCacheElement
    {
        /// <summary>
        /// Gets the iec plus root.
        /// </summary>
        /// <value>
        /// The iec plus root.
        /// </value>
        IFailsafeBrivobexStatementAdapter IecplRoot { get; }

        /// <summary>
        /// Gets the failsafe root.
        /// </summary>
        /// <value>
        /// The failsafe root.
        /// </value>
        IFailsafeCodeElement FailsafeRoot { get; }

        /// <summary>
        /// Gets the f coded BRIVOBEX statement replacer.
        /// </summary>
        /// <value>
        /// The f coded BRIVOBEX statement replacer.
        /// </value>
        IFCodedBrivobexStatementReplacer FCodedBrivobexStatementReplacer { get; }

        /// <summary>
        /// Invalidates this instance.
        /// </summary>
        void Invalidate();
    }
}
