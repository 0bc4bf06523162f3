namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>Values of the NetType attribute of a subnet: the kind of the net. An Industrial Ethernet net has the
    /// number the navigation gives its nodes (3, the Ethernet node type).</summary>
    public enum Nettype
    {
        Netethernet = 3,
        Industrial = 3
    }
}
