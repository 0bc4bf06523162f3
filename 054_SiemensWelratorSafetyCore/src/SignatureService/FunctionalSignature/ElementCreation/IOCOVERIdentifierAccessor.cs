/*
 * Claims seven parameter types and hands each to a determination object. Channels go to
 * ChannelDriverIdentifierDetermination, the three cover variants to
 * IoCoverIdentifierDetermination, receive and send modules to ModuleDriverIdentifierDetermination,
 * and QConvert to QConvertIdentifierDetermination. The instances are built once per accessor and
 * reused for every request, so any state they keep is shared across calls. IsResponsibleFor checks
 * only the parameter mapping, and GetIdentifierDetermination throws when a type or its determiner
 * cannot be resolved.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess;
using BaseIdentifierAccessor = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension.BaseIdentifierAccessor;
using ConstantIdentifierDetermination = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension.ConstantIdentifierDetermination;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    internal class IoCoverIdentifierAccessor : BaseIdentifierAccessor
    {
        private enum IdentifierDeterminer
        {
            Constant,
            ModuleDriver,
            ChannelDriver,
            Cover,
            QConvert
        }

        /// <summary>
        /// The module and cover determinations each receive their own
        /// CodedIdentificationStartValues instance instead of sharing one.
        /// </summary>
        private readonly IDictionary<IdentifierDeterminer, IIdentifierDetermination> m_IdentifierDeterminationInstances = new Dictionary<IdentifierDeterminer, IIdentifierDetermination>
        {
            { IdentifierDeterminer.Constant, new ConstantIdentifierDetermination() },
            { IdentifierDeterminer.ModuleDriver, new ModuleDriverIdentifierDetermination(new CodedIdentificationStartValues()) },
            { IdentifierDeterminer.ChannelDriver, new ChannelDriverIdentifierDetermination() },
            { IdentifierDeterminer.Cover, new IoCoverIdentifierDetermination(new CodedIdentificationStartValues()) },
            { IdentifierDeterminer.QConvert, new QConvertIdentifierDetermination() }
        };


        /// <summary>
        /// CoverIn, Cover and CoverOut share one determination, which tells them apart by the
        /// parameter type it is passed.
        /// </summary>
        private readonly IDictionary<ParameterType, IdentifierDeterminer> m_InstanceIdentifierMapping = new Dictionary<ParameterType, IdentifierDeterminer>
        {
            { ParameterType.Channel, IdentifierDeterminer.ChannelDriver },
            { ParameterType.CoverIn, IdentifierDeterminer.Cover },
            { ParameterType.Cover, IdentifierDeterminer.Cover },
            { ParameterType.CoverOut, IdentifierDeterminer.Cover },
            { ParameterType.ReceiveModule, IdentifierDeterminer.ModuleDriver },
            { ParameterType.SendModule, IdentifierDeterminer.ModuleDriver },
            { ParameterType.QConvert, IdentifierDeterminer.QConvert }
        };

        public override bool IsResponsibleFor(ParameterType parameterType)
        {
            return m_InstanceIdentifierMapping.ContainsKey(parameterType);
        }

        protected override IIdentifierDetermination GetIdentifierDetermination(ParameterType parameterType)
        {
            // Fails if the type is unmapped or its determiner has no instance entry; both cases
            // end in the same exception.
            if (m_InstanceIdentifierMapping.TryGetValue(parameterType, out var newInstanceId)
                && m_IdentifierDeterminationInstances.TryGetValue(newInstanceId, out var newInstance))
            {
                return newInstance;
            }
            else
            {
                throw new FunctionalSignatureException(string.Format("Invalid identifier request for paramatertype {0}. Ask 'IsResponsibleFor()' first.",parameterType));
            }
        }
    }
}
