/*
 * Turns a block-interface change event into generic entries for the notification trace, and maps
 * the event to a trace change type. One entry is built for every pair of trace info and change
 * information, so the result holds trace-info count times change count entries. Each entry gets
 * its text from ChangeDescriptionGenerator and is built by the base class's
 * CreateGenericChangeEntry. Any other event type gives an empty list and NoOperation.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;
using Siemens.Welrator.Safety.Tia.Common.EventHandling;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter;

namespace Siemens.Welrator.Safety.FPlugin.NotificationTrace.Model
{
    internal class FailsafeBlockInterfaceChangedEventArgsTransformer : FailsafeObjectChangedEventArgsTransformer
    {
        [UsedImplicitly]
        public override IEnumerable<INotificationTraceGenericChangeEntry> TransformToGenericChangeEntriesEvent(IFailsafeObjectChangedEventArgs failsafeObjectChangedEventArgs)
        {
            // The "as" cast yields null for any other event args type, and the method then returns
            // the empty list.
            var blockInterfaceChangedEventArgsInterface = failsafeObjectChangedEventArgs as IFailsafeBlockInterfaceChangedEventArgs;
            IList<INotificationTraceGenericChangeEntry> traceGenericChangeEntries = new List<INotificationTraceGenericChangeEntry>();

            if (blockInterfaceChangedEventArgsInterface != null)
            {
                foreach (var eventTraceInfo in blockInterfaceChangedEventArgsInterface.GetTraceInfos())
                {
                    // With 2 trace infos and 3 change informations, 6 entries are added, each
                    // trace info paired with every change.
                    foreach (var blockInterfaceChangeInformation in blockInterfaceChangedEventArgsInterface.BlockInterfaceChangedObject.BlockInterfaceChangeInformations)
                    {
                        traceGenericChangeEntries.Add(
                            CreateGenericChangeEntry(
                                ChangeDescriptionGenerator.GetChangeDescription(
                                    blockInterfaceChangeInformation,
                                    blockInterfaceChangedEventArgsInterface.BlockInterfaceChangedObject),
                                failsafeObjectChangedEventArgs,
                                eventTraceInfo));
                    }
                }
            }

            return traceGenericChangeEntries;
        }

        protected override NotificationChangeType GetNotificationTransactionType(IFailsafeObjectChangedEventArgs failsafeObjectChangedEventArgs)
        {
            // Only the first change information decides the type; an empty list or another event
            // args type ends at NoOperation.
            var blockInterfaceChangeInformation = (failsafeObjectChangedEventArgs as IFailsafeBlockInterfaceChangedEventArgs)?.BlockInterfaceChangedObject.BlockInterfaceChangeInformations.FirstOrDefault();
            if (blockInterfaceChangeInformation != null)
            {
                switch (blockInterfaceChangeInformation.OperationOfChange)
                {
                    case ChangeOperation.Add: return NotificationChangeType.Add;
                    case ChangeOperation.Change: return NotificationChangeType.Update;
                    case ChangeOperation.Remove: return NotificationChangeType.Remove;
                }
            }

            // Also reached for any operation value outside Add, Change and Remove.
            return NotificationChangeType.NoOperation;
        }
    }
}
