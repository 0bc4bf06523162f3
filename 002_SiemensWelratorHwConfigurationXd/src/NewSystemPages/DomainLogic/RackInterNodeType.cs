namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.NewSystemPages.DomainLogic
{
    /// <summary>
    /// The kinds of node (the "NodeType" attribute) of a rack's interfaces.
    /// </summary>
    internal enum RackInterNodeType
    {
        /// <summary>The node of an Ethernet interface (its IP address).</summary>
        EthernetPort = 3
    }
}
