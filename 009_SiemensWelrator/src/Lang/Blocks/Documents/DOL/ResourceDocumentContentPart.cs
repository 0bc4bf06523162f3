using System.Collections.Generic;
using Siemens.Welrator.Lang.Blocks.Documents.DOLInternal;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    /// <summary>
    /// A key-value to culture mapping, which is part of the "[FileExtension].resource.xml" content.
    /// </summary>
    internal class ResourceDocumentContentPart : IResourceDocumentContentPart
    {
        /// <summary>
        /// Text id that the parts reference through the attribute values.
        /// </summary>
        public string Id { get; set; }

        public ICollection<IResource> Resources { get; }

        /// <summary>A part whose id is set later.</summary>
        internal ResourceDocumentContentPart()
            : this(null)
        {
        }
             
        internal ResourceDocumentContentPart(string id)
        {
            Id = id;
            Resources = new List<IResource>();
        }

        public void AddResource(IResource resource)
        {
            Resources.Add(resource);
        }
    }
}
