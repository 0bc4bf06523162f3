using Siemens.Welrator.OpcUa.BusinessLogic.Base.Types.PublicDomainExtensions;

namespace Siemens.Welrator.OpcUa.Base.Types
{
    /// <summary>
    /// A variable node of a node set.
    /// </summary>
    public class UaVariable : UaInstance
    {
        public UaVariable(UaNodeSet parentNodeSet, NodeId nodeId, QualifiedName browseName)
            : base(parentNodeSet, nodeId, browseName)
        {
        }
    }
}
