namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>Values of the Pn Address Mapping Unit attribute.</summary>
    public enum PnAddressMappingUnit
    {
        BYTE = 0,
        Byte = 1,
        Words = 2
    }
}
