using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.Lang.Online.Adapters
{
  using System.Collections.Generic;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.ObjectFrame.Meta;
  using Siemens.Automation.ObjectFrame.Notification;

  /// <summary>
  /// Instances of this interface are able to provide information about observed data model changes.
  /// </summary>
  /// <typeparam name="TObject">OMS object representing SPL domain object.</typeparam>
  internal interface IModelChangeFilter<TObject>
  {
    /// <summary>
    /// Gets a collection of model change types observed.
    /// </summary>
    ModelChangeTypes ObservedChanges { get; }

    /// <summary>
    /// Gets collection of the observed object types.
    /// </summary>
    IEnumerable<TypeId> ObservedObjectTypes { get; }

    /// <summary>
    /// Checks and updates the cause of the changes.
    /// </summary>
    /// <param name="changedObjectId">Identifier of changed DOL object.</param>
    /// <param name="modelChanges">Model changes that happened.</param>
    /// <returns><c>true</c> if there is a relevant change, or <c>false</c> otherwise.</returns>
    bool HasRelevantChange(ObjectId changedObjectId, IModelChanges modelChanges);

    /// <summary>
    /// Resolve the changed core object into a domain model UI object.
    /// </summary>
    /// <param name="changedObjectID">The changed object.</param>
    /// <param name="changedObject">The resolved domain model UI object when result is true.</param>
    /// <returns>True if successful, false otherwise.</returns>
    bool TryResolveChangedObject(ObjectId changedObjectID, out TObject changedObject);
  }
}
