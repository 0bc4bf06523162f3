namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice._Interfaces
{
    /// <summary>Creates the shared-device services that fit a kind of device (one or several head modules).</summary>
    internal interface ISharedDeviceServiceFactory
    {
        IHasNotAssignedModuleProvider GetHasNotAssignedModuleProvider();

        IUpdateConstantTagProvider GetUpdateConsantTagProvider();

        IHeadModuleProvider GetHeadModuleProvider();
    }
}
