/*
 * Adapts one of the command processor's two events, Executing or Executed, into a single
 * CommandEvent that callers can attach to and detach from; the ObservationEvent given to the
 * constructor chooses which one.
 */
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Lang.VatService.CommandObservation
{
    internal sealed class CommandProcessorEvent
    {
        private ICommandProcessor CommandProcessor { get; }
        private ObservationEvent ObservationEvent { get; }
        
        public CommandProcessorEvent(ICommandProcessor commandProcessor, ObservationEvent forEvent)
        {
            CommandProcessor = commandProcessor;
            ObservationEvent = forEvent;
        }
        
        /// <summary>
        /// Handlers are forwarded through value.Invoke. Detaching finds the same subscription
        /// because ObservationSubscription passes its one stored handler instance both times. For a
        /// value other than these two events, add and remove do nothing.
        /// </summary>
        public event CommandCancelEventHandler CommandEvent
        {
            add
            {
                if (ObservationEvent == ObservationEvent.CommandStarted)
                {
                    CommandProcessor.Executing += value.Invoke;
                }

                if (ObservationEvent == ObservationEvent.CommandExecuted)
                {
                    CommandProcessor.Executed += value.Invoke;
                }
            }
            remove
            {
                if (ObservationEvent == ObservationEvent.CommandStarted)
                {
                    CommandProcessor.Executing -= value.Invoke;
                }

                if (ObservationEvent == ObservationEvent.CommandExecuted)
                {
                    CommandProcessor.Executed -= value.Invoke;
                }
            }
        }
    }
}
