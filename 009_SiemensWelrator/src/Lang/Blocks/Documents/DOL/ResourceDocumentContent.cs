using System.Collections.Generic;
using Siemens.Welrator.Lang.Blocks.Documents.DOLInternal;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    /// <summary>
    /// Represents the document content, which can have a <see cref="ResourceDocumentContentPart"/> for each resource document content section
    /// (i.e. block defined title).
    /// It is intended to hold the necessary data for creating the "[FileExtension].resource.xml" content.
    /// </summary>
    internal class ResourceDocumentContent : IResourceDocumentContent
    {
        /// <summary>
        /// Parts are kept in insertion order; duplicates of the same id are not checked.
        /// </summary>
        public ICollection<IResourceDocumentContentPart> ResourceDocumentParts { get; }
            
        internal ResourceDocumentContent()
        {
            ResourceDocumentParts = new List<IResourceDocumentContentPart>();
        }

        public void AddResourceDocumentPart(IResourceDocumentContentPart resourceDocumentContentPart)
        {
            ResourceDocumentParts.Add(resourceDocumentContentPart);
        }
    }
}
