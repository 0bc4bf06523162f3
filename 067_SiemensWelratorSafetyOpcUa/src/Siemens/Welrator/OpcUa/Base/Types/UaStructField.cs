using System.Collections.Generic;

namespace Siemens.Welrator.OpcUa.Base.Types
{
    /// <summary>
    /// A field of a structured data type's definition: its name, the id of its data type (resolved in the node set)
    /// and its array dimensions (none for a scalar).
    /// </summary>
    public class UaStructField
    {
        public UaStructField(UaNodeSet parentNodeSet, string name, NodeId dataTypeId)
        {
            ParentNodeSet = parentNodeSet;
            Name = name;
            DataTypeId = dataTypeId;
        }

        public UaNodeSet ParentNodeSet { get; }

        public string Name { get; }

        public NodeId DataTypeId { get; }

        public IList<uint> ArrayDimensions { get; } = new List<uint>();

        /// <summary>The data type node of DataTypeId in the node set; null if the node set holds none.</summary>
        public BusinessLogic.Base.Types.PublicDomainExtensions.UaDataType DataType => ParentNodeSet?.Lookup(DataTypeId, true) as BusinessLogic.Base.Types.PublicDomainExtensions.UaDataType;
    }
}
