/*
 * Declares the queries the cross-reference code runs against a PLC program to find tags, blocks,
 * pointers, instructions and their users. All members but TryGetAllRelatedIdentsFromBlock follow a
 * Try pattern: a bool result plus an out sequence. IdentManagerRequestHandler implements it and
 * returns true only when at least one result is found.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef.IdentInfo.ImplUsingIdentManager
{
  internal interface IIdentQueryService
  {
    /// <summary>
    /// The two filters narrow the input and output address areas, and the handler keeps only tags
    /// that have usages.
    /// </summary>
    bool TryGetUsedTagsOfTypeInputOutput(IList<string> inputFilter, IList<string> outputFilter, out IEnumerable tags);

    bool TryGetUsedTagsOfTypeInputOutputAndPointer(out IEnumerable tags);

    bool TryGetUsedTagsOfTypeMarker(IList<string> markerFilter, out IEnumerable tags);

    bool TryGetUsedTagsOfTypeTimer(IList<string> timerFilter, out IEnumerable tags);

    bool TryGetUsedTagsOfTypeCounter(IList<string> counterFilter, out IEnumerable tags);

    /// <summary>
    /// Takes the ident manager explicitly instead of using the PLC scope, and yields only POINTER
    /// and ANY constants.
    /// </summary>
    bool TryGetUsedPointers(IIdentManagerExternal identManager, out IEnumerable<IConstant> pointers);

    bool TryGetAllUDTs(out IEnumerable blocks, bool sortByNumber);

    bool TryGetAllBlocksOfTypeOB(out IEnumerable blocks);

    bool TryGetAllBlocksOfTypeCB(out IEnumerable blocks);

    bool TryGetAllBlocksByTypeExceptOBs(IList<string> typeFilter, out IEnumerable blocks);

    /// <summary>
    /// Despite the Try prefix, this returns the sequence directly and reports bad arguments by
    /// throwing rather than by returning false.
    /// </summary>
    IEnumerable<IIdent> TryGetAllRelatedIdentsFromBlock(
      IList<Type> identTypeFilter,
      IIdentManagerExternal identManager);

    bool TryGetAllIdentsReferencingToBlock(
      IList<Type> identTypeFilter,
      IIdentManagerExternal identManager,
      out IEnumerable<IIdent> idents);

    bool TryGetAllBlocksExcludedSfcSfb(out IEnumerable blocks);

    bool TryGetAllInstructionsUsingInstructionProxy(
      ICoreObject instructionProxy,
      out IEnumerable<IIdent> idents);

    /// <summary>
    /// addressRange, byteAddress and operandWidth describe the selected address; columnId and
    /// targetCpu complete the tag query built from them.
    /// </summary>
    bool TryGetAllUsedTagsInCodeBlocksForSelection(
      int addressRange,
      int byteAddress,
      int operandWidth,
      AssignmentConstants.IQMColumnIndices columnId,
      string targetCpu,
      out IEnumerable tags);

    bool TryGetTagUsers(ICoreObject tagObject, out IEnumerable tagUsers);

    bool TryGetTagsUsedByBlock(ICoreObject blockObject, out IEnumerable tags);

    bool TryGetBlockUsers(ICoreObject blockObject, out IEnumerable blockUsers);

    bool TryGetBlocksUsedBy(
      ICoreObject blockObject,
      BlockClass blockType,
      out IEnumerable usedBlocks);

    bool TryGetAllBlocksByType(IList<string> identTypeFilter, out IEnumerable blocks);

    bool TryGetAllCodeBlocks(out IEnumerable codeBlocks);
  }
}
