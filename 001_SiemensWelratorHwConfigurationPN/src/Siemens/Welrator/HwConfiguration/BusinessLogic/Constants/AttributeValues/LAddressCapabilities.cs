namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>Values of the LAddressCapabilities attribute: what logical addresses a module offers (flags).</summary>
    [System.Flags]
    public enum LAddressCapabilities : long
    {
        None = 0,
        Available = 1
    }
}
