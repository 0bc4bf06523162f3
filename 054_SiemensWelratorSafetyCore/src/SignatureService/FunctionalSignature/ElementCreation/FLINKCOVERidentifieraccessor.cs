/*
 * Routes the four communication block parameter types to one of two shared determination objects:
 * cover receive and send blocks go to FLinkCoverIdentifierDetermination, and host and device
 * blocks go to ConstantIdentifierDetermination. The lookup has two steps, parameter type to enum
 * key and enum key to instance. IsResponsibleFor checks only the first map, and callers are
 * expected to ask it before a determination is requested.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess;
using BaseIdentifierAccessor = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension.BaseIdentifierAccessor;
using ConstantIdentifierDetermination = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension.ConstantIdentifierDetermination;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    internal class FLinkCoverIdentifierAccessor : BaseIdentifierAccessor
    {
        private enum IdentifierDeterminer
        {
            Constant,
            ComCover
        }

        /// <summary>
        /// One instance per determiner is created with the accessor and reused for every parameter
        /// type mapped to it.
        /// </summary>
        private readonly IDictionary<IdentifierDeterminer, IIdentifierDetermination> m_IdentifierDeterminationInstances = new Dictionary<IdentifierDeterminer, IIdentifierDetermination>
        {
            { IdentifierDeterminer.Constant, new ConstantIdentifierDetermination() },
            { IdentifierDeterminer.ComCover, new FLinkCoverIdentifierDetermination()},
        };

        private readonly IDictionary<ParameterType, IdentifierDeterminer> m_InstanceIdentifierMapping = new Dictionary<ParameterType, IdentifierDeterminer>
        {
            { ParameterType.CommunicationCoverReceiveBlock, IdentifierDeterminer.ComCover },
            { ParameterType.CommunicationCoverSendBlock, IdentifierDeterminer.ComCover },
            { ParameterType.CommunicationHostBlock, IdentifierDeterminer.Constant },
            { ParameterType.CommunicationDeviceBlock, IdentifierDeterminer.Constant },
        };

        public override bool IsResponsibleFor(ParameterType parameterType)
        {
            return m_InstanceIdentifierMapping.ContainsKey(parameterType);
        }

        protected override IIdentifierDetermination GetIdentifierDetermination(ParameterType parameterType)
        {
            // Both lookups must succeed; the second fails only if a determiner is mapped in
            // m_InstanceIdentifierMapping without an instance entry here.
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
