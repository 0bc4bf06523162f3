using System;
using Siemens.Welrator.Lang.Online.Scheduling.Tokens;

namespace Siemens.Welrator.Lang.Online.Scheduling
{
    /// <summary>
    /// Represents a scheduled command with result.
    /// </summary>
    internal class ScheduledItem<TResponse> : IScheduledItem, ICancellationToken
    {
        /// <summary>
        /// Works like ScheduledItem, but the command result is handed to the callback on the
        /// executing thread.
        /// </summary>
        private readonly IOnlineCommand<TResponse> m_command;
        private readonly Action<TResponse> m_callback;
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
        /// <param name="callback">
        /// The handler which is invoked when a result is available.
        /// </param>
        /// <param name="commandToken">
        /// The token associated with the command.
        /// </param>
        /// <param name="generationToken">
        /// The token associated with the command.
        /// </param>
        public ScheduledItem(IOnlineCommand<TResponse> command, Action<TResponse> callback, ISchedulerToken commandToken, ISchedulerToken generationToken)
        {
            m_command = command;
            m_callback = callback;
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
            if (IsCancellationRequested)
            {
                m_commandToken.HandleCancelled();
                return;
            }
            var result = m_command.Execute(this);
            // Checked again after the command runs. A cancellation during execution drops the
            // result and raises Cancelled instead of calling the callback.
            if (IsCancellationRequested)
            {
                m_commandToken.HandleCancelled();
                return;
            }
            // The callback is invoked without a null check, on the scheduler's thread. It must be
            // non-null, and any marshalling to another thread is up to the caller.
            m_callback(result);
        }

        /// <summary>
        /// Cancels the scheduled item.
        /// </summary>
        public void Cancel()
        {
            m_commandToken.HandleCancelled();
        }

        /// <summary>
        /// Optimizes the scheduled item.
        /// </summary>
        public void Optimize()
        {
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
