/*
 * Holds the parts of a resource document as a collection, with a method to append another part.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOLInternal
{
    internal interface IResourceDocumentContent
    {
        ICollection<IResourceDocumentContentPart> ResourceDocumentParts { get; }
        void AddResourceDocumentPart(IResourceDocumentContentPart resourceDocumentContentPart);
    }
}
