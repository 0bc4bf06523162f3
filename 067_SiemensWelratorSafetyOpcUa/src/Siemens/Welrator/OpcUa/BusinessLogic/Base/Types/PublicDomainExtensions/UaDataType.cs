using System.Collections.Generic;
using Siemens.Welrator.OpcUa.Base.Types;

namespace Siemens.Welrator.OpcUa.BusinessLogic.Base.Types.PublicDomainExtensions
{
    /// <summary>
    /// A data type node of a node set: whether it is abstract, its definition (the fields of a structure) and whether
    /// it is a structure, i.e. derives from the standard Structure type (ns=0;i=22) along its super types.
    /// </summary>
    public class UaDataType : UaNode
    {
        private static readonly NodeId s_Structure = NodeId.StandardNumericId(22);

        public UaDataType(UaNodeSet parentNodeSet, NodeId nodeId, QualifiedName browseName)
            : base(parentNodeSet, nodeId, browseName)
        {
        }

        public bool IsAbstract { get; set; }

        /// <summary>The structure definition; null for a type without one.</summary>
        public UaDataTypeDefinition Definition { get; set; }

        public bool IsStructure
        {
            get
            {
                var seen = new HashSet<NodeId>();
                for (NodeId id = SuperNodeId; id != null && seen.Add(id); id = ParentNodeSet?.Lookup(id, true)?.SuperNodeId)
                {
                    if (Equals(id, s_Structure))
                    {
                        return true;
                    }
                }
                return false;
            }
        }
    }
}
