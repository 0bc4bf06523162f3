/*
 * Holds the result of mapping one OPC UA data type: its built-in type id and, when a mapped node
 * id is given, that id and its description.
 */
using Siemens.Welrator.HwConfiguration.BusinessLogic.Iecpl.OpcUa;

namespace Siemens.Welrator.OPC.DataTypeMapping
{
    internal class OpcUaDataTypeMappingInfo : IOpcUaDataTypeMappingInfo
    {
        public OpcUaDataTypeMappingInfo(uint builtInType, uint? welratorNodeId, string welratorNodeDescription)
        {
            BuiltInDataType = builtInType;
            if (welratorNodeId.HasValue && welratorNodeId.HasValue)
            {
                WelratorDataType = welratorNodeId.Value;
                Description = welratorNodeDescription;
                HasMappedWelratorDataType = true;
                return;
            }

            // Without a node id the description argument is ignored, the mapped type is 0 and the
            // description is null, so HasMappedWelratorDataType is the flag to test.
            WelratorDataType = 0u;
            Description = null;
            HasMappedWelratorDataType = false;
        }

        public bool HasMappedWelratorDataType { get; private set; }

        public uint BuiltInDataType { get; private set; }

        public string Description { get; private set; }

        public uint WelratorDataType { get; private set; }
    }
}
