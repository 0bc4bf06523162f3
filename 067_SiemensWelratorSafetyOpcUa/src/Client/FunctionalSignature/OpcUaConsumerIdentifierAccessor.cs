namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature
{
    using System.Collections.Generic;
    using Core.SignatureService.FunctionalSignature;
    using Core.SignatureService.FunctionalSignature.ElementCreation;
    using BaseIdentifierAccessor = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension.BaseIdentifierAccessor;
    using ConstantIdentifierDetermination = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension.ConstantIdentifierDetermination;

    /// <summary>
    /// Implements the <see cref="IIdentifierAccessor"/> interface and handles the
    /// asked identifiers for OPC UA consumer related elements.
    /// </summary>
    internal class OpcUaConsumerIdentifierAccessor : BaseIdentifierAccessor
    {
        /// <summary>
        /// Enumerates the existing determinator identifiers.
        /// </summary>
        private enum IdentifierDeterminer
        {
            /// <summary>
            /// A constant identifier determination
            /// </summary>
            /// <seealso cref="ConstantIdentifierDetermination" />
            Constant,

            /// <summary>
            /// The OPC UA consumer request cover identifier determination
            /// </summary>
            OpcUaConsumerRequestCover,

            /// <summary>
            /// The OPC UA consumer request data IDB identifier determination
            /// </summary>
            OpcUaConsumerRequestDataIdb,

            /// <summary>
            /// The OPC UA consumer request data IDB member name identifier
            /// determination
            /// </summary>
            OpcUaConsumerRequestDataIdbMemberName,

            /// <summary>
            /// The OPC UA consumer response cover identifier determination
            /// </summary>
            OpcUaConsumerResponseCover,

            /// <summary>
            /// The OPC UA consumer response data IDB identifier determination
            /// </summary>
            OpcUaConsumerResponseDataIdb,

            /// <summary>
            /// The OPC UA consumer response data IDB member name identifier
            /// determination
            /// </summary>
            OpcUaConsumerResponseDataIdbMemberName
        }

        /// <summary>
        /// Holds a dictionary of identifier determination instances.
        /// </summary>
        /// <seealso cref="IIdentifierDetermination"/>
        private readonly IDictionary<IdentifierDeterminer, IIdentifierDetermination> m_IdentifierDeterminationInstances =
            new Dictionary<IdentifierDeterminer, IIdentifierDetermination>
            {
                { IdentifierDeterminer.Constant, new ConstantIdentifierDetermination() },
                { IdentifierDeterminer.OpcUaConsumerRequestCover, new OpcUaConsumerRequestCoverIdentifierDetermination() },
                { IdentifierDeterminer.OpcUaConsumerRequestDataIdb, new OpcUaConsumerRequestDataIdbIdentifierDetermination() },
                { IdentifierDeterminer.OpcUaConsumerRequestDataIdbMemberName, new OpcUaConsumerRequestDataIdbMemberNameIdentifierDetermination() },
                { IdentifierDeterminer.OpcUaConsumerResponseCover, new OpcUaConsumerResponseCoverIdentifierDetermination() },
                { IdentifierDeterminer.OpcUaConsumerResponseDataIdb, new OpcUaConsumerResponseDataIdbIdentifierDetermination() },
                { IdentifierDeterminer.OpcUaConsumerResponseDataIdbMemberName, new OpcUaConsumerResponseDataIdbMemberNameIdentifierDetermination() }
            };

        /// <summary>
        /// Holds a dictionary which contains the mapped identifier determination instances.
        /// </summary>
        /// <seealso cref="IIdentifierDetermination"/>
        private readonly IDictionary<ParameterType, IdentifierDeterminer> m_InstanceIdentifierMapping =
            new Dictionary<ParameterType, IdentifierDeterminer>
            {
                { ParameterType.SafetyProviderIDConfigured, IdentifierDeterminer.Constant },
                { ParameterType.SafetyConsumerIDConfigured, IdentifierDeterminer.Constant },
                { ParameterType.OpcUaConsumerRequestCoverId, IdentifierDeterminer.OpcUaConsumerRequestCover },
                { ParameterType.SafetyBaseIDConfigured, IdentifierDeterminer.Constant },
                { ParameterType.OpcUaConsumerRequestInstanceId, IdentifierDeterminer.OpcUaConsumerRequestDataIdb },
                { ParameterType.OpcUaConsumerRequestDataMemberCrcValue, IdentifierDeterminer.OpcUaConsumerRequestDataIdbMemberName },
                { ParameterType.OpcUaConsumerResponseCoverId, IdentifierDeterminer.OpcUaConsumerResponseCover },
                { ParameterType.SafetyProviderLevelConfigured, IdentifierDeterminer.Constant },
                { ParameterType.OpcUaConsumerResponseInstanceId, IdentifierDeterminer.OpcUaConsumerResponseDataIdb },
                { ParameterType.OpcUaConsumerResponseDataMemberCrcValue, IdentifierDeterminer.OpcUaConsumerResponseDataIdbMemberName }
            };

        /// <summary>
        /// Implements the <see cref="IIdentifierAccessor.IsResponsibleFor"/> method.
        /// </summary>
        /// <param name="parameterType">The type of value that is to be determined.</param>
        /// <returns>Returns true if the identifierAccessor is responsible for the parameterType. False if not.</returns>
        /// <seealso cref="IIdentifierAccessor.IsResponsibleFor"/>
        public override bool IsResponsibleFor(ParameterType parameterType)
        {
            // Callers should ask this first; GetIdentifierDetermination throws for any type not in
            // the mapping.
            return m_InstanceIdentifierMapping.ContainsKey(parameterType);
        }

        /// <summary>
        /// Gets the identifier determination.
        /// </summary>
        /// <param name="parameterType">Type of the parameter.</param>
        /// <returns>The idenifiert determination </returns>
        /// <seealso cref="IIdentifierDetermination"/>
        /// <exception cref="FunctionalSignatureException">If the provided instance is not correct.</exception>
        protected override IIdentifierDetermination GetIdentifierDetermination(ParameterType parameterType)
        {
            // Both lookups must succeed: the parameter type must be mapped, and the mapped
            // determiner must have an instance.
            if (m_InstanceIdentifierMapping.TryGetValue(parameterType, out var identifierDeterminer) &&
                m_IdentifierDeterminationInstances.TryGetValue(identifierDeterminer, out var identifierDetermination))
            {
                // The same determination instance is shared by every parameter type mapped to that
                // determiner, for example all four Constant types.
                return identifierDetermination;
            }

            // Reached for an unmapped parameter type or a determiner without an instance.
            throw new FunctionalSignatureException(
                $"Invalid identifier request for paramatertype {parameterType}. Ask 'IsResponsibleFor()' first.");
        }
    }
}
