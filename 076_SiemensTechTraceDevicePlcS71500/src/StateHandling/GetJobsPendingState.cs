/*
 * Holds a pending request to read the jobs until the debug device is online, then runs the stored
 * action once and moves to OnlineState.
 */
namespace Siemens.TechTrace.Device.Plc.S71500.StateHandling
{
    internal class GetJobsPendingState : StrategyState
    {
        public GetJobsPendingState(StrategyState state)
        {
            Init(state);
        }

        /// <summary>
        /// When the device is not online, the call does nothing and the state stays pending until
        /// InternalStateChanged sees Online.
        /// </summary>
        public override void GetJobs()
        {
            if (DebugDevice.ConnectionState == Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.ConnectionState.Online)
            {
                this.GetJobsAction();
                DeviceStrategy.SetState(new OnlineState(this));
            }
        }

        protected override void InternalStateChanged()
        {
            // Disconnection is checked first because IsDisconnected can only be true while the
            // device is Offline, which the switch below would otherwise treat as a plain offline
            // state.
            if (IsDisconnected)
            {
                DeviceStrategy.SetState(new ConnectionLostState(this));
                return;
            }

            switch (DebugDevice.ConnectionState)
            {
                case Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.ConnectionState.Offline:
                    DeviceStrategy.SetState(new OfflineState(this));
                    break;

                case Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.ConnectionState.Online:
                    this.GetJobsAction();
                    DeviceStrategy.SetState(new OnlineState(this));
                    break;
            }
        }
    }
}
