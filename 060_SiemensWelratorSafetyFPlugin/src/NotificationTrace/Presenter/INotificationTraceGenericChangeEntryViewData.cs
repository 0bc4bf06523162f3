/*
 * View-side form of one change entry. Where the model entry holds an
 * EventManagerClientIdentificator and a NotificationChangeType, this form exposes
 * EventSourceString and TransactionTypeString. It also adds an IsFilteredOut flag.
 */
namespace Siemens.Welrator.Safety.FPlugin.NotificationTrace.Presenter
{
    internal interface INotificationTraceGenericChangeEntryViewData
    {
        string ObjectId { get; }
        string ObjectDescription { get; }
        string ChangedCategory { get; }
        string ChangeDescriptionText { get; }
        string OldValue { get; }

        string Identifier1 { get; }
        string Identifier2 { get; }
        string Identifier3 { get; }
        string Identifier4 { get; }
        string Identifier5 { get; }

        bool IsFilteredOut { get; }
        string AdditionalInfo { get; }
        string EventSourceString { get; }

        bool ActionDone { get; }

        string TransactionTypeString { get; }
    }
}
