namespace Siemens.Welrator.HwConfiguration.Basics.Constants
{
        public enum PnTimeSyncOverPtcpRole
    {
        Master,
        Off,
        Slave,
        Undefined
    }
}
