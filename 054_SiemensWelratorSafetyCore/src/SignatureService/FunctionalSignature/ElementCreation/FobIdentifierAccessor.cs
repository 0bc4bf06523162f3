/*
 * Claims twelve parameter types and answers each with one shared ConstantIdentifierDetermination.
 * It uses a two-step lookup, from parameter type to enum key and from enum key to determination
 * instance. IsResponsibleFor tests only the parameter mapping, and GetIdentifierDetermination
 * throws for any unlisted type, so a new constant-identified type needs only an extra entry in
 * m_InstanceIdentifierMapping.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess;
using BaseIdentifierAccessor = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension.BaseIdentifierAccessor;
using ConstantIdentifierDetermination = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension.ConstantIdentifierDetermination;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    internal class FobIdentifierAccessor : BaseIdentifierAccessor
    {
        private enum IdentifierDeterminer
        {
            Constant,
        }

        /// <summary>
        /// Holds a single instance, shared by every mapped parameter type.
        /// </summary>
        private readonly IDictionary<IdentifierDeterminer, IIdentifierDetermination> m_IdentifierDeterminationInstances = new Dictionary<IdentifierDeterminer, IIdentifierDetermination>
        {
            { IdentifierDeterminer.Constant, new ConstantIdentifierDetermination() },
        };

        /// <summary>
        /// Membership in this map is exactly what IsResponsibleFor reports; every value points to
        /// the Constant determiner.
        /// </summary>
        private readonly IDictionary<ParameterType, IdentifierDeterminer> m_InstanceIdentifierMapping = new Dictionary<ParameterType, IdentifierDeterminer>
        {
            { ParameterType.MainSafety, IdentifierDeterminer.Constant },
            { ParameterType.MainSafety_C, IdentifierDeterminer.Constant },
            { ParameterType.F_CTRL1, IdentifierDeterminer.Constant },
            { ParameterType.F_CTRL2, IdentifierDeterminer.Constant },
            { ParameterType.F_CTRLD, IdentifierDeterminer.Constant },
            { ParameterType.F_ET_LI, IdentifierDeterminer.Constant },
            { ParameterType.F_CPU_Communication_RCV, IdentifierDeterminer.Constant },
            { ParameterType.F_CPU_Communication_Send, IdentifierDeterminer.Constant },
            { ParameterType.F_ACK_OP_Plain, IdentifierDeterminer.Constant },
            { ParameterType.F_ACK_OP_Coded, IdentifierDeterminer.Constant },
            { ParameterType.F_CTRL_SM, IdentifierDeterminer.Constant },
            { ParameterType.F_CTRL_BASEID, IdentifierDeterminer.Constant }
        };

        public override bool IsResponsibleFor(ParameterType parameterType)
        {
            return m_InstanceIdentifierMapping.ContainsKey(parameterType);
        }

        /// <summary>
        /// Returns the shared constant determination; the else branch is reached only for unmapped
        /// types, and its message tells the caller to check IsResponsibleFor first.
        /// </summary>
        protected override IIdentifierDetermination GetIdentifierDetermination(ParameterType parameterType)
        {
            if (m_InstanceIdentifierMapping.TryGetValue(parameterType, out var newInstanceId)
                && m_IdentifierDeterminationInstances.TryGetValue(newInstanceId, out var newInstance))
            {
                return newInstance;
            }
            else
            {
                throw new FunctionalSignatureException(String.Format("Invalid identifier request for paramatertype {0}. Ask 'IsResponsibleFor()' first.", parameterType));
            }
        }
    }
}
