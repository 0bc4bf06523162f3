namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping
{
    /// <summary>
    /// The attribute of an address (or of its module) an address mapping cell or detail shows.
    /// </summary>
    public enum AddressMappingUtilityAddressAttribute
    {
        AddressValue,
        StartAddressAttribute,
        Length,
        LengthAttribute,
        Byte,
        ProcessImagePartitionNumber,
        TransferAreaName,
        SlotNumber,
        XddInput
    }
}
