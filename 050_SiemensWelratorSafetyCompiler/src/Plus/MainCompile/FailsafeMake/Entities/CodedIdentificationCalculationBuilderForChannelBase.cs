/*
 * Builds the calculation input for a channel driver block that sits in a multi-instance by
 * resolving two members: the channel driver's relevant member and one channel's element of the
 * module driver's relevant member. OnBuild first reads the cover channel criteria, whose Direction
 * chooses the module driver. It then resolves that module driver's evtalinble and takes the member
 * name from the module driver's own knowledge base entry. The criteria's position in the Profisafe
 * data structure picks the child element, and the subclass's Create builds the result. With a data
 * block, the driver cover data comes from the instance; without one, it comes from the
 * multi-instance block's schema.
 */
#region Using directives

using System;
using System.Linq;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Implementation;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

#endregion

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
  internal abstract class CodedIdentificationCalculationBuilderForChannelBase :
                 CodedIdentificationCalculationBuilderBase
  {
    #region Private fields

    /// <summary>
    /// Gives the position of a cover channel criteria among the module driver's channels, and that
    /// position selects the child element of the module driver member.
    /// </summary>
    private readonly IProfisafeDataStructure m_ProfisafeDataStructure;
    /// <summary>
    /// Maps an evtalinble to its knowledge base coded identification input, and is used here to
    /// find the module driver's member name.
    /// </summary>
    private readonly CodedIdentificationInfoProvider m_CodedIdentificationInfoProvider;

    #endregion // Private fields

    /// <summary>
    /// Implemented by subclasses. The argument arriving as relevantModuleDriverMember is the
    /// per-channel child element that OnBuild selected, not the whole module driver member.
    /// </summary>
    protected abstract Siemens.Welrator.Safety.Interface.Trees.Coded.ICodedIdentificationCalculationInput
      Create(CodedIdentificationBuild build, ICompileInterfaceMember relevantChannelDriverMember, ICompileInterfaceMember relevantModuleDriverMember, Direction direction);

    protected CodedIdentificationCalculationBuilderForChannelBase(CodedIdentificationType identificationTypeToBuild,
                                                                  ICodedIdentificationItemFactory identificationFactory,
                                                                  IProfisafeDataStructure profisafeDataStructure,
                                                                  CodedIdentificationInfoProvider codedIdentificationInfoProvider) :
      base(identificationTypeToBuild, identificationFactory)
    {
      m_ProfisafeDataStructure = profisafeDataStructure;
      m_CodedIdentificationInfoProvider = codedIdentificationInfoProvider;
    }

    protected sealed override Siemens.Welrator.Safety.Interface.Trees.Coded.ICodedIdentificationCalculationInput
      OnBuild(CodedIdentificationBuild build)
    {
      // Read first because its Direction decides which module driver (SF or PA side) is resolved
      // below.
      var coverChannelCriteria = GetCoverChannelCriteria(build.BlockEvtalinble);

      // The member name comes from the build's knowledge base input. A name not found in the
      // channel block's interface throws FailsafeException.
      var relevantChannelDriverMember = GetDataMemberFrom(build.BlockEvtalinble.CompileInterfaceMembers,
                                                          build.KnowledgeBaseCodedIdentificationInput.RelevantMember);

      var moduleDriverBlockEvtalinble = GetModuleDriverBlockEvtalinble(build, coverChannelCriteria.Direction);
      ICompileInterfaceMember relevantModuleDriverMember;

      // The member name is taken from the module driver's knowledge base entry, not the channel's,
      // and is either the value or the PDU member depending on RelevantModuleDriverMember.
      var relevantModuleDriverMemberName =
        GetMemberNameFrom(moduleDriverBlockEvtalinble, build.KnowledgeBaseCodedIdentificationInput.RelevantModuleDriverMember);

      // For module drivers with this name marker, the member is looked up in the interface of the
      // block that owns the channel driver member instead of in the module driver's own members.
      if (moduleDriverBlockEvtalinble.CodeBlock.Name.Contains("F_PS_XP_"))
      {
        // DM_CHANNEL ist Teil der Instanz, da DataBlock ReadOnly compiliert
        relevantModuleDriverMember = GetDataMemberFrom(relevantChannelDriverMember.Block.CompileInterface,
                                                       relevantModuleDriverMemberName);
      }
      else
      {
        relevantModuleDriverMember = GetDataMemberFrom(moduleDriverBlockEvtalinble.CompileInterfaceMembers,
                                                       relevantModuleDriverMemberName);
      }

      // For example, a criteria at position 2 selects the third child below. A position beyond the
      // last child makes ElementAt throw ArgumentOutOfRangeException.
      var index = Convert.ToInt32(m_ProfisafeDataStructure.IndexOf(coverChannelCriteria));

      var relevantChannelValueMember = relevantModuleDriverMember.Children.ElementAt(index);

      return Create(build, relevantChannelDriverMember, relevantChannelValueMember, coverChannelCriteria.Direction);
    }

    /// <summary>
    /// Looks a member up by name and turns a missing member into a FailsafeException that names the
    /// searched member, so callers never receive null.
    /// </summary>
    private ICompileInterfaceMember GetDataMemberFrom(IContainedMembersBase<ICompileInterfaceMember> containedMembers, string dataMemberToSearch)
    {
      var value = containedMembers.GetChildByNameOrDefault(dataMemberToSearch);

      if (null == value)
      {
        throw new FailsafeException("Did not find data member for " + dataMemberToSearch);
      }

      return value;
    }

    /// <summary>
    /// A block without a multi-instance throws NotSupportedException. Otherwise the criteria are
    /// looked up for the multi-instance from the instance data when a data block exists, or from
    /// the schema of the multi-instance's block, which is cast to IFBlock.
    /// </summary>
    private ICoverChannelCriteria GetCoverChannelCriteria(Siemens.Welrator.Safety.Interface.Trees.Coded.IBlockEvtalinble blockEvtalinble)
    {
      if (!blockEvtalinble.HasMultiInstance)
      {
        throw new NotSupportedException("Only channel blocks in Multiinstances are supported atm!");
      }

      if (blockEvtalinble.HasDataBlock)
      {
        return blockEvtalinble.DataBlock
                              .GetFBlockExtension<IDriverInstance>()
                              .GetDriverConceptInstance<IDriverCoverInstance>()
                              .Schema
                              .GetCoverChannelCriteriaFor(blockEvtalinble.MultiInstance);
      }

      return ((IFBlock)blockEvtalinble.MultiInstance
                            .Block)
                            .GetFBlockExtension<IDriverSchema>()
                            .GetDriverConceptSchema<IDriverCoverSchema>()
                            .GetCoverChannelCriteriaFor(blockEvtalinble.MultiInstance);
    }

    /// <summary>
    /// Returns the wiring of the instance if the given <paramref name="build"/> has an data block. Otherwise the wiring is resolved from the block interface of the instance block.
    /// </summary>
    private Siemens.Welrator.Safety.Interface.Trees.Coded.IBlockEvtalinble GetModuleDriverBlockEvtalinble(CodedIdentificationBuild build,
                                                                        Direction direction)
    {
      // The module driver data member is resolved first and then mapped to its evtalinble through
      // the coded tree of the channel block's code block.
      if (!build.BlockEvtalinble.HasMultiInstance)
      {
        throw new NotSupportedException("Only channel blocks in Multiinstances are supported atm!");
      }

      return build.BlockEvtalinble
                  .CodeBlock
                  .CodedTree
                  .GetEvtalinbleFor<global::Siemens.Welrator.Safety.Interface.Trees.Coded.IBlockEvtalinble>(GetModuleDriverDataMember(build, direction));
    }

    private ICompileInterfaceMember GetModuleDriverDataMember(CodedIdentificationBuild build, Direction direction)
    {
      // Direction SF selects the SFtoPA schema, and every other direction selects PAtoSF.
      var schemaType = direction == Direction.SF ? SchemaType.SFtoPA : SchemaType.PAtoSF;
      // Uses the same split between instance data and block schema as GetCoverChannelCriteria.
      if (build.BlockEvtalinble.HasDataBlock)
      {
        return build.BlockEvtalinble
                    .DataBlock
                    .GetFBlockExtension<IDriverInstance>()
                    .GetDriverConceptInstance<IDriverCoverInstance>()
                    .GetModuleDriverInstance(schemaType);
      }

      return ((IFBlock)build.BlockEvtalinble
                  .MultiInstance
                  .Block)
                  .GetFBlockExtension<IDriverSchema>()
                  .GetDriverConceptSchema<IDriverCoverSchema>()
                  .GetModuleDriverInstance(schemaType);
    }

    private string GetMemberNameFrom(Siemens.Welrator.Safety.Interface.Trees.Coded.IBlockEvtalinble evtalinble,
                                     CodedIdentificationModuleDriverMemberType relevantModuleDriverMember)
    {
      var codedIdentificationInput = m_CodedIdentificationInfoProvider.GetKbCodedIdentificationInput(evtalinble);

      // Value maps to RelevantMember and Signature to RelevantPduMember. Any other member type
      // throws NotImplementedException.
      switch (relevantModuleDriverMember)
      {
        case CodedIdentificationModuleDriverMemberType.Value:
          return codedIdentificationInput.RelevantMember;
        case CodedIdentificationModuleDriverMemberType.Signature:
          return codedIdentificationInput.RelevantPduMember;
        default:
          throw new NotImplementedException();
      }
    }
  }
}
