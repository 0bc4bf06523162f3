using System.Collections.Generic;

namespace Siemens.Welrator.OpcUa.Base.Types
{
    /// <summary>
    /// The definition of a structured data type: its fields in their order.
    /// </summary>
    public class UaDataTypeDefinition
    {
        public IList<UaStructField> Fields { get; } = new List<UaStructField>();
    }
}
