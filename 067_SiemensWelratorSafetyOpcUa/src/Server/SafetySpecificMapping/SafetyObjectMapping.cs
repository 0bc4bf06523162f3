/*
 * Holds the six mapping strings of a safety object plus its node id and exposes them through three
 * interfaces. The provider-mapping interface gets typed accessors, and the specific-mapping
 * members link instances to the serializer's extension id. Each Has property treats null and empty
 * alike as absent, and each TryGet method returns the stored value together with that flag.
 * Instances come from the public constructor or from the Create and CreateEmpty factories. All
 * properties except NodeId stay publicly settable afterwards.
 */
using Siemens.Welrator.OpcUa.Base.Types;
using Siemens.Welrator.Safety.OpcUa.Base;
using OpcUaInterfaces = OpcUa.Itf.Interfaces.ProductExtension.Server.MappingExtension;
using OpcUaDomainObjects = OpcUa.Itf.Interfaces.PublicDomainObjects;

namespace Siemens.Welrator.Safety.OpcUa.Server.SafetySpecificMapping
{
    internal class SafetyObjectMapping : IProviderObjectMapping, OpcUaInterfaces.IOpcSpecificMapping, OpcUaDomainObjects.IOpcUaMapping
    {
        // Implementation of IProviderObjectMapping
        public string SafetyData { get; set; }
        public string InputSignals { get; set; }
        public string NonSafetyData { get; set; }
        public string OutputSignals { get; set; }
        public string SafetyProviderId { get; set; }
        public string SafetyBaseId { get; set; }
        /// <summary>
        /// This property is private and only the constructor assigns it.
        /// </summary>
        private NodeId NodeId { get; set; }

        /// <summary>
        /// The parameter order differs from the assignment order below. Both the parser and the
        /// serializer's Deserialize pass safetyData, inputSignals, safetyProviderId, safetyBaseId,
        /// nonSafetyData, outputSignals, then nodeId, so swapping parameters here would silently
        /// mix up fields.
        /// </summary>
        public SafetyObjectMapping(string safetyData, string inputSignals, string safetyProviderId, string safetyBaseId, string nonSafetyData, string outputSignals, NodeId nodeId)
        {
            this.SafetyData = safetyData;
            this.InputSignals = inputSignals;
            this.SafetyBaseId = safetyBaseId;
            this.NonSafetyData = nonSafetyData;
            this.OutputSignals = outputSignals;
            this.SafetyProviderId = safetyProviderId;
            this.NodeId = nodeId;
        }

        public static SafetyObjectMapping CreateEmpty()
        {
            // Every field starts null, so all six Has properties report false, and Serialize would
            // write six empty strings after the version number.
            return new SafetyObjectMapping(null, null, null, null, null, null, null);
        }

        /// <summary>
        /// This factory returns the interface type, so the parser and Deserialize see only
        /// IOpcSpecificMapping; Serialize casts back to IProviderObjectMapping to read the fields.
        /// </summary>
        public static OpcUaInterfaces.IOpcSpecificMapping Create(string safetyData, string inputSignals, string safetyProviderId, string safetyBaseId, string nonSafetyData, string outputSignals, NodeId nodeId)
        {
            return new SafetyObjectMapping(safetyData, inputSignals, safetyProviderId, safetyBaseId, nonSafetyData, outputSignals, nodeId);
        }

        // Implementation of IOpcSpecificMapping

        /// <summary>
        /// Always returns -1 as it is no known OPC extension to
        /// OPC UA.
        /// </summary>
        public int ExtensionId => -1;

        /// <summary>
        /// Returns the Id of the <see cref="OpcUaInterfaces.IOpcSpecificMapping"/>s serializer.
        /// Always returns a non-empty Guid because safety specific mappings must be serializable.
        /// </summary>
        public System.Guid SerializationExtensionId => SafetyMappingSerializer.s_SerializationExtensionId;

        /// <summary>
        /// All OPC UA defined properties are always locally evaulated.
        /// </summary>
        public bool IsLocalDataRepresentation => true;

        /// <summary>
        /// Intentionally not implemented as the OPC UA mappings are are always
        /// string data.
        /// </summary>
        public int BinaryFormat => 0;

        /// <summary>
        /// Value reports only SafetyData, so a mapping that has other fields set but no safety data
        /// yields null or empty here.
        /// </summary>
        public string Value => this.SafetyData;

        // Implementation of IProviderObjectMapping
        public bool HasSafetyProviderId => !string.IsNullOrEmpty(SafetyProviderId);

        public bool HasSafetyBaseId => !string.IsNullOrEmpty(SafetyBaseId);

        /// <summary>
        /// An empty SafetyData gives false just as null does, and Serialize then writes an empty
        /// string. Deserialize reads that back as an empty string rather than null, so the flag
        /// stays false after a round trip.
        /// </summary>
        public bool HasSafetyData => !string.IsNullOrEmpty(SafetyData);

        public bool HasNonSafetyData => !string.IsNullOrEmpty(NonSafetyData);

        public bool HasInputSignals => !string.IsNullOrEmpty(InputSignals);

        public bool HasOutputSignals => !string.IsNullOrEmpty(OutputSignals);

        public bool TryGetSafetyData(out string mapping)
        {
            // The out value is assigned even when the flag is false, so it may then be null or
            // empty; the return value, not the out value, tells whether data is present.
            mapping = SafetyData;
            return HasSafetyData;
        }

        public bool TryGetNonSafetyData(out string mapping)
        {
            mapping = NonSafetyData;
            return HasNonSafetyData;
        }

        public bool TryGetInputSignals(out string mapping)
        {
            mapping = InputSignals;
            return HasInputSignals;
        }

        public bool TryGetOutputSignals(out string mapping)
        {
            mapping = OutputSignals;
            return HasOutputSignals;
        }

        /// <summary>
        /// The same pattern applies here, under the Mapping-suffixed names that the provider
        /// interface uses for the two id fields.
        /// </summary>
        public bool TryGetSafetyProviderIdMapping(out string mapping)
        {
            mapping = SafetyProviderId;
            return HasSafetyProviderId;
        }

        public bool TryGetSafetyBaseIdMapping(out string mapping)
        {
            mapping = SafetyBaseId;
            return HasSafetyBaseId;
        }
    }
}
