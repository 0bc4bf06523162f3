namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>Values of a subnet's "NetType" attribute (an int): the type of an Industrial Ethernet subnet.</summary>
    public static class Nettype
    {
        public const int Netethernet = 3;
    }
}
