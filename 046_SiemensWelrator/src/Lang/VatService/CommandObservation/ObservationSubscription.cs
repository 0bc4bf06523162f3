/*
 * Keeps the set of command IDs watched for one processor event and ties the event attachment to
 * that set. The handler is attached to the CommandProcessorEvent when the first ID is registered
 * and detached when the last one is removed, and m_HasSubscribed tracks which state applies. When
 * the event fires, the owner calls GetObservedCommands to pick out the commands in the event
 * arguments whose IDs are registered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Lang.VatService.CommandObservation
{
    internal class ObservationSubscription : IObservationSubscription
    {
        private CommandProcessorEvent CommandProcessorEvent { get; }
        private ObservationEvent ObservationEvent { get; }
        private CommandCancelEventHandler CommandEventHandler { get; }
        
        /// <summary>
        /// True exactly while CommandEventHandler is attached; it prevents attaching twice and
        /// prevents detaching when nothing is attached.
        /// </summary>
        private bool m_HasSubscribed;
        
        /// <summary>
        /// Used as a set, because Register skips IDs that are already present.
        /// </summary>
        private readonly IList<string> m_CommandIdsObserved = new List<string>();
        
        public ObservationSubscription(
            CommandProcessorEvent commandProcessorEvent, 
            CommandCancelEventHandler commandEventHandler)
        {
            CommandProcessorEvent = commandProcessorEvent;
            CommandEventHandler = commandEventHandler;
        }
        
        public void Register(string commandId)
        {
            if (m_CommandIdsObserved.Contains(commandId))
            {
                return;
            }
            m_CommandIdsObserved.Add(commandId);
            SubscribeEvent();
        }

        /// <summary>
        /// Removing an ID that was never registered changes nothing; the handler is detached only
        /// once the list is empty.
        /// </summary>
        public void UnRegister(string commandId)
        {
            m_CommandIdsObserved.Remove(commandId);
            UnSubscribeEvent();
        }
        
        private void SubscribeEvent()
        {
            if (m_HasSubscribed)
            {
               return;
            }
            if (m_CommandIdsObserved.Count == 0)
            {
                return;
            }

            m_HasSubscribed = true;
            
            CommandProcessorEvent.CommandEvent += CommandEventHandler;
        }

        private void UnSubscribeEvent()
        {
            if (!m_HasSubscribed)
            {
                return;
            }
            
            if (m_CommandIdsObserved.Count != 0)
            {
                return;
            }
            
            CommandProcessorEvent.CommandEvent -= CommandEventHandler;
            m_HasSubscribed = false;
        }

        /// <summary>
        /// Returns null when the handler is not attached, when no IDs are registered, when the
        /// arguments carry no commands, or when no command matches. The command list comes from
        /// GetCommands, and when that is null the RootCommand alone is used.
        /// </summary>
        public IEnumerable<ICommand> GetObservedCommands(CommandCancelEventArgs eventArgs)
        {
            if (eventArgs == null)
            {
                throw new ArgumentNullException(nameof(eventArgs));
            }
            if (!m_HasSubscribed)
            {
                return null;
            }

            if (m_CommandIdsObserved.Count == 0)
            {
                return null;
            }

            var commands = eventArgs.GetCommands();
            if (commands == null && eventArgs.RootCommand != null)
            {
                commands = new ICommand[] {eventArgs.RootCommand};
            }
            
            if (commands == null)
            {
                return null;
            }
            return FilterCommands(commands);
        }

        /// <summary>
        /// Keeps matching commands in input order; for example, with only ID X registered and
        /// commands X, Y, X, the result is X, X.
        /// </summary>
        private IEnumerable<ICommand> FilterCommands(IEnumerable<ICommand> commands)
        {
            var commandsToObserver = new List<ICommand>();

            foreach (var command in commands)
            {
                var commandId = command.CommandID;
                if (m_CommandIdsObserved.Contains(commandId))
                {
                    commandsToObserver.Add(command);
                }
            }

            if (commandsToObserver.Count <= 0)
            {
                return null;
            }
            return commandsToObserver;
        }
        
    }
}
