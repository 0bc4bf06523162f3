using Siemens.Welrator.OpcUa.Base.Types;
using global::OpcUa.Itf.Interfaces.PublicDomainObjects;
using System;

namespace Siemens.Welrator.Safety.OpcUa.Base
{
    /// <summary>
    /// Converts status, structures and node IDs to bytes and back; each Deserialize must read what
    /// its Serialize wrote.
    /// </summary>
    public interface IFOpcSerializer
    {
        Byte[] SerializeStatus(IProviderStatus status);

        IProviderStatus DeserializeStatus(Byte[] bytes);

        Byte[] SerializeStructure(OpcUaStructuredDataType structure);

        OpcUaStructuredDataType DeserializeStructure(Byte[] bytes);

        Byte[] SerializeNodeIdBase(NodeId nodeId);

        NodeId DeserializeNodeIdBase(Byte[] bytes);
    }
}
