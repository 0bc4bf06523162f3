/*
 * Checks, and when asked repairs, the cross-reference location content of each non-empty FLD
 * compile unit in a block, skipping the block entirely while its know-how protection is active.
 * ExecuteCommentCheckRepair builds one RefId-to-network-number map and then runs a
 * CUCFLDLocationContent check per qualifying unit. It threads a running success flag through
 * LogMessages for each unit. The three overrides route the base class's detail-location warning,
 * error and repair reports to the injected FLD logger.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.Logger;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.CrossReference;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.LocationDetailsCheck
{
    internal class CheckFLDXRefLocationContent : CheckXRefLocationContentBase
    {
        /// <summary>
        /// Receives the detail-location messages forwarded by the overrides below.
        /// </summary>
        private readonly IFLDCheckAndRepairLogger m_ICheckAndRepairLogger;
        /// <summary>
        /// Handed to every CUCFLDLocationContent this class creates.
        /// </summary>
        private readonly IActionContext m_CheckAndRepairContext;

        /// <summary>
        /// The extraction interface goes straight to the base class; only the other two arguments
        /// are null-checked here.
        /// </summary>
        public CheckFLDXRefLocationContent(IFLDCheckAndRepairLogger checkAndRepairLogger, IBlockLogicExtractionInterface blockLogicExtractionInterface, IActionContext checkAndRepairContext)
            : base(blockLogicExtractionInterface)
        {
            // Rejecting nulls at construction lets the overrides and the per-unit check use both
            // fields without further tests.
            if (checkAndRepairLogger == null)
                throw new ArgumentNullException("checkAndRepairLogger");

            if (checkAndRepairContext == null)
                throw new ArgumentNullException("checkAndRepairContext");            
            
            this.m_ICheckAndRepairLogger = checkAndRepairLogger;
            this.m_CheckAndRepairContext = checkAndRepairContext;
        }

        /// <summary>
        /// This method iterates through the compile unit collection and executes the comment checks and repairs for comments.
        /// </summary>
        /// <param name="compileUnitCollection">Collection of the compile units</param>
        /// <param name="repair">Specifies whether a repair should be performed</param>
        /// <param name="blockRequiresCompile">Specifies whether if the block requires compile</param>
        /// <returns>Returns TRUE if the comments are valid, else FALSE</returns>
        public bool ExecuteCommentCheckRepair(ICompileUnitCollection compileUnitCollection, bool repair, bool blockRequiresCompile)
        {
            // Only the collection is null-checked; its Parent is dereferenced without a test.
            if (compileUnitCollection == null)
                throw new ArgumentNullException("compileUnitCollection");

            IBlock blockOwner = compileUnitCollection.Parent;

            // Both conditions must hold to skip. A block that has know-how protection that is not
            // active is still checked, while an actively protected block returns true without any
            // check.
            var isBlockProtected = blockOwner.IsKnowHowProtected && blockOwner.IsKnowHowProtectionActive();
            var success = true;
            if (!isBlockProtected)
            {
                // The using scope keeps the ident manager registration alive for the whole loop
                // and disposes it even if a check throws.
                using (blockOwner.IdentManager.Register())
                {
                    // Built once per call and reused for every compile unit, rather than
                    // recomputed inside the loop.
                    var refIdToNetworkNumber = GetCompileUnitRefIdToNetworkNumberDict(compileUnitCollection);
                    foreach (var compileUnit in compileUnitCollection)
                    {
                        // Empty units and units in other languages are skipped and leave the
                        // success flag unchanged.
                        if (!compileUnit.IsEmpty)
                        {
                            if (CheckLanguageAffected.IsFldProgrammingLanguage(compileUnit))
                            {
                                var cucFldLocationContent = new CUCFLDLocationContent(compileUnit, m_CheckAndRepairContext);
                                IResultContainerForCUC resultContainerForFblCU;
                                IResultContainerForCUC resultContainerForBrivobexCU;
                                // The check fills separate result containers for the FBL and BRIVOBEX
                                // sides. LogMessages compares and logs them.
                                cucFldLocationContent.TryCheck(repair, out resultContainerForFblCU, out resultContainerForBrivobexCU);
                                // The current flag goes in and the result replaces it, so the
                                // outcome accumulates across units. Whether one failure keeps it
                                // false is decided by LogMessages.
                                success = LogMessages(repair, blockRequiresCompile, success,
                                    refIdToNetworkNumber, compileUnit, resultContainerForFblCU,
                                    resultContainerForBrivobexCU);
                            }
                        }
                    }
                }// end using
            }
            // Also true when no unit qualified.
            return success;
        }

        protected override void LogDetailLocationCompareWarning(string details, ICompileUnit compileUnit)
        {
            m_ICheckAndRepairLogger.LogDetailLocationCompareWarning(details, compileUnit);
        }

        protected override void LogDetailLocationCompareError(string details, ICompileUnit compileUnit)
        {
            m_ICheckAndRepairLogger.LogDetailLocationCompareError(details, compileUnit);
        }

        protected override void LogDetailLocationCompareRepair(string details, ICompileUnit compileUnit)
        {
            m_ICheckAndRepairLogger.LogDetailLocationCompareRepair(details, compileUnit);
        }
    }
}
