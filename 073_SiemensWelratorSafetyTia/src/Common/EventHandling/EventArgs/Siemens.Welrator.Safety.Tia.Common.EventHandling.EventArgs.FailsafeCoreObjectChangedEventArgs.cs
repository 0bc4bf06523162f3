/*
 * Event arguments for a change to one core object, carrying the object-level and model-level
 * change sets and the notification ID beside the changed object. Filters read the raw object
 * through ChangedRawObject. They can replace the causing object with a freshly loaded one through
 * ExchangeCausingObject. They can also record which attribute or relation changes they filtered
 * into the per-client trace info kept by the base class.
 */
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.EventArgs
{
    /// <summary>
    /// Defines an implementation of the IFailsafeCoreObjectChangedEventArgs interface.
    /// </summary>
    internal class FailsafeCoreObjectChangedEventArgs : FailsafeObjectChangedEventArgs, IFailsafeCoreObjectChangedEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the FailsafeCoreObjectChangedEventArgs class.
        /// </summary>
        public FailsafeCoreObjectChangedEventArgs(IChangedObject changedObject,
            IObjectChanges objectChanges,
            IModelChanges modelChanges,
            NotificationId notificationId)
            : base(changedObject)
        {
            ObjectChanges = objectChanges;
            ModelChanges = modelChanges;
            NotificationId = notificationId;
        }

        /// <summary>
        /// The cast is repeated on every read, so the current CausingObject must implement
        /// IChangedObject of ICoreObject; an object set by ExchangeCausingObject does.
        /// </summary>
        public Automation.ObjectFrame.ICoreObject ChangedRawObject => ((IChangedObject<Automation.ObjectFrame.ICoreObject>)CausingObject).RawObject;
        public IObjectChanges ObjectChanges { get; }
        public IModelChanges ModelChanges { get; }
        public NotificationId NotificationId { get; }

        public override void ExchangeCausingObject(string objectId, object newRawObject)
        {
            if (newRawObject == null)
            {
                throw new ArgumentNullException(nameof(newRawObject));
            }

            // Unlike the base class, this override allows the exchange. The cast throws
            // InvalidCastException if the new object is not an ICoreObject.
            CausingObject = new ChangedObjects.ChangedCoreObject(Automation.ObjectFrame.ObjectId.Parse(objectId),
                (Automation.ObjectFrame.ICoreObject)newRawObject);
        }

        public override void AcceptHandler(IFailsafeEventHandlerPlugin failsafeEventHandlerPlugin)
        {
            if (failsafeEventHandlerPlugin == null)
            {
                throw new ArgumentNullException(nameof(failsafeEventHandlerPlugin));
            }

            failsafeEventHandlerPlugin.HandleObjectsChanged(this);
        }


        public void SetFilteredAttributes(EventManagerClientIdentificator eventManagerClientIdentificator, string additionalInfo, IEnumerable<IAttributeChange> filteredAttributeChanges)
        {
            // The trace entry for this client is created on first use. Select is deferred, so the
            // change descriptions are produced whenever the trace info enumerates the sequence,
            // not here.
            this.GetEventTraceInfo(eventManagerClientIdentificator).SetFilteredGenericChanges(additionalInfo, filteredAttributeChanges.Select(t => ChangeDescriptionGenerator.GetChangeDescription(t)));
        }

        public void SetFilteredRelations(EventManagerClientIdentificator eventManagerClientIdentificator, string additionalInfo, IEnumerable<ILinkChange> filteredRelationChanges)
        {
            // Works like SetFilteredAttributes, but for link changes.
            this.GetEventTraceInfo(eventManagerClientIdentificator).SetFilteredGenericChanges(additionalInfo, filteredRelationChanges.Select(t => ChangeDescriptionGenerator.GetChangeDescription(t)));
        }

    }
}
