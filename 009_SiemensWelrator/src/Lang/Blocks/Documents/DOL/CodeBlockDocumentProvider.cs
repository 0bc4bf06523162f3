/*
 * Builds the document root for a code block. The block is exported through its ICodeBlockExporter
 * language service, and the exported block text and resource text become two documents with the
 * ".s7dcl" and ".s7res" extensions.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Documents.DOL;
using Siemens.Welrator.Lang.Documents.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
	internal class CodeBlockDocumentProvider : IDocumentProvider
	{
        private readonly ICoreObject m_CoreObject;
        private readonly IIECPLObject m_CodeBlock;

        internal CodeBlockDocumentProvider(ICoreObject coreObject)
        {
            // Objects that are being deleted, already deleted, or IsTRef are rejected before any
            // export state is taken.
            if (coreObject.IsDeleting || coreObject.IsDeleted || coreObject.IsTRef)
            {
                throw new ArgumentException("Invalid coreObject");
            }

            m_CoreObject = coreObject;
            m_CodeBlock = coreObject.GetIECPLObject();
        }

        public IDocumentRoot GetDocumentRoot()
        {
            // The export runs anew on every call; nothing is cached between calls.
            var blockContent = InternalUtilities.GetLanguageService<ICodeBlockExporter>(m_CodeBlock).Export();
            IDocument blockFile = new Document(".s7dcl", blockContent.BlockText);

            IDocument resFile = new Document(".s7res", blockContent.ResourceText);

            // The block document comes first and the resource document second; the root has no
            // folder.
            return GetCodeBlockDocumentRoot(blockFile, resFile);
        }

        private IDocumentRoot GetCodeBlockDocumentRoot(params IDocument[] blockDocuments)
        {
            return new DocumentRoot()
            {
                DocumentFolder = null,
                Documents = blockDocuments,
            };
        }
	}
}
