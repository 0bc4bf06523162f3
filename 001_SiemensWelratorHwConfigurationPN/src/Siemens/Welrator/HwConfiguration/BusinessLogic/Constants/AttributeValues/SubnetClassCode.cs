namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>Values of a subnet's "NetType" attribute as the tag window tells the kinds of subnets apart.</summary>
    public enum SubnetClassCode
    {
        /// <summary>An Industrial Ethernet subnet (<see cref="Nettype.Netethernet"/>).</summary>
        Ethernet = Nettype.Netethernet,

        /// <summary>An AS-i subnet below a PROFINET AS-i (safety) link.</summary>
        PNPASISafeSubnet = 7
    }
}
