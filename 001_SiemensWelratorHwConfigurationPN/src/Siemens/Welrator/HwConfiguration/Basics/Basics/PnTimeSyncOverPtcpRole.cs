namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
        public enum PnTimeSyncOverPtcpRole
    {
        Master,
        Off,
        Slave,
        Undefined
    }
}
