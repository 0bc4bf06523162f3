using System;
using OpcUa.Itf.Interfaces.PublicDomainObjects;

namespace Siemens.Welrator.Safety.OpcUa.Base
{
    /// <summary>
    /// Provider status class. This class informs UI about the current state of the provider.
    /// </summary>
    public class ProviderStatus : IProviderStatus
    {
        /// <summary>
        /// Status of parameters property node
        /// </summary>
        public OpcUaNodeAccessStatus ParametersPropertyState { get; set; }

        /// <summary>
        /// Status of basic identification number property node
        /// </summary>
        public OpcUaNodeAccessStatus BaseIdPropertyState { get; set; }

        /// <summary>
        /// Status of basic identification number active property node
        /// </summary>
        public OpcUaNodeAccessStatus BaseIdActivePropertyState { get; set; }

        /// <summary>
        /// Status of provider delay time property node
        /// </summary>
        public OpcUaNodeAccessStatus ProviderDelayPropertyState { get; set; }

        /// <summary>
        /// Status of provider identification number property node
        /// </summary>
        public OpcUaNodeAccessStatus ProviderIdPropertyState { get; set; }

        /// <summary>
        /// Status of active provider identification number property node
        /// </summary>
        public OpcUaNodeAccessStatus ProviderIdActivePropertyState { get; set; }

        /// <summary>
        /// Status of provider level property node
        /// </summary>
        public OpcUaNodeAccessStatus ProviderLevelPropertyState { get; set; }

        /// <summary>
        /// Status of server implemented indicator property node
        /// </summary>
        public OpcUaNodeAccessStatus ServerImplementedPropertyState { get; set; }

        /// <summary>
        /// Status of PubSub implemented indicator property node
        /// </summary>
        public OpcUaNodeAccessStatus PubSubImplementedPropertyState { get; set; }

        /// <summary>
        /// Status of safety data type structure identifier property node (safe read)
        /// </summary>
        public OpcUaNodeAccessStatus StructureIdentifierPropertyState { get; set; }

        /// <summary>
        /// Status of safety data type structure signature property node (safe read)
        /// </summary>
        public OpcUaNodeAccessStatus StructureSignaturePropertyState { get; set; }

        /// <summary>
        /// Status of safety data type structure signature version property node (safe read)
        /// </summary>
        public OpcUaNodeAccessStatus StructureSignatureVersionPropertyState { get; set; }

        /// <summary>
        /// Status of basic identification number value in PLC
        /// </summary>
        public OpcUaVariableValueStatus BaseIdValueState { get; set; }

        /// <summary>
        /// Status of active basic identification number value in PLC
        /// </summary>
        public OpcUaVariableValueStatus BaseIdActiveValueState { get; set; }

        /// <summary>
        /// Status of provider delay time value in PLC
        /// </summary>
        public OpcUaVariableValueStatus ProviderDelayValueState { get; set; }

        /// <summary>
        /// Status of provider identification number value in PLC
        /// </summary>
        public OpcUaVariableValueStatus ProviderIdValueState { get; set; }

        /// <summary>
        /// Status of active provider identification number value in PLC
        /// </summary>
        public OpcUaVariableValueStatus ProviderIdActiveValueState { get; set; }

        /// <summary>
        /// Status of provider level status word value in PLC
        /// </summary>
        public OpcUaVariableValueStatus ProviderLevelValueState { get; set; }

        /// <summary>
        /// Status of safety data type structure identifier value in PLC
        /// </summary>
        public OpcUaVariableValueStatus StructureIdentifierValueState { get; set; }

        /// <summary>
        /// Status of safety data type structure signature value in PLC
        /// </summary>
        public OpcUaVariableValueStatus StructureSignatureValueState { get; set; }

        /// <summary>
        /// Status of safety data type structure signature version value in PLC
        /// </summary>
        public OpcUaVariableValueStatus StructureSignatureVersionValueState { get; set; }

        /// <summary>
        /// Status of server implemented indicator value in PLC
        /// </summary>
        public OpcUaVariableValueStatus ServerImplementedValueState { get; set; }

        /// <summary>
        /// Status of PubSub implemented indicator value in PLC
        /// </summary>
        public OpcUaVariableValueStatus PubSubImplementedValueState { get; set; }

        /// <summary>
        /// Status of ReadSafetyData method node
        /// </summary>
        public OpcUaNodeAccessStatus ReadSafetyDataMethodStatus { get; set; }

        /// <summary>
        /// Status of ReadSafetyDiagnostics method node
        /// </summary>
        public OpcUaNodeAccessStatus ReadSafetyDiagnosticsMethodStatus { get; set; }

        /// <summary>
        /// Provider status on PLC side
        /// </summary>
        public OpcUaMappingStatus MappingStatus { get; set; }

        /// <summary>
        /// Status of safety data type instance value in PLC
        /// </summary>
        public OpcUaVariableValueStatus SafetyDataTypeValueState { get; set; }


        /// <summary>
        /// Non safety data status of datatype instance value in PLC.
        /// </summary>
        public OpcUaVariableValueStatus NonSafetyDataTypeValueState { get; set; }

        /// <summary>
        /// Diagnostic Safety Data Type Value State
        /// is required for diagnostic mappings with same provider id and safety data type value
        /// for valid provider, counter... to fail the operation if one instance is not valid
        /// </summary>
        public OpcUaVariableValueStatus DiagnosticSafetyDataTypeValueState { get; set; }

        /// <summary>
        /// Diagnostic Non Safety Data Type Value State
        /// is required for diagnostic mappings with same provider id and Non safety data type value
        /// for valid provider, counter... to fail the operation if one instance is not valid
        /// </summary>
        public OpcUaVariableValueStatus DiagnosticNonSafetyDataTypeValueState { get; set; }
    }
}
