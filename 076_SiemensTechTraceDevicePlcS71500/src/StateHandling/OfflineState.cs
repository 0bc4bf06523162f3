/*
 * State used while the debug device is offline but the target is not reported disconnected: a job
 * request moves to GetJobsPendingState, and state events move to ConnectionLostState on
 * disconnection.
 */
using System;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.TechTrace.Device.Plc.S71500.StateHandling
{
    internal class OfflineState : StrategyState
    {
        public OfflineState(StrategyState state)
        {
            Init(state);
        }

        /// <summary>
        /// Used by StrategyState.Create to build the first state from the raw context instead of
        /// from a previous state.
        /// </summary>
        internal OfflineState(TraceDeviceStrategy strategy, ICoreObject currentCoreObject, IDebugDevice debugDevice, Action getJobs, IOnlineService onlineService)
        {
            Init(strategy, currentCoreObject, debugDevice, getJobs, onlineService);
        }

        /// <summary>
        /// The jobs cannot be read while offline, so the request is parked in GetJobsPendingState,
        /// which runs it once the device is online.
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

            // An Offline report replaces this state with a fresh OfflineState; a switch to Online
            // leaves this state in place, and only a GetJobs call moves on from here.
            if (DebugDevice.ConnectionState == ConnectionState.Offline)
            {
                DeviceStrategy.SetState(new OfflineState(this));
            }
        }
    }
}
