namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Addresses
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;

    /// <summary>
    /// Keeps the logical addresses of modules that are shared between an I-device and an IO
    /// device: moves a module's address registration to the IO device connector that now owns it.
    /// </summary>
    public interface ISharedIAndIoDeviceLAddressService
    {
        void MoveRegistration(IConfigBase module, ObjectId ioDeviceConnectorId);
    }
}
