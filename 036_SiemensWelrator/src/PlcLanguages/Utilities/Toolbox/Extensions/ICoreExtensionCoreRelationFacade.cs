using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions
{
  /// <summary>
  ///   Provides functionality regarding core relation handling.
  /// </summary>
  public interface ICoreExtensionCoreRelationFacade
  {
    /// <summary>
    ///   Gets the number of relations.
    /// </summary>
    /// <param name="coreObject">The core object.</param>
    /// <param name="relationId">The relation id.</param>
    /// <returns>Number of linked objects</returns>
    int GetLinkCount(ICoreObject coreObject, RelationId relationId);

    /// <summary>
    ///   Checks whether the given relation asses links
    /// </summary>
    /// <param name="coreObject">The core object.</param>
    /// <param name="relationId">The relation id.</param>
    /// <returns>
    ///   <c>true</c> if link exist; otherwise, <c>false</c>.
    /// </returns>
    bool HasLinks(ICoreObject coreObject, RelationId relationId);

    /// <summary>
    ///   Gets the first linked object regarding the specified relation.
    /// </summary>
    /// <param name="coreObject">The core object.</param>
    /// <param name="relationId">The relation id.</param>
    /// <param name="filterByTypes">
    ///   Optional list of type id's if specified, the object types
    ///   have to be exactly the same
    /// </param>
    /// <returns>
    ///   The first linked object
    /// </returns>
    ICoreObject GetFirstLinkedObject(ICoreObject coreObject, RelationId relationId, params TypeId[] filterByTypes);

    /// <summary>
    ///   Gets the last linked object regarding the specified relation.
    /// </summary>
    /// <param name="coreObject">The core object.</param>
    /// <param name="relationId">The relation id.</param>
    /// <param name="filterByTypes">
    /// Optional list of type id's if specified, the object types 
    /// have to be exactly the same
    /// </param>
    /// <returns>
    /// The last linked object
    /// </returns>
    ICoreObject GetLastLinkedObject(ICoreObject coreObject, RelationId relationId, params TypeId[] filterByTypes);

    /// <summary>
    ///   Enumerates the linked objects.
    /// </summary>
    /// <param name="coreObject">The core object.</param>
    /// <param name="relationId">The relation id.</param>
    /// <param name="includeTRefs">
    /// if set to <c>true</c> also T references are taken into account.
    /// </param>
    /// <returns>
    /// The linked core objects
    /// </returns>
    IEnumerable<ICoreObject> EnumerateLinkedObjects(ICoreObject coreObject, RelationId relationId, bool includeTRefs = false);

    /// <summary>
    ///   Enumerates the linked objects.
    /// </summary>
    /// <param name="coreObject">The core object.</param>
    /// <param name="relId">The relationship.</param>
    /// <param name="typeInfoFilter">
    /// Optional list of type info's if specified, the object types 
    /// have to be exactly the same
    /// </param>
    /// <returns>
    /// The linked core objects
    /// </returns>
    IEnumerable<ICoreObject> EnumerateLinkedObjects(ICoreObject coreObject, RelationId relId, params IObjectTypeInfo[] typeInfoFilter);

    /// <summary>
    /// Copies the object.
    /// </summary>
    /// <param name="newParent">The new parent.</param>
    /// <param name="objectToCopy">The object to copy.</param>
    /// <returns>the copied object (null otherwise)</returns>
    ICoreObject CopyObject(ICoreObject newParent, ICoreObject objectToCopy);
  }
}
