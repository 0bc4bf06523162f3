namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Notification
{
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Notification;
    using Siemens.Welrator.Lang.Common.Notification.CoreObject;

    /// <summary>
    /// Utility methods for evaluating object frame notifications.
    /// </summary>
    internal static class OFNotificationServiceUtilities
    {
        /// <summary>
        /// Gets the list of core objects in 'modelChanges' for a notification
        /// dispatched with 'id' where the model change type in 'type' was reported.
        /// </summary>
        /// <param name="id">
        /// NotificationId of a dispatched notification.
        /// </param>
        /// <param name="type">
        /// The model change type to be reported.
        /// </param>
        /// <param name="modelChanges">
        /// The model change reported for 'id'.
        /// </param>
        /// <param name="filter">
        /// Filters objects depending on their type. If a string is given,
        /// only objects of the type specified in that string are reported.
        /// If filter is null or empty, all changes in a notification
        /// are reported.
        /// </param>
        /// <param name="relation">
        /// The relation whose link changes are reported.
        /// </param>
        /// <returns>
        /// The list of core objects linked to the object.
        /// </returns>
        public static IList<Automation.ObjectFrame.ICoreObject> GetLinkAddDeleteObjects(
            NotificationId id,
            ModelChangeTypes type,
            IModelChanges modelChanges,
            string filter,
            RelationId relation)
        {
            // Only link changes on the given relation whose destination passes the filter are
            // collected, and only when their direction matches the requested change type.
            var result = new List<Automation.ObjectFrame.ICoreObject>();
            var hasFilter = !string.IsNullOrEmpty(filter);
            foreach (var objectId in modelChanges.GetChangedObjects(id))
            {
                foreach (var linkChange in modelChanges.GetObjectChanges(objectId).GetChangedLinks())
                {
                    if (linkChange.Relation.Id != relation)
                    {
                        continue;
                    }

                    var addedObject = linkChange.LinkDestination;
                    // The filter is checked against the link destination, not against the object
                    // that owns the link.
                    if (hasFilter && !addedObject.IsTypeOf(filter))
                    {
                        continue;
                    }

                    // Any type other than LinkAdded or LinkDeleted makes both flags false, so the
                    // result is empty.
                    var isAdd = type == ModelChangeTypes.LinkAdded && linkChange.IsAdded;
                    var isDelete = type == ModelChangeTypes.LinkDeleted && linkChange.IsRemoved;
                    if (isAdd || isDelete)
                    {
                        // Destinations are not de-duplicated; one reached from two changed objects
                        // appears twice.
                        result.Add(addedObject);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Same selection as GetLinkAddDeleteObjects, but destinations are grouped under the Id of
        /// the changed object that owns the link.
        /// </summary>
        public static IDictionary<ObjectId, IList<ICoreObject>> GetLinkAddDeleteObjectsByParent(
            NotificationId id,
            ModelChangeTypes type,
            IModelChanges modelChanges,
            string filter,
            RelationId relation)
        {
            var result = new Dictionary<ObjectId, IList<ICoreObject>>();
            var hasFilter = !string.IsNullOrEmpty(filter);
            foreach (var objectId in modelChanges.GetChangedObjects(id))
            {
                foreach (var linkChange in modelChanges.GetObjectChanges(objectId).GetChangedLinks())
                {
                    if (linkChange.Relation.Id != relation)
                    {
                        continue;
                    }

                    var addedObject = linkChange.LinkDestination;
                    if (hasFilter && !addedObject.IsTypeOf(filter))
                    {
                        continue;
                    }

                    var isAdd = type == ModelChangeTypes.LinkAdded && linkChange.IsAdded;
                    var isDelete = type == ModelChangeTypes.LinkDeleted && linkChange.IsRemoved;
                    if (isAdd || isDelete)
                    {
                        IList<ICoreObject> list;
                        // A key is added only when at least one destination matched, so every list
                        // in the result is non-empty.
                        if (result.ContainsKey(objectId))
                        {
                            list = result[objectId];
                        }
                        else
                        {
                            list = new Siemens.Automation.Basics.Collections.Generic.PEList<ICoreObject>();
                            result.Add(objectId, list);
                        }

                        list.Add(addedObject);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// True as soon as the notification reports at least one changed object, whatever kind of
        /// change it is.
        /// </summary>
        public static bool DoesChangesExistsForSubscription(NotificationId id, IModelChanges modelChanges)
        {
            return modelChanges.GetChangedObjects(id).Any();
        }
    }
}
