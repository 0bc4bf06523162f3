/*
 * Shared base for classes that take code templates for an OPC UA cover block from a driver
 * template store and merge them into a target template. For each byte-indexed UDT member, the
 * block template is looked up by the accessor's block type. Mappings are then fetched by a
 * "From…To…" type key and direction, and each mapping is handed to a subclass hook. Cover-level
 * mappings are fetched by safety system version instead. Helpers pair data members with their byte
 * offsets and check that a group of members shares one type before pairing that type with the byte
 * type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.OpcUa.Base.FunctionalSignature
{
  internal abstract class BaseOpcUaCoverTemplatesIntegrator
  {
    protected readonly IDriverTemplateAccess m_DriverTemplateAccess;
    /// <summary>
    /// The unsigned 8-bit type class that forms one end of every pair built by
    /// GetByteTypeClassPair.
    /// </summary>
    protected const TypeClass ByteDataType = TypeClass.UnsignedShortint8;

    public BaseOpcUaCoverTemplatesIntegrator(IDriverTemplateAccess driverTemplateAccess)
    {
      // Rejecting null here lets every later lookup use the template access without checking.
      this.m_DriverTemplateAccess = driverTemplateAccess ?? throw new ArgumentNullException(nameof (driverTemplateAccess));
    }

    protected abstract void IntegrateUdtMemberTemplateMapping(
      BlockTemplate blockTemplate,
      CodeTemplate targetTemplate,
      TemplateMapping templateMapping,
      ByteIndexedUdtMembers byteIndexedUdtMember,
      IBaseOpcUaCoverBlockInfoAccessor baseOpcUaCoverBlockInfoAccessor);

    protected abstract void IntegrateCoverTemplateMapping(
      CodeTemplate targetTemplate,
      TemplateMapping templateMapping,
      IBaseOpcUaCoverBlockInfoAccessor baseOpcUaCoverBlockInfoAccessor);

    protected void IntegrateByteIndexedUdtMembers(
      TargetBlocks targetBlock,
      CodeTemplate targetTemplate,
      IEnumerable<ByteIndexedUdtMembers> byteIndexedUdtMembers,
      IBaseOpcUaCoverBlockInfoAccessor baseOpcUaCoverBlockInfoAccessor)
    {
      foreach (ByteIndexedUdtMembers udtMember in byteIndexedUdtMembers)
        this.IntegrateByteIndexedUdtMember(targetBlock, targetTemplate, udtMember, baseOpcUaCoverBlockInfoAccessor);
    }

    protected void IntegrateByteIndexedUdtMember(
      TargetBlocks targetBlock,
      CodeTemplate targetTemplate,
      ByteIndexedUdtMembers byteIndexedUdtMember,
      IBaseOpcUaCoverBlockInfoAccessor baseOpcUaCoverBlockInfoAccessor)
    {
      BlockTemplate blockTemplate = this.GetBlockTemplate(baseOpcUaCoverBlockInfoAccessor.GetBlockType());
      // The mappings are materialized before the loop, so the hook sees a fixed set; an empty
      // result means the hook is never called for this member.
      List<TemplateMapping> templateMappings = this.GetByteIndexedUdtMemberTemplateMappings(blockTemplate, targetBlock, byteIndexedUdtMember.TypeClassPair, baseOpcUaCoverBlockInfoAccessor.GetDirectionType()).ToList<TemplateMapping>();
      foreach (TemplateMapping templateMapping in templateMappings)
        this.IntegrateUdtMemberTemplateMapping(blockTemplate, targetTemplate, templateMapping, byteIndexedUdtMember, baseOpcUaCoverBlockInfoAccessor);
    }

    protected IEnumerable<Tuple<uint, IEnumerable<ICompileInterfaceMember>>> GetSignatureOrderedDataMembers(
      IOpcUaUdtAddressMappingTable table)
    {
      // Each data member becomes its own one-element group tagged with its byte offset. Groups
      // keep the order of table.DataMembers and are not sorted by offset.
      return table.DataMembers.Select<ICompileInterfaceMember, Tuple<uint, IEnumerable<ICompileInterfaceMember>>>((Func<ICompileInterfaceMember, Tuple<uint, IEnumerable<ICompileInterfaceMember>>>) (t => new Tuple<uint, IEnumerable<ICompileInterfaceMember>>(table.GetByteOffset(t), (IEnumerable<ICompileInterfaceMember>) new ICompileInterfaceMember[1]
      {
        t
      })));
    }

    protected IEnumerable<TemplateMapping> GetByteIndexedUdtMemberTemplateMappings(
      BlockTemplate blockTemplate,
      TargetBlocks targetBlock,
      TypeClassPair typeClassPair,
      DirectionType directionType)
    {
      // For example, Integer16 to UnsignedShortint8 gives "FromInteger16ToUnsignedShortint8",
      // because formatting an enum yields its name; the version argument is left empty.
      string typeToReplace = string.Format("From{0}To{1}", (object) typeClassPair.FromDataType, (object) typeClassPair.ToDataType);
      return this.m_DriverTemplateAccess.GetTemplateMappings(blockTemplate, directionType, targetBlock, typeToReplace, string.Empty);
    }

    protected IEnumerable<TemplateMapping> GetCoverTemplateMappings(
      IBlockInfoAccessor cover,
      TargetBlocks targetBlock,
      DirectionType directionType,
      string safetySystemVersion)
    {
      BlockTemplate blockTemplate = this.GetBlockTemplate(cover.GetBlockType());
      // The cover lookup passes an empty type key and instead selects by safety system version.
      return this.m_DriverTemplateAccess.GetTemplateMappings(blockTemplate, directionType, targetBlock, "", safetySystemVersion);
    }

    protected void IntegrateGenericTemplate(
      CodeTemplate targetTemplate,
      CodeTemplate sourceTemplate,
      TargetGroup targetGroup,
      bool reverseSearch = false)
    {
      targetTemplate.Integrate(sourceTemplate, targetGroup, reverseSearch);
    }

    protected BlockTemplate GetBlockTemplate(BlockType type) => this.m_DriverTemplateAccess.GetBlockByType(type);

    protected TypeClassPair GetByteTypeClassPair(
      IEnumerable<ICompileInterfaceMember> orderedMembers,
      bool reverse = false)
    {
      // Materializing the members avoids enumerating the source more than once, since First and
      // both Any calls each walk it.
      orderedMembers = orderedMembers as IList<ICompileInterfaceMember> ?? (IList<ICompileInterfaceMember>) orderedMembers.ToList<ICompileInterfaceMember>();
      if (!orderedMembers.Any<ICompileInterfaceMember>())
        throw new InvalidOperationException("Must have one member to determine type!");
      // The first member's type is the reference; any member with a different type throws below.
      TypeClass typeOfDataMembers = orderedMembers.First<ICompileInterfaceMember>().TypeData.OperandType;
      if (orderedMembers.Any<ICompileInterfaceMember>((Func<ICompileInterfaceMember, bool>) (t => t.TypeData.OperandType != typeOfDataMembers)))
        throw new InvalidOperationException(string.Format("One member is not of Type{0}", (object) typeOfDataMembers));
      // With reverse false, Word members give (Word, UnsignedShortint8); with reverse true they
      // give (UnsignedShortint8, Word).
      return !reverse ? new TypeClassPair(typeOfDataMembers, Welrator.Safety.OpcUa.Base.FunctionalSignature.BaseOpcUaCoverTemplatesIntegrator.ByteDataType) : new TypeClassPair(Welrator.Safety.OpcUa.Base.FunctionalSignature.BaseOpcUaCoverTemplatesIntegrator.ByteDataType, typeOfDataMembers);
    }
  }
}
