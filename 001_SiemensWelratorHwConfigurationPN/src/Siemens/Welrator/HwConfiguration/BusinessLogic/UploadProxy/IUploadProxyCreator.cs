using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.BusinessLogic.UploadProxy
{
    /// <summary>
    /// Creates the upload proxy of a PROFINET device (the DLC "Siemens.Welrator.HwConfiguration.BusinessLogic.UploadProxy.UploadProxyCreator"):
    /// the station an upload fills in, with a virtual device of the data given.
    /// </summary>
    public interface IUploadProxyCreator
    {
        /// <summary>The data of a new virtual PROFINET device of the proxy, to be filled in.</summary>
        VirtualDevicePN NewVirtualDevicePN();

        /// <summary>Creates the upload proxy for the interface, with the virtual device.</summary>
        void CreateUploadProxyPN(IConfigBase interfaceSubmodule, VirtualDevicePN virtualDevice);
    }
}
