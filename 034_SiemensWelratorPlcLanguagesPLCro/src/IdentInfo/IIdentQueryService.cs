/*
 * Declares the lookups the cross-reference code uses to find tags, pointers, user-defined types
 * and blocks, and to find who uses a given tag or block and what it uses. Most members pair a bool
 * result with an out sequence, and many take string or System.Type lists as filters. The interface
 * is internal, so only this assembly can implement or call it.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System.Collections;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef.IdentInfo
{
    internal interface IIdentQueryService
    {
        /// <summary>
        /// Input and output filters are passed separately, so each direction can be narrowed on its
        /// own.
        /// </summary>
        bool TryGetUsedTagsOfTypeInputOutput(IList<string> inputFilter, IList<string> outputFilter, out IEnumerable tags);
        bool TryGetUsedTagsOfTypeInputOutputAndPointer(out IEnumerable tags);
        bool TryGetUsedTagsOfTypeMarker(IList<string> markerFilter, out IEnumerable tags);
        bool TryGetUsedTagsOfTypeTimer(IList<string> timerFilter, out IEnumerable tags);
        bool TryGetUsedTagsOfTypeCounter(IList<string> counterFilter, out IEnumerable tags);
        /// <summary>
        /// Unlike the tag queries, this takes the ident manager as an argument and yields typed
        /// IConstant items.
        /// </summary>
        bool TryGetUsedPointers(IIdentManagerExternal identManager, out IEnumerable<IConstant> pointers);

        bool TryGetAllUDTs(out IEnumerable blocks, bool sortByNumber);

        bool TryGetAllBlocksOfTypeOB(out IEnumerable blocks);
        bool TryGetAllBlocksOfTypeCB(out IEnumerable blocks);
        bool TryGetAllBlocksByTypeExceptOBs(IList<string> typeFilter, out IEnumerable blocks);

        /// <summary>
        /// Despite the Try prefix, this returns the sequence directly, with no bool and no out
        /// parameter.
        /// </summary>
        IEnumerable<IIdent> TryGetAllRelatedIdentsFromBlock(IList<System.Type> identTypeFilter, IIdentManagerExternal identManager);

        bool TryGetAllIdentsReferencingToBlock(IList<System.Type> typeFilter, IIdentManagerExternal identManager, out IEnumerable<IIdent> idents);
        bool TryGetAllBlocksExcludedSfcSfb(out IEnumerable blocks);
        bool TryGetAllBlocksByType(IList<string> typeFilter, out IEnumerable blocks);
        bool TryGetAllCodeBlocks(out IEnumerable codeBlocks);
        bool TryGetAllInstructionsUsingInstructionProxy(ICoreObject instructionProxy, out IEnumerable<IIdent> idents);
        /// <summary>
        /// The selection is given by address range, byte address, operand width, an
        /// assignment-table column and a target CPU string.
        /// </summary>
        bool TryGetAllUsedTagsInCodeBlocksForSelection(int addressRange, int byteAddress, int operandWidth, AssignmentConstants.IQMColumnIndices columnId, string targetCpu, out IEnumerable tags);
        bool TryGetTagUsers(ICoreObject tagObject, out IEnumerable tagUsers);
        bool TryGetTagsUsedByBlock(ICoreObject blockObject, out IEnumerable tags);
        bool TryGetBlockUsers(ICoreObject blockObject, out IEnumerable blockUsers);
        /// <summary>
        /// The BlockClass argument narrows which kind of used block is returned.
        /// </summary>
        bool TryGetBlocksUsedBy(ICoreObject blockObject, BlockClass blockType, out IEnumerable usedBlocks);
    }
}
