using System.Collections.Generic;
namespace Siemens.Welrator.Lang.Blocks.Documents.DOLInternal
{
   /// <summary>
   /// Represents a resource document content part.
   /// </summary>
   internal interface IResourceDocumentContentPart
   {
      /// <summary>
      /// Gets or sets the id of the document content.
      /// </summary>
      string Id { get; set; }

      /// <summary>
      /// Gets the resources collection of the resource document content.
      /// </summary>
      ICollection<IResource> Resources { get; }

      /// <summary>
      /// Adds a resource to the Resources collection
      /// </summary>
      /// <param name="resource">The <see cref="IResource"/> object.</param>
      void AddResource(IResource resource);
   }
}
