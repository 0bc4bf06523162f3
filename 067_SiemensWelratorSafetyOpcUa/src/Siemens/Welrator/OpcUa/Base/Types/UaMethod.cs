using System.Linq;
using Siemens.Welrator.OpcUa.BusinessLogic.Base.Types.PublicDomainExtensions;

namespace Siemens.Welrator.OpcUa.Base.Types
{
    /// <summary>
    /// A method node of a node set; its output arguments are the values of its OutputArguments property.
    /// </summary>
    public class UaMethod : UaInstance
    {
        public UaMethod(UaNodeSet parentNodeSet, NodeId nodeId, QualifiedName browseName)
            : base(parentNodeSet, nodeId, browseName)
        {
        }

        /// <summary>The method's OutputArguments property; null if it has none.</summary>
        public UaVariable GetOutputArguments()
        {
            return FindReferences(UaReference.HasProperty)
                .Select(r => ParentNodeSet?.Lookup(r.RefNodeId, true))
                .OfType<UaVariable>()
                .FirstOrDefault(v => v.BrowseName?.Name == "OutputArguments");
        }
    }
}
