using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    /// <summary>
    /// A key-value to culture mapping, which is part of the "[FileExtension].resource.xml" content.
    /// </summary>
    internal class ResourceDocumentContentPart
    {
        /// <summary>
        /// Text id that the parts reference through the attribute values.
        /// </summary>
        internal string Id { get; }

        internal ICollection<Resource> Resources { get; }
             
        internal ResourceDocumentContentPart(string id)
        {
            Id = id;
            Resources = new List<Resource>();
        }

        internal void AddResource(Resource resource)
        {
            Resources.Add(resource);
        }
    }
}
