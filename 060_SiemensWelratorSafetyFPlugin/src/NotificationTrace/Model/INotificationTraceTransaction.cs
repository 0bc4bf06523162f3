/*
 * Groups traced failsafe change events under one command. Events are added through AddEvent, and
 * Finish marks the end that IsFinished reports. HasCommand tests whether a given command belongs
 * to this transaction.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Tia.Common.EventHandling;

namespace Siemens.Welrator.Safety.FPlugin.NotificationTrace.Model
{
    internal interface INotificationTraceTransaction
    {
        string CommandName { get; }
        bool IsBoundary { get; }
        bool HasCommand(ICommand command);
        bool IsFinished { get; }
        void Finish();

        void AddEvent(IFailsafeObjectChangedEventArgs failsafeObjectChangedEventArgs);
    }
}
