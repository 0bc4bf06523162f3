// Stands in for the host framework's Siemens.Automation.DomainServices.StructureProvider enum Consumer, as the PLC languages name it.
namespace Siemens.Automation.DomainServices.StructureProvider
{
    public enum Consumer
    {
        OpcUaClient,
        HMIDevice,
    PeripheralAccess,
    Plc,
    RemoteConsumer,
    // Members the PLC languages name that this copy lacked (values follow the last one).
    OPC = 5,
    UADataType = 6,
    Opc = 7,
    External2020TICE_ETC9TRIAL = 8,
    }
}
