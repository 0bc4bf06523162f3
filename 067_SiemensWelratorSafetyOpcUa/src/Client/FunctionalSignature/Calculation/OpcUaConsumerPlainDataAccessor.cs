/*
 * Supplies the same consumer safety parameters as the coded accessor, but takes them straight from
 * the consumer object's configured properties rather than from block data; only the designated
 * cycle time comes from the runtime group.
 */
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.FunctionalSignature.Calculation;

namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature.Calculation
{
    internal class OpcUaConsumerPlainDataAccessor : OpcUaConsumerDataAccessorBase
    {
        private readonly IFRuntimegroup m_Runtimegroup;

        public OpcUaConsumerPlainDataAccessor(IFOpcUaConsumer fOpcUaConsumer, IDataMemberResolver dataMemberResolver, IFRuntimegroup runtimegroup)
            : base(fOpcUaConsumer, dataMemberResolver)
        {
            // The runtime group is not checked for null, so a null one fails only when
            // DesignatedCycleTime is read.
            m_Runtimegroup = runtimegroup;
        }

        public override uint SafetyProviderIDConfigured => m_FOpcUaConsumer.ProviderId;

        public override uint SafetyConsumerIDConfigured => m_FOpcUaConsumer.ConsumerIdConfigured;

        public override string SafetyBaseIDConfigured => m_FOpcUaConsumer.BaseId.ToString();

        public override byte SafetyProviderLevel => m_FOpcUaConsumer.ProviderLevel;

        public override uint SafetyStructureSignature => m_FOpcUaConsumer.StructureSignature;

        public override uint SafetyConsumerTimeout => m_FOpcUaConsumer.ConsumerTimeout;

        public override bool SafetyOperatorAckNecessary => m_FOpcUaConsumer.OperatorAckNecessary;

        public override ushort SafetyErrorIntervalLimit => m_FOpcUaConsumer.ErrorIntervalLimit;

        public override IUdt SafetyDataUdt => m_FOpcUaConsumer.SafetyDataUdt;

        /// <summary>
        /// The cast throws InvalidCastException if the safety main caller is not an
        /// IFOrganisationBlock; the cycle time is divided by 1000 with truncation, so 100500 gives
        /// 100.
        /// </summary>
        public override uint DesignatedCycleTime => (uint)(((IFOrganisationBlock)m_Runtimegroup.MainBlocks.SafetyMainCaller).CycleTime / 1000);
    }
}
