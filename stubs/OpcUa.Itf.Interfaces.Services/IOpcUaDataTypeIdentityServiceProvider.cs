// Stands in for the OPC UA extension's OpcUa.Itf.Interfaces.Services interface IOpcUaDataTypeIdentityServiceProvider
// (outside code): the DLC through which the OPC UA export gets the data type identity service.
namespace OpcUa.Itf.Interfaces.Services
{
    public interface IOpcUaDataTypeIdentityServiceProvider
    {
        IOpcUaDataTypeIdentityService GetDataTypeService();
    }
}
