using System;
using Siemens.Welrator.Lang.Online.Scheduling.Tokens;

namespace Siemens.Welrator.Lang.Online.Scheduling
{
    /// <summary>
    /// Represents a scheduled command.
    /// </summary>
    internal class ScheduledItem : IScheduledItem, ICancellationToken
    {
        /// <summary>
        /// The item is itself the token handed to the command. The command therefore sees
        /// cancellation either through its own token or through a Clear.
        /// </summary>
        private readonly IOnlineCommand m_command;
        private readonly ISchedulerToken m_commandToken;
        private readonly ISchedulerToken m_generationToken;


        /// <inheritdoc />
        public bool IsCancellationRequested
        {
            get
            {
                return m_commandToken.IsCancellationRequested || m_generationToken.IsCancellationRequested;
            }
        }


        /// <summary>
        /// Initializes an instance of <see cref="ScheduledItem"/>.
        /// </summary>
        /// <param name="command">
        /// The command.
        /// </param>
        /// <param name="commandToken">
        /// The token associated with the command.
        /// </param>
        /// <param name="generationToken">
        /// The token associated with the command.
        /// </param>
        public ScheduledItem(IOnlineCommand command, ISchedulerToken commandToken, ISchedulerToken generationToken)
        {
            m_command = command;
            m_commandToken = commandToken;
            m_generationToken = generationToken;
        }

        /// <inheritdoc />
        /// <summary>
        /// Executes the command, if the command token and the queue token are not cancelled.
        /// Handles the cancellation if one of the tokens are cancelled.
        /// </summary>
        public void Execute()
        {
            // A cancelled item never runs the command. Only the command token's Cancelled handlers
            // are raised.
            if (IsCancellationRequested)
            {
                m_commandToken.HandleCancelled();
                return;
            }
            m_command.Execute(this);
        }

        /// <summary>
        /// Cancels the scheduled item.
        /// </summary>
        public void Cancel()
        {
            // Raises the Cancelled handlers only; it does not set the cancellation flag.
            m_commandToken.HandleCancelled();
        }

        /// <summary>
        /// Optimizes (i.e. already completed) the scheduled item.
        /// </summary>
        public void Optimize()
        {
            // Raised when a later item of the same command type makes this one redundant.
            m_commandToken.HandleOptimized();
        }
        /// <summary>
        /// Gets the type of the command.
        /// </summary>
        /// <returns>
        /// The command type.
        /// </returns>
        public Type GetCommandType()
        {
            return m_command.GetCommandType();
        }
    }
}
