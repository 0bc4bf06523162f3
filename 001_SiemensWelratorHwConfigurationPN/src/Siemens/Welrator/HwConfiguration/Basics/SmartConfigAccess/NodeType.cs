namespace Siemens.Welrator.HwConfiguration.Basics.SmartConfigAccess
{
    /// <summary>The type of a node (the number the navigation takes for it: 3 is a device's interface node).</summary>
    public enum NodeType
    {
        Interface = 3,

        /// <summary>The node of the device the object belongs to (found from its interface as the interface node).</summary>
        Device = 3
    }
}
