/*
 * Turns a core object change event into trace entries, one per changed link and one per changed
 * attribute, repeated for each trace info the event carries. Entry building is inherited from
 * FailsafeObjectChangedEventArgsTransformer. The overridden GetNotificationTransactionType is what
 * the inherited CreateGenericChangeEntry calls back into, so it decides the change type of every
 * entry built here.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;
using Siemens.Welrator.Safety.Tia.Common.EventHandling;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter;
using NotificationTransactionType = Siemens.Welrator.Safety.Tia.Common.EventHandling.NotificationChangeType;

namespace Siemens.Welrator.Safety.FPlugin.NotificationTrace.Model
{
    internal class FailsafeCoreObjectChangedEventArgsTransformer : FailsafeObjectChangedEventArgsTransformer
    {
        [UsedImplicitly]
        public override IEnumerable<INotificationTraceGenericChangeEntry> TransformToGenericChangeEntriesEvent(IFailsafeObjectChangedEventArgs failsafeObjectChangedEventArgs)
        {
            // Args of any other type give an empty list here, not the single per-trace-info entry
            // the base class would produce.
            var failsafeCoreObjectChangedEventArgs = failsafeObjectChangedEventArgs as IFailsafeCoreObjectChangedEventArgs;

            var changeEntries = new List<INotificationTraceGenericChangeEntry>();

            if (failsafeCoreObjectChangedEventArgs != null)
            {
                // Entries multiply: two trace infos with three changed links and one changed
                // attribute yield 2 × (3 + 1) = 8 entries, with links before attributes within
                // each trace info.
                foreach (var failsafeObjectChangedEventBaseTraceInfo in failsafeCoreObjectChangedEventArgs.GetTraceInfos())
                {
                    foreach (var linkChange in failsafeCoreObjectChangedEventArgs.ObjectChanges.GetChangedLinks())
                    {
                        changeEntries.Add(CreateGenericChangeEntry(
                            ChangeDescriptionGenerator.GetChangeDescription(linkChange),
                            failsafeCoreObjectChangedEventArgs,
                            failsafeObjectChangedEventBaseTraceInfo));
                    }

                    foreach (var attributeChange in failsafeCoreObjectChangedEventArgs.ObjectChanges.GetChangedAttributes())
                    {
                        changeEntries.Add(CreateGenericChangeEntry(
                            ChangeDescriptionGenerator.GetChangeDescription(attributeChange),
                            failsafeCoreObjectChangedEventArgs,
                            failsafeObjectChangedEventBaseTraceInfo));
                    }
                }
            }

            return changeEntries;
        }

        protected override NotificationTransactionType GetNotificationTransactionType(IFailsafeObjectChangedEventArgs failsafeObjectChangedEventArgs)
        {
            var failsafeCoreObjectChangedEventArgs = failsafeObjectChangedEventArgs as IFailsafeCoreObjectChangedEventArgs;
            if (failsafeCoreObjectChangedEventArgs != null)
            {
                // The flags are checked in the order Created, Deleted, Changed, so an object
                // flagged both created and changed is reported as Created. Every entry of one
                // event gets this same type, whichever link or attribute it describes.
                if (failsafeCoreObjectChangedEventArgs.ObjectChanges.IsCreated)
                {
                    return NotificationTransactionType.Created;
                }

                if (failsafeCoreObjectChangedEventArgs.ObjectChanges.IsDeleted)
                {
                    return NotificationTransactionType.Deleted;
                }

                if (failsafeCoreObjectChangedEventArgs.ObjectChanges.IsChanged)
                {
                    return NotificationTransactionType.Changed;
                }
            }

            // Reached for args that are not core object changes, or that carry none of the three
            // flags.
            return NotificationTransactionType.Undefined;
        }
    }
}
