/*
 * Gives access to a batch of model changes: the ids of changed objects, the change details for one
 * id, and the object behind an id.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
  interface IInstructionProfileModelChanges
  {
    IEnumerable<ObjectId> GetChangedObjects();
    IObjectChanges GetObjectChanges(ObjectId objectId);
    ICoreObject LookupInstance(ObjectId objectId);
  }
}
