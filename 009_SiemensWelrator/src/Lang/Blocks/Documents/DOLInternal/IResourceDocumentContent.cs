using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOLInternal
{
    internal interface IResourceDocumentContent
    {
        /// <summary>
        /// The parts are collected into this collection and read from it.
        /// </summary>
        ICollection<DOL.ResourceDocumentContentPart> ResourceDocumentParts { get; }
        void AddResourceDocumentPart(DOL.ResourceDocumentContentPart resourceDocumentContentPart);
    }
}
