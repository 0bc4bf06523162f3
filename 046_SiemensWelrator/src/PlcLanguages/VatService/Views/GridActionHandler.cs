/*
 * Forwards string action ids from a var table view to its domain grid, and drops them while the
 * view is not active. While the view is still initializing, ids are queued in m_InvokeActionList
 * together with the method that should replay them. A single-shot timer from the view's service
 * then re-checks every 100 ms. Once initialization has ended, each queued id is replayed through
 * InvokeAction or InvokeGridAction, which check the view's state again. m_InvokeActionList and
 * m_TimerIsRunning are the state shared between the public entry points and the timer callback.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.VatService.Helpers.Timer;

namespace Siemens.Welrator.PlcLanguages.VatService.Views
{
    internal class GridActionHandler : IGridActionHandler
    {
        /// <summary>
        /// These ids go to the methods below, which pass the string on to the domain grid
        /// unchanged, so the string value is what the grid receives, not the constant's name.
        /// </summary>
        internal const string UpdateToolbarGridActionId = "UpdateToolbar";
        internal const string ModifyWithoutHWConfig = "ModifyWithoutHWConfig";
        internal const string ForcenWithoutHWConfig = "ForcenWithoutHWConfig";
        internal const string MonitorJobCountLimitationGridActionId = "MonitorJobCountLimitation";
        internal const string ModifyJobCountLimitationGridActionId = "ModifyJobCountLimitation";
        internal const string ForceNotInstalledBecauseOfJobCountLimitationGridActionId = "ForceNotInstalledBecauseOfJobCountLimitation";
        internal const string ShowFirstForcedAddressGridActionId = "ShowFirstForcedAddress";
        internal const string MonitorJobLimitationExceededGridActionId = "MonitorJobLimitationExceeded";
        internal const string ModifyJobLimitationExceededGridActionId = "ModifyJobLimitationExceeded";
        internal const string ForceJobLimitationExceededGridActionId = "ForceJobLimitationExceeded";
        internal const string EditorFrameOnlineGridActionId = "EditorFrameOnline";
        internal const string EditorFrameOfflineGridActionId = "EditorFrameOffline";
        internal const string LostConnectionGridActionId = "LostConnection";
        internal const string SetForcenAlreadyEstablished1200GridActionId = "SetForcenAlreadyEstablished1200";
        internal const string ResetForcenAlreadyEstablished1200GridActionId = "ResetForcenAlreadyEstablished1200";
        internal const string SetForcenAlreadyEstablishedNoForcingGridActionId = "SetForcenAlreadyEstablishedNoForcing";
        internal const string ResetForcenAlreadyEstablishedNoForcingGridActionId = "ResetForcenAlreadyEstablishedNoForcing";
        internal const string SetForcenAlreadyEstablishedNoDelForcingGridActionId = "SetForcenAlreadyEstablishedNoDelForcing";
        internal const string ResetForcenAlreadyEstablishedNoDelForcingGridActionId = "ResetForcenAlreadyEstablishedNoDelForcing";
        internal const string ServiceHideColumnModify = "ServiceHideColumnModify";
        internal const string ServiceHideColumnForce = "ServiceHideColumnForce";
        internal const string ServiceHideColumnDisplayFormat = "ServiceHideColumnDisplayFormat";
        internal const string ServiceHideColumnMonitorValue = "ServiceHideColumnMonitorValue";
        internal const string ServiceHideColumnExpandMode = "ServiceHideColumnExpandMode";
        internal const string ServiceHideColumnTagComment = "ServiceHideColumnTagComment";
        internal const string PLCCanForceNoAddressForcedActionId = "PLCCanForceNoAddressForced";
        internal const string IsPLCOnlineActionId = "IsPLCOnline";
        internal const string HideMonitorColumnOnMonitorJobRemoved = "HideMonitorColumnOnMonitorJobRemoved";
        internal const string ServiceSetColWidth = "ServiceSetColWidth";
        internal const string UndoSetGridReadOnlyGridActionId = "UndoSetGridReadOnly";
        internal const string SetGridReadOnlyGridActionId = "SetGridReadOnly";
        internal const string SetForcenPLCOnOffMismatch = "SetForcenPLCOnOffMismatch";
        internal const string ForcingSetWarningPlcCannotForce = "ForcingSetWarningPlcCannotForce";
        internal const string SetCursorToColumnAndRow = "SetCursorToColumnAndRow";
        internal const string ForcingIsCurrentlyRunning = "ForcingIsCurrentlyRunning";
        internal const string ResetForcingIsCurrentlyRunning = "ResetForcingIsCurrentlyRunning";
        internal const string ResetForcenNotInstalledBecauseOfJobCountLimitation = "ResetForcenNotInstalledBecauseOfJobCountLimitation";

        private readonly IVarTableView m_View;
        private const int s_TimerInterval = 100;
        /// <summary>
        /// True from the moment a timer is started until its tick finds the view initialized, so
        /// any number of delayed requests share one pending timer.
        /// </summary>
        private bool m_TimerIsRunning;
        /// <summary>
        /// Created lazily and keyed by action id, each entry holding the method that replays it;
        /// null when nothing is pending or while a replay is in progress.
        /// </summary>
        private Dictionary<string, GridActionHandlerInvokeMethod> m_InvokeActionList;
        internal const string EditReferenceCell = "EditReferenceCell";

        public GridActionHandler(IVarTableView view)
        {
            m_View = view;
        }

        /// <summary>
        /// InvokeAction, if the view is currently active.
        /// </summary>
        /// <param name="sActionId"></param>
        public void InvokeAction(string sActionId)
        {
            if (string.IsNullOrEmpty(sActionId))
                return;
            // Requests for an inactive view are discarded, not queued.
            if (!m_View.IsActive)
                return;

            if (m_View.IsCurrentlyInitialized)
            {
                // a) The view is currently initialized.
                // => delay calling of the requested action.
                DelayInvokeAction(sActionId, InvokeAction, m_View.Service.TimerFactory);
            }
            else
            {
                // b) The view is NOT initialized.
                // => can invoke the wished action now.
                if (m_View.DomainGrid != null)
                {
                    // Reached only when the view is active and not initializing; without a domain
                    // grid the request is silently lost.
                    m_View.DomainGrid.InvokeAction(sActionId);
                }
            }
        }

        /// <summary>
        /// Invoke grid-action.
        /// </summary>
        /// <param name="sGridActionId"></param>
        public void InvokeGridAction(string sGridActionId)
        {
            if (string.IsNullOrEmpty(sGridActionId))
                return; //nothing to do
            if (!m_View.IsActive)
                return; //no need to invoke grid action if VarTable is not the active window

            // A delayed id comes back through InvokeGridAction itself, so if the view has become
            // inactive by the time the timer fires, the action is dropped then.
            if (m_View.IsCurrentlyInitialized)
            {
                // a) The view is currently initialized.
                // => delay calling of the requested action.
                DelayInvokeAction(sGridActionId, InvokeGridAction, m_View.Service.TimerFactory);
                return;
            }
            // b) The view is NOT initialized.
            // => can invoke the wished action now.
            if (m_View.DomainGrid != null)
            {
                m_View.DomainGrid.InvokeGridAction(sGridActionId);
            }
        }

        /// <summary>
        /// Init grid for modifying.
        /// </summary>
        public void InvokeGridActionBeginUpdate()
        {
            // Unlike the two methods above, this runs immediately regardless of IsActive or
            // initialization, and does nothing if the view or its grid is null.
            m_View?.DomainGrid?.InvokeGridAction("BeginUpdate");
        }

        /// <summary>
        /// End modifying from grid.
        /// </summary>
        public void InvokeGridActionEndUpdate()
        {
            m_View?.DomainGrid?.InvokeGridAction("EndUpdate");
        }

        #region Helper 
        public void DelayInvokeAction(string sGridActionId, GridActionHandlerInvokeMethod method, ITimerFactory timerFactory)
        {
            if (m_InvokeActionList == null)
            {
                m_InvokeActionList = new Dictionary<string, GridActionHandlerInvokeMethod>();
            }
            // Duplicate ids are queued once and the first method registered wins. For example,
            // "UpdateToolbar" queued via InvokeAction and then via InvokeGridAction is replayed
            // only once, through InvokeAction.
            if (!m_InvokeActionList.ContainsKey(sGridActionId))
            {
                m_InvokeActionList.Add(sGridActionId, method);
            }
            // A timer is started only for the first pending request; later ids just join the
            // dictionary the running timer will drain.
            if (!m_TimerIsRunning)
            {
                ISynchronizedSingleshotTimer timer = timerFactory.CreateSynchronizedSingleshotTimer();
                // Enable the timer. In intervals of 100 msec try to initiate the action.
                timer.Tick += TimerEventInvokeAction;
                m_TimerIsRunning = true;
                timer.Start(100); // default value -> 100 msec
            }
        }

        public void TimerEventInvokeAction(ISynchronizedSingleshotTimer synchronizedSingleshotTimer)
        {
            if (synchronizedSingleshotTimer == null)
                return;
            // Still initializing: the same single-shot timer is restarted for another 100 ms,
            // leaving the queue and m_TimerIsRunning untouched, so polling repeats until
            // initialization ends.
            if (m_View.IsCurrentlyInitialized)
            {
                synchronizedSingleshotTimer.Start(100); // start next test in 100 msec
                return;
            }
            // Cleared before replaying, so an action that finds the view initializing again can
            // start a fresh timer instead of waiting on this finished one.
            m_TimerIsRunning = false;

            //Stop timer after executing the last action.
            synchronizedSingleshotTimer.Stop();

            if (m_InvokeActionList != null)
            {
                //Saving the dictionary reference list and create a new one to avoid the dictionary to be changed
                //while iterating over it in the foreach loop (may occur on the service during the clean up).
                var invokeActionList = m_InvokeActionList;
                // Detaching the dictionary first means that replayed actions calling
                // DelayInvokeAction fill a new dictionary. Otherwise they would modify the one
                // being enumerated, which throws InvalidOperationException.
                m_InvokeActionList = null;
                if (invokeActionList.Count > 0)
                {
                    foreach (var keyInfo in invokeActionList)
                    {
                        // Replay follows Dictionary enumeration order, which the collection does
                        // not promise to match queueing order.
                        keyInfo.Value.Invoke(keyInfo.Key);
                    }
                    invokeActionList.Clear();
                }
            }
        }
        #endregion
    }
}
