using System;
using System.Runtime.Serialization;

namespace Siemens.Welrator.Lang.BlockInterface
{
    /// <summary>
    /// An error occurred while exporting or importing data.
    /// </summary>
    [Serializable]
    internal sealed class ExportImportException : BlockInterfaceException
    {
        /// <summary>
        /// Internal and sealed, so code outside this assembly can only catch it as a
        /// BlockInterfaceException.
        /// </summary>
        public ExportImportException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Use when a lower-level read or write failure caused the export or import to fail; that
        /// failure is kept as the inner exception.
        /// </summary>
        public ExportImportException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the ExportImportException class when serializing
        /// </summary>
        /// <param name="info">Object containing serialized data</param>
        /// <param name="context">Streaming context</param>
        private ExportImportException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }

        /// <summary>
        /// Initialize
        /// </summary>
        private ExportImportException() { }

    }
}
