/*
 * Converts failsafe object change events into trace entries, and serves as the fallback the
 * factory hands out for event types without a specific transformer. On its own it makes one entry
 * per trace info, whose category is just the change type. Subclasses override
 * TransformToGenericChangeEntriesEvent to produce detailed entries and reuse
 * CreateGenericChangeEntry to build them. Both builders take the change type from the virtual
 * GetNotificationTransactionType and the description from GetObjectDescription, so overrides of
 * those two shape every entry.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Safety.Tia.Common.EventHandling;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter;
using NotificationTransactionType = Siemens.Welrator.Safety.Tia.Common.EventHandling.NotificationChangeType;

namespace Siemens.Welrator.Safety.FPlugin.NotificationTrace.Model
{
    internal class FailsafeObjectChangedEventArgsTransformer : IFailsafeObjectChangedEventArgsTransformer
    {
        public virtual IEnumerable<INotificationTraceGenericChangeEntry> TransformToGenericChangeEntriesEvent(
            IFailsafeObjectChangedEventArgs failsafeObjectChangedEventArgs)
        {
            // Null args give an empty list instead of an exception.
            IList<INotificationTraceGenericChangeEntry> list = new List<INotificationTraceGenericChangeEntry>();

            if (failsafeObjectChangedEventArgs != null)
            {
                foreach (var failsafeObjectChangedEventBaseTraceInfo in failsafeObjectChangedEventArgs.GetTraceInfos())
                {
                    // The category is set to the change type's own text, so the entry's
                    // TransactionTypeString shows only that text, e.g. "Created" rather than
                    // "Created of ...".
                    var notificationTransactionType = GetNotificationTransactionType(failsafeObjectChangedEventArgs);
                    list.Add(new NotificationTraceGenericChangeEntry(
                                        notificationTransactionType,
                                        failsafeObjectChangedEventArgs.CausingObject?.Id ?? default,
                                        GetObjectDescription(failsafeObjectChangedEventArgs),
                                        notificationTransactionType.ToString(),
                                        string.Empty,
                                        string.Empty,
                                        string.Empty,
                                        string.Empty,
                                        string.Empty,
                                        string.Empty,
                                        string.Empty,
                                        failsafeObjectChangedEventBaseTraceInfo.IsFiringEvent,
                                        failsafeObjectChangedEventBaseTraceInfo.EventSource));
                }
            }

            return list;
        }

        /// <summary>
        /// Used by subclasses and by NotificationTraceTransaction for filtered changes. It copies
        /// the description's category, text, old value and five identifiers, and takes the firing
        /// flag and event source from the given trace info. Which trace info is passed therefore
        /// affects the result's equality.
        /// </summary>
        public virtual INotificationTraceGenericChangeEntry CreateGenericChangeEntry(
                                        IChangeDescription genericChange, IFailsafeObjectChangedEventArgs failsafeObjectChangedEventArgs, IFailsafeObjectChangedEventTraceInfo traceInfo)
        {
            return new NotificationTraceGenericChangeEntry(
                GetNotificationTransactionType(failsafeObjectChangedEventArgs),
                failsafeObjectChangedEventArgs.CausingObject?.Id ?? default,
                GetObjectDescription(failsafeObjectChangedEventArgs),
                genericChange.ChangedCategory,
                genericChange.DescriptionText,
                genericChange.OldValue,
                genericChange.Identifier1,
                genericChange.Identifier2,
                genericChange.Identifier3,
                genericChange.Identifier4,
                genericChange.Identifier5,
                traceInfo.IsFiringEvent,
                traceInfo.EventSource);
        }

        protected virtual NotificationTransactionType GetNotificationTransactionType(IFailsafeObjectChangedEventArgs failsafeObjectChangedEventArgs)
        {
            // The base class trusts the change type the args report about themselves.
            return failsafeObjectChangedEventArgs.ChangedObjectType;
        }

        protected virtual string GetObjectDescription(IFailsafeObjectChangedEventArgs failsafeObjectChangedEventArgs)
        {
            // A null CausingObject raises NullReferenceException and yields "N.A."; an object
            // whose description is null yields an empty string.
            try
            {
                return failsafeObjectChangedEventArgs.CausingObject.Description ?? "";
            }
            catch (Exception e) when (e is ArgumentNullException || e is NullReferenceException)
            {
                return "N.A.";
            }
        }
    }
}
