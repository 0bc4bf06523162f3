// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.ProductExtension.Base interface ISafetyDetector: what
// a product extension (the safety OPC UA part's SafetyDetector) tells of nodes, whether they are safety providers or
// safety-relevant.
using System.Collections.Generic;
using OpcUa.Itf.Interfaces.Nodes;

namespace OpcUa.Itf.Interfaces.ProductExtension.Base
{
    public interface ISafetyDetector
    {
        bool IsSafetyProvider(IDataNode node);

        bool IsSafetyRelevant(IReadOnlyDictionary<string, object> inputData);

        bool IsSafetyRelevantNode(IDataNode node);
    }
}
