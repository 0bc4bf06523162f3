/*
 * Holds what CodeBlockCompileResult.CreateCompileResultPayload hands out, read-only through
 * ICodeBlockCompileResultReader.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DACPrivate.CompileSupport;

namespace Siemens.Welrator.Lang.BlockHandling.DAC.CompileSupport
{
    /// <summary>
    /// Read only implementation of <see cref="ICodeBlockCompileResultReader"/>
    /// </summary>
    internal class CodeBlockCompileResultPayload : ICodeBlockCompileResultReader
    {
        /// <summary>
        /// This is the result's own error list, not a copy, so errors logged afterwards also appear
        /// here.
        /// </summary>
        public IEnumerable<string> Errors { get; set; }
        public IConfiguredTypesGenerationResult ConfiguredTypesGenerationResult { get; set; }
    }
}
