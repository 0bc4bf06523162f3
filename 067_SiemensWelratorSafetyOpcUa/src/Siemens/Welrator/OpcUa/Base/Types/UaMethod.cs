using Siemens.Welrator.OpcUa.BusinessLogic.Base.Types.PublicDomainExtensions;

namespace Siemens.Welrator.OpcUa.Base.Types
{
    /// <summary>
    /// A method node of a node set.
    /// </summary>
    public class UaMethod : UaInstance
    {
        public UaMethod(UaNodeSet parentNodeSet, NodeId nodeId, QualifiedName browseName)
            : base(parentNodeSet, nodeId, browseName)
        {
        }
    }
}
