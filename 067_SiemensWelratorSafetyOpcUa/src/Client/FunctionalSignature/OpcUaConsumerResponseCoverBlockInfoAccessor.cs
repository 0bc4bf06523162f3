/*
 * Wraps a consumer as the response cover block. It takes its name from the consumer's response
 * schema and its identifier from the response instance, and it always reports an Output direction.
 * The template data is loaded once at construction. The partner request accessor is assigned from
 * outside, and the templates integrator reads it.
 */
using System;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature
{
    class OpcUaConsumerResponseCoverBlockInfoAccessor : BaseBlockInfoAccessor, IOpcUaConsumerResponseCoverBlockInfoAccessor
    {
        private readonly IFOpcUaConsumer m_OpcUaConsumer;

        public OpcUaConsumerResponseCoverBlockInfoAccessor(IPlainFunctionalSignatureBlFactory functionalSignatureBlFactory, IDriverTemplateAccess driverTemplateAccess,
        BlockType blockType, TargetBlocks targetBlock, IFOpcUaConsumer opcUaProvider) : base(functionalSignatureBlFactory, driverTemplateAccess, blockType, targetBlock,
            opcUaProvider.FCpu.FProgramSettings.SafetySystemVersion)
        {
            m_OpcUaConsumer = opcUaProvider ?? throw new ArgumentNullException("opcUaProvider");

            // The base constructor must have set the block type, target block and safety version
            // first, because this lookup uses them. LocalCodeContent then always reads from this
            // one loaded data object.
            LocalTemplateData = FunctionalSignatureBlFactory.GetBlockTemplateData(m_DriverTemplateAccess, LocalBlockType, LocalTargetBlock, m_SafetySystemVersion);
        } // constructor

        public global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.BlockTemplateDatas.IBlockTemplateData LocalTemplateData { get; }

        /// <summary>
        /// Settable and never assigned here. The response templates integrator passes it to
        /// templates as the request cover element.
        /// </summary>
        public IOpcUaConsumerRequestCoverBlockInfoAccessor PartnerRequestCoverBlockInfoAccessor { get; set; }

        public override CodeTemplate LocalCodeContent { get { return LocalTemplateData.LocalCodeContent; } }

        public override string GetName()
        {
            return m_OpcUaConsumer.ResponseSchema.Name;
        } // GetName
    
        public override BlockType GetBlockType()
        {
            return LocalBlockType;
        } // GetBlockType

        public DirectionType GetDirectionType()
        {
            // The integrator passes this value to GetCoverTemplateMappings, so it selects which
            // cover template mappings apply.
            return DirectionType.Output;
        } // GetDirectionType

        public IFOpcUaConsumer GetOpcUaConsumer()
        {
            return m_OpcUaConsumer;
        } // GetOpcUaConsumer

        public string GetIdentifierName()
        {
            return m_OpcUaConsumer.ResponseInstance.Name;
        } // GetIdentifierName
    } // class OpcUaConsumerResponseCoverBlockInfoAccessor
}
