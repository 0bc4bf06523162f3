/*
 * Records, in settable properties, the status found for each part of an OPC UA safety provider.
 * Most provider properties have two entries. One is an OpcUaNodeAccessStatus for the property
 * node, and the other is an OpcUaVariableValueStatus for its value. The two read methods and the
 * overall mapping have single statuses. The four data type entries have value states only.
 */
using OpcUa.Itf.Interfaces.PublicDomainObjects;
using System.Linq;

namespace Siemens.Welrator.Safety.OpcUa.Base
{
    /// <summary>
    /// This interface should contain everything that is needed to have a common base for all other
    /// versions specific provider status interfaces that inherit from this interface.
    /// </summary>
    public interface IProviderStatus
    {
        /// <summary>
        /// Access states for the property nodes. Parameters has only this access state. Each of the
        /// other eleven names also has a matching value state below.
        /// </summary>
        OpcUaNodeAccessStatus ParametersPropertyState { get; set; }
        OpcUaNodeAccessStatus BaseIdPropertyState { get; set; }
        OpcUaNodeAccessStatus BaseIdActivePropertyState { get; set; }
        OpcUaNodeAccessStatus ProviderDelayPropertyState { get; set; }
        OpcUaNodeAccessStatus ProviderIdPropertyState { get; set; }
        OpcUaNodeAccessStatus ProviderIdActivePropertyState { get; set; }
        OpcUaNodeAccessStatus ProviderLevelPropertyState { get; set; }
        OpcUaNodeAccessStatus ServerImplementedPropertyState { get; set; }
        OpcUaNodeAccessStatus PubSubImplementedPropertyState { get; set; }
        OpcUaNodeAccessStatus StructureIdentifierPropertyState { get; set; }
        OpcUaNodeAccessStatus StructureSignaturePropertyState { get; set; }
        OpcUaNodeAccessStatus StructureSignatureVersionPropertyState { get; set; }

        /// <summary>
        /// Value states for the same eleven properties. They are kept apart from the access states,
        /// so a property's node access and its value are reported independently.
        /// </summary>
        OpcUaVariableValueStatus BaseIdValueState { get; set; }
        OpcUaVariableValueStatus BaseIdActiveValueState { get; set; }
        OpcUaVariableValueStatus ProviderDelayValueState { get; set; }
        OpcUaVariableValueStatus ProviderIdValueState { get; set; }
        OpcUaVariableValueStatus ProviderIdActiveValueState { get; set; }
        OpcUaVariableValueStatus ProviderLevelValueState { get; set; }
        OpcUaVariableValueStatus StructureIdentifierValueState { get; set; }
        OpcUaVariableValueStatus StructureSignatureValueState { get; set; }
        OpcUaVariableValueStatus StructureSignatureVersionValueState { get; set; }
        OpcUaVariableValueStatus ServerImplementedValueState { get; set; }
        OpcUaVariableValueStatus PubSubImplementedValueState { get; set; }
        /// <summary>
        /// The two read methods use the node access status type, as the property nodes do, and have
        /// no value state.
        /// </summary>
        OpcUaNodeAccessStatus ReadSafetyDataMethodStatus { get; set; }
        OpcUaNodeAccessStatus ReadSafetyDiagnosticsMethodStatus { get; set; }
        /// <summary>
        /// One status for the mapping as a whole, with its own status type.
        /// </summary>
        OpcUaMappingStatus MappingStatus { get; set; }

        /// <summary>
        /// Value states for the safety and non-safety data types of both plain and diagnostic data.
        /// These four have no access state.
        /// </summary>
        OpcUaVariableValueStatus SafetyDataTypeValueState { get; set; }
        OpcUaVariableValueStatus NonSafetyDataTypeValueState { get; set; }
        OpcUaVariableValueStatus DiagnosticSafetyDataTypeValueState { get; set; }
        OpcUaVariableValueStatus DiagnosticNonSafetyDataTypeValueState { get; set; }
    }
}
