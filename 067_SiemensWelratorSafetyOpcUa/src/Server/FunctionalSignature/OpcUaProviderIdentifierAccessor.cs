/*
 * Resolves which identifier determination handles each OPC UA provider parameter type, using a
 * two-step lookup: parameter type to determiner kind, then determiner kind to determination
 * instance. IsResponsibleFor checks only the first map. GetIdentifierDetermination needs both
 * lookups to succeed, and otherwise throws a FunctionalSignatureException. Callers are expected to
 * call IsResponsibleFor before asking for a determination. A new parameter type needs an entry in
 * the parameter map, and if its determiner kind is new, also an enum value and an instance entry.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using BaseIdentifierAccessor = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension.BaseIdentifierAccessor;
using ConstantIdentifierDetermination = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension.ConstantIdentifierDetermination;

namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature
{
    internal class OpcUaProviderIdentifierAccessor : BaseIdentifierAccessor
    {
        #region identifier determiners

        /// <summary>
        /// The kinds of determination. Each value must have an entry in
        /// m_IdentifierDeterminationInstances to be usable.
        /// </summary>
        private enum IdentifierDeterminer
        {
            Constant,
            OpcUaProviderCover,
            OpcUaProviderDataIdbMemberName
        }

        #endregion

        #region maps

        /// <summary>
        /// Instance field, so each accessor creates its own three determination objects. Parameter
        /// types that share a kind share one of them.
        /// </summary>
        private readonly IDictionary<IdentifierDeterminer, IIdentifierDetermination> m_IdentifierDeterminationInstances =
            new Dictionary<IdentifierDeterminer, IIdentifierDetermination>
            {
                { IdentifierDeterminer.Constant, new ConstantIdentifierDetermination() },
                { IdentifierDeterminer.OpcUaProviderCover, new OpcUaCoverIdentifierDetermination() },
                { IdentifierDeterminer.OpcUaProviderDataIdbMemberName, new OpcUaProviderDataIdbMemberNameIdentifierDetermination() },
            };

        /// <summary>
        /// Five parameter types are covered. BaseIdConfigured, ProviderIdConfigured and
        /// SafetyStructureSignature all use the Constant determination, so they share one
        /// ConstantIdentifierDetermination.
        /// </summary>
        private readonly IDictionary<ParameterType, IdentifierDeterminer> m_InstanceIdentifierMapping =
            new Dictionary<ParameterType, IdentifierDeterminer>
            {
                { ParameterType.OpcUaProviderCoverName, IdentifierDeterminer.OpcUaProviderCover           },
                { ParameterType.OpcUaProviderBaseIdConfigured, IdentifierDeterminer.Constant               },
                { ParameterType.OpcUaProviderProviderIdConfigured, IdentifierDeterminer.Constant            },
                { ParameterType.OpcUaProviderSafetyStructureSignature, IdentifierDeterminer.Constant           },
                { ParameterType.OpcUaProviderDataIdbMemberName, IdentifierDeterminer.OpcUaProviderDataIdbMemberName },
            };
        #endregion

        #region methods
        /// <summary>
        /// True only for the five parameter types in m_InstanceIdentifierMapping. Any other type
        /// returns false.
        /// </summary>
        public override bool IsResponsibleFor(ParameterType parameterType)
        {
            return m_InstanceIdentifierMapping.ContainsKey(parameterType);
        }

        protected override IIdentifierDetermination GetIdentifierDetermination(ParameterType parameterType)
        {
            // Both lookups must succeed. A parameter type whose kind has no instance entry would
            // pass IsResponsibleFor but still throw below.
            if (m_InstanceIdentifierMapping.TryGetValue(parameterType, out var identifierDeterminer)
                && m_IdentifierDeterminationInstances.TryGetValue(identifierDeterminer, out var identifierDetermination))
            {
                return identifierDetermination;
            }

            // Reached for a parameter type not in the mapping, or for a kind with no determination
            // instance.
            throw new FunctionalSignatureException(string.Format("Invalid identifier request for paramatertype {0}. Ask 'IsResponsibleFor()' first.", 
                                                   parameterType));
        }

        #endregion
    }
}
