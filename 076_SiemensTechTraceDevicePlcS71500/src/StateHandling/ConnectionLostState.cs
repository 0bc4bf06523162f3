/*
 * Entered when the target is reported disconnected: job requests are dropped, and each connection
 * or online-state event keeps this state while the target is still disconnected, otherwise moves
 * to OfflineState or GetJobsPendingState.
 */
using Siemens.TechTrace.Editor.Common;

namespace Siemens.TechTrace.Device.Plc.S71500.StateHandling
{
    internal class ConnectionLostState : StrategyState
    {
        public ConnectionLostState(StrategyState state)
        {
            Init(state);
        }

        /// <summary>
        /// Intentionally empty: a request made while disconnected is not queued.
        /// </summary>
        public override void GetJobs()
        {
        }

        protected override void InternalStateChanged()
        {
            if (IsDisconnected)
            {
                return;
            }

            switch (DebugDevice.ConnectionState)
            {
                case Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.ConnectionState.Offline:
                    DeviceStrategy.SetState(new OfflineState(this));
                    break;

                // Reconnecting goes through GetJobsPendingState, so jobs are read again as soon as
                // the connection is back.
                case Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.ConnectionState.Online:
                    DeviceStrategy.SetState(new GetJobsPendingState(this));
                    break;
            }
        }
    }
}
