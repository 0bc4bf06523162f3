using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockHandling.DACPrivate.CompileSupport;

namespace Siemens.Welrator.Lang.BlockHandling.DAC.CompileSupport
{
    /// <summary>
    /// Comile result for data blocks for external plugin usage.
    /// </summary>
    public class DataBlockCompileResult : IDataBlockCompileResult
    {
        /// <summary>
        /// Every member below is an explicit interface implementation and is reachable only through
        /// IDataBlockCompileResult.
        /// </summary>
        private readonly List<string> m_Errors = new List<string>();
        private IList<byte[]> m_OMSpBlobs = new List<byte[]>();
        /// <summary>
        /// Empty arrays are the defaults so that a start-value blob that was never set still meets
        /// the reader's "at least byte[0]" rule.
        /// </summary>
        private byte[] m_VolatileBlob = Array.Empty<byte>();
        private byte[] m_ClassicBlob = Array.Empty<byte>();
        private byte[] m_RetainBlob = Array.Empty<byte>();
        private IConfiguredTypesGenerationResult m_ConfiguredTypesGenerationResult;

        /// <summary>
        /// Creates a payload that can be sent to S7 as a serialized object.
        /// </summary>
        /// <returns>The payload that can be sent to S7.</returns>
        object IDataBlockCompileResult.CreateCompileResultPayload()
        {
            // This passes the current references, not copies. A Set call made after this does not
            // change the returned payload, but logging an error does.
            return new DataBlockCompileResultPayload
            {
                Errors = m_Errors,
                OMSpBlobs = m_OMSpBlobs,
                ClassicBlob = m_ClassicBlob,
                RetainBlob = m_RetainBlob,
                VolatileBlob = m_VolatileBlob,
                ConfiguredTypesGenerationResult = m_ConfiguredTypesGenerationResult
            };
        }

        /// <summary>
        /// Logs a compile error mesage so it can be displayed to the user who initiated the compile process.
        /// </summary>
        /// <param name="compileMessage">The compile message to log</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="compileMessage"/> is null.</exception>
        void IDataBlockCompileResult.LogErrorMessage(string compileMessage)
        {
            if (compileMessage == null)
            {
                throw new ArgumentNullException(nameof(compileMessage));
            }
            m_Errors.Add(compileMessage);
        }

        bool IDataBlockCompileResult.HasErrors => m_Errors.Any();

        void IDataBlockCompileResult.SetOMSpBlobs(IList<byte[]> blobs) => m_OMSpBlobs = blobs;

        /// <summary>
        /// The blob setters do not check for null, so passing null here breaks the non-null
        /// guarantee that the default empty arrays provide.
        /// </summary>
        void IDataBlockCompileResult.SetClassicBlob(byte[] blob) => m_ClassicBlob = blob;

        void IDataBlockCompileResult.SetRetainBlob(byte[] blob) => m_RetainBlob = blob;

        void IDataBlockCompileResult.SetVolatileBlob(byte[] blob) => m_VolatileBlob = blob;

        void IDataBlockCompileResult.SetConfiguredTypesGenerationResult(IConfiguredTypesGenerationResult result) => m_ConfiguredTypesGenerationResult = result;
    }
}
