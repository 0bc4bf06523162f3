using Siemens.Welrator.Lang.Openness.DOL.DOL.Openness.TypeLibrary.Utility;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport.ImportParsers
{
    /// <summary>
    /// Provides correct import parser based on the document extension
    /// </summary>
    internal class ImportParserProvider : IImportParserProvider
    {
        #region Private data fields

        private readonly IDocumentHandlerFactory m_DocumentHandlerFactory;
        #endregion

        #region Constructors

        public ImportParserProvider(IDocumentHandlerFactory documentHandlerFactory)
        {
            m_DocumentHandlerFactory = documentHandlerFactory;
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Gets the import parser.
        /// </summary>
        /// <param name="documentExtension">The document extension.</param>
        /// <returns></returns>
        IImportParser IImportParserProvider.GetImportParser(string documentExtension)
        {
            // The match is case-sensitive, so callers must pass the extension in upper case
            // without the dot, e.g. "BRIVOBEX" rather than ".brivobex".
            switch (documentExtension)
            {
                case "XML":
                    return new AldeDorDocumentParser(m_DocumentHandlerFactory);

                case "S7DCL":
                case "BRIVOBEX":
                case "AWL":
                case "UDT":
                    return new TextDocumentParser();

                case "NVT":
                    return new NVTDocumentParser();

                // An unknown extension gives null, so callers must check for it before parsing.
                default:
                    return null;


            }
        }
        #endregion
    }
}
