using global::OpcUa.Itf.Interfaces.PublicDomainObjects;
using Siemens.Welrator.OpcUa.Base.Types;
using Siemens.Automation.ObjectFrame;
using System;

namespace Siemens.Welrator.Safety.OpcUa.Base
{
    /// <summary>
    /// Provider-side data of one safety provider, with configured and active IDs and its data
    /// types.
    /// </summary>
    public interface IProviderData : IBaseData
    {
        uint ProviderId { get; set; }

        uint ProviderIdActive { get; set; }

        Guid BaseId { get; set; }

        Guid BaseIdActive { get; set; }

        byte ProviderLevel { get; set; }

        //part of provider info
        uint StructureSignature { get; }

        ushort StructureSignatureVersion { get; }

        //part of provider info
        string StructureIdentifier { get; }

        //part of provider info
        uint ProviderDelay { get; }

        //part of provider info
        bool ServerImplemented { get; }

        //part of provider info
        bool PubSubImplemented { get; }

        OpcUaStructuredDataType SafetyDataType { get; }

        OpcUaStructuredDataType NonSafetyDataType { get; }

        OpcUaStructuredDataType DiagnosticSafetyDataType { get; }

        OpcUaStructuredDataType DiagnosticNonSafetyDataType { get; }

        bool IsNonSafetyDataPlaceholderUsed { get; }

        IProviderStatus Status { get; set; }

        /// <summary>
        /// Implicit values are derived from the data types rather than set directly.
        /// </summary>
        uint StructureSignatureImplicit { get; }

        string StructureIdentifierImplicit { get; }

        NodeId UaNodeId { get; }

        int GlobalNamespaceIndex { get; set; }

        string NamespaceUri { get; set; }

        string BrowseName { get; }

        ICoreObject ServerInterface { get; set; }

        IProviderObjectMapping ObjectMapping { get; set; }

        /// <summary>
        /// True when the base ID came from a calculator rather than user input.
        /// </summary>
        bool BaseIdIsGenerated { get; }

        /// <summary>
        /// Version of the calculator that produced the base ID.
        /// </summary>
        uint BaseIdGeneratorVersion { get; set; }

        bool IsSafetyDataDirectlyDerivedFromSafetyDataStructure { get; set; }
    }
}
