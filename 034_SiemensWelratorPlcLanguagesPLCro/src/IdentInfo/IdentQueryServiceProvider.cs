/*
 * Answers cross-reference queries for one core object scope. The input/output, marker, timer and
 * counter tag queries are handled here through a tag service. Each of them filters tags by address
 * area plus an address or number filter, keeps only used tags, sorts them, and returns them as a
 * list. Every other query, including the one that also covers pointers, is passed unchanged to a
 * new IdentManagerRequestHandler built on the same scope. The scope is the only state; it is set
 * once in the constructor, so the queries need no particular call order.
 */
namespace Siemens.Welrator.PlcLanguages.PLCrossRef.IdentInfo
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Linq;

  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.UI;
  using Siemens.Welrator.Lang.Tags.DOLExternal;
  using Siemens.Welrator.Lang.Tags.DOLExternal.Address;
  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
  using Siemens.Welrator.PlcLanguages.PLCrossRef.IdentInfo.ImplUsingIdentManager;

  internal class IdentQueryServiceProvider : IIdentQueryService
  {
    /// <summary>
    /// Set once and never null afterwards; it is both the scope handed to each request handler and
    /// the source of the tag service and its target scope.
    /// </summary>
    private readonly ICoreObject m_Scope;

    internal IdentQueryServiceProvider(ICoreObject scope)
    {
      // Rejecting null here makes construction fail at once, instead of a later query failing
      // inside GetTagService or the handler.
      if (scope == null)
      {
        throw new ArgumentNullException("scope");
      }

      m_Scope = scope;
    }

    /// <summary>
    /// A new handler is created on every call and none is cached, so each delegated query runs on a
    /// fresh handler over the same scope.
    /// </summary>
    private IIdentQueryService GetService()
    {
      return new IdentManagerRequestHandler(m_Scope);
    }

    private Siemens.Welrator.Lang.Tags.DOLExternal.ITagService GetTagService()
    {
      // The cast requires the scope to implement IWorkingContextProvider; any other scope makes
      // every tag query throw InvalidCastException here.
      Siemens.Automation.Basics.IWorkingContext workingContext = ((Siemens.Automation.Basics.IWorkingContextProvider)m_Scope).WorkingContext;
      Siemens.Welrator.Lang.Tags.DOLExternal.ITagServiceFactory tagServiceFactory = workingContext.DlcResolver.Get<Siemens.Welrator.Lang.Tags.DOLExternal.ITagServiceFactory>();
      // A new tag service is built for each query, so tags are read fresh each time rather than
      // taken from an earlier call.
      return tagServiceFactory.CreateTagService(Siemens.Welrator.Lang.Tags.LegacySupport.TargetScope.CreateCoreObjectBasedScope(m_Scope));
    }

    /// <summary>
    /// Orders tags by byte address, then by bit offset, both ascending, then by data type size
    /// descending, because b and a are swapped in the last step. Example: 4.0 comes before 4.1,
    /// which comes before 5.0; at byte 4 bit 0, a 16-bit tag sorts before an 8-bit tag, since
    /// 8.CompareTo(16) is negative.
    /// </summary>
    private int LegacyTagComparison(global::Siemens.Welrator.Lang.Tags.DOLExternal.Tag.ITag a, global::Siemens.Welrator.Lang.Tags.DOLExternal.Tag.ITag b)
    {
      int result = a.Address.ByteAddress.CompareTo(b.Address.ByteAddress);
      if (result == 0)
      {
        result = a.Address.BitOffset.CompareTo(b.Address.BitOffset);
      }

      if (result == 0)
      {
        result = b.DataType.SizeInBits.CompareTo(a.DataType.SizeInBits);
      }

      return result;
    }

    /// <summary>
    /// In C#, &amp; binds tighter than |, so the filter reads (Input and in inputAddressFilter) or
    /// (Output and in outputAddressFilter); each area is matched only against its own address list.
    /// </summary>
    bool IIdentQueryService.TryGetUsedTagsOfTypeInputOutput(IList<string> inputAddressFilter, IList<string> outputAddressFilter, out IEnumerable tags)
    {
      Siemens.Welrator.Lang.Tags.DOLExternal.ITagService tagService = GetTagService();
      Siemens.Welrator.Lang.Tags.DOLExternal.IFilterFactory filterFactory = tagService.GetFilterFactory();

      // ToList materializes the sorted sequence once, so Count can be read and the caller receives
      // a fixed list rather than a query that runs again.
      IList<global::Siemens.Welrator.Lang.Tags.DOLExternal.Tag.ITag> tagList = tagService.GetTags()
        .FilterBy(filterFactory.Area(TagAddressArea.Input) & filterFactory.Address(inputAddressFilter) | filterFactory.Area(TagAddressArea.Output) & filterFactory.Address(outputAddressFilter))
        .FilterByTagIsUsed()
        .OrderBy(
            tag => tag, Comparer<Siemens.Welrator.Lang.Tags.DOLExternal.Tag.ITag>.Create((Siemens.Welrator.Lang.Tags.DOLExternal.Tag.ITag a, Siemens.Welrator.Lang.Tags.DOLExternal.Tag.ITag b) => LegacyTagComparison(a, b)))
            .ToList();

      tags = tagList;
      // The out value is always assigned, and it is an empty list when nothing matches, so callers
      // may read it even when false is returned.
      return tagList.Count > 0;
    }

    bool IIdentQueryService.TryGetUsedTagsOfTypeInputOutputAndPointer(out IEnumerable tags)
    {
      var service = this.GetService();
      return service.TryGetUsedTagsOfTypeInputOutputAndPointer(out tags);
    }

    bool IIdentQueryService.TryGetUsedTagsOfTypeMarker(IList<string> markerAddressFilter, out IEnumerable tags)
    {
      Siemens.Welrator.Lang.Tags.DOLExternal.ITagService tagService = GetTagService();
      Siemens.Welrator.Lang.Tags.DOLExternal.IFilterFactory filterFactory = tagService.GetFilterFactory();

      // Markers are the Memory area; the result is sorted with the same byte, bit and size
      // comparison as inputs and outputs.
      IList<global::Siemens.Welrator.Lang.Tags.DOLExternal.Tag.ITag> tagList = tagService.GetTags()
        .FilterBy(filterFactory.Area(TagAddressArea.Memory) & filterFactory.Address(markerAddressFilter))
        .FilterByTagIsUsed()
        .OrderBy(
            tag => tag, Comparer<Siemens.Welrator.Lang.Tags.DOLExternal.Tag.ITag>.Create((Siemens.Welrator.Lang.Tags.DOLExternal.Tag.ITag a, Siemens.Welrator.Lang.Tags.DOLExternal.Tag.ITag b) => LegacyTagComparison(a, b)))
            .ToList();

      tags = tagList;
      return tagList.Count > 0;
    }

    bool IIdentQueryService.TryGetUsedTagsOfTypeTimer(IList<string> timerAddressFilter, out IEnumerable tags)
    {

      Siemens.Welrator.Lang.Tags.DOLExternal.ITagService tagService = GetTagService();
      Siemens.Welrator.Lang.Tags.DOLExternal.IFilterFactory filterFactory = tagService.GetFilterFactory();

      // Timers are filtered by number rather than by address, and they are sorted by the tag
      // service's legacy address order instead of LegacyTagComparison.
      IList<global::Siemens.Welrator.Lang.Tags.DOLExternal.Tag.ITag> tagList = tagService.GetTags()
        .FilterBy(filterFactory.Area(TagAddressArea.Timer) & filterFactory.Number(timerAddressFilter))
        .FilterByTagIsUsed()
        .OrderBy(Siemens.Welrator.Lang.Tags.DOLExternal.Navigation.TagAspect.Address, isAscending: true, Siemens.Welrator.Lang.Tags.DOLExternal.Navigation.OrderType.Legacy)
        .ToList();

      tags = tagList;
      return tagList.Count > 0;
    }

    bool IIdentQueryService.TryGetUsedTagsOfTypeCounter(IList<string> counterAddressFilter, out IEnumerable tags)
    {
      Siemens.Welrator.Lang.Tags.DOLExternal.ITagService tagService = GetTagService();
      Siemens.Welrator.Lang.Tags.DOLExternal.IFilterFactory filterFactory = tagService.GetFilterFactory();

      // Counters follow the same pattern as timers: they are filtered by number and use the
      // service's legacy address ordering.
      IList<global::Siemens.Welrator.Lang.Tags.DOLExternal.Tag.ITag> tagList = tagService.GetTags()
        .FilterBy(filterFactory.Area(TagAddressArea.Counter) & filterFactory.Number(counterAddressFilter))
        .FilterByTagIsUsed()
        .OrderBy(Siemens.Welrator.Lang.Tags.DOLExternal.Navigation.TagAspect.Address, isAscending: true, Siemens.Welrator.Lang.Tags.DOLExternal.Navigation.OrderType.Legacy)
        .ToList();

      tags = tagList;
      return tagList.Count > 0;
    }

    /// <summary>
    /// Pointer lookup needs the caller's ident manager, and it is passed through unchanged.
    /// </summary>
    bool IIdentQueryService.TryGetUsedPointers(Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerExternal identManager, out IEnumerable<Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant> pointers)
    {
      var service = GetService();
      return service.TryGetUsedPointers(identManager, out pointers);
    }

    bool IIdentQueryService.TryGetAllUDTs(out IEnumerable blocks, bool sortByNumber)
    {
      var service = GetService();
      return service.TryGetAllUDTs(out blocks, sortByNumber);
    }

    bool IIdentQueryService.TryGetAllBlocksOfTypeOB(out System.Collections.IEnumerable blocks)
    {
      var service = GetService();
      return service.TryGetAllBlocksOfTypeOB(out blocks);
    }

    bool IIdentQueryService.TryGetAllBlocksOfTypeCB(out IEnumerable blocks)
    {
      var service = GetService();
      return service.TryGetAllBlocksOfTypeCB(out blocks);
    }

    bool IIdentQueryService.TryGetAllBlocksByTypeExceptOBs(IList<string> typeFilter, out IEnumerable blocks)
    {
      var service = GetService();
      return service.TryGetAllBlocksByTypeExceptOBs(typeFilter, out blocks);
    }

    /// <summary>
    /// Unlike the other queries, this one returns the sequence directly instead of through an out
    /// parameter with a success flag.
    /// </summary>
    IEnumerable<Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent> IIdentQueryService.TryGetAllRelatedIdentsFromBlock(IList<Type> identTypeFilter, Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerExternal identManager)
    {
      var service = GetService();
      return service.TryGetAllRelatedIdentsFromBlock(identTypeFilter, identManager);
    }

    bool IIdentQueryService.TryGetAllIdentsReferencingToBlock(IList<Type> typeFilter, Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerExternal identManager, out IEnumerable<Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent> blocks)
    {
      var service = GetService();
      return service.TryGetAllIdentsReferencingToBlock(typeFilter, identManager, out blocks);
    }

    bool IIdentQueryService.TryGetAllBlocksExcludedSfcSfb(out IEnumerable blocks)
    {
      var service = GetService();
      return service.TryGetAllBlocksExcludedSfcSfb(out blocks);
    }

    bool IIdentQueryService.TryGetAllBlocksByType(IList<string> identTypeFilter, out IEnumerable blocks)
    {
      var service = this.GetService();
      return service.TryGetAllBlocksByType(identTypeFilter, out blocks);
    }

    bool IIdentQueryService.TryGetAllCodeBlocks(out IEnumerable codeBlocks)
    {
      var service = this.GetService();
      return service.TryGetAllCodeBlocks(out codeBlocks);
    }

    bool IIdentQueryService.TryGetAllInstructionsUsingInstructionProxy(ICoreObject instructionProxy, out IEnumerable<Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent> idents)
    {
      var service = GetService();
      return service.TryGetAllInstructionsUsingInstructionProxy(instructionProxy, out idents);
    }

    /// <summary>
    /// The selection parameters (range, byte address, operand width, column, CPU) go to the handler
    /// unchanged; none of them is checked here.
    /// </summary>
    bool IIdentQueryService.TryGetAllUsedTagsInCodeBlocksForSelection(int addressRange, int byteAddress, int operandWidth, AssignmentConstants.IQMColumnIndices columnId, string targetCpu, out IEnumerable tags)
    {
      var service = GetService();
      return service.TryGetAllUsedTagsInCodeBlocksForSelection(addressRange, byteAddress, operandWidth, columnId, targetCpu, out tags);
    }

    bool IIdentQueryService.TryGetTagUsers(ICoreObject tagObject, out IEnumerable tagUsers)
    {
      var service = GetService();
      return service.TryGetTagUsers(tagObject, out tagUsers);
    }

    bool IIdentQueryService.TryGetTagsUsedByBlock(ICoreObject blockObject, out IEnumerable tags)
    {
      var service = GetService();
      return service.TryGetTagsUsedByBlock(blockObject, out tags);
    }

    bool IIdentQueryService.TryGetBlockUsers(ICoreObject blockObject, out IEnumerable blockUsers)
    {
      var service = GetService();
      return service.TryGetBlockUsers(blockObject, out blockUsers);
    }

    bool IIdentQueryService.TryGetBlocksUsedBy(ICoreObject blockObject, BlockClass blockType, out IEnumerable usedBlocks)
    {
      var service = GetService();
      return service.TryGetBlocksUsedBy(blockObject, blockType, out usedBlocks);
    }
  }
}
