/*
 * Supplies one shared DocumentWriter per process, backed by a new ExportFileHandler. The writer is
 * built lazily on the first call, and every later call returns the same instance.
 */
namespace Siemens.Welrator.Lang.Documents.DAC
{
    using System;

    using Siemens.Welrator.Lang.Documents.DACPrivate;

    internal class ExportFactory : IExportFactory
    {
        public IDocumentWriter CreateDocumentWriter()
        {
            return s_DocumentWriter.Value;
        }

        private static IExportFileHandler CreateExportFileHandler()
        {
            return new ExportFileHandler();
        }

        /// <summary>
        /// Lazy's default thread-safe mode runs the factory once even when first calls race.
        /// </summary>
        private static readonly Lazy<IDocumentWriter> s_DocumentWriter
            = new Lazy<IDocumentWriter>(() => new DocumentWriter(CreateExportFileHandler()));
    }
}
