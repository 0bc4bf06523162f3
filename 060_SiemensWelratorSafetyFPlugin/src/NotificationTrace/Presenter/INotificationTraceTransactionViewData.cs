/*
 * View-side form of a transaction, carrying its command name, id, result and change entries,
 * shaped as text and numbers for display.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Tia.Common.EventHandling;

namespace Siemens.Welrator.Safety.FPlugin.NotificationTrace.Presenter
{
    internal interface INotificationTraceTransactionViewData
    {
        string CommandName { get; }
        bool IsBoundary { get; }
        string TransactionId { get; }

        string Result { get; }

        /// <summary>
        /// ActionDone is an int here, while each change entry's ActionDone is a bool.
        /// GetActionDoneText gives the text form for display.
        /// </summary>
        int ActionDone { get; }
        int ViewIndex { get; }

        void SetViewIndex(int index);
        IEnumerable<INotificationTraceGenericChangeEntryViewData> ViewGenericChangeEntries { get; }

        string GetActionDoneText();
    }
}
