// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.ListTypes enum OpcUaInstructionBlockNames (the
// OPC UA client instruction whose list selection asks the product extensions for list types, handed in as "BlockName").
namespace OpcUa.Itf.Interfaces.ListTypes
{
    public enum OpcUaInstructionBlockNames
    {
        OPC_UA_MethodGetHandleList,
        OPC_UA_MethodCall,
    }
}
