using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Import.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Import
{
    /// <summary>
    /// Handler class to provide TextLad import related instances.
    /// </summary>
    internal class TextLadDocumentImportHandler : ITextLadDocumentImportHandler
    {
        /// <summary>
        /// Single shared instance; the private constructor stops other instances from being made.
        /// </summary>
        public static ITextLadDocumentImportHandler Instance { get; } = new TextLadDocumentImportHandler();

        private TextLadDocumentImportHandler()
        {
        }

        /// <summary>
        /// Get the TextLad document importer.
        /// </summary>
        /// <returns>TextFld document type importer.</returns>
        public ITextLadDocumentImporter GetTextLadDocumentImporter()
        {
            // A new importer is returned on every call, so callers never share importer state.
            return new TextLadDocumentImporter();
        }
    }
}
