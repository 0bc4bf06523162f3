/*
 * Shows a wait indicator docked at the top of the block editor when installing a debug job exceeds
 * its timeout, and hides it once the install finishes. Both calls are marshalled to the editor
 * control's thread, and a visibility flag keeps the indicator from being added or removed twice.
 * When the indicator raises RequestAbort, program status is stopped as a user request.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online
{
    /// <summary>
    /// Provides a wait indicator on BEF ux while waiting for response of a debug job and prevents the user from working on.
    /// </summary>
    internal class IndicatorBasedDebugWatchJobObserver : IDebugJobObserver, System.IDisposable
    {
        private readonly OnlineManagerBase m_OnlineManager;

        private readonly WaitingForOnlineDataIndicator m_WaitingForOnlyDataIndicator;
        /// <summary>
        /// Guards show and hide, so the control is added at most once per show and removed only
        /// while shown.
        /// </summary>
        private bool m_IsIndicatorVisible;

        public IndicatorBasedDebugWatchJobObserver(OnlineManagerBase onlineManager)
        {
            m_OnlineManager = onlineManager;

            m_WaitingForOnlyDataIndicator = new WaitingForOnlineDataIndicator
            {
                Dock = DockStyle.Top,
            };

            m_WaitingForOnlyDataIndicator.RequestAbort += DialogRequestAbort;
        }

        public System.TimeSpan InstallTimeOut
        {
            // A fixed ten-second timeout; the indicator appears only through InstallTimedOut,
            // never on InstallStarted.
            get { return System.TimeSpan.FromSeconds(10); }
        }

        public void InstallStarted()
        {
            // nothing to be done
        }

        public void InstallFinished(bool success)
        {
            // Hides after success or failure alike; HideIndicator returns at once if the indicator
            // never appeared.
            InvokeSynchronized(HideIndicator);
        }

        public void InstallTimedOut()
        {
            InvokeSynchronized(ShowIndicator);
        }

        public void Dispose()
        {
            // Hides directly on the calling thread, then detaches the abort handler and disposes
            // the indicator control.
            HideIndicator();
            m_WaitingForOnlyDataIndicator.RequestAbort -= DialogRequestAbort;
            m_WaitingForOnlyDataIndicator.Dispose();
        }

        private void HideIndicator()
        {
            if (!m_IsIndicatorVisible)
            {
                return;
            }

            // A fresh wrapper is created around the same indicator control for each add and each
            // remove.
            BlockEditorControl.RemoveUIControl(new UIControlNonWindowlessWrapper(m_WaitingForOnlyDataIndicator));
            m_IsIndicatorVisible = false;
        }

        private void ShowIndicator()
        {
            if (m_IsIndicatorVisible)
            {
                return;
            }

            BlockEditorControl.AddUIControl(new UIControlNonWindowlessWrapper(m_WaitingForOnlyDataIndicator));
            m_IsIndicatorVisible = true;
        }

        private void DialogRequestAbort(object sender, System.EventArgs e)
        {
            // Stops program status first, then removes the indicator without waiting for
            // InstallFinished.
            m_OnlineManager.StopProgramStatus(ProgramStatusChangedReason.UserRequest);
            HideIndicator();
        }

        private Editor.View.IBlockEditorControlBase BlockEditorControl
        {
            get { return m_OnlineManager.BlockEditorLogic.BlockEditorControlBase; }
        }

        private void InvokeSynchronized(System.Action action)
        {
            // Without an editor control the action is dropped, so the indicator is neither shown
            // nor hidden.
            if (BlockEditorControl == null)
            {
                return;
            }

            InvokeSychronized(BlockEditorControl, action);
        }

        private static void InvokeSychronized(ISynchronizeInvoke synchronizeInvoke, System.Action action)
        {
            // Calls from another thread are run synchronously on the control's thread through
            // Invoke, and calls on that thread run in place.
            if (synchronizeInvoke.InvokeRequired)
            {
                synchronizeInvoke.Invoke(action, null);
            }
            else
            {
                action();
            }
        }
    }
}
