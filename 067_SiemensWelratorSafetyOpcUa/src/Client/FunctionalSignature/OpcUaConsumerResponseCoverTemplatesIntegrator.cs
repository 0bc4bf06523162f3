/*
 * Integrates the response cover's templates into target code templates. Cover template mappings
 * are chosen by target block, Output direction and safety version. UDT members are built from the
 * consumer's safety data UDT address table and handed to the base class, which calls the UDT
 * member override for each entry. Both overrides put the response accessor, its partner request
 * accessor and a per-mapping element into the first group of the named source template. They then
 * merge that template into the mapping's target group.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.OpcUa.Base.FunctionalSignature;

namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature
{
    class OpcUaConsumerResponseCoverTemplatesIntegrator : BaseOpcUaCoverTemplatesIntegrator, IOpcUaConsumerResponseCoverTemplatesIntegrator
    {
        public OpcUaConsumerResponseCoverTemplatesIntegrator(IDriverTemplateAccess driverTemplateAccess)
            : base(driverTemplateAccess)
        {
        } // constructor

        /// <summary>
        /// Integrates every mapping returned for this cover in the order the base class yields
        /// them. If there are no mappings, nothing is added.
        /// </summary>
        public void IntegrateCoverTemplates(CodeTemplate targetTemplate, TargetBlocks targetBlock, IOpcUaConsumerResponseCoverBlockInfoAccessor coverBlockInfoAccessor,
            string safetySystemVersion)
        {
            foreach (TemplateMapping signalTemplateMapping in GetCoverTemplateMappings(coverBlockInfoAccessor, targetBlock, coverBlockInfoAccessor.GetDirectionType(),
                safetySystemVersion))
            {
                IntegrateCoverTemplateMapping(targetTemplate, signalTemplateMapping, coverBlockInfoAccessor);
            }
        } // IntegrateCoverTemplates

        public void IntegrateUdtMembers(TargetBlocks targetBlock, CodeTemplate targetTemplate, IOpcUaConsumerResponseCoverBlockInfoAccessor coverBlockInfoAccessor)
        {
            // The address table is chosen by the consumer's SafetyDataUdt, so consumers sharing a
            // UDT get the same member ordering.
            IOpcUaUdtAddressMappingTable addressMappings = OpcUaUdtAddressMappingTable.GetOpcUaUdtTableForSystemSignature(coverBlockInfoAccessor.GetOpcUaConsumer().SafetyDataUdt);
            // For each tuple, the second item is passed both as the first constructor argument and
            // to GetByteTypeClassPair, and the first item becomes the second argument. This first
            // pass uses false.
            var memberGroups = GetSignatureOrderedDataMembers(addressMappings)
                .Select(t => new ByteIndexedUdtMembers(t.Item2, t.Item1, GetByteTypeClassPair(t.Item2, false))).ToList();

            // A second pass over the same ordered members uses true and is appended after the
            // first pass. With three members, the list holds six entries: three built with false,
            // then three with true.
            memberGroups.AddRange(GetSignatureOrderedDataMembers(addressMappings)
                .Select(t => new ByteIndexedUdtMembers(t.Item2, t.Item1, GetByteTypeClassPair(t.Item2, true))));

            IntegrateByteIndexedUdtMembers(targetBlock, targetTemplate, memberGroups, coverBlockInfoAccessor);

        } // IntegrateUdtMembers

        /// <summary>
        /// The accessor must actually be a response cover accessor. Otherwise the as cast yields
        /// null and reading PartnerRequestCoverBlockInfoAccessor throws NullReferenceException. The
        /// final merge passes true, unlike the cover path.
        /// </summary>
        protected override void IntegrateUdtMemberTemplateMapping(BlockTemplate blockTemplate, CodeTemplate targetTemplate, TemplateMapping templateMapping,
            ByteIndexedUdtMembers byteIndexedUdtMember, IBaseOpcUaCoverBlockInfoAccessor baseOpcUaCoverBlockInfoAccessor)
        {
            // Only the first group receives the elements. A template with no groups would make
            // First throw InvalidOperationException.
            CodeTemplate sourceCodeTemplate = m_DriverTemplateAccess.GetTemplateByName(blockTemplate, templateMapping.SourceTemplate);

            // setting the bytes udts member as element of the template
            sourceCodeTemplate.Groups.First().SetElement(typeof(IByteIndexedUdtMembers), byteIndexedUdtMember);

            // setting of the response cover as element of the template
            sourceCodeTemplate.Groups.First().SetElement(typeof(IOpcUaConsumerResponseCoverBlockInfoAccessor), baseOpcUaCoverBlockInfoAccessor);

            // setting of the request cover as element of the template
            sourceCodeTemplate.Groups.First().SetElement(typeof(IOpcUaConsumerRequestCoverBlockInfoAccessor),
                (baseOpcUaCoverBlockInfoAccessor as IOpcUaConsumerResponseCoverBlockInfoAccessor).PartnerRequestCoverBlockInfoAccessor);

            // integration of the corresponding udts as member into the target template
            IntegrateGenericTemplate(targetTemplate, sourceCodeTemplate, templateMapping.TargetGroup, true);
        } // IntegrateUdtMemberTemplateMapping

        /// <summary>
        /// Unlike the UDT path, the block template is derived here from the accessor's own block
        /// type, the accessor is also set as IBlockInfoAccessor with the true flag, and the merge
        /// passes false.
        /// </summary>
        protected override void IntegrateCoverTemplateMapping(CodeTemplate targetTemplate, TemplateMapping templateMapping,
            IBaseOpcUaCoverBlockInfoAccessor baseOpcUaCoverBlockInfoAccessor)
        {
            BlockTemplate templateBlockType = GetBlockTemplate(baseOpcUaCoverBlockInfoAccessor.GetBlockType());
            CodeTemplate sourceCodeTemplate = m_DriverTemplateAccess.GetTemplateByName(templateBlockType, templateMapping.SourceTemplate);

            // setting the current cover as element of the template
            sourceCodeTemplate.Groups.First().SetElement(typeof(IBlockInfoAccessor), baseOpcUaCoverBlockInfoAccessor, true);

            // setting of the response cover as element of the template
            sourceCodeTemplate.Groups.First().SetElement(typeof(IOpcUaConsumerResponseCoverBlockInfoAccessor), baseOpcUaCoverBlockInfoAccessor);

            // setting of the request cover as element of the template
            sourceCodeTemplate.Groups.First().SetElement(typeof(IOpcUaConsumerRequestCoverBlockInfoAccessor),
                (baseOpcUaCoverBlockInfoAccessor as IOpcUaConsumerResponseCoverBlockInfoAccessor).PartnerRequestCoverBlockInfoAccessor);

            // integration of the cover template into the target template
            IntegrateGenericTemplate(targetTemplate, sourceCodeTemplate, templateMapping.TargetGroup, false);
        } // IntegrateCoverTemplateMapping

    } // class OpcUaConsumerResponseCoverTemplatesIntegrator
}
