/*
 * Carries DataBlockCompileResult's errors, store point blobs, three start value blobs and
 * configured types result, read-only through IDataBlockCompileResultReader.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DACPrivate.CompileSupport;

namespace Siemens.Welrator.Lang.BlockHandling.DAC.CompileSupport
{
    /// <summary>
    /// Read only implementation of <see cref="IDataBlockCompileResultReader"/>
    /// </summary>
    internal class DataBlockCompileResultPayload : IDataBlockCompileResultReader
    {
        public IEnumerable<string> Errors { get; set; } = null!;
        public IList<byte[]> OMSpBlobs { get; set; } = null!;
        /// <summary>
        /// This is the result's byte array, which stays empty unless SetClassicBlob replaced it.
        /// </summary>
        public IEnumerable<byte> ClassicBlob { get; set; } = null!;
        public IEnumerable<byte> RetainBlob { get; set; } = null!;
        public IEnumerable<byte> VolatileBlob { get; set; } = null!;
        /// <summary>
        /// This has no initializer and stays null if SetConfiguredTypesGenerationResult was never
        /// called.
        /// </summary>
        public IConfiguredTypesGenerationResult ConfiguredTypesGenerationResult { get; set; }
    }
}
