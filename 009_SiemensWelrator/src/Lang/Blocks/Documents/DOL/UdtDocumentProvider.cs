using Siemens.Welrator.Lang.Documents.DOL;
using Siemens.Welrator.Lang.Documents.DOLExternal;
using System;
using System.IO;
using Siemens.Welrator.Lang.Platform.DOLInternal;
using Siemens.Welrator.Lang.Blocks.Documents.DOLInternal;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    /// <summary>
    /// UDT specific implementation of the 'IDocumentProvider'.
    /// </summary>
    internal class UdtDocumentProvider : IDocumentProvider
    {
        private readonly ICoreObject m_CoreObject;
        private readonly IIECPLObject m_BusinessLogicObject;
        private readonly ResourceDocumentContent m_ResourceDocumentContent;

        internal IDocumentFactory DocumentFactory { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="UdtDocumentProvider"/> class.
        /// </summary>
        /// <param name="coreObject">Represents the coreObject containing UDT business logic.</param>
        internal UdtDocumentProvider(ICoreObject coreObject)
        {
            // Deleted, deleting or TRef objects are rejected up front, before any builder reads
            // them.
            if (coreObject.IsDeleting || coreObject.IsDeleted || coreObject.IsTRef)
            {
                throw new ArgumentException("Invalid coreObject");
            }

            m_CoreObject = coreObject;
            m_BusinessLogicObject = IecplUtilities.GetIECPLObject(coreObject);
            DocumentFactory = new DocumentFactory();
            m_ResourceDocumentContent = new ResourceDocumentContent();
        }

        /// <summary>
        /// Retrieves the UDT Source file content via helper class.
        /// </summary>
        /// <returns>The generated UDT source file content as a <see cref="IDocumentRoot"/> object.</returns>
        public IDocumentRoot GetDocumentRoot()
        {
            // The block text must be built before the resource text, because building it fills
            // m_ResourceDocumentContent.
            string blockText = DocumentFactory.GetDirector(m_BusinessLogicObject, m_ResourceDocumentContent).ConstructFileContent();
            string resourceText = PrepareResFileContent();
            return GetDocumentRoot(blockText, resourceText);
        }

        /// <summary>
        /// Gets the resource to filecontent
        /// </summary>
        /// <returns> File content </returns>
        private string PrepareResFileContent()
        {
            // When no resource parts were collected, the resource document is empty instead of
            // being built.
            if (m_ResourceDocumentContent.ResourceDocumentParts.Count == 0)
            {
                return string.Empty;
            }
            return DocumentFactory.GetMlcContentBuilder(m_BusinessLogicObject).PrepareContent(m_ResourceDocumentContent);
        }

        /// <summary>
        ///  Get UdtDocumentRoot
        /// </summary>
        /// <param name="blockText">content of block</param>
        /// <param name="resourceText">content of resource file</param>
        /// <returns>Documents</returns>
        private IDocumentRoot GetDocumentRoot(string blockText, string resourceText)
        {
            Document s7dclfile = new Document(".s7dcl", blockText);

            Document res7file = new Document(".s7res", resourceText);

            IFolder documentFolder = DocumentFactory.GetFolder(m_CoreObject);

            // Both documents are always returned, even when the resource text is empty.
            IDocumentRoot docRoot = new DocumentRoot
            {
                DocumentFolder = documentFolder,
                Documents = new IDocument[] {s7dclfile, res7file}
            };

            return docRoot;
        }
    }
}
