namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>Values of the NodeIPConfiguration attribute: where an Ethernet node gets its IP suite from.</summary>
    public enum NodeIPConfiguration
    {
        /// <summary>The IP suite is set in the project.</summary>
        IEC = 0,
        DHCP = 1,
        IPSuiteViaOtherPath = 2
    }
}
