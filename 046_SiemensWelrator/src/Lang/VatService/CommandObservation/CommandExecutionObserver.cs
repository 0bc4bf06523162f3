/*
 * Routes command-processor notifications to observers for individual commands. The constructor
 * builds one ObservationSubscription for each of the two events, CommandStarted and
 * CommandExecuted, and wires each one to the processor through a CommandProcessorEvent and to a
 * private handler in this class. Register and UnRegister add or remove a command ID on the
 * matching subscription, which stays attached to the processor only while it holds IDs. When the
 * processor raises an event, the handler asks the subscription which commands in the event
 * arguments have registered IDs. It then gets an observer for each of those commands from the
 * factory and calls that observer's matching method.
 */
using System.Collections.Generic;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Lang.VatService.CommandObservation
{
    internal sealed class CommandExecutionObserver :  ICommandExecutionObserver
    {
        private readonly IDictionary<ObservationEvent, ObservationSubscription> m_Subscriptions;
        private IObserverFactory ObserverFactory { get; }

        public CommandExecutionObserver(IObserverFactory observerFactory, ICommandProcessor commandProcessor)
        {
            ObserverFactory = observerFactory;
            
            // Only these two keys exist, so Register, UnRegister and GetObservers throw
            // KeyNotFoundException for any other ObservationEvent value.
            m_Subscriptions =
                new Dictionary<ObservationEvent, ObservationSubscription>()
                {
                    {
                        ObservationEvent.CommandStarted,
                        new ObservationSubscription(
                            new CommandProcessorEvent(commandProcessor, ObservationEvent.CommandStarted),
                            OnCommandStarted)
                    },
                    {
                        ObservationEvent.CommandExecuted,
                        new ObservationSubscription(
                            new CommandProcessorEvent(commandProcessor, ObservationEvent.CommandExecuted),
                            OnCommandExecuted)
                    }
                };

        }

        #region ICommandExecutionObserver

        /// <summary>
        /// The subscription ignores an ID that is already registered, and the first ID registered
        /// for an event makes the subscription attach to the processor.
        /// </summary>
        public void Register(string commandId, ObservationEvent forEvent)
        {
            m_Subscriptions[forEvent].Register(commandId);
        }

        public void UnRegister(string commandId, ObservationEvent fromEvent)
        {
            m_Subscriptions[fromEvent].UnRegister(commandId);
        }
        
        #endregion

        #region events
         /// <summary>
         /// Runs on the processor's Executing event; a null result means none of the event's
         /// commands has a registered ID, so no observer is called.
         /// </summary>
         private void OnCommandStarted(object sender, CommandCancelEventArgs e)
        {
            var commands = GetObservers(ObservationEvent.CommandStarted, e);
            if (commands == null)
            {
                return;
            }
            
            foreach (var keyValuePair in commands)
            {
                var observer = keyValuePair.Key;
                var command = keyValuePair.Value;
                observer.OnCommandStarted(command);
            }
        }
        
         private void OnCommandExecuted(object sender, CommandCancelEventArgs e)
        {
            var commands = GetObservers(ObservationEvent.CommandExecuted, e);
            if (commands == null)
            {
                return;
            }
            
            foreach (var keyValuePair in commands)
            {
                var observer = keyValuePair.Key;
                var command = keyValuePair.Value;
                observer.OnCommandExecuted(command);
            }
        }
        
        #endregion


        /// <summary>
        /// Pairs each matching command with the observer the factory returns for it, keyed by
        /// observer; for example, if the event carries commands A and B and only A's ID is
        /// registered, the result holds one entry that maps A's observer to A.
        /// </summary>
        private IDictionary<IObserveCommand, ICommand> GetObservers(ObservationEvent observationEvent, CommandCancelEventArgs e)
        {
            var commands = m_Subscriptions[observationEvent].GetObservedCommands(e);
            if (commands == null)
            {
                return null;
            }

            IDictionary<IObserveCommand, ICommand> observedCommands = new Dictionary<IObserveCommand, ICommand>();
            foreach (var command  in commands)
            {
                 var observer = this.ObserverFactory.GetObserverFor(command);
                 observedCommands.Add(observer, command);
            }
            
            return observedCommands;
        }
  
    }
}
