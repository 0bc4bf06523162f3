/*
 * Reports a submodule's current IO connector count, how many more connectors to create, and a
 * default connector id.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IODeviceManager
{
    internal interface IDecentralInterfaceSubmoduleBLAspect
    {
        string ID { get; }
        
        int CurrentNumberOfIOConnectors { get; }
        
        int NumberOfIOConnectorsToCreate { get; }
        
        string DefaultIOConnectorId { get; }
    }
}
