using System.Linq;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.OpcUa.Base.FunctionalSignature;

namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature
{
    /// <summary>
    /// Integrates the request cover templates and the request-side UDT members; the partner
    /// response cover is also placed into every source template so the templates can refer to both
    /// covers.
    /// </summary>
    class OpcUaConsumerRequestCoverTemplatesIntegrator : BaseOpcUaCoverTemplatesIntegrator, IOpcUaConsumerRequestCoverTemplatesIntegrator
    {
        public OpcUaConsumerRequestCoverTemplatesIntegrator(IDriverTemplateAccess driverTemplateAccess)
            : base(driverTemplateAccess)
        {
        } // constructor

        /// <summary>
        /// Each cover template mapping chosen for the target block, the cover's direction and the
        /// safety system version is merged into the target template in the order the mappings are
        /// returned.
        /// </summary>
        public void IntegrateCoverTemplates(CodeTemplate targetTemplate, TargetBlocks targetBlock, IOpcUaConsumerRequestCoverBlockInfoAccessor coverBlockInfoAccessor,
            string safetySystemVersion)
        {
            foreach (TemplateMapping signalTemplateMapping in GetCoverTemplateMappings(coverBlockInfoAccessor, targetBlock, coverBlockInfoAccessor.GetDirectionType(),
                safetySystemVersion))
            {
                IntegrateCoverTemplateMapping(targetTemplate, signalTemplateMapping, coverBlockInfoAccessor);
            }
        } // IntegrateCoverTemplates

        public void IntegrateUdtMembers(TargetBlocks targetBlock, CodeTemplate targetTemplate, IOpcUaConsumerRequestCoverBlockInfoAccessor coverBlockInfoAccessor)
        {
            // Only one member group per data member is built here, with the byte type flag false,
            // unlike the response side, which adds a second set with the flag true.
            IOpcUaUdtAddressMappingTable addressMappings = OpcUaUdtAddressMappingTable.GetOpcUaUdtTableForSystemSignature(coverBlockInfoAccessor.GetOpcUaConsumer().SafetyDataUdt);
            var memberGroups = GetSignatureOrderedDataMembers(addressMappings)
                .Select(t => new ByteIndexedUdtMembers(t.Item2, t.Item1, GetByteTypeClassPair(t.Item2, false)))
                .ToList();

            IntegrateByteIndexedUdtMembers(targetBlock, targetTemplate, memberGroups, coverBlockInfoAccessor);

        } // IntegrateUdtMembers

        protected override void IntegrateUdtMemberTemplateMapping(BlockTemplate blockTemplate, CodeTemplate targetTemplate, TemplateMapping templateMapping,
            ByteIndexedUdtMembers byteIndexedUdtMember, IBaseOpcUaCoverBlockInfoAccessor baseOpcUaCoverBlockInfoAccessor)
        {
            // The source template is fetched from the block template of the UDT being filled, not
            // from the cover's own block type.
            CodeTemplate sourceCodeTemplate = m_DriverTemplateAccess.GetTemplateByName(blockTemplate, templateMapping.SourceTemplate);

            // setting the bytes udts member as element of the template
            sourceCodeTemplate.Groups.First().SetElement(typeof(IByteIndexedUdtMembers), byteIndexedUdtMember);

            // setting of the request cover as element of the template
            sourceCodeTemplate.Groups.First().SetElement(typeof(IOpcUaConsumerRequestCoverBlockInfoAccessor), baseOpcUaCoverBlockInfoAccessor);

            // setting of the response cover as element of the template
            sourceCodeTemplate.Groups.First().SetElement(typeof(IOpcUaConsumerResponseCoverBlockInfoAccessor),
                (baseOpcUaCoverBlockInfoAccessor as IOpcUaConsumerRequestCoverBlockInfoAccessor).PartnerResponseCoverBlockInfoAccessor);

            // integration of the corresponding udts as member into the target template
            IntegrateGenericTemplate(targetTemplate, sourceCodeTemplate, templateMapping.TargetGroup, true);
        } // IntegrateUdtMemberTemplateMapping

        protected override void IntegrateCoverTemplateMapping(CodeTemplate targetTemplate, TemplateMapping templateMapping,
            IBaseOpcUaCoverBlockInfoAccessor baseOpcUaCoverBlockInfoAccessor)
        {
            // Source templates for cover mappings come from the block template of the cover's own
            // block type.
            BlockTemplate templateBlockType = GetBlockTemplate(baseOpcUaCoverBlockInfoAccessor.GetBlockType());
            CodeTemplate sourceCodeTemplate = m_DriverTemplateAccess.GetTemplateByName(templateBlockType, templateMapping.SourceTemplate);

            // setting the current cover as element of the template
            sourceCodeTemplate.Groups.First().SetElement(typeof(IBlockInfoAccessor), baseOpcUaCoverBlockInfoAccessor, true);

            // setting of the request cover as element of the template
            sourceCodeTemplate.Groups.First().SetElement(typeof(IOpcUaConsumerRequestCoverBlockInfoAccessor), baseOpcUaCoverBlockInfoAccessor);

            // setting of the response cover as element of the template
            sourceCodeTemplate.Groups.First().SetElement(typeof(IOpcUaConsumerResponseCoverBlockInfoAccessor),
                (baseOpcUaCoverBlockInfoAccessor as IOpcUaConsumerRequestCoverBlockInfoAccessor).PartnerResponseCoverBlockInfoAccessor);

            // integration of the cover template into the target template
            IntegrateGenericTemplate(targetTemplate, sourceCodeTemplate, templateMapping.TargetGroup, false);
        } // IntegrateCoverTemplateMapping


    } // class OpcUaConsumerRequestCoverTemplatesIntegrator
}
