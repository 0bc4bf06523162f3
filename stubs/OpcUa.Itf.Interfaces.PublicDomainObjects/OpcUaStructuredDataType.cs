// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.PublicDomainObjects class OpcUaStructuredDataType:
// the mapping of a data type (or of a field of a structure) with its configured and runtime type ids, its fields and
// array dimensions. Its ids are the OPC UA editor's node ids (Siemens.Welrator.OpcUa.Base.Types.NodeId, declared in
// 067), so it builds in the safety group (see Stubs.csproj and SafetyGroup.csproj).
using System.Collections.Generic;
using Siemens.Welrator.OpcUa.Base.Types;

namespace OpcUa.Itf.Interfaces.PublicDomainObjects
{
    public class OpcUaStructuredDataType
    {
        public NodeId ConfiguredTypeId { get; set; }

        public NodeId RuntimeTypeId { get; set; }

        public string ParameterName { get; set; }

        public bool IsAbstract { get; set; }

        public List<uint> ArrayDimensions { get; set; } = new List<uint>();

        public List<OpcUaStructuredDataType> Children { get; } = new List<OpcUaStructuredDataType>();

        public bool IsArray => ArrayDimensions != null && ArrayDimensions.Count > 0;

        public bool IsStruct => Children.Count > 0;

        /// <summary>A mapping with no type and no fields.</summary>
        public static OpcUaStructuredDataType CreateDefault() => new OpcUaStructuredDataType();
    }
}
