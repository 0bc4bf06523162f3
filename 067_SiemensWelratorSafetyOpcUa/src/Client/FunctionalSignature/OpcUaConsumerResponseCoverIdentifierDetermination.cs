namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature
{
    using System.Collections.Generic;
    using Base.FunctionalSignature;
    using Core.SignatureService.FunctionalSignature.ElementCreation;

    /// <inheritdoc />
    /// <summary>
    /// Implements the <see cref="T:Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.IIdentifierDetermination" /> to determine
    /// identifiers for OPC UA consumer response covers.
    /// </summary>
    /// <seealso cref="T:Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.IIdentifierDetermination" />
    /// <seealso cref="T:Siemens.Welrator.Safety.OpcUa.Base.FunctionalSignature.BaseOpcUaCoverIdentifierDetermination`1" />
    internal class OpcUaConsumerResponseCoverIdentifierDetermination : BaseOpcUaCoverIdentifierDetermination<IOpcUaConsumerResponseCoverBlockInfoAccessor>
    {
        /// <summary>
        /// Defines the identifiers for OPC UA consumer response cover block.
        /// </summary>
        private static readonly IDictionary<ParameterType, uint> s_InstanceIdentifiers =
            new Dictionary<ParameterType, uint>
                {
                    { ParameterType.OpcUaConsumerResponseCoverId, 86 },
                    { ParameterType.SafetyProviderLevelConfigured, 82 }
                };

        /// <inheritdoc />
        /// <summary>
        /// Gets the instance identifiers.
        /// </summary>
        /// <returns>The parameter type to id mapping.</returns>
        /// <seealso cref="T:Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.ParameterType" />
        protected override IDictionary<ParameterType, uint> GetInstanceIdentifiers()
        {
            // The same static dictionary is returned on every call, so a caller that changes it
            // changes it for all instances.
            return s_InstanceIdentifiers;
        }
    }
}
