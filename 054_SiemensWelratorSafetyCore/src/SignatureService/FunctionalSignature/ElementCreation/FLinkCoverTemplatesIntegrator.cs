/*
 * Merges driver code templates for an F-link cover block into target code templates.
 * IntegrateCoverTemplates looks up the block template for the accessor's block type and asks the
 * template access for mappings by direction, target block and safety system version. It then loads
 * each mapping's named source template, seeds that template's first group with the accessor and
 * its communication, and integrates it into the mapping's target group. IntegrateUdtMembers groups
 * the communication UDT's data members by byte offset and derives a from/to type pair for each
 * byte. It then integrates the member templates found under a mapping group name built from that
 * pair, with reverse search. The only state is the injected template access.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.Communication;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    internal class FLinkCoverTemplatesIntegrator : IFLinkCoverTemplatesIntegrator
    {
        /// <summary>
        /// Set once in the constructor and never null afterwards; every template, block and mapping
        /// lookup goes through it.
        /// </summary>
        private IDriverTemplateAccess m_DriverTemplateAccess;
        /// <summary>
        /// The byte side of every type pair; the member type forms the other side, and direction
        /// decides which side is "from".
        /// </summary>
        private const TypeClass ByteDataType = TypeClass.Byte;

        public FLinkCoverTemplatesIntegrator(IDriverTemplateAccess driverTemplateAccess)
        {
            m_DriverTemplateAccess = driverTemplateAccess ??
                                    throw new ArgumentNullException(nameof(driverTemplateAccess));
        }

        #region IFLinkCoverTemplatesIntegrator implementation

        /// <summary>
        /// Mappings are fetched once; each is integrated in the order the template access returns
        /// it.
        /// </summary>
        public void IntegrateCoverTemplates(CodeTemplate targetTemplate, TargetBlocks targetBlock, IFLinkCoverBlockInfoAccessor coverBlockInfoAccessor, string safetySystemVersion)
        {
            var templateMappings =
                GetCoverTemplateMappings(coverBlockInfoAccessor, targetBlock,
                                        coverBlockInfoAccessor.GetDirectionType(), safetySystemVersion);

            foreach (var mapping in templateMappings)
            {
                IntegrateCoverTemplateMapping(targetTemplate, mapping, coverBlockInfoAccessor);
            }
        }

        public void IntegrateUdtMembers(TargetBlocks targetBlock, CodeTemplate targetTemplate, IFLinkCoverBlockInfoAccessor coverBlockInfoAccessor, IFCommunication communication)
        {
            // The UDT mapping table is obtained by invoking a shared delegate on the
            // communication's UDT; it supplies the data members and their byte offsets.
            var udtAcessor = CommunicationUdtAddressMappingTable.GetUdtMappingTableForPrinitingAndSystemSignature
                                                                .Invoke(communication.Udt);

            // Each tuple holds the byte offset in Item1 and the members at that offset in Item2,
            // passed to the constructor as (members, offset, pair). GetByteTypeClassPair throws if
            // one byte holds members of differing types.
            var byteIndexedUdtMembers =
                CreateBytePackedDataMembers(udtAcessor)
                    .Select(t => new ByteIndexedUdtMembers(t.Item2, t.Item1, GetByteTypeClassPair(communication, t.Item2)))
                    .ToList();

            IntegrateByteIndexedUdtMembers(targetBlock, targetTemplate, byteIndexedUdtMembers, coverBlockInfoAccessor);
        }

        #endregion

        #region private methods

        private void IntegrateByteIndexedUdtMembers(TargetBlocks targetBlock, CodeTemplate targetTemplate,
                                                    IEnumerable<ByteIndexedUdtMembers> byteIndexedUdtMembers,
                                                    IFLinkCoverBlockInfoAccessor fLinkCoverBlockInfoAccessor)
        {
            foreach (ByteIndexedUdtMembers member in byteIndexedUdtMembers)
            {
                IntegrateByteIndexedUdtMember(targetBlock, targetTemplate, member, fLinkCoverBlockInfoAccessor);
            }
        }

        /// <summary>
        /// Sets three elements in the first group of the cover template: the accessor under
        /// IBlockInfoAccessor (with overwritable: true, unlike the other two), the same accessor
        /// under IFLinkCoverBlockInfoAccessor, and its communication.
        /// </summary>
        private void IntegrateCoverTemplateMapping(CodeTemplate targetTemplate, TemplateMapping templateMapping, IFLinkCoverBlockInfoAccessor fLinkCoverBlockInfoAccessor)
        {
            var blockTemplate = GetBlockTemplate(fLinkCoverBlockInfoAccessor.GetBlockType());
            // The template is chosen by the mapping's SourceTemplate name, inside the block
            // template for the accessor's block type.
            var coverTemplate = m_DriverTemplateAccess.GetTemplateByName(blockTemplate, templateMapping.SourceTemplate);

            coverTemplate.Groups.First().SetElement(typeof(IBlockInfoAccessor), fLinkCoverBlockInfoAccessor, overwritable: true);
            coverTemplate.Groups.First().SetElement(typeof(IFLinkCoverBlockInfoAccessor), fLinkCoverBlockInfoAccessor);
            coverTemplate.Groups.First().SetElement(typeof (IFCommunication), fLinkCoverBlockInfoAccessor.GetCommunication());

            IntegrateGenericTemplate(targetTemplate, coverTemplate, templateMapping.TargetGroup);
        }

        /// <summary>
        /// reverseSearch defaults to false; only member templates pass true.
        /// </summary>
        private void IntegrateGenericTemplate(CodeTemplate targetTemplate, CodeTemplate sourceTemplate, TargetGroup targetGroup, bool reverseSearch = false)
        {
            targetTemplate.Integrate(sourceTemplate, targetGroup, reverseSearch);
        }

        private void IntegrateByteIndexedUdtMember(TargetBlocks targetBlock, CodeTemplate targetTemplate,
                                                   ByteIndexedUdtMembers byteIndexedUdtMember,
                                                   IFLinkCoverBlockInfoAccessor fLinkCoverBlockInfoAccessor)
        {
            var blockTemplate = GetBlockTemplate(fLinkCoverBlockInfoAccessor.GetBlockType());

            var templateMappings =
                GetByteIndexedUdtMemberTemplateMappings(blockTemplate, targetBlock, byteIndexedUdtMember.TypeClassPair,
                                                        fLinkCoverBlockInfoAccessor.GetDirectionType());

            foreach (TemplateMapping templateMapping in templateMappings)
            {
                IntegrateUdtMemberTemplateMapping(blockTemplate, targetTemplate, templateMapping, byteIndexedUdtMember, fLinkCoverBlockInfoAccessor);
            }
        }

        /// <summary>
        /// Works like IntegrateCoverTemplateMapping, but the first group receives the byte-indexed
        /// member under IByteIndexedUdtMembers instead of the accessor under IBlockInfoAccessor,
        /// and integration searches in reverse.
        /// </summary>
        private void IntegrateUdtMemberTemplateMapping(BlockTemplate blockTemplate, CodeTemplate targetTemplate, TemplateMapping templateMapping, ByteIndexedUdtMembers byteIndexedUdtMember, IFLinkCoverBlockInfoAccessor fLinkCoverBlockInfoAccessor)
        {
            var memberTemplate = m_DriverTemplateAccess.GetTemplateByName(blockTemplate, templateMapping.SourceTemplate);

            memberTemplate.Groups.First().SetElement(typeof(IByteIndexedUdtMembers), byteIndexedUdtMember);
            memberTemplate.Groups.First().SetElement(typeof(IFLinkCoverBlockInfoAccessor), fLinkCoverBlockInfoAccessor);
            memberTemplate.Groups.First().SetElement(typeof(IFCommunication), fLinkCoverBlockInfoAccessor.GetCommunication());

            IntegrateGenericTemplate(targetTemplate, memberTemplate, templateMapping.TargetGroup, true);
        }

        private IEnumerable<TemplateMapping> GetByteIndexedUdtMemberTemplateMappings(BlockTemplate blockTemplate, TargetBlocks targetBlock,
                                                    TypeClassPair typeClassPair, DirectionType directionType)
        {
            // Enum interpolation yields member names. For example, sending BOOL members normalize
            // to Byte, giving the pair (Byte, Byte) and the group name "FromByteToByte".
            var mappingGroupName = $"From{typeClassPair.FromDataType}To{typeClassPair.ToDataType}";

            var templateMappings =
                m_DriverTemplateAccess.GetTemplateMappings(blockTemplate, directionType, targetBlock, mappingGroupName, string.Empty);

            return templateMappings;
        }

        private BlockTemplate GetBlockTemplate(BlockType type)
        {
            return m_DriverTemplateAccess.GetBlockByType(type);
        }

        private IEnumerable<TemplateMapping> GetCoverTemplateMappings(IBlockInfoAccessor cover, TargetBlocks targetBlock, DirectionType directionType, string safetySystemVersion)
        {
            var blockTemplate = GetBlockTemplate(cover.GetBlockType());

            // An empty mapping group name is passed here, in contrast to the per-type group names
            // used for UDT members.
            var templateMappings = m_DriverTemplateAccess.GetTemplateMappings(blockTemplate, directionType, targetBlock, String.Empty, safetySystemVersion);

            return templateMappings;
        }

        private IEnumerable<Tuple<uint, IEnumerable<ICompileInterfaceMember>>> CreateBytePackedDataMembers(
                                                                ICommunicationUdtAddressMappingTable table)
        {
            // Members sharing a byte offset are packed into one entry, and GroupBy keeps the order
            // in which each offset first appears. For example, members a and b at offset 0 and c
            // at offset 1 give (0, [a, b]) and (1, [c]). Each group is copied into a list.
            return table
                    .DataMembers
                    .GroupBy(t => table.GetByteOffset(t))
                    .Select(t => new Tuple<uint, IEnumerable<ICompileInterfaceMember>>(t.Key, t.Select
                                                                ( x => x)
                                                                .ToList()))
                    .ToList();
        }

        private TypeClassPair GetByteTypeClassPair(IFCommunication communication, IEnumerable<ICompileInterfaceMember> packedMembers)
        {
            // Materialized once so that the repeated Any and First calls below do not enumerate
            // the source again.
            packedMembers = packedMembers as IList<ICompileInterfaceMember> ?? packedMembers.ToList();

            // An empty group has no type to derive, so it is rejected.
            if(!packedMembers.Any())
            {
                throw new InvalidOperationException("Must have one packed member to determine type!");
            }

            // The first member's type, after BOOL is normalized to Byte, becomes the reference. A
            // BOOL and a Byte at the same offset therefore pass the check below, while a BOOL next
            // to any type that stays distinct throws.
            TypeClass typeOfPackedDataMembers = GetTypeOfPackedDataMembers(packedMembers.First().TypeData.OperandType);

            if(packedMembers.Any(t => GetTypeOfPackedDataMembers(t.TypeData.OperandType) != typeOfPackedDataMembers))
            {
                throw new InvalidOperationException($"One packed member is not of Type{typeOfPackedDataMembers}");
            }

            // For any direction other than receiving the pair reads from the member type to Byte;
            // for receiving it reads from Byte to the member type.
            if(communication.Direction != Direction.Receiving)
            {
                return new TypeClassPair(typeOfPackedDataMembers, ByteDataType);
            }

            return new TypeClassPair(ByteDataType, typeOfPackedDataMembers);
        }

        /// <summary>
        /// Read-only map of member types replaced before pairing; BOOL is the only entry and maps
        /// to Byte.
        /// </summary>
        private static readonly IDictionary<TypeClass, TypeClass>
            s_OverwrittenTypeClassesForPackedDataMembers =
                new ReadOnlyDictionary<TypeClass, TypeClass>(new Dictionary<TypeClass, TypeClass>()
                {
                    {TypeClass.BOOL, TypeClass.Byte}
                });

        /// <summary>
        /// Returns the mapped type when one is listed, otherwise the input unchanged.
        /// </summary>
        private TypeClass GetTypeOfPackedDataMembers(TypeClass typeOfPackedDataMember)
        {
            TypeClass resultingTypeClass;

            if(s_OverwrittenTypeClassesForPackedDataMembers.TryGetValue(typeOfPackedDataMember, out resultingTypeClass))
            {
                return resultingTypeClass;
            }

            return typeOfPackedDataMember;
        }
        #endregion
    }
}
