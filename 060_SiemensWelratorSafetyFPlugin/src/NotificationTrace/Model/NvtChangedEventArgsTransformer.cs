/*
 * Turns a named value type change event into trace entries, one per reported named value type
 * change for each trace info. It reuses the base class's entry builder and overrides how the
 * change type is chosen.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Service.Eventing;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;
using Siemens.Welrator.Safety.Tia.Common.EventHandling;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventArgs;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter;
using NotificationTransactionType = Siemens.Welrator.Safety.Tia.Common.EventHandling.NotificationChangeType;

namespace Siemens.Welrator.Safety.FPlugin.NotificationTrace.Model
{
    internal class NvtChangedEventArgsTransformer : FailsafeObjectChangedEventArgsTransformer
    {
        [UsedImplicitly]
        public override IEnumerable<INotificationTraceGenericChangeEntry> TransformToGenericChangeEntriesEvent(IFailsafeObjectChangedEventArgs failsafeObjectChangedEventArgs)
        {
            // Args of any other type yield an empty list.
            var NVTArgs = failsafeObjectChangedEventArgs as IFailsafeNvtChangedEventArgs;

            var changeEntries = new List<INotificationTraceGenericChangeEntry>();

            if (NVTArgs != null)
            {
                foreach (var failsafeObjectChangedEventBaseTraceInfo in NVTArgs.GetTraceInfos())
                {
                    foreach (var change in NVTArgs.ObjectChangeEventArgs.ChangeInfosForNamedValueTypes)
                    {
                        changeEntries.Add(CreateGenericChangeEntry(
                            ChangeDescriptionGenerator.GetChangeDescription(change, NVTArgs.CausingObject),
                            failsafeObjectChangedEventArgs,
                            failsafeObjectChangedEventBaseTraceInfo));
                    }
                }
            }

            return changeEntries;
        }

        protected override NotificationTransactionType GetNotificationTransactionType(IFailsafeObjectChangedEventArgs failsafeObjectChangedEventArgs)
        {
            var NVTArgs = failsafeObjectChangedEventArgs as IFailsafeNvtChangedEventArgs;
            // Only the first change decides the type for the whole event, so every entry shares it
            // even when later changes are creations or removals.
            var changeNVT = failsafeObjectChangedEventArgs is IFailsafeNvtChangedEventArgs ? NVTArgs.ObjectChangeEventArgs.ChangeInfosForNamedValueTypes.FirstOrDefault() : null;
            if (changeNVT != null)
            {
                // Created maps to Created, Removed to Deleted, and any other content to Changed.
                // No change infos, or non-NVT args, give Undefined.
                if (changeNVT.ChangedContent == ChangedProperty.Created)
                {
                    return NotificationTransactionType.Created;
                }

                if (changeNVT.ChangedContent == ChangedProperty.Removed)
                {
                    return NotificationTransactionType.Deleted;
                }

                return NotificationTransactionType.Changed;
            }

            return NotificationTransactionType.Undefined;
        }
    }
}
