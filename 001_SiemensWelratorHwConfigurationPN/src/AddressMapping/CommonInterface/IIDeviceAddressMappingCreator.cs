namespace Siemens.Welrator.HwConfiguration.PNFunctions.AddressMapping.CommonInterface
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

    /// <summary>Creates the transfer areas of the address mapping of an I-device.</summary>
    public interface IIDeviceAddressMappingCreator
    {
        ICoreObject CreateTransferArea(ICoreObject interfaceSubmodule, IoType ioType, int byteLength = -1, string transferAreaName = null);
    }
}
