/*
 * A read-only view of a decentral interface submodule: its id, the virtual and PN/PN coupler
 * flags, and two shared-device capability flags.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IODeviceManager
{
    internal interface IDecentralInterfaceSubmodule
    {
        string ID { get; }
        
        bool IsVirtualModule { get; }
        
        bool IsPnPnCoupler { get; }
        
        bool IsSharedDeviceCapable { get; }
        
        bool IsProjectIntegratedSharedDeviceCapable { get; }
    }
}
