namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>Values of the NetType attribute of a subnet (a number): the kind of the net. An Industrial Ethernet
    /// net has the number the navigation gives its nodes (3, the Ethernet node type).</summary>
    public static class Nettype
    {
        public const int Netethernet = 3;
        public const int Industrial = Netethernet;
    }
}
