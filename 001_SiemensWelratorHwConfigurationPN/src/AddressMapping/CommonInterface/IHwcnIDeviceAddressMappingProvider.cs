namespace Siemens.Welrator.HwConfiguration.PNFunctions.AddressMapping.CommonInterface
{
    /// <summary>Hands out the features that create and remove the transfer areas of an I-device's address mapping.</summary>
    public interface IHwcnIDeviceAddressMappingProvider
    {
        IIDeviceAddressMappingCreator AddressMappingCreator { get; }

        IIDeviceAddressMappingRemover AddressMappingRemover { get; }
    }
}
