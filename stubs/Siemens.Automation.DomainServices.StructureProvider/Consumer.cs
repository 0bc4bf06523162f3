// Stands in for the host framework's Siemens.Automation.DomainServices.StructureProvider enum Consumer, as the PLC languages name it.
namespace Siemens.Automation.DomainServices.StructureProvider
{
    public enum Consumer
    {
        OpcUaClient,
        HMIDevice,
    PeripheralAccess,
    Plc,
    RemoteConsumer
    }
}
