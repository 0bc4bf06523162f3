using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.GenerationNeeded
{
  /// <summary>
  /// Visitor over the stored global-access tree of a code block. Each Visit returns true as soon as
  /// a stored reference no longer resolves, and a true passed in short-circuits the rest of the
  /// walk.
  /// </summary>
  internal class GlobalAndCallTreeDeterminer : IGenerationNeededSelector,
     IBlockContextGroupDispatcher<bool, bool>,
     IGlobalContextGroupDispatcher<bool, bool>,
     IGlobalContextElementDispatcher<bool, bool>,
     IDataMemberReferenceDispatcher<bool, bool>,
     IAccessRecordDispatcher<bool, bool>,
     IAccessSubRecordDispatcher<bool,bool>
  {
    private readonly IInterfaceCommonFactory m_InterfaceCommonFactory;
    private readonly IDataMemberReferenceStorageResolver m_DataMemberReferenceStorageResolver;
    /// <summary>
    /// Set by GenerationNeeded before any Visit runs. The Visit methods read it without a null
    /// check, so they must only be reached through that method.
    /// </summary>
    private IDictionary<string, IOfflineBlockBase> m_BlockReferences;
    private IFCodeBlock m_CodeBlock;

    public GlobalAndCallTreeDeterminer(IInterfaceCommonFactory interfaceCommonFactory, IDataMemberReferenceStorageResolver dataMemberReferenceStorageResolver)
    {
      m_InterfaceCommonFactory = interfaceCommonFactory;
      m_DataMemberReferenceStorageResolver = dataMemberReferenceStorageResolver;
    }

    public bool GenerationNeeded(IFCodeBlock codeBlock, ICodedTree codedTree)
    {
      if (codeBlock == null)
      {
        throw new ArgumentNullException("codeBlock");
      }

      if (codedTree == null)
      {
        throw new ArgumentNullException("codedTree");
      }

      // Kept in a field because the call-context visit checks multi-instance names against this
      // block's compile interface.
      m_CodeBlock = codeBlock;

      // Without a stored lookup table no stored reference can be checked, so the block is always
      // regenerated.
      if (!m_CodeBlock.HasOldBlockNameLookupTable)
      {
        return true;
      }

      m_BlockReferences = codeBlock.GetOldBlockNameLookupTableFobSplitSupport(codedTree.BlockReferenceResolver);

      // The storage is only read here. Creating it would produce an empty record, so the factory
      // callback throws instead.
      var blockWithGlobalsContextGroupStorageStorage = m_InterfaceCommonFactory.CreateDataContractGlobalTreeStorage<BlockWithGlobalsContextGroupStorage>(codeBlock, () => { throw new NotSupportedException("Creation of BlockWithGlobalsContextGroupStorage makes no sense."); });

      // A block that stored no global accesses has nothing that can have gone stale.
      if (!blockWithGlobalsContextGroupStorageStorage.Has)
        return false;

      return blockWithGlobalsContextGroupStorageStorage.Load().Accept(this, false);
    }

    /// <summary>
    /// The access record is checked before the context groups. Any() stops at the first group that
    /// needs generation.
    /// </summary>
    bool IBlockContextGroupDispatcher<bool, bool>.Visit(BlockWithGlobalsContextGroupStorage blockwithglobalscontextgroupstorage, bool generationNeeded)
    {
      return generationNeeded ||
        blockwithglobalscontextgroupstorage.AccessRecord.Accept(this, false) ||
        blockwithglobalscontextgroupstorage.GlobalContextGroups.Any(t => t.Accept(this, false));
    }

    bool IAccessRecordDispatcher<bool, bool>.Visit(GlobalContextAccessRecordListStorage globalcontextaccessrecordliststorage, bool generationNeeded)
    {
      return generationNeeded ||
        globalcontextaccessrecordliststorage.GlobalContextAccessSubRecord.Any(t => t.Accept(this, false));
    }

    bool IAccessSubRecordDispatcher<bool, bool>.Visit(GlobalContextLocalAccessSubRecordToDatamemberStorage globalcontextlocalaccesssubrecordtodatamemberstorage, bool generationNeeded)
    {
      return generationNeeded ||
             globalcontextlocalaccesssubrecordtodatamemberstorage.DataMember.Accept(this, false);
    }

    /// <summary>
    /// Accesses to item data hold no block or member reference, so they never force generation on
    /// their own.
    /// </summary>
    bool IAccessSubRecordDispatcher<bool, bool>.Visit(GlobalContextLocalAccessSubRecordToItemDataStorage globalcontextlocalaccesssubrecordtoitemdatastorage, bool generationNeeded)
    {
      return generationNeeded;
    }

    bool IGlobalContextGroupDispatcher<bool, bool>.Visit(GlobalContextCutPointGroupStorage globalcontextcutpointgroupstorage, bool generationNeeded)
    {
      return generationNeeded ||
             NeedsGeneration(globalcontextcutpointgroupstorage);
    }

    /// <summary>
    /// A multi-instance is looked up as a member of this block's own interface. A single instance
    /// is looked up as a block name in the lookup table. Only when that lookup succeeds are the
    /// group's identifiers walked. When it fails, or when generation is already needed, the
    /// result is true.
    /// </summary>
    bool IGlobalContextGroupDispatcher<bool, bool>.Visit(GlobalContextCallContextGroupStorage globalcontextcallcontextgroupstorage, bool generationNeeded)
    {
      if (!generationNeeded && (globalcontextcallcontextgroupstorage.IsMultiInstance
        ? m_CodeBlock.CompileInterface.HasCompileInterfaceMember(globalcontextcallcontextgroupstorage.CalledInstanceName)
        : ReferenceIsValid(globalcontextcallcontextgroupstorage.CalledInstanceName)))
      {
        return NeedsGeneration(globalcontextcallcontextgroupstorage);
      }

      return true;
    }

    bool IGlobalContextGroupDispatcher<bool, bool>.Visit(GlobalContextCorrectionContextGroupStorage globalcontextcorrectioncontextgroupstorage, bool generationNeeded)
    {
      return generationNeeded || NeedsGeneration(globalcontextcorrectioncontextgroupstorage);
    }

    bool IGlobalContextGroupDispatcher<bool, bool>.Visit(GlobalContextJumpLabelContextGroupStorage globalcontextjumplabelcontextgroupstorage, bool generationNeeded)
    {
      return generationNeeded || NeedsGeneration(globalcontextjumplabelcontextgroupstorage);
    }

    /// <summary>
    /// Used by all groups that carry identifiers. It is true if any context node references
    /// something that no longer resolves; an empty node list gives false.
    /// </summary>
    private bool NeedsGeneration(GlobalContextGroupWithIdentifiersStorageBase globalcontextcallcontextgroupstorage)
    {
      return globalcontextcallcontextgroupstorage.ContextNode.Any(t => t.Accept(this, false));
    }

    bool IGlobalContextElementDispatcher<bool, bool>.Visit(GlobalContextElementWithMemberAndRestrictionsStorage globalcontextelementwithmemberandrestrictionsstorage, bool generationNeeded)
    {
      return generationNeeded || globalcontextelementwithmemberandrestrictionsstorage.Member.Accept(this, false);
    }

    /// <summary>
    /// The base member is checked first. The additional value is optional, and a missing one counts
    /// as valid.
    /// </summary>
    bool IGlobalContextElementDispatcher<bool, bool>.Visit(GlobalContextElementWithMemberAndRestrictionsV15Storage globalcontextelementwithmemberandrestrictionsv15Storage, bool generationNeeded)
    {
      if (!generationNeeded && !globalcontextelementwithmemberandrestrictionsv15Storage.Member.Accept(this, false))
      {
        return (globalcontextelementwithmemberandrestrictionsv15Storage.AdditionalValue?.Accept(this, false)) ?? false;
      }

      return true;
    }

    bool IDataMemberReferenceDispatcher<bool, bool>.Visit(DataMemberOnBlockStorage datamemberonblockstorage, bool generationNeeded)
    {
      // The block must still be in the lookup table before the member is resolved, because
      // MemberIsValid indexes the table directly and would throw for an unknown name.
      return generationNeeded || !m_BlockReferences.TryGetValue(datamemberonblockstorage.BlockName, out var _) || !MemberIsValid(datamemberonblockstorage);
    }

    private bool ReferenceIsValid(string reference)
    {
      return m_BlockReferences.ContainsKey(reference);
    }

    private bool MemberIsValid(DataMemberOnBlockStorage datamemberonblockstorage)
    {
      // The second callback returns null. The member counts as valid only when the resolver yields
      // a non-null result.
      return m_DataMemberReferenceStorageResolver
        .ResolveDataMemberReference(datamemberonblockstorage, name => m_BlockReferences[name].CompileInterface, s => null) != null;
    }
  }
}
