/*
 * Records each command's transaction, and the failsafe object-change events raised while it runs,
 * and passes them to a shared presenter for display. StartTrace hooks the command processor's
 * Executing and Executed events and registers with the event manager. OnCommandStarted and
 * OnCommandExecuted then push and pop transactions on m_CommandStack, and each
 * HandleObjectsChanged overload adds its event to the top transaction. The presenter and the
 * multi-user switch flag are static and shared by all instances, while the stacks and the set
 * belong to one instance. Closing the window nulls the presenter, which makes the command and
 * display methods do nothing until StartTrace runs again.
 */
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.FPlugin.NotificationTrace.Model;
using Siemens.Welrator.Safety.FPlugin.NotificationTrace.Presenter;
using Siemens.Welrator.Safety.FPlugin.NotificationTrace.View;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Tia.Common.EventHandling;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventArgs;
using Siemens.Welrator.Safety.Tia.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.FPlugin.NotificationTrace
{
    internal class NotificationTrace : AbstractDlc, INotificationTrace, IFailsafeEventHandlerPlugin
    {
        /// <summary>
        /// Resolved on first use and cached; CleanupDlcs nulls the cache, so the next access
        /// resolves again. EventManager and NotificationTraceFactory follow the same pattern.
        /// </summary>
        public ICommandProcessor CommandProcessor
        {
            get { return m_CommandProcessor ?? (m_CommandProcessor = Resolve<ICommandProcessor>()); }
        }

        public IFailsafeEventManager EventManager
        {
            get { return m_EventManager ?? (m_EventManager = Resolve<IFailsafeEventManager>()); }
        }

        private INotificationTraceFactory NotificationTraceFactory
        {
            get { return m_NotificationTraceFactory ?? (m_NotificationTraceFactory = Resolve<INotificationTraceFactory>()); }
        }

        /// <summary>
        /// Null means no window is open; the start, end and multi-user methods check it and do
        /// nothing while it is null.
        /// </summary>
        private static INotificationTracePresenter s_Presenter;
        /// <summary>
        /// Set by the first MultiUserProjectClosed call; while it is set, an event that finds no
        /// open transaction opens a virtual one.
        /// </summary>
        private static bool s_IsInMultiUserProjectSwitch = false;

        /// <summary>
        /// Incremented for each new transaction, and its inner level tracks how deeply transactions
        /// are nested.
        /// </summary>
        private readonly TransactionNumber m_TransactionNumber = new TransactionNumber();
        /// <summary>
        /// The top transaction is the one that receives incoming change events.
        /// </summary>
        private readonly Stack<INotificationTraceTransaction> m_CommandStack = new Stack<INotificationTraceTransaction>();
        /// <summary>
        /// Root commands that are currently executing; EndCommand only finishes, without popping, a
        /// transaction whose command is in this set, unless remove is true.
        /// </summary>
        private readonly HashSet<ICommand> m_RootCommandDict = new HashSet<ICommand>();
        /// <summary>
        /// Virtual commands opened during a multi-user switch, ended by the next
        /// MultiUserProjectClosed.
        /// </summary>
        private readonly Stack<ICommand> m_MuVirtualCommands = new Stack<ICommand>();

        private ICommandProcessor m_CommandProcessor;
        private IFailsafeEventManager m_EventManager;
        private INotificationTraceFactory m_NotificationTraceFactory;

        /// <inheritdoc />
        public int OrderIndex
        {
            get { return int.MaxValue; }
        }

        /// <inheritdoc />
        public bool IsActive { get; private set; }

        private NotificationTrace()
        {
        }

        /// <inheritdoc />
        protected override void OnPostAttach()
        {
            // These registrations back the Resolve calls in the lazy properties, so they must be
            // in place before those properties are first read.
            Register<ICommandProcessor>(Dlcs.CommandProcessor);
            Register<IFailsafeEventManager>(Dlcs.FailsafeEventManager);
            Register<INotificationTraceFactory, NotificationTraceFactory>();
        }

        /// <summary>
        /// IsActive makes repeated calls harmless. The window is only created when no instance
        /// already has one open.
        /// </summary>
        public void StartTrace()
        {
            if (!IsActive)
            {
                IsActive = true;
                s_IsInMultiUserProjectSwitch = false;
                CommandProcessor.Executed += OnCommandExecuted;
                CommandProcessor.Executing += OnCommandStarted;
                EventManager.RegisterEventHandlerPlugin(this);

                if (s_Presenter == null)
                {
                    var notificationsView = new NotificationsView();
                    s_Presenter = new NotificationTracePresenter(notificationsView);
                    // Subscribed before Show, so that closing the window always clears the shared
                    // presenter and unhooks the events.
                    notificationsView.ViewClose += OnViewClose;
                    s_Presenter.Show();
                }
            }
        }

        /// <summary>
        /// Works in two steps. A first call with the flag clear sets the flag, and a later call
        /// with the flag still set ends the virtual transactions and clears it. Both steps unhook
        /// the events and drop the cached services.
        /// </summary>
        public void MultiUserProjectClosed()
        {
            if (s_Presenter != null)
            {
                if (s_IsInMultiUserProjectSwitch)
                {
                    foreach (var multiUserCommand in m_MuVirtualCommands)
                    {
                        // Enumerating the stack yields the newest virtual command first, the order
                        // in which their transactions sit on m_CommandStack. EndCommand acts only
                        // when the top transaction has the given command.
                        EndCommand(multiUserCommand, true);
                    }

                    m_MuVirtualCommands.Clear();

                    s_IsInMultiUserProjectSwitch = false;
                }
                else
                {
                    s_IsInMultiUserProjectSwitch = true;
                }

                CommandProcessor.Executed -= OnCommandExecuted;
                CommandProcessor.Executing -= OnCommandStarted;
                EventManager.UnregisterEventHandlerPlugin(this);

                // Runs after unhooking, so MultiUserProjectOpened resolves fresh services through
                // the properties.
                CleanupDlcs();
            }
        }

        /// <summary>
        /// Re-hooks only while a window exists; it leaves IsActive and the switch flag unchanged.
        /// </summary>
        public void MultiUserProjectOpened()
        {
            if (s_Presenter != null)
            {
                CommandProcessor.Executed += OnCommandExecuted;
                CommandProcessor.Executing += OnCommandStarted;
                EventManager.RegisterEventHandlerPlugin(this);
            }
        }

        public void StartCommand(ICommand command)
        {
            if (s_Presenter != null)
            {
                // A command that the top transaction already has does not open a nested
                // transaction.
                if (!m_CommandStack.Any() || !m_CommandStack.Peek().HasCommand(command))
                {
                    // Start new Transaction
                    m_TransactionNumber.IncrementTransaction();
                    m_CommandStack.Push(new NotificationTraceTransaction(m_TransactionNumber, command, NotificationTraceFactory));
                    s_Presenter.DisplayTransactionStart(m_CommandStack.Peek());
                    // Raised after the push, so transactions started inside this one get the
                    // deeper level; EndCommand lowers it again.
                    m_TransactionNumber.IncrementInnerLevel();
                }
            }
        }

        public void EndCommand(ICommand command, bool remove = false)
        {
            if (s_Presenter != null && m_CommandStack.Any() && m_CommandStack.Peek().HasCommand(command))
            {
                // A root command that is still executing keeps its transaction on the stack, where
                // it is only finished, unless remove forces the pop.
                var doRemove = remove || !m_RootCommandDict.Contains(command);
                var transaction = doRemove ? m_CommandStack.Pop() : m_CommandStack.Peek();
                // Guards against a second display and a second level decrement. An example is a
                // root transaction that was finished by an outside EndCommand and is later popped
                // by OnCommandExecuted.
                if (!transaction.IsFinished)
                {
                    s_Presenter.DisplayTransactionNotifications(transaction);
                    m_TransactionNumber.DecrementInnerLevel();
                    transaction.Finish();
                }

                if (doRemove)
                {
                    // The end row is updated only when the transaction leaves the stack.
                    s_Presenter.DisplayEndTransaction(transaction);
                }
            }
        }

        /// <inheritdoc />
        public void HandleObjectsChanged(IFailsafeObjectChangedEventArgs failsafeObjectChangedEventArgs)
        {
            HandleAll(failsafeObjectChangedEventArgs);
        }

        /// <inheritdoc />
        public void HandleObjectsChanged(IFailsafeCoreObjectChangedEventArgs failsafeObjectChangedEventArgs)
        {
            if (TryGetCurrentTransaction(out var transaction))
            {
                transaction.AddEvent(failsafeObjectChangedEventArgs);
            }
        }

        /// <inheritdoc />
        public void HandleObjectsChanged(IFailsafeCoreObjectsChangedEventArgs failsafeCoreObjectsChangedEventArgs)
        {
            // Only this overload checks for null; the batch is split and each inner event is
            // recorded on its own.
            if (failsafeCoreObjectsChangedEventArgs == null)
            {
                throw new ArgumentNullException(nameof(failsafeCoreObjectsChangedEventArgs));
            }

            failsafeCoreObjectsChangedEventArgs.ObjectChangeEventArgsList.ForEach(HandleAll);
        }

        /// <inheritdoc />
        public void HandleObjectsChanged(IFailsafeLibraryElementChangedEventArgs failsafeObjectChangedEventArgs)
        {
            HandleAll(failsafeObjectChangedEventArgs);
        }

        public void HandleObjectsChanged(IFailsafeBlockInterfaceChangedEventArgs failsafeBlockInterfaceChangedEventArgs)
        {
            if (TryGetCurrentTransaction(out var transaction))
            {
                transaction.AddEvent(failsafeBlockInterfaceChangedEventArgs);
            }
        }

        /// <inheritdoc />
        public void HandleObjectsChanged(IFailsafeNvtChangedEventArgs failsafeNvtChangedEventArgs)
        {
            if (TryGetCurrentTransaction(out var transaction))
            {
                transaction.AddEvent(failsafeNvtChangedEventArgs);
            }
        }

        /// <summary>
        /// Events that arrive outside any transaction are dropped. The one that opens a virtual
        /// transaction is dropped too, because TryGetCurrentTransaction still returns false after
        /// opening it.
        /// </summary>
        private void HandleAll(IFailsafeObjectChangedEventArgs failsafeObjectChangedEventArgs)
        {
            if (TryGetCurrentTransaction(out var transaction))
            {
                transaction.AddEvent(failsafeObjectChangedEventArgs);
            }
        }

        private void CleanupDlcs()
        {
            m_CommandProcessor = null;
            m_EventManager = null;
            m_NotificationTraceFactory = null;
        }

        #region callbacks and event handlers

        /// <summary>
        /// Uses the backing fields instead of the properties, so no service is resolved just to
        /// unsubscribe. After CleanupDlcs the fields are null and the handlers were already
        /// removed.
        /// </summary>
        private void OnViewClose(object sender, EventArgs e)
        {
            IsActive = false;
            s_Presenter = null;
            s_IsInMultiUserProjectSwitch = false;

            if (m_CommandProcessor != null)
            {
                m_CommandProcessor.Executed -= OnCommandExecuted;
                m_CommandProcessor.Executing -= OnCommandStarted;
            }

            if (m_EventManager != null)
            {
                m_EventManager.UnregisterEventHandlerPlugin(this);
            }
        }

        /// <summary>
        /// remove is true, so the transaction is popped even though the command is still in the
        /// root set.
        /// </summary>
        private void OnCommandExecuted(object sender, CommandCancelEventArgs e)
        {
            EndCommand(e.RootCommand, true);
            m_RootCommandDict.Remove(e.RootCommand);
        }

        /// <summary>
        /// Recording the root command makes EndCommand calls from elsewhere finish its transaction
        /// without popping it.
        /// </summary>
        private void OnCommandStarted(object sender, CommandCancelEventArgs e)
        {
            StartCommand(e.RootCommand);
            m_RootCommandDict.Add(e.RootCommand);
        }

        private bool TryGetCurrentTransaction(out INotificationTraceTransaction transaction)
        {
            transaction = null;

            if (m_CommandStack.Any())
            {
                transaction = m_CommandStack.Peek();
                return true;
            }

            // Only during a multi-user switch: it opens a transaction for a command named
            // "-MultiUser context-" so that later events have a target.
            if (s_IsInMultiUserProjectSwitch)
            {
                var command = CommandProcessor.CreateCommand("-MultiUser context-");
                StartCommand(command);

                m_MuVirtualCommands.Push(command);
            }

            return false;
        }
        #endregion
    }
}
