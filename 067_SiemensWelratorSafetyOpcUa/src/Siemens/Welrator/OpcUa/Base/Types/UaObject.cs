using Siemens.Welrator.OpcUa.BusinessLogic.Base.Types.PublicDomainExtensions;

namespace Siemens.Welrator.OpcUa.Base.Types
{
    /// <summary>
    /// An object node of a node set.
    /// </summary>
    public class UaObject : UaInstance
    {
        public UaObject(UaNodeSet parentNodeSet, NodeId nodeId, QualifiedName browseName)
            : base(parentNodeSet, nodeId, browseName)
        {
        }

        /// <summary>The id of the core object (server interface) whose filter took the object up.</summary>
        public string FilterId { get; set; }
    }
}
