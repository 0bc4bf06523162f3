/*
 * Buffers open-mode-change events from an open mode provider and forwards them, in arrival order,
 * to a handler supplied at construction. Each event is queued first and is forwarded at once
 * unless its args mark it as raised during a block logic update, in which case it waits in the
 * queue. Queued events are flushed when a caller invokes FireNotifications, or when a command or
 * top multicommand finishes with a Failed or Busy return code. Subscribe must be called before any
 * provider event is captured, and Dispose detaches all three event subscriptions.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using OpenModeChangedEventArgs = Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeChangedEventArgs;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic
{
    /// <summary>
    /// Notifies consumers about open mode changes.
    /// Consumers have to subscribe and fire notifications explicitly
    /// </summary>
    internal sealed class SplOpenModeChangeNotificationManager : ISplOpenModeChangeNotificationManager, IDisposable
    {
        private readonly Welrator.PlcLanguages.BlockLogic.OpenModeProvider.IOpenModeProvider m_OpenModeProvider;
        private readonly Action<object, EventArgs> m_NotificationHandler;
        /// <summary>
        /// Sender and args pairs waiting for delivery, in arrival order; emptied by each flush and
        /// by Dispose.
        /// </summary>
        private readonly List<Tuple<object, EventArgs>> m_NotificationData;
        private readonly ICommandProcessorTopMultiCommandEvents m_CommandProcessor;
        private bool m_DisposedValue;

        internal SplOpenModeChangeNotificationManager(ICommandProcessorTopMultiCommandEvents commandProcessor, Welrator.PlcLanguages.BlockLogic.OpenModeProvider.IOpenModeProvider openModeProvider, Action<object, EventArgs> openModeProviderOpenModeChanged)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException("commandProcessor");
            }
            m_CommandProcessor = commandProcessor;
            m_CommandProcessor.Executed += OnCommandExecutedOrTopMulticommandExecuted;
            m_CommandProcessor.TopMulticommandExecuted += OnCommandExecutedOrTopMulticommandExecuted;
            if (openModeProvider == null)
            {
                throw new ArgumentNullException("openModeProvider");
            }
            else
            {
                m_OpenModeProvider = openModeProvider;
            }

            if (openModeProviderOpenModeChanged == null)
            {
                throw new ArgumentNullException("openModeProviderOpenModeChanged");
            }
            else
            {
                m_NotificationHandler = openModeProviderOpenModeChanged;
            }
            m_NotificationData = new List<Tuple<object, EventArgs>>();
        }

        /// <inherittdoc/>
        void ISplOpenModeChangeNotificationManager.Subscribe()
        {
            CheckForDisposed();
            // Until this runs, provider events are not captured at all.
            m_OpenModeProvider.OpenModeChanged += OpenModeNotificationHandler;
        }

        private void OpenModeNotificationHandler(object sender, EventArgs args)
        {
            // The event is queued before the check, so a deferred event stays in the list until a
            // later flush, and an immediate flush also sends any earlier deferred events ahead of
            // this one.
            m_NotificationData.Add(new Tuple<object, EventArgs>(sender, args));
            // notify only notifications without info, that we are in "update BL" task
            if (!(args is OpenModeChangedEventArgs open && open.InUpdateBL))
            {
                ((ISplOpenModeChangeNotificationManager)this).FireNotifications();
            }
        }

        /// <inherittdoc/>
        void ISplOpenModeChangeNotificationManager.FireNotifications()
        {
            CheckForDisposed();
            // The list is cleared only after every entry has been sent, so an exception from the
            // handler leaves all entries queued, including those already delivered.
            for (int i = 0; i < m_NotificationData.Count; ++i)
            {
                object sender = m_NotificationData[i].Item1;
                EventArgs eventArgs = m_NotificationData[i].Item2;
                m_NotificationHandler(sender, eventArgs);
            }
            m_NotificationData.Clear();
        }

        private void Dispose(bool disposing)
        {
            // This guard makes repeated Dispose calls harmless.
            if (!m_DisposedValue)
            {
                if (disposing)
                {
                    m_OpenModeProvider.OpenModeChanged -= OpenModeNotificationHandler;
                    m_CommandProcessor.Executed -= OnCommandExecutedOrTopMulticommandExecuted;
                    m_CommandProcessor.TopMulticommandExecuted -= OnCommandExecutedOrTopMulticommandExecuted;
                    m_NotificationData.Clear();
                }
                m_DisposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Subscribe and FireNotifications call this, so either one throws once the object is
        /// disposed.
        /// </summary>
        private void CheckForDisposed()
        {
            if (m_DisposedValue)
            {
                throw new ObjectDisposedException(nameof(SplOpenModeChangeNotificationManager));
            }
        }

        private void OnCommandExecutedOrTopMulticommandExecuted(object sender, CommandCancelEventArgs e)
        {
            // HasFlag tests a single bit, so a return code that combines Failed with other flags
            // still triggers a flush. A successful command leaves deferred events queued until
            // FireNotifications is called explicitly.
            if (e.RootCommand.CommandResult.ReturnCode.HasFlag(CommandReturnCodes.Failed) ||
                e.RootCommand.CommandResult.ReturnCode.HasFlag(CommandReturnCodes.Busy))
            {
                ((ISplOpenModeChangeNotificationManager)this).FireNotifications();
            }
        }
    }
}
