/*
 * Produces the pair of documents for one data block: the .s7dcl declaration text, built by the
 * director the factory supplies, and the .s7res resource text. Both are built from the same
 * ResourceDocumentContent. The director run fills that content, so the block text must be built
 * before the resource text is prepared. The factory sits in a settable property, so a different
 * factory can be swapped in after construction.
 */
using Siemens.Welrator.Lang.Documents.DOL;
using Siemens.Welrator.Lang.Documents.DOLExternal;
using Siemens.Welrator.Lang.Documents.DOLInternal.Projects;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    internal class DataBlockDocumentProvider : IDocumentProvider
    {
        private readonly IIECPLObject m_BusinessLogicObject;
        private readonly ResourceDocumentContent m_ResourceDocumentContent;
        internal IDocumentFactory DocumentFactory { get; set; }

        internal DataBlockDocumentProvider(ICoreObject coreObject)
        {
            // Objects that are being deleted, are already deleted, or are TRefs are rejected with
            // an ArgumentException before any other work is done.
            if(coreObject.IsDeleting || coreObject.IsDeleted || coreObject.IsTRef)
            {
                throw new ArgumentException("Invalid coreObject");
            }

            m_BusinessLogicObject = coreObject.GetIECPLObject();
            DocumentFactory = new DocumentFactory();
            m_ResourceDocumentContent = new ResourceDocumentContent();
        }

        public IDocumentRoot GetDocumentRoot()
        {
            // The director has to run first, because building the block text is what adds the
            // resource parts PrepareResFileContent reads.
            string blockText = DocumentFactory.GetDirector(m_BusinessLogicObject, m_ResourceDocumentContent).ConstructFileContent();

            string resourceText = PrepareResFileContent();

            return GetDocumentRoot(blockText, resourceText);
        }

        private string PrepareResFileContent()
        {
            // Return empty string when ResourceDocumentParts is empty
            if (m_ResourceDocumentContent.ResourceDocumentParts.Count == 0)
            {
                return string.Empty;
            }

            // The MLC content builder is only requested when at least one resource part exists.
            return DocumentFactory.GetMlcContentBuilder(m_BusinessLogicObject).PrepareContent(m_ResourceDocumentContent);
        }

        private IDocumentRoot GetDocumentRoot(string blockText, string resourceText)
        {
            // Both documents are always returned; the .s7res document is included even when its
            // text is empty.
            Document sourceDocument = new Document(".s7dcl", blockText);
            Document resourceDocument = new Document(".s7res", resourceText);

            DocumentRoot documentRoot = new DocumentRoot();
            documentRoot.DocumentFolder = null;
            documentRoot.Documents = new IDocument[] {sourceDocument, resourceDocument};

            return documentRoot;
        }
    }
}
