/*
 * Represents one output file of a block export, either the declaration file (.s7dcl) or the
 * resource file (.s7res), and produces its text lazily on first read of Content. The constructors
 * leave different fields set: one binds a director for the declaration text, one keeps the factory
 * for resource text, and one takes ready-made content. The resource file reads the parts that the
 * declaration's attribute builder adds to the resource content. When both documents share that
 * content object, the declaration content must be read first.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.Blocks.Documents.DOLInternal;
using Siemens.Welrator.Lang.Blocks.Documents.DACPrivate;
using Siemens.Welrator.Lang.Documents.DOLExternal;
using IIECPLObject = Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    /// <summary>
    /// Implementation of the Document interface for DOL Language
    /// </summary>
    internal class Document : IDocument
    {
        private readonly IIECPLObject m_BusinessLogicObject;
        private readonly IDocumentFactory m_DocumentFactory;
        private readonly ICoreObjectExtensionWrapper m_CoreObjectExtensionWrapper;
        private readonly IDirector m_Director;
        private readonly IResourceDocumentContent m_ResourceDocumentContent;
        /// <summary>
        /// Returns the file extension
        /// </summary>
        public string FileExtension { get; }
        /// <summary>
        /// Cache for Content; only a non-empty value counts as cached.
        /// </summary>
        private string m_Content;
        /// <summary>
        /// Returns the Content which is present the file
        /// </summary>
        public string Content
        {
            get
            {
                // An empty or null cache is rebuilt on every read, so an empty resource result is
                // recomputed each time.
                if (m_Content.IsNotNullOrEmpty())
                {
                    return m_Content;
                }
                // The extension comparison is exact and case-sensitive. Any other extension
                // returns whatever was stored, for example content passed to the constructor or
                // set later.
                if (FileExtension.Equals(".s7dcl"))
                {
                    m_Content = PrepareFileContent();
                }
                else if (FileExtension.Equals(".s7res"))
                {
                    m_Content = PrepareResFileContent();
                }
                return m_Content;
            }
            set
            {
                // A set value takes priority over generation, provided it is non-empty.
                m_Content = value;
            }
        }

        internal Document(string fileExtension, IDocumentFactory documentFactory, IResourceDocumentContent resourceDocumentContent, IIECPLObject businessLogicObject)
        {
            FileExtension = fileExtension;
            m_ResourceDocumentContent = resourceDocumentContent;
            // Only this constructor provides the director needed for .s7dcl content.
            m_Director = documentFactory.GetDirector(businessLogicObject, m_ResourceDocumentContent);
        }
        internal Document(string fileExtension, IDocumentFactory documentFactory, IResourceDocumentContent resourceDocumentContent)
        {
            FileExtension = fileExtension;
            m_ResourceDocumentContent = resourceDocumentContent;
            m_DocumentFactory = documentFactory;
        }
        /// <summary>
        /// A document whose content is already made (the text a block's exporter gives).
        /// </summary>
        internal Document(string fileExtension, string content)
        {
            FileExtension = fileExtension;
            m_Content = content;
        }
        internal Document(string fileExtension, IDocumentFactory udtDocumentFactory, IIECPLObject businessLogicObject)
        {
            FileExtension = fileExtension;
            m_BusinessLogicObject = businessLogicObject;
            m_CoreObjectExtensionWrapper = udtDocumentFactory.CoreObjectExtensionWrapper;
        }

        private string PrepareFileContent()
        {
            return m_Director.ConstructFileContent();
        }
        private string PrepareResFileContent()
        {
            // Without any resource parts, for example a block with no title or comment IDs, the
            // resource file is empty and no MLC builder is requested.
            if (m_ResourceDocumentContent.ResourceDocumentParts.Count == 0)
            {
                return string.Empty;
            }
            return m_DocumentFactory.GetMlcContentBuilder(m_BusinessLogicObject).PrepareContent(m_ResourceDocumentContent);
        }
    }
}
