using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
    /// <summary>
    /// Consistency checks and repairs run on a graph code block; most methods take the block either
    /// as a core object or as a code block, and those returning bool report whether anything was
    /// found or changed.
    /// </summary>
    public interface IGraphCheckAndRepair
    {
        /// <summary>
        /// Check if a simultaneous or alternative branch only has one branch. which is an invalid branch
        /// correct this by referencing the next branch to a step - do not forget to repair side effects, when a
        /// following transition happens to be at wring position.
        /// </summary>
        /// <param name="blockCoreObject">CodeBlock as CoreObject</param>
        bool CheckBranchesForCardinality0(ICoreObject blockCoreObject);

        /// <summary>
        /// Checks for transitions in wrong locations, as they would appear in an error message
        /// </summary>
        /// <param name="blockCoreObject">CodeBlock as CoreObject</param>
        void CheckAndRepairInvalidTransitionCompileUnits(ICoreObject blockCoreObject);
        
        /// <summary>
        /// Sets readonly state for unlinked Action TextItems false
        /// </summary>
        /// <param name="codeBlock">CodeBlock - cast to Type CoreObject to access coreobject functionality</param>
        void RepairTextlistsEntriesReadonlyState(ICodeBlock codeBlock);

        /// <summary>
        /// Checks for duplicated uids within all actionlists
        /// </summary>
        /// <param name="codeBlock">The code block.</param>
        bool CheckForDuplicatedUIdsInActionLists(ICodeBlock codeBlock);

        /// <summary>
        /// Check for defective (or not fitting) call infos in ActionList Operands (before/without they are copied to AWL_DB on compiling). 
        /// </summary>
        /// <param name="codeBlock">The code block.</param>
        void CheckAndRepairCorruptCallInfosInActionList(ICodeBlock codeBlock);

        /// <summary>
        /// Check ActionLists for XRefLocation attributes with wrong count of under CrossRefInfo range. If found found, adapt count (and remove invalid) xreflocations.
        /// </summary>
        /// <param name="codeBlock">The code block.</param>
        /// <returns>True, if something was repaired.</returns>
        bool CheckAndRepairXRefLocationCountInActionLists(ICodeBlock codeBlock);

        /// <summary>
        /// Check if the blockhas expected number of linked testlist items.
        /// This e.g. is relevant if the block had to be compiled before.
        /// => If not, these items might be missing due to the missing link, which would be lost after opening and saving.
        /// </summary>
        /// <param name="codeBlock">The code block.</param>
        bool CheckIfBlockHasExpectedCountOfLinkedTestlists(ICodeBlock codeBlock);

        /// <summary>
        /// Checks that Id of addInfoElements in codeBlock are valid and re-initializes if false.
        /// This happens if the whole code block is overwritten by content of a GraphExternal (*.awl) file.
        /// </summary>
        /// <param name="codeBlock">The code block.</param>
        /// <returns>If something was done</returns>
        bool CheckAddInfoDictIDs(ICodeBlock codeBlock);

        /// <summary>
        /// Checks if all symbol infos in execute block for action lists are set in case of graph with more than one extension block
        /// </summary>
        /// <param name="codeBlock">The graph code block</param>
        bool CheckAndRepairSymbolInformationForGraphWithExtensionBlocks(ICodeBlock codeBlock);

        /// <summary>
        /// Checks that idents for steps and transaction are the ones which are referenced by the XRefs.
        /// </summary>
        /// <param name="codeBlock">The code block.</param>
        /// <returns>True if changes happend</returns>
        bool CheckStepAndTransactionIdentsWithXRefs(ICodeBlock codeBlock);
    }
}
