namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>Values of the Address Manager Types attribute.</summary>
    public enum AddressManagerTypes
    {
        Pn = 0,
        Virtual = 1,
        VirtualAddressManager = 2
    }
}
