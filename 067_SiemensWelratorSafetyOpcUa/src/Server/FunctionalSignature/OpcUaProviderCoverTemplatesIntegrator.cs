/*
 * Merges the templates of an OPC UA provider cover into a target code template.
 * IntegrateCoverTemplates walks the cover template mappings the base returns for the accessor's
 * direction and safety system version, and merges each one through IntegrateCoverTemplateMapping.
 * IntegrateUdtMembers groups the provider's safety data UDT members by byte index and passes the
 * groups to the base integration, whose per-mapping step is IntegrateUdtMemberTemplateMapping.
 * Both overrides load the mapping's source template, store the accessor (and for UDT members the
 * byte group) in its first logic group, then merge it into the mapping's target group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base.FunctionalSignature;

namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature
{
  internal class OpcUaProviderCoverTemplatesIntegrator : BaseOpcUaCoverTemplatesIntegrator, IOpcUaProviderCoverTemplatesIntegrator
  {
    public OpcUaProviderCoverTemplatesIntegrator(IDriverTemplateAccess driverTemplateAccess) : base(driverTemplateAccess)
    {
    }

    public void IntegrateCoverTemplates(
      CodeTemplate targetTemplate,
      TargetBlocks targetBlock,
      IOpcUaProviderCoverBlockInfoAccessor coverBlockInfoAccessor,
      string safetySystemVersion)
    {
      foreach (TemplateMapping coverTemplateMapping in GetCoverTemplateMappings(coverBlockInfoAccessor, targetBlock, coverBlockInfoAccessor.GetDirectionType(), safetySystemVersion))
        IntegrateCoverTemplateMapping(targetTemplate, coverTemplateMapping, coverBlockInfoAccessor);
    }

    public void IntegrateUdtMembers(
      TargetBlocks targetBlock,
      CodeTemplate targetTemplate,
      IOpcUaProviderCoverBlockInfoAccessor coverBlockInfoAccessor)
    {
      IOpcUaUdtAddressMappingTable table = OpcUaUdtAddressMappingTable.GetOpcUaUdtTableForSystemSignature(coverBlockInfoAccessor.GetOpcUaProvider().SafetyDataUdt);
      // Each tuple pairs a byte index (Item1) with the members at that index (Item2); the members,
      // the index and their byte type/class pair form one ByteIndexedUdtMembers, kept in the order
      // the base returns.
      List<ByteIndexedUdtMembers> byteIndexedUdtMembers = GetSignatureOrderedDataMembers(table).Select<Tuple<uint, IEnumerable<ICompileInterfaceMember>>, ByteIndexedUdtMembers>((Func<Tuple<uint, IEnumerable<ICompileInterfaceMember>>, ByteIndexedUdtMembers>) (t => new ByteIndexedUdtMembers(t.Item2, t.Item1, GetByteTypeClassPair(t.Item2)))).ToList();
      IntegrateByteIndexedUdtMembers(targetBlock, targetTemplate, byteIndexedUdtMembers, coverBlockInfoAccessor);
    }

    protected override void IntegrateUdtMemberTemplateMapping(
      BlockTemplate blockTemplate,
      CodeTemplate targetTemplate,
      TemplateMapping templateMapping,
      ByteIndexedUdtMembers byteIndexedUdtMember,
      IBaseOpcUaCoverBlockInfoAccessor baseOpcUaCoverBlockInfoAccessor)
    {
      CodeTemplate destinationTemplate = m_DriverTemplateAccess.GetTemplateByName(blockTemplate, templateMapping.SourceTemplate);
      // Only the first logic group receives the elements, and First throws if the loaded template
      // has no groups.
      destinationTemplate.Groups.First<LogicGroup>().SetElement(typeof (IByteIndexedUdtMembers), byteIndexedUdtMember);
      destinationTemplate.Groups.First<LogicGroup>().SetElement(typeof (IOpcUaProviderCoverBlockInfoAccessor), baseOpcUaCoverBlockInfoAccessor);
      IntegrateGenericTemplate(targetTemplate, destinationTemplate, templateMapping.TargetGroup);
    }

    protected override void IntegrateCoverTemplateMapping(
      CodeTemplate targetTemplate,
      TemplateMapping templateMapping,
      IBaseOpcUaCoverBlockInfoAccessor baseOpcUaCoverBlockInfoAccessor)
    {
      // The block template is chosen from the accessor's block type, not from the target block
      // used to pick the mappings.
      BlockTemplate blockTemplate = GetBlockTemplate(baseOpcUaCoverBlockInfoAccessor.GetBlockType());
      CodeTemplate destinationTemplate = m_DriverTemplateAccess.GetTemplateByName(blockTemplate, templateMapping.SourceTemplate);
      // The same accessor is stored under both the general and the provider-specific interface
      // type, so the template can look it up by either.
      destinationTemplate.Groups.First<LogicGroup>().SetElement(typeof (IBlockInfoAccessor), (object) baseOpcUaCoverBlockInfoAccessor);
      destinationTemplate.Groups.First<LogicGroup>().SetElement(typeof (IOpcUaProviderCoverBlockInfoAccessor), (object) baseOpcUaCoverBlockInfoAccessor);
      // Unlike the UDT member path, this merge passes false as the extra argument of
      // IntegrateGenericTemplate.
      IntegrateGenericTemplate(targetTemplate, destinationTemplate, templateMapping.TargetGroup, false);
    }
  }
}
