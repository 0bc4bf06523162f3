/*
 * Builds the global-context groups that describe an instruction block's interface data for coded
 * protection. It covers coded correction members, the DCorr signature, static members for
 * initialization, and the virtual in/outs and multi-instance calls of library-origin blocks. It
 * also covers two read-from-array library blocks. Groups come from the tree factory, interface
 * values from the interface value factory, and B-signatures from the identifier mapping factory.
 * Several methods insert sub-records into the caller's local access record, so the order in which
 * groups are built and enumerated fixes record positions, and some methods check those positions.
 * A per-CPU cache of library members that need the NeverWireToItself restriction backs the
 * validation of call context groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.ProtectionBase;
using Siemens.Welrator.Safety.Flx.Compiler.Plus;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
  /// <summary>
  /// Holds no per-block state; the only mutable state is the NeverWireToItself cache, which grows
  /// for as long as the instance lives.
  /// </summary>
  internal class GlobalDataBlockInterfaceMechanism : IGlobalDataBlockInterfaceMechanism
  {
    private readonly IGlobalTreeFactory m_GlobalTreeFactory;
    private readonly IInterfaceValueFactory m_InterfaceValueFactory;
    private readonly IIdentifierMappingFactory m_IdentifierMappingFactory;
    private readonly ISupplementCachingFailsafeObjectFactory m_SupplementCachingFailsafeObjectFactory;
    private readonly ILibraryKnowHowPlus m_LibraryKnowHow;
    private readonly IPlainCodedVariableConventions m_PlainCodedVariableConventions;
    /// <summary>
    /// Maps each CPU to its library blocks and, for each block, the names of members restricted to
    /// NeverWireToItself. It is filled once per CPU on first lookup and never refreshed or cleared
    /// afterwards.
    /// </summary>
    private readonly Dictionary<IFCpu, Dictionary<IOfflineBlockBase, IEnumerable<string>>> m_DataMemberNamesWhichNeedWiringsToItself = new Dictionary<IFCpu, Dictionary<IOfflineBlockBase, IEnumerable<string>>>();

    public GlobalDataBlockInterfaceMechanism(
      IGlobalTreeFactory globalTreeFactory,
      IInterfaceValueFactory interfaceValueFactory,
      IIdentifierMappingFactory identifierMappingFactory,
      ISupplementCachingFailsafeObjectFactory supplementCachingFailsafeObjectFactory,
      ILibraryKnowHowPlus mLibraryKnowHow,
      IPlainCodedVariableConventions plainCodedVariableConventions)
    {
      this.m_GlobalTreeFactory = globalTreeFactory;
      this.m_InterfaceValueFactory = interfaceValueFactory;
      this.m_IdentifierMappingFactory = identifierMappingFactory;
      this.m_SupplementCachingFailsafeObjectFactory = supplementCachingFailsafeObjectFactory;
      this.m_LibraryKnowHow = mLibraryKnowHow;
      this.m_PlainCodedVariableConventions = plainCodedVariableConventions;
    }

    /// <summary>
    /// Returns an empty sequence when no interface child is a coded correction member. Otherwise it
    /// returns exactly one cut-point group that holds the elements of every correction member
    /// together.
    /// </summary>
    public IEnumerable<IGlobalContextGroup> GetGroupsForCCorr(
      IInstructionBlock block,
      IGlobalContextLocalAccessRecord localAccessRecord)
    {
      ICompileInterface compileInterface = block.CompileInterface;
      // Materialized so that the Any check and the loop below do not evaluate the convention
      // filter twice.
      List<ICompileInterfaceMember> list = compileInterface.Children.Where(new Func<ICompileInterfaceMember, bool>(ParameternameConventions.IsCodedCorrectionOnBlockInterface)).ToList();
      if (list.Any())
      {
        IGlobalContextGroup cutPointContextGroup = this.m_GlobalTreeFactory.CreateCutPointContextGroup(GlobalContextGroupType.General, Array.Empty<GlobalContextGroupIdentifier>());
        foreach (ICompileInterfaceMember member in list)
          this.GetGlobalContextElement(compileInterface, member, block.CodedTree, localAccessRecord).ForEach(new Action<IGlobalContextElement>[1]
          {
            (Action<IGlobalContextElement>) (t => cutPointContextGroup.Add(t))
          });
        return (IEnumerable<IGlobalContextGroup>) new List<IGlobalContextGroup>()
        {
          cutPointContextGroup
        };
      }
      return Enumerable.Empty<IGlobalContextGroup>();
    }

    /// <summary>
    /// Lazily flattens every element of every global group in the block group. It yields only
    /// elements that carry a CCorr correction memory, each paired with that memory; other elements
    /// are skipped silently.
    /// </summary>
    public IEnumerable<Tuple<IGlobalContextElement, IGlobalContextCorrectionMemoryInCcorr>> GetCCorrElementsFor(
      IBlockContextGroup blockContextGroup)
    {
      foreach (IGlobalContextElement globalContextElement in blockContextGroup.SelectMany<IGlobalContextGroup, IGlobalContextElement>((Func<IGlobalContextGroup, IEnumerable<IGlobalContextElement>>) (t => (IEnumerable<IGlobalContextElement>) t)))
      {
        IGlobalContextCorrectionMemoryInCcorr memory;
        if (globalContextElement.TryGetMemory<IGlobalContextCorrectionMemoryInCcorr>(out memory))
          yield return new Tuple<IGlobalContextElement, IGlobalContextCorrectionMemoryInCcorr>(globalContextElement, memory);
      }
    }

    public IEnumerable<IGlobalContextGroup> GetGroupsForDCorr(
      IInstructionBlock instructionBlock,
      IGlobalContextLocalAccessRecord localAccessRecord)
    {
      // The block extension is obtained through the supplement-caching factory for the block, and
      // its HasDCorrSignature flag decides whether any group is produced.
      ICodedProtectionBlockExtension blockExtension = this.m_SupplementCachingFailsafeObjectFactory.Create<ICodedProtectionBlockExtension>(instructionBlock.Block);
      List<IGlobalContextGroup> groupsForDcorr = new List<IGlobalContextGroup>();
      // At most one DCorr group is produced; a block without a DCorr signature yields an empty
      // list.
      if (blockExtension.HasDCorrSignature)
        groupsForDcorr.Add(this.GetDCorrGroupFor(blockExtension.DCorrSignature, instructionBlock.CodedTree, localAccessRecord));
      return (IEnumerable<IGlobalContextGroup>) groupsForDcorr;
    }

    public IEnumerable<IGlobalContextGroup> GetGroupsForStaticInitOnly(
      IInstructionBlock instructionBlock)
    {
      // Non-library callers always get real B-signatures for static members.
      return this.GetGroupsForStaticInitOnly(instructionBlock, false);
    }

    public IEnumerable<IGlobalContextGroup> GetGroupsForStaticInitOnlyForLibraryBlock(
      IInstructionBlock instructionBlock)
    {
      // A library block counts as pre-initialized when it is not coded or uses block-group
      // communication. For example, a coded block without group communication gives false, so its
      // statics get mapped B-signatures; a non-coded block gives true and gets signature 0.
      bool isPreInitialized = !instructionBlock.IsCodedBlock || instructionBlock.IsBlockGroupCommunication;
      return this.GetGroupsForStaticInitOnly(instructionBlock, isPreInitialized);
    }

    /// <summary>
    /// Yields nothing for blocks not of library origin. For library blocks it always yields the
    /// output group, then the input group (either may be empty), then one call group per
    /// multi-instance static entry. The body runs only when the sequence is enumerated, which is
    /// also when the records are inserted into accessRecord.
    /// </summary>
    public IEnumerable<IGlobalContextGroup> GetGroupsForVirtuaInOuts(
      IInstructionBlock instructionBlock,
      IGlobalContextLocalAccessRecord accessRecord)
    {
      if (instructionBlock.IsOriginLibrary)
      {
        IMemberInfos memberInfos = this.m_LibraryKnowHow.BlockInterfaceMemberInformations.GetMemberInfosFor(instructionBlock.Block);
        // Output entries are sorted by GCTX_MemoryArrayIndex because each one inserts a read
        // record. For example, entries with indices 3 and 1 have their records inserted for 1
        // first, then 3.
        yield return this.GetGlobalContextGroupForVirtualInOutOutputs(memberInfos.Where<IMemberInfo>((Func<IMemberInfo, bool>) (t => t.Section == MemberSection.Inout)).SelectMany<IMemberInfo, IGctxEntry>((Func<IMemberInfo, IEnumerable<IGctxEntry>>) (t => t.GctxEntries)).Where<IGctxEntry>((Func<IGctxEntry, bool>) (t => t.GCTX_AdditionalSignature == GCTX_AdditionalSignature.VirtualInOutOutput)).OrderBy<IGctxEntry, int>((Func<IGctxEntry, int>) (t => t.GCTX_MemoryArrayIndex)), instructionBlock, accessRecord);
        // Input entries are not sorted because their elements take no local access record, so
        // their order does not affect record positions.
        yield return this.GetGlobalContextGroupForVirtualInOutInputs(memberInfos.Where<IMemberInfo>((Func<IMemberInfo, bool>) (t => t.Section == MemberSection.Input)).SelectMany<IMemberInfo, IGctxEntry>((Func<IMemberInfo, IEnumerable<IGctxEntry>>) (t => t.GctxEntries)).Where<IGctxEntry>((Func<IGctxEntry, bool>) (t => t.GCTX_AdditionalSignature == GCTX_AdditionalSignature.VirtualInOutInput)), instructionBlock);
        // Only Stat members of instance-data type count as multi-instance calls. They are sorted
        // by GCTX_MemoryArrayIndex because GetCallRecord requires each newly inserted call
        // record's position to equal that index.
        foreach (IGlobalContextGroup multiInstanceCall in this.GetGlobalContextGroupForMultiInstanceCalls(memberInfos.Where<IMemberInfo>((Func<IMemberInfo, bool>) (t => t.Section == MemberSection.Stat && t.DataType == TypeClass.InstanceData)).SelectMany<IMemberInfo, IGctxEntry>((Func<IMemberInfo, IEnumerable<IGctxEntry>>) (t => t.GctxEntries)).OrderBy<IGctxEntry, int>((Func<IGctxEntry, int>) (t => t.GCTX_MemoryArrayIndex)), instructionBlock, accessRecord))
          yield return multiInstanceCall;
      }
    }

    /// <summary>
    /// For each call group whose called block is of library origin, it checks the cached list of
    /// members that need NeverWireToItself. Each listed member must have exactly one Parameter
    /// element with that data member name carrying that restriction. It throws on the first
    /// violation and returns normally when nothing is listed.
    /// </summary>
    public void CheckBlockContextGroupForCorrectNeverWireToItself(
      IBlockContextGroup blockContextGroup)
    {
      foreach (ICallContextGroup item1 in blockContextGroup.OfType<ICallContextGroup>().Where<ICallContextGroup>((Func<ICallContextGroup, bool>) (t => t.CalledCodeBlock.IsOriginLibrary)))
      {
        IEnumerable<string> source;
        IFBlock library = (IFBlock) item1.CalledCodeBlock.Block;
        // The lookup is keyed by the called block, which matches the FBlock key used when the
        // cache is filled; library blocks with no restricted members have no entry and are
        // skipped.
        if (this.DataMembersWhichNeedWiringsToItself(library.FCpu).TryGetValue(library, out source))
        {
          foreach (string item2 in source)
          {
            // LINQ SingleOrDefault throws its own InvalidOperationException if more than one
            // Parameter element has the same member name. Zero matches give null, which is
            // reported below.
            IGlobalContextElement globalContextElement = item1.SingleOrDefault<IGlobalContextElement>((Func<IGlobalContextElement, bool>) (t =>
            {
              if (t.NodeType == GlobalContextNodeType.Parameter && t.Value.HasDataMember)
                return t.Value.CompileIntefaceMember.Name.Equals(item2);
              return false;
            }));
            // A missing element and an element with any other restriction are both rejected with
            // the same message.
            if (globalContextElement == null || globalContextElement.Restrictions != WiringRestrictionsEnum.NeverWireToItself)
              throw new InvalidOperationException("The block " + library.Name + " needs a NeverWireToItself restriction for datamember: " + item2 + ".");
          }
        }
      }
    }

    /// <summary>
    /// Yields one array-reference group only for the two read-from-array library parts named here;
    /// every other block yields nothing.
    /// </summary>
    public IEnumerable<IGlobalContextGroup> GetGroupsForArrayReference(
      IInstructionBlock instructionBlock,
      IGlobalContextLocalAccessRecord accessRecord)
    {
      string libraryPartDisplayName = instructionBlock.FLibBlock.LibraryPartDisplayName;
      if (libraryPartDisplayName == CodedProtectionId.ReadFromArrayIntBlockNameCoded || libraryPartDisplayName == CodedProtectionId.ReadFromArrayDIntBlockNameCoded)
      {
        // C# evaluates arguments left to right, so the six ARRAY sub-records are inserted into
        // accessRecord in argument order before the two interface values are created. The coded
        // array and coded index members are looked up by their fixed names.
        yield return this.m_GlobalTreeFactory.CreateArrayReferenceContextGroup(accessRecord.InsertRecord(GlobalContextLocalAccessSubItemType.ARRAY, 1), accessRecord.InsertRecord(GlobalContextLocalAccessSubItemType.ARRAY, 1), accessRecord.InsertRecord(GlobalContextLocalAccessSubItemType.ARRAY, 1), accessRecord.InsertRecord(GlobalContextLocalAccessSubItemType.ARRAY, 1), accessRecord.InsertRecord(GlobalContextLocalAccessSubItemType.ARRAY, 1), accessRecord.InsertRecord(GlobalContextLocalAccessSubItemType.ARRAY, 1), this.m_InterfaceValueFactory.CreateInterfaceValue(instructionBlock.CompileInterface.GetChildByName(CodedProtectionId.ReadFromArrayMemberOfCodedArrayName), instructionBlock.CodedTree, false, InterfaceValueType.INOUT_VIRTUAL), this.m_InterfaceValueFactory.CreateInterfaceValue(instructionBlock.CompileInterface.GetChildByName(CodedProtectionId.ReadFromArrayMemberOfCodedIndexName), instructionBlock.CodedTree, false, InterfaceValueType.INOUT_VIRTUAL));
      }
    }

    /// <summary>
    /// Lazily builds the cache entry for a CPU on first request and returns the same dictionary on
    /// later calls.
    /// </summary>
    private Dictionary<IOfflineBlockBase, IEnumerable<string>> DataMembersWhichNeedWiringsToItself(
      IFCpu fCpu)
    {
      Dictionary<IOfflineBlockBase, IEnumerable<string>> dictionary;
      if (!this.m_DataMemberNamesWhichNeedWiringsToItself.TryGetValue(fCpu, out dictionary))
      {
        dictionary = new Dictionary<IOfflineBlockBase, IEnumerable<string>>();
        this.FillWiringToItself(fCpu, dictionary);
        this.m_DataMemberNamesWhichNeedWiringsToItself.Add(fCpu, dictionary);
      }
      return dictionary;
    }

    /// <summary>
    /// Scans all F-extension blocks of the CPU's failsafe program that are library blocks. It
    /// records only blocks with at least one NeverWireToItself member, so an empty list never
    /// appears as a value.
    /// </summary>
    private void FillWiringToItself(
      IFCpu fCpu,
      Dictionary<IOfflineBlockBase, IEnumerable<string>> dictionary)
    {
      foreach (IFLibraryBlock flibraryBlock in fCpu.FailsafeProgram.GetAllFExtensionBlocks().OfType<IFLibraryBlock>())
      {
        List<string> list = this.m_LibraryKnowHow.BlockInterfaceMemberInformations.GetMemberInfosFor(flibraryBlock.FBlock).Where<IMemberInfo>((Func<IMemberInfo, bool>) (t => t.WiringRestrictions == WiringRestrictionsEnum.NeverWireToItself)).Select<IMemberInfo, string>((Func<IMemberInfo, string>) (t => t.Name)).ToList<string>();
        if (list.Any<string>())
          dictionary.Add(flibraryBlock.FBlock, (IEnumerable<string>) list);
      }
    }

    /// <summary>
    /// Creates one cut-point group, even with no entries. Each entry's member is resolved by name
    /// from the block's interface and gets an InOutParameter B-signature and an Out Parameter
    /// element. Each element takes a new read record, inserted in the order of the entries.
    /// </summary>
    private IGlobalContextGroup GetGlobalContextGroupForVirtualInOutOutputs(
      IEnumerable<IGctxEntry> gctxEntries,
      IInstructionBlock instructionBlock,
      IGlobalContextLocalAccessRecord accessRecord)
    {
      IGlobalContextGroup contextGroupForVirtualIn = this.m_GlobalTreeFactory.CreateCutPointContextGroup(GlobalContextGroupType.General, Array.Empty<GlobalContextGroupIdentifier>());
      foreach (ICompileInterfaceMember member in gctxEntries.Select<IGctxEntry, ICompileInterfaceMember>((Func<IGctxEntry, ICompileInterfaceMember>) (t => instructionBlock.CompileInterface.GetChildByName(t.MemberInfo.Name))))
      {
        IBSignature orCreateBsignature = this.m_IdentifierMappingFactory.CreateBSignatureMapping((IInterfaceMember) member, FailsafeFixedBSignatureType.InOutParameter).GetOrCreateBSignature();
        IInterfaceValue interfaceValue = this.m_InterfaceValueFactory.CreateInterfaceValue(member, instructionBlock.CodedTree, false, InterfaceValueType.INOUT_VIRTUAL);
        // The trailing 0L is passed as given and is the same for every output element.
        IGlobalContextElement contextGroupMember = this.m_GlobalTreeFactory.CreateGlobalContextElement(interfaceValue, GlobalContextNodeType.Parameter, GlobalContextDirectionType.Out, accessRecord.InsertReadRecord(), orCreateBsignature.BSignatureValue, orCreateBsignature.SignatureName, 0L);
        contextGroupForVirtualIn.Add(contextGroupMember);
      }
      return contextGroupForVirtualIn;
    }

    /// <summary>
    /// Mirrors the output variant but creates SecondaryMember elements with no local access record.
    /// The direction stays Out, and no records are inserted.
    /// </summary>
    private IGlobalContextGroup GetGlobalContextGroupForVirtualInOutInputs(
      IEnumerable<IGctxEntry> gctxEntries,
      IInstructionBlock instructionBlock)
    {
      IGlobalContextGroup contextGroupForVirtualIn = this.m_GlobalTreeFactory.CreateCutPointContextGroup(GlobalContextGroupType.General, Array.Empty<GlobalContextGroupIdentifier>());
      foreach (ICompileInterfaceMember member in gctxEntries.Select<IGctxEntry, ICompileInterfaceMember>((Func<IGctxEntry, ICompileInterfaceMember>) (t => instructionBlock.CompileInterface.GetChildByName(t.MemberInfo.Name))))
      {
        IBSignature orCreateBsignature = this.m_IdentifierMappingFactory.CreateBSignatureMapping((IInterfaceMember) member, FailsafeFixedBSignatureType.InOutParameter).GetOrCreateBSignature();
        IInterfaceValue interfaceValue = this.m_InterfaceValueFactory.CreateInterfaceValue(member, instructionBlock.CodedTree, false, InterfaceValueType.INOUT_VIRTUAL);
        IGlobalContextElement contextGroupMember = this.m_GlobalTreeFactory.CreateGlobalContextElement(interfaceValue, GlobalContextNodeType.SecondaryMember, GlobalContextDirectionType.Out, (IGlobalContextLocalAccessSubRecordBase) null, orCreateBsignature.BSignatureValue, orCreateBsignature.SignatureName, 0L);
        contextGroupForVirtualIn.Add(contextGroupMember);
      }
      return contextGroupForVirtualIn;
    }

    /// <summary>
    /// Lazily yields one MultiInstance call group per entry. Each entry's member is resolved to a
    /// callable in the coded tree, created there if absent. Its B-signature is derived from the
    /// block, the callable and the entry's local call number.
    /// </summary>
    private IEnumerable<IGlobalContextGroup> GetGlobalContextGroupForMultiInstanceCalls(
      IEnumerable<IGctxEntry> multiInstanceCalls,
      IInstructionBlock instructionBlock,
      IGlobalContextLocalAccessRecord accessRecord)
    {
      foreach (IGctxEntry multiInstanceCall in multiInstanceCalls)
      {
        ICompileInterfaceMember childByName = instructionBlock.CompileInterface.GetChildByName(multiInstanceCall.MemberInfo.Name);
        // GetOrCreateEvtalinble may add the callable to the coded tree, so enumerating this
        // sequence can change the tree.
        ICallable orMakeEvtalinble = instructionBlock.CodedTree.GetOrCreateEvtalinble<ICallable>(childByName);
        IBSignature orCreateBsignature = this.m_IdentifierMappingFactory.CreateBSignatureMapping(instructionBlock.Block, orMakeEvtalinble, multiInstanceCall.GCTX_LocalCallNumberOfCallable).GetOrCreateBSignature();
        // The call record is inserted before the propagation record. A newly created propagation
        // record therefore receives a position after this call record.
        IGlobalContextLocalAccessSubRecord callRecord = this.GetCallRecord(accessRecord, multiInstanceCall);
        IGlobalContextLocalAccessSubRecord propagationRecord = this.GetPropagationRecord(accessRecord, multiInstanceCall);
        // The local call number and call number are cast to uint without a checked context.
        yield return this.m_GlobalTreeFactory.CreateCallContextGroup(orMakeEvtalinble, (uint) multiInstanceCall.GCTX_LocalCallNumberOfCallable, (uint) multiInstanceCall.GCTX_CallNumber, callRecord, propagationRecord, orCreateBsignature.BSignatureValue, GlobalContextGroupType.MultiInstance);
      }
    }

    /// <summary>
    /// Returns an empty list when the block has no coded static members. Otherwise it returns one
    /// cut-point group with a ReadWrite SecondaryMember element per member, with no local access
    /// record, no wiring restriction and -1L.
    /// </summary>
    private IEnumerable<IGlobalContextGroup> GetGroupsForStaticInitOnly(
      IInstructionBlock instructionBlock,
      bool isPreInitialized)
    {
      List<IGlobalContextGroup> contextGroupsForStaticInitOnly = new List<IGlobalContextGroup>();
      ICollection<ICompileInterfaceMember> staticCompileInterfaceMembers = this.GetStaticCompileInterfaceMembers(instructionBlock);
      if (staticCompileInterfaceMembers.Any<ICompileInterfaceMember>())
      {
        IGlobalContextGroup contextGroup = this.m_GlobalTreeFactory.CreateCutPointContextGroup(GlobalContextGroupType.General, Array.Empty<GlobalContextGroupIdentifier>());
        contextGroupsForStaticInitOnly.Add(contextGroup);
        foreach (ICompileInterfaceMember member in staticCompileInterfaceMembers)
        {
          Tuple<int, string> staticSignature = this.GetBSignatureForStatic(isPreInitialized, member);
          IInterfaceValue interfaceValue = this.m_InterfaceValueFactory.CreateInterfaceValue(member, instructionBlock.CodedTree, false, InterfaceValueType.INOUT_VIRTUAL);
          IGlobalContextElement contextGroupMember = this.m_GlobalTreeFactory.CreateGlobalContextElement(interfaceValue, GlobalContextNodeType.SecondaryMember, GlobalContextDirectionType.ReadWrite, (IGlobalContextLocalAccessSubRecordBase) null, staticSignature.Item1, staticSignature.Item2, Array.Empty<int>(), WiringRestrictionsEnum.NoRestriction, -1L, (IInterfaceValue) null);
          contextGroup.Add(contextGroupMember);
        }
      }
      return (IEnumerable<IGlobalContextGroup>) contextGroupsForStaticInitOnly;
    }

    /// <summary>
    /// Pre-initialized blocks skip the B-signature mapping entirely and get value 0 with a fixed
    /// descriptive name. Others get the member's InOutParameter B-signature value and name.
    /// </summary>
    private Tuple<int, string> GetBSignatureForStatic(
      bool isPreInitialized,
      ICompileInterfaceMember compileInterfaceMember)
    {
      if (isPreInitialized)
        return new Tuple<int, string>(0, "No BSignature, static library init (PreCoded and LibConstant-Values)");
      IBSignature orCreateBsignature = this.m_IdentifierMappingFactory.CreateBSignatureMapping(compileInterfaceMember, FailsafeFixedBSignatureType.InOutParameter).GetOrCreateBSignature();
      return new Tuple<int, string>(orCreateBsignature.BSignatureValue, orCreateBsignature.SignatureName);
    }

    /// <summary>
    /// Keeps top-level interface children that are not in Block context, are coded per the block's
    /// guideline and lie in the Static section. Each kept child is then expanded to its
    /// AllElementaryMembers, so the result holds those members rather than the children themselves.
    /// </summary>
    private ICollection<ICompileInterfaceMember> GetStaticCompileInterfaceMembers(
      IInstructionBlock instructionBlock)
    {
      ICodedInterfaceGuideline interfaceGuideline = instructionBlock.InterfaceGuideline;
      return (ICollection<ICompileInterfaceMember>) instructionBlock.CompileInterface.Children.Where<ICompileInterfaceMember>((Func<ICompileInterfaceMember, bool>) (t => t.AreYouNotA(DataMemberContext.Block) && interfaceGuideline.IsCoded((IInterfaceMember) t) && interfaceGuideline.GetSectionOf((IInterfaceMember) t) == Section.Static)).SelectMany<ICompileInterfaceMember, ICompileInterfaceMember>((Func<ICompileInterfaceMember, IEnumerable<ICompileInterfaceMember>>) (t => t.AllElementaryMembers)).ToList<ICompileInterfaceMember>();
    }

    /// <summary>
    /// Builds one group with two elements that share the same DCorr interface value. The Parameter
    /// element takes a new read record, while the SecondaryMember element takes none. Both use
    /// signature 0, the fixed name and ReadWriteInitObserve.
    /// </summary>
    private IGlobalContextGroup GetDCorrGroupFor(
      ICompileInterfaceMember dCorrSignature,
      ICodedTree codedTree,
      IGlobalContextLocalAccessRecord localAccessRecord)
    {
      IGlobalContextGroup dcorrGroupFor = this.m_GlobalTreeFactory.CreateCutPointContextGroup(GlobalContextGroupType.General, Array.Empty<GlobalContextGroupIdentifier>());
      IInterfaceValue interfaceValue = this.m_InterfaceValueFactory.CreateInterfaceValue(dCorrSignature, codedTree, false, InterfaceValueType.INOUT_VIRTUAL);
      dcorrGroupFor.Add(this.m_GlobalTreeFactory.CreateGlobalContextElement(interfaceValue, GlobalContextNodeType.Parameter, GlobalContextDirectionType.ReadWriteInitObserve, localAccessRecord.InsertReadRecord(), 0, "No-BSig-DCorr", Array.Empty<int>(), WiringRestrictionsEnum.NoRestriction, -1L, (IInterfaceValue) null));
      dcorrGroupFor.Add(this.m_GlobalTreeFactory.CreateGlobalContextElement(interfaceValue, GlobalContextNodeType.SecondaryMember, GlobalContextDirectionType.ReadWriteInitObserve, (IGlobalContextLocalAccessSubRecordBase) null, 0, "No-BSig-DCorr", Array.Empty<int>(), WiringRestrictionsEnum.NoRestriction, -1L, (IInterfaceValue) null));
      return dcorrGroupFor;
    }

    /// <summary>
    /// Finds the coded counterpart of a correction member by name. If the counterpart is
    /// array-indexed and not a block, each coded child is paired with the correction child found by
    /// Match; otherwise the two whole members are paired. Each pair then expands lazily into two
    /// elements.
    /// </summary>
    private IEnumerable<IGlobalContextElement> GetGlobalContextElement(
      ICompileInterface compileInterface,
      ICompileInterfaceMember codedCorrectionCompileInterfaceMember,
      ICodedTree codedTree,
      IGlobalContextLocalAccessRecord localAccessRecord)
    {
      ICompileInterfaceMember codedInterfaceMemberFor = this.GetCodedInterfaceMemberFor(compileInterface, codedCorrectionCompileInterfaceMember);
      List<Tuple<ICompileInterfaceMember, ICompileInterfaceMember>> list = new List<Tuple<ICompileInterfaceMember, ICompileInterfaceMember>>();
      // In the array case Match may return null for a coded child with no correction counterpart,
      // and that null is passed on unchanged.
      if (codedInterfaceMemberFor.AreYouAAndNotB(DataMemberContext.ArrayIndexed, DataMemberContext.Block))
        list.AddRange(codedInterfaceMemberFor.Children.Select<ICompileInterfaceMember, Tuple<ICompileInterfaceMember, ICompileInterfaceMember>>((Func<ICompileInterfaceMember, Tuple<ICompileInterfaceMember, ICompileInterfaceMember>>) (codedChild => new Tuple<ICompileInterfaceMember, ICompileInterfaceMember>(this.Match(codedCorrectionCompileInterfaceMember, codedChild), codedChild))));
      else
        list.Add(new Tuple<ICompileInterfaceMember, ICompileInterfaceMember>(codedCorrectionCompileInterfaceMember, codedInterfaceMemberFor));
      return list.SelectMany<Tuple<ICompileInterfaceMember, ICompileInterfaceMember>, IGlobalContextElement>((Func<Tuple<ICompileInterfaceMember, ICompileInterfaceMember>, IEnumerable<IGlobalContextElement>>) (t => this.GetGlobalContextElements(t.Item1, t.Item2, codedTree, localAccessRecord)));
    }

    /// <summary>
    /// Yields two elements per pair that share the coded member's interface value and OutParameter
    /// B-signature. The Parameter element carries the CCorr read record of the correction member;
    /// the SecondaryMember element has none.
    /// </summary>
    private IEnumerable<IGlobalContextElement> GetGlobalContextElements(
      ICompileInterfaceMember codedCorrectionCompileInterfaceMember,
      ICompileInterfaceMember codedInterfaceMember,
      ICodedTree codedTree,
      IGlobalContextLocalAccessRecord localAccessRecord)
    {
      IInterfaceValue codedValue = this.m_InterfaceValueFactory.CreateInterfaceValue(codedInterfaceMember, codedTree, false, InterfaceValueType.INOUT_VIRTUAL);
      IBSignature orCreateBsignature = this.m_IdentifierMappingFactory.CreateBSignatureMapping(codedInterfaceMember, FailsafeFixedBSignatureType.OutParameter).GetOrCreateBSignature();
      // Runs on the first MoveNext, so the CCorr read record exists only once enumeration reaches
      // this pair.
      IGlobalContextLocalAccessSubRecordSimpleMember codedCorrectionRecord = localAccessRecord.InsertCCorrReadRecord(codedCorrectionCompileInterfaceMember);
      yield return this.m_GlobalTreeFactory.CreateGlobalContextElement(codedValue, GlobalContextNodeType.Parameter, GlobalContextDirectionType.Out, codedCorrectionRecord, orCreateBsignature.BSignatureValue, orCreateBsignature.SignatureName, -1L);
      yield return this.m_GlobalTreeFactory.CreateGlobalContextElement(codedValue, GlobalContextNodeType.SecondaryMember, GlobalContextDirectionType.Out, (IGlobalContextLocalAccessSubRecordBase) null, orCreateBsignature.BSignatureValue, orCreateBsignature.SignatureName, new int[0], WiringRestrictionsEnum.NoRestriction, -1L, (IInterfaceValue) null);
    }

    private ICompileInterfaceMember GetCodedInterfaceMemberFor(
      ICompileInterface compileInterface,
      ICompileInterfaceMember codedCorrectionCompileInterfaceMember)
    {
      // string.Replace is ordinal and removes every occurrence, so "SpeedCORR" maps to "Speed",
      // and a name containing "CORR" twice loses both.
      return compileInterface.GetChildByName(codedCorrectionCompileInterfaceMember.Name.Replace("CORR", string.Empty));
    }

    /// <summary>
    /// Always inserts a new call record and throws if its position differs from the entry's
    /// GCTX_MemoryArrayIndex. For example, if the inserted record gets position 5, an entry with
    /// index 5 passes and one with 6 throws. Callers must therefore feed entries in ascending index
    /// order.
    /// </summary>
    private IGlobalContextLocalAccessSubRecord GetCallRecord(
      IGlobalContextLocalAccessRecord accessRecord,
      IGctxEntry multiInstanceCall)
    {
      IGlobalContextLocalAccessSubRecord localAccessSubRecord = accessRecord.InsertCallRecord(GlobalContextLocalAccessSubItemType.CALL_RECORD_1000);
      if (localAccessSubRecord.Position != multiInstanceCall.GCTX_MemoryArrayIndex)
        throw new InvalidOperationException(string.Format("Error in KB: GCTX_MemoryArrayIndex {0} must be {1}", (object) multiInstanceCall.GCTX_MemoryArrayIndex, (object) localAccessSubRecord.Position));
      return localAccessSubRecord;
    }

    /// <summary>
    /// Reuses an existing sub-record at GCTX_BlockMemoryArrayIndex, so several multi-instance calls
    /// with the same index share one propagation record. Only when none exists does it insert one,
    /// whose position must then equal that index.
    /// </summary>
    private IGlobalContextLocalAccessSubRecord GetPropagationRecord(
      IGlobalContextLocalAccessRecord accessRecord,
      IGctxEntry multiInstanceCall)
    {
      // SingleOrDefault throws if two sub-records already occupy the same position.
      IGlobalContextLocalAccessSubRecord localAccessSubRecord = accessRecord.OfType<IGlobalContextLocalAccessSubRecord>().SingleOrDefault<IGlobalContextLocalAccessSubRecord>((Func<IGlobalContextLocalAccessSubRecord, bool>) (t => t.Position == multiInstanceCall.GCTX_BlockMemoryArrayIndex));
      if (localAccessSubRecord == null)
      {
        localAccessSubRecord = accessRecord.InsertPropagationRecord();
        if (localAccessSubRecord.Position != multiInstanceCall.GCTX_BlockMemoryArrayIndex)
          throw new InvalidOperationException(string.Format("Error in KB: GCTX_BlockMemoryArrayIndex {0} must be {1}", (object) multiInstanceCall.GCTX_BlockMemoryArrayIndex, (object) localAccessSubRecord.Position));
      }
      return localAccessSubRecord;
    }

    /// <summary>
    /// For a coded struct child, it picks the correction child by the last entry of the coded
    /// child's ArrayIndices, and LINQ Last throws if that list is empty. Any other coded child is
    /// matched by the correction name that the variable conventions derive from the coded name.
    /// </summary>
    private ICompileInterfaceMember Match(
      ICompileInterfaceMember combinedParentOnCall,
      ICompileInterfaceMember codedChild)
    {
      if (codedChild.AreYouA(DataMemberContext.Stuct))
        return combinedParentOnCall.GetChildByArrayIndexOrDefault(codedChild.ArrayIndices.Last<int[]>());
      string codedCorrectionVariableNameFromCodedName = this.m_PlainCodedVariableConventions.GetCodedCorrectionVariableNameFromCodedName(codedChild.Name);
      return combinedParentOnCall.GetChildByName(codedCorrectionVariableNameFromCodedName);
    }
  }
}
