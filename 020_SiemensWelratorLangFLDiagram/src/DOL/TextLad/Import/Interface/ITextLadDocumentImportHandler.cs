namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Import.Interface
{
    using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal;


    /// <summary>
    /// Entry point that hands out TextLAD document importers.
    /// </summary>
    internal interface ITextLadDocumentImportHandler
    {
        /// <summary>
        /// Creates a new Prime TextLAD importer.
        /// </summary>
        ITextLadDocumentImporter GetTextLadDocumentImporter();
    }
}
