/*
 * Hands out four repositories of one base type, for decentral head modules, decentral interfaces,
 * device connectors and CPU head modules, so each is reached through one provider.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice.PISD.Provider
{
    using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Infrastructure.Repository;
    internal interface IIntegratedSharedDeviceRepositoryProvider
    {
        IIntegratedSharedDeviceBaseRepository DecentralHeadmoduleRepository { get; }
        IIntegratedSharedDeviceBaseRepository DecentralInterfaceRepository { get; }
        IIntegratedSharedDeviceBaseRepository IODeviceConnectorRepository { get; }
        IIntegratedSharedDeviceBaseRepository CPUHeadmoduleRepository { get; }
    }
}
