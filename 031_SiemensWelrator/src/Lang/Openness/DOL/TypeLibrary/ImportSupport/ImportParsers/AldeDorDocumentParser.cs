/*
 * Reads the type name of an XML library document. A new library information provider locates the
 * relevant XML node of the file and derives library type information from that node, and the
 * parser returns its instance name.
 */
using Siemens.Welrator.Lang.Openness.DOL.DOL.Openness.TypeLibrary.Utility;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport.ImportParsers
{
    /// <summary>
    /// Provides type information by parsing an XML file
    /// </summary>
    internal class AldeDorDocumentParser : IImportParser
    {
        #region Constants

        private readonly IDocumentHandlerFactory m_DocumentHandlerFactory;
        #endregion

        #region Constructors

        public AldeDorDocumentParser(IDocumentHandlerFactory documentHandlerFactory)
        {
            m_DocumentHandlerFactory = documentHandlerFactory;
        }
        #endregion

        #region Implementation of IImportParser

        /// <summary>
        /// Parses the specified full document URL.
        /// </summary>
        /// <param name="fullFilePath">The full document URL.</param>
        /// <returns></returns>
        string IImportParser.Parse(string fullFilePath)
        {

            ILibraryInformationProvider provider = m_DocumentHandlerFactory.CreateLibraryInformationProvider();
            System.Xml.XmlNode xmlCxpFileNode;
            // Only the out node is used here, and it is passed straight to GetLibInformation.
            provider.IsBlockXmlFile(fullFilePath, out xmlCxpFileNode);
            LibraryTypeInfo libInfo = provider.GetLibInformation(xmlCxpFileNode);
            return libInfo.InstanceName;
        }
        #endregion
    }
}
