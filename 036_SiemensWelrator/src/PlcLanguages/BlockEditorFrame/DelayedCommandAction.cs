namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    using System;
    using Siemens.Automation.CommonServices;

    /// <summary>
    /// An action that executes after the currently running command has been executed 
    /// if <see cref="ICommandProcessor.IsCommandBeingExecuted"/> is true directly before 
    /// calling <see cref="ExecuteAfterCommand"/>. Otherwise it will be executed immediately.
    /// </summary>
    public class DelayedCommandAction
    {
        /// <summary>
        /// Kept so the handlers can detach themselves after firing once.
        /// </summary>
        private readonly ICommandProcessor m_CommandProcessor;

        // The action to execute.
        private readonly Action m_Action;

        // Tells if the action will be delayed.
        private readonly bool m_HasBeenDelayed;
        
        // Counts the number of nested commands
        // we can't use a bool flag because the nested commands can vary in several executors
        // BEA: UA-block -> open conversion wizard -> COMMAND CANCELLED -> click "convert" in wizard -> END DM COMMAND -> command cancelled event occurs
        private int m_ExecutingCommandCount = 0;

        #region public

        /// <summary>
        /// Gets a value indicating whether <see cref="Action"/> has been delayed 
        /// by calling <see cref="ExecuteAfterCommand"/>.
        /// </summary>
        public bool HasBeenDelayed
        {
            get { return this.m_HasBeenDelayed; }
        }

        /// <summary>
        /// Delays the execution of the action if <see cref="ICommandProcessor.IsCommandBeingExecuted"/> is true. 
        /// Otherwise it is executed immediately.
        /// </summary>
        /// <param name="commandProcessor">The command processor.</param>
        /// <param name="action">The action.</param>
        /// <returns></returns>
        public static DelayedCommandAction ExecuteAfterCommand(ICommandProcessor commandProcessor, Action action)
        {
            if (commandProcessor == null)
                throw new ArgumentNullException("commandProcessor");

            // The constructor decides, from the processor's state at this moment, whether to
            // delay.
            DelayedCommandAction result = new DelayedCommandAction(commandProcessor, action);
            // Not delayed means the action runs synchronously before this returns.
            if (!result.HasBeenDelayed)
                result.InvokeAction();
            return result;
        }

        #endregion

        #region private

        private DelayedCommandAction(ICommandProcessor commandProcessor, Action action)
        {
            if (commandProcessor == null)
                throw new ArgumentNullException("commandProcessor");

            this.m_CommandProcessor = commandProcessor;
            this.m_Action = action;

            // Handlers are attached only when a command is running, so an immediate action leaves
            // no subscriptions behind.
            if (commandProcessor.IsCommandBeingExecuted)
            {
                // Variant 1: We are actually executing a command
                this.m_CommandProcessor.Executing += this.CommandProcessor_Executing;
                this.m_CommandProcessor.Executed += this.CommandProcessor_Executed;
                this.m_HasBeenDelayed = true;
                this.m_ExecutingCommandCount = 0;
            }
            else
            {
                // Variant 2: We are before the execution of the command
                this.m_HasBeenDelayed = false;
            }
        }

        /// <summary>
        /// Is called when a command has been executed; acts when the outermost command is done
        /// </summary>
        void CommandProcessor_Executed(object sender, CommandCancelEventArgs e)
        {
            // Zero means the end belongs to the command that was running at creation, so handlers
            // detach and the action runs once.
            if (this.m_ExecutingCommandCount == 0)
            {
               this.m_CommandProcessor.Executing -= this.CommandProcessor_Executing;
               this.m_CommandProcessor.Executed -= this.CommandProcessor_Executed;
               this.InvokeAction();
            }

            // Each nested command end balances a start seen by the executing handler; after the
            // action it goes negative and is not read again.
            this.m_ExecutingCommandCount--;
        }

        void CommandProcessor_Executing(object sender, CommandCancelEventArgs e)
        {
            // Commands starting while the action waits are nested, and their end must not trigger
            // the action.
            this.m_ExecutingCommandCount++;
        }

        #endregion

        private void InvokeAction()
        {
            if (this.m_Action != null)
                this.m_Action();
        }
    }
}
