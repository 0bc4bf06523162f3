using global::OpcUa.Itf.Interfaces.PublicDomainObjects;
using Siemens.Welrator.OpcUa.Base.Types;
using Siemens.Automation.ObjectFrame;
using System;

namespace Siemens.Welrator.Safety.OpcUa.Base
{
    /// <summary>
    /// Consumer-side view of a safety provider, combining configured values, active values and
    /// origin data from the provider node.
    /// </summary>
    public interface IConsumerData : IBaseData
    {
        uint ProviderId { get; set; }

        /// <summary>
        /// Active values can differ from configured ones until the configuration is applied.
        /// </summary>
        uint ProviderIdActive { get; set; }

        Guid BaseId { get; set; }

        Guid BaseIdActive { get; set; }

        uint ConsumerIdConfigured { get; set; }

        uint ConsumerIdActive { get; set; }

        byte ProviderLevel { get; set; }

        //part of provider info
        uint StructureSignature { get; }

        ushort StructureSignatureVersion { get; }

        //part of provider info
        string StructureIdentifier { get; }

        //part of object mapping
        uint ConsumerTimeout { get; set; }

        bool OperatorAckNecessary { get; set; }

        ushort ErrorIntervalLimit { get; set; }

        bool ClientImplemented { get; set; }

        bool PubSubImplemented { get; }

        /// <summary>
        /// Implicit values are derived from the data types rather than set directly.
        /// </summary>
        uint StructureSignatureImplicit { get; }

        string StructureIdentifierImplicit { get; }

        bool IsNonSafetyDataPlaceholderUsed { get; }

        OpcUaStructuredDataType SafetyDataType { get; }

        OpcUaStructuredDataType NonSafetyDataType { get; }

        // Information from provider node
        NodeId OriginNodeId { get; }

        string OriginNamespaceUri { get; }

        IProviderStatus OriginStatus { get; }

        OpcUaStructuredDataType OriginSafetyDataType { get; }

        OpcUaStructuredDataType OriginDiagnosticSafetyDataType { get; }

        OpcUaStructuredDataType OriginNonSafetyDataType { get; }

        OpcUaStructuredDataType OriginDiagnosticNonSafetyDataType { get; }

        bool OriginServerImplemented { get; }

        int GlobalNamespaceIndex { get; set; }

        string NamespaceUri { get; set; }

        string BrowseName { get; }

        string ClientInterfaceId { get; }

        ICoreObject ClientInterface { get; }

        string ListId { get; }

        ICoreObject List { get; set; }

        string ListDataNodeName { get; set; }

        /// <summary>
        /// Millisecond forms of ConsumerTimeout and ErrorIntervalLimit.
        /// </summary>
        uint ConsumerTimeoutMillis { get; }

        uint ErrorIntervalLimitMillis { get; }

        /// <summary>
        /// Level as an identifier, as opposed to the raw ProviderLevel byte.
        /// </summary>
        uint ProviderLevelId { get; }
    }
}
