/*
 * State used while the debug device is online: a job request moves to GetJobsPendingState, and
 * state events move to ConnectionLostState or OfflineState when the connection drops.
 */
using System;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.TechTrace.Device.Plc.S71500.StateHandling
{
    internal class OnlineState : StrategyState
    {
        public OnlineState(StrategyState state)
        {
            Init(state);
        }

        /// <summary>
        /// Used by StrategyState.Create when the device is already online at creation time.
        /// </summary>
        internal OnlineState(TraceDeviceStrategy strategy, ICoreObject currentCoreObject, IDebugDevice debugDevice, Action StartGetJobs, IOnlineService onlineService)
        {
            Init(strategy, currentCoreObject, debugDevice, StartGetJobs, onlineService);
        }

        /// <summary>
        /// The new pending state does not read the jobs in its constructor; the read happens on its
        /// next GetJobs call or connection event.
        /// </summary>
        public override void GetJobs()
        {
            DeviceStrategy.SetState(new GetJobsPendingState(this));
        }

        protected override void InternalStateChanged()
        {
            if (IsDisconnected)
            {
                DeviceStrategy.SetState(new ConnectionLostState(this));
                return;
            }

            // Only Offline is handled; an Online report keeps this state unchanged.
            if (DebugDevice.ConnectionState == ConnectionState.Offline)
            {
                DeviceStrategy.SetState(new OfflineState(this));
            }
        }
    }
}
