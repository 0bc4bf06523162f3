namespace Siemens.Welrator.OpcUa.Base.Types
{
    /// <summary>
    /// An argument of a method (a value of its InputArguments or OutputArguments property): its name and the id of its
    /// data type, which the node set of the argument resolves.
    /// </summary>
    public class Argument
    {
        public Argument(UaNodeSet parentNodeSet, string name, NodeId dataTypeId)
        {
            ParentNodeSet = parentNodeSet;
            Name = name;
            DataTypeId = dataTypeId;
        }

        public UaNodeSet ParentNodeSet { get; }

        public string Name { get; }

        public NodeId DataTypeId { get; }

        /// <summary>The data type node of DataTypeId in the node set; null if the node set holds none.</summary>
        public BusinessLogic.Base.Types.PublicDomainExtensions.UaDataType DataType => ParentNodeSet?.Lookup(DataTypeId, true) as BusinessLogic.Base.Types.PublicDomainExtensions.UaDataType;
    }
}
