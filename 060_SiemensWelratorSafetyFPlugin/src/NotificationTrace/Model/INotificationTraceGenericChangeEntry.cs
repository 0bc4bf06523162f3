/*
 * Describes one traced change as text: the object, its category, the change text, five identifier
 * slots, the old value and extra info. It also records the event source, whether the action was
 * done, and the kind of change.
 */
using Siemens.Welrator.Safety.Tia.Common.EventHandling;

namespace Siemens.Welrator.Safety.FPlugin.NotificationTrace.Model
{
    internal interface INotificationTraceGenericChangeEntry
    {
        string ObjectId { get; }
        string ObjectDescription { get; }
        string ChangedCategory { get; }
        string ChangeDescriptionText { get; }

        string Identifier1 { get; }
        string Identifier2 { get; }
        string Identifier3 { get; }
        string Identifier4 { get; }
        string Identifier5 { get; }

        string OldValue { get; }
        string AdditionalInfo { get; }

        EventManagerClientIdentificator EventSource { get; }
        bool ActionDone { get; }

        NotificationChangeType ChangeType { get; }

        /// <summary>
        /// This is the only member of the contract that changes an entry. It records which event
        /// source filtered the entry out and the reason, shown through EventSource and
        /// AdditionalInfo.
        /// </summary>
        void SetFilteredOut(EventManagerClientIdentificator eventSource, string additionalInfo);
    }
}
