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
        PnPortInterface,
        /// <summary>The interface stands for a controller whose IO it forwards (the PTCP time sync of an ET 200SP HA treats a controller-mode interface so).</summary>
        Proxy
    }
}
