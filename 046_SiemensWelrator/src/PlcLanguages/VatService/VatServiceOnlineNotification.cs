using System;
using System.Collections.Generic;

using Siemens.Automation.Basics.Synchronizer;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.VatService.Businesslogic.Device;
using Siemens.Welrator.Lang.VatService.Jobs;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;

namespace Siemens.Welrator.PlcLanguages.VatService
{
    /// <summary>
    /// Class to process online notifications. Implemented interfaces: IOnlineNotification
    /// </summary>
    internal class VatServiceOnlineNotification : IOnlineNotification, IDisposable
    {
        #region private work variables
        /// <summary>
        /// Just a reference to the debug service of the standard build version service. 
        /// Included to decide, whether terminating jobs can be called from the current 
        /// working thread. 
        /// </summary>
        private IDebugService m_DebugService;
        /// <summary>
        /// Just a reference to the feedback service of the standard build version service.
        /// Discribes the current working context (User interface vs. service). 
        /// Used to control, whether "UserFeedback" can be done by this service.
        /// </summary>
        private IFeedbackService m_FeedbackService;
        /// <summary>
        /// Just a reference to the thread synchronizer of the standard build version service. 
        /// Used to decide, whether terminating jobs can be called from the current working thread.
        /// </summary>
        private ISynchronizer m_ThreadSynchronizer;
        /// <summary>
        /// Just a reference to the used VatDevice list of the standard build version service. 
        /// Used to decide which varTables have to be checked for running jobs.
        /// </summary>
        private List<IVatDevice> m_UsedVatDevices;

        #endregion

        /// <summary>
        /// Class to process online notifications. 
        /// </summary>
        internal VatServiceOnlineNotification(ISynchronizer threadSynchronizer, IDebugService debugService,
                                              IFeedbackService feedbackService,
                                              ref List<IVatDevice> usedVatDevices)
        {
            // The device list is the service's own instance, so devices added or removed there are
            // found by FindVatDevice without the notification being re-registered.
            m_ThreadSynchronizer = threadSynchronizer;
            m_DebugService = debugService;
            m_FeedbackService = feedbackService;
            m_UsedVatDevices = usedVatDevices;
        }

        #region IDisposable implementation
        /// <summary>
        /// Dispose this instance.
        /// </summary>
        void IDisposable.Dispose()
        {
            m_DebugService = null;
            m_FeedbackService = null;
            m_ThreadSynchronizer = null;
            m_UsedVatDevices = null;
            GC.SuppressFinalize(this);
        }
        #endregion

        #region IOnlineNotification implementation      
        /// <summary>
        /// Query method to determine the priority of an IOnlineNotification instance (if for several IOnlineNotification instances an update is intended 
        /// the order of update priority is tho intended to influence the order of update).
        /// </summary>
        /// <param name="target">Object for which the OnlineNotification instance has been registered.</param>
        /// <returns>Update priority. In general is "Normal", since the order of update should be done in the order of notifiying 
        /// if not otherwise intended. The IKB ccotag name cache uses the priority.</returns>
        OnlineUpdatePriority IOnlineNotification.GetUpdatePriority(ICoreObject target)
        {
            // Always Normal; this notifier asks for no ordering ahead of other notifiers.
            return OnlineUpdatePriority.Normal;
        }

        /// <summary>
        /// Query method to determine whether the notifier can do its job before the target object goes offline.
        /// </summary>
        /// <param name="target">Object which will go offline.</param>
        /// <returns>Whether the notifier can do its job.</returns>
        bool IOnlineNotification.CanGoOffline(ICoreObject target)
        {
            if (target == null)
            {
                // With no target, or no known device below, there are no tables to stop, so going
                // offline is not held up here.
                return true; //true if CanGoOffline check is successful
            }
            //Notifications come per controller. Note that multiple controllers can have the same diagnostic address.
            var usedVatDevice = FindVatDevice(target) as IVatDeviceInternal;
            if (usedVatDevice == null)
            {
                return true;
            }

            //Fill lists with each table that has got at least one VarJob registered that might be affected by this IKB change.
            var peripheralOutputTables = usedVatDevice.GetPeripheryOutputTables();
            IList<IVarTable> modifyFailsafeTables;
            var modifyTables = usedVatDevice.GetModifyingTables(out modifyFailsafeTables);
            // The terminator's result is returned unchanged. Whether the controller may go offline
            // therefore depends on whether its jobs were terminated.
            var jobTerminator = new JobTerminator(m_ThreadSynchronizer,
                                                  m_DebugService.SynchronizerJobIds, m_FeedbackService);
            var peripheralOutputJobsTerminated = jobTerminator.TryTerminatingRunningJobsWithUserFeedback(
                peripheralOutputTables,
                modifyTables, modifyFailsafeTables);
            return peripheralOutputJobsTerminated;
        }

        /// <summary>
        /// Method to find the VatDevice in the used vat device list.
        /// </summary>
        /// <param name="controllerTarget">controller target to search the vat device object for.</param>
        /// <returns>vat device if found. If not found, <b>null</b>.</returns>
        private IVatDevice FindVatDevice(ICoreObject controllerTarget)
        {
            // Linear search where the first match wins. Matching uses Equals on the controller
            // target object, not the diagnostic address.
            int cnt = m_UsedVatDevices.Count;
            for (int i = 0; i < cnt; i++)
            {
                var usedVatDevice = m_UsedVatDevices[i];
                if (controllerTarget.Equals(usedVatDevice.ControllerTarget))
                {
                    return usedVatDevice;
                }
            }
            return null;
        }

        /// <summary>
        /// Will be called before objects go offline.
        /// </summary>
        /// <param name="targetList">List of targets which will go offline</param>
        void IOnlineNotification.GoingOffline(ICoreObjectCollection targetList)
        {
            //in our case not used.
        }

        /// <summary>
        /// Will be called before objects go online.
        /// </summary>
        /// <param name="targetList">List of targets which will go online</param>
        void IOnlineNotification.GoingOnline(ICoreObjectCollection targetList)
        {
            //in our case not used.
        }

        /// <summary>
        /// Will be called after objects go online.
        /// </summary>
        /// <param name="target">Object which has gone online.</param>
        void IOnlineNotification.GoneOnline(ICoreObject target)
        {
            //in our case not used.
        }
        #endregion
    }
}
