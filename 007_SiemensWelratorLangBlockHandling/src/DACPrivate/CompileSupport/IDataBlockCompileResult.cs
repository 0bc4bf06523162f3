using System.Collections.Generic;

namespace Siemens.Welrator.Lang.BlockHandling.DACPrivate.CompileSupport
{
    /// <summary>
    /// This is the writable data block result. Each Set call replaces the earlier value; nothing is
    /// appended.
    /// </summary>
    public interface IDataBlockCompileResult
    {
        /// <summary>
        /// Creates a payload that can be sent to S7 as a serialized object.
        /// </summary>
        /// <returns>The payload that can be sent to S7.</returns>
        object CreateCompileResultPayload();

        /// <summary>
        /// Logs a compile error mesage so it can be displayed to the user who initiated the compile process.
        /// </summary>
        /// <param name="compileMessage">The compile message to log</param>
        void LogErrorMessage(string compileMessage);

        /// <returns>Indicates if errors were logged via <see cref="LogErrorMessage"/>.</returns>
        bool HasErrors { get; }

        /// <summary>
        /// Sets the OMSPBlobs (only for store points, otherwise empty list.)
        /// </summary>
        /// <param name="blobs">The blobs</param>
        void SetOMSpBlobs(IList<byte[]> blobs);

        /// <summary>
        /// Sets the classic start values.
        /// </summary>
        /// <param name="blob">The start values.</param>
        void SetClassicBlob(byte[] blob);

        /// <summary>
        /// Sets the retain start values.
        /// </summary>
        /// <param name="blob">The start values.</param>
        void SetRetainBlob(byte[] blob);

        /// <summary>
        /// Sets the volatile start values.
        /// </summary>
        /// <param name="blob">The start values.</param>
        void SetVolatileBlob(byte[] blob);

        /// <summary>
        /// Sets what the generation of the block's configured (OMS+) types gave.
        /// </summary>
        /// <param name="result">The generation result.</param>
        void SetConfiguredTypesGenerationResult(IConfiguredTypesGenerationResult result);
    }
}
