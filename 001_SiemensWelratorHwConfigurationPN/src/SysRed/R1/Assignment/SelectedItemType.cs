namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.R1.Assignment
{
    public enum SelectedItemType
    {
        Link,
        Station,
        HeadModule,

        // Node is a virtual devices node.
        Node,
        InterfaceModule,
        ModuleConnector,
        ProfinetSubnetInterface
    }
}
