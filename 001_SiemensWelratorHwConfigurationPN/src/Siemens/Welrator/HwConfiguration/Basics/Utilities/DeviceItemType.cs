namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
        [System.Flags]
    public enum DeviceItemType : long
    {
        AttributeValue = 1L << 0,
        Get = 1L << 1,
        IsCp = 1L << 2,
        IsCpSubModule = 1L << 3,
        IsCpu = 1L << 4,
        IsDevice = 1L << 5,
        IsDeviceItem = 1L << 6,
        IsHeadmodule = 1L << 7,
        IsIOControllerConnector = 1L << 8,
        IsIOSystemConnector = 1L << 9,
        IsInterfaceSubmodule = 1L << 10,
        IsMaster = 1L << 11,
        IsMastersystemCarrier = 1L << 12,
        IsModule = 1L << 13,
        IsNode = 1L << 14,
        IsPort = 1L << 15,
        IsRack = 1L << 16,
        IsSubModule = 1L << 17,
        IsSubSubModule = 1L << 18,
        IsSubnet = 1L << 19,
        IsVirtual = 1L << 20,
        IsVirtualSlave = 1L << 21,
        PnInterface = 1L << 22,
        SubSubmodule = 1L << 23
    }
}
