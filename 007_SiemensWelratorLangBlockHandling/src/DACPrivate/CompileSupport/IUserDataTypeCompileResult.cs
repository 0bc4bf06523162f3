using System.Collections.Generic;

namespace Siemens.Welrator.Lang.BlockHandling.DACPrivate.CompileSupport
{
    /// <summary>
    /// The user data type counterpart of IDataBlockCompileResult. It carries only errors and the
    /// OMSp blobs, with no start-value arrays.
    /// </summary>
    public interface IUserDataTypeCompileResult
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
        void SetOMSpBlobs (IList<byte[]> blobs);

        /// <summary>
        /// Sets what the generation of the block's configured (OMS+) types gave.
        /// </summary>
        /// <param name="result">The generation result.</param>
        void SetConfiguredTypesGenerationResult(IConfiguredTypesGenerationResult result);
    }
}
