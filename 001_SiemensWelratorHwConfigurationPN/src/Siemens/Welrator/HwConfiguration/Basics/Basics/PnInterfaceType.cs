namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
        public enum PnInterfaceType
    {
        ARProvider,
        Central,
        Controller,
        Ctrl,
        Decentral,
        DevIf,
        DevItf,
        Device,
        Ex,
        IOController,
        IODevice,
        IRT,
        PnIncomingInterface,
        PnOutgoingInterface,
        Sender,
        SyncMaster,
        SyncMasterSubdomain,
        SyncSlave,
        PnPortInterface
    }
}
