/*
 * Checks jump statements against the boolean expressions around their labels and reports each
 * conflict through the injected error logger. EvaluateJumps runs in three stages. First it lets
 * the manager analyze statements after labels and detaches any critical jumps found. Then it
 * classifies each remaining jump that does not cross brackets by allowance, NFL reset, NFL state
 * at the label and OR-chain membership. Last, it reports every jump that crosses brackets. The
 * result is false once any error has been logged, and all stages run even after a failure.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions
{
    using System;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Analysis;
    using Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.Impl;
    using Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.Interfaces;
    using Siemens.Welrator.Lang.BlockLogic.Sweepdata.Compiler;
    using Siemens.Welrator.Lang.BRIVOBEXBlockCompilerResultsInternal;
    using Siemens.Welrator.Lang;

    /// <summary>
    /// Jumps logical validity in OR chains checkers.
    /// </summary>
    internal class JumpsAllowedEvaluator : IJumpsAllowedEvaluator
    {
        /// <summary>
        /// The error logger.
        /// </summary>
        private readonly IBlockCheckErrorLogger m_ErrorLogger;

        /// <summary>
        /// Initializes a new instance of the <see cref="JumpsAllowedEvaluator"/> class.
        /// </summary>
        /// <param name="errorLogger">The error logger.</param>
        public JumpsAllowedEvaluator(IBlockCheckErrorLogger errorLogger)
        {
            // A null logger is rejected here because every error path in EvaluateJumps calls it
            // without a check.
            if (errorLogger == null)
            {
                throw new ArgumentNullException("errorLogger");
            }

            this.m_ErrorLogger = errorLogger;
        }

        /// <summary>
        /// Evaluates if there are illegal jumps. There are two cases when a jump is illegal:
        /// The boolean expressions next to the jump goal and the statement after the jump goal are not equal.
        /// The jump can break up a parenthesis.
        /// </summary>
        /// <param name="jumpsInOutBooleanExpressionManager">The jumpsInOutBooleanExpressionManager.</param>
        /// <returns>Returns true if there are no logical conflicts associated with jumps, otherwise false.</returns>
        public bool EvaluateJumps(IJumpsInOutBooleanExpressionManager jumpsInOutBooleanExpressionManager)
        {
            if (jumpsInOutBooleanExpressionManager == null)
            {
                throw new ArgumentNullException("jumpsInOutBooleanExpressionManager");
            }

            // Only ever changes from true to false, so several errors can be logged in one call
            // without stopping early.
            bool retValue = true;

            // Case: Test if any not-allowed jumps have been found by the AnalyzeStatementsAfterLabel method
            if (jumpsInOutBooleanExpressionManager.AnalyzeStatementsAfterLabel())
            {
                // CriticalJumpsCollector() is called again below to clear, so both calls must
                // return the same collector for the clear to affect what was iterated here.
                foreach (var criticalJump in jumpsInOutBooleanExpressionManager.CriticalJumpsCollector().CriticalJumps)
                {
                    jumpsInOutBooleanExpressionManager.RemoveJumpFromLabel(criticalJump);
                }

                // Clearing runs only after the loop has finished, so the collection is not changed
                // while it is being enumerated.
                jumpsInOutBooleanExpressionManager.CriticalJumpsCollector().ClearCriticalJumps();
            }

            var jumpsAndLabels = jumpsInOutBooleanExpressionManager.GetJumpsAndLabels();
            // Only the keys are used; the label comes from GetLabelToJump rather than from the
            // dictionary value.
            foreach (var jump in jumpsAndLabels.Keys)
            {
                var label = jumpsInOutBooleanExpressionManager.GetLabelToJump(jump);
                // Jumps over brackets are skipped here and get a JNB_BRACKETS error in the final
                // loop instead.
                if (!jumpsInOutBooleanExpressionManager.IsJumpOverBrackets(jump))
                {
                    // A jump without a compile unit is skipped silently, leaving retValue
                    // untouched, because LogError needs a unit.
                    var jumpUnit = jumpsInOutBooleanExpressionManager.GetCompileUnitByRefId(jump.SectionId);
                    if (jumpUnit == null)
                    {
                        continue;
                    }
                    
                    // All three queries run for every jump, but their results matter only when the
                    // jump is not allowed.
                    bool retJumpAllowed = jumpsInOutBooleanExpressionManager.IsJumpAllowed(jump, label);
                    var retNflFalse = jumpsInOutBooleanExpressionManager.IsJumpResettingNFL(jump);
                    var retNflTrue = jumpsInOutBooleanExpressionManager.GetNFLStateAtLabel(label);
                    if (!retJumpAllowed)
                    {
                        // retORChain: Check whether the statement with label is member of a OR expression
                        var retORChain = jumpsInOutBooleanExpressionManager.IsStatementInORChain(label);
                        // Case table: no NFL reset and the label not in an OR chain gives
                        // JNB__EXPRESSIONS when retNflTrue is false, otherwise JUMP__ALLOWED.
                        if (!retNflFalse && !retORChain)
                        {
                            if (!retNflTrue)
                            {
                                this.m_ErrorLogger.LogError(jumpUnit, jump.StatementUid, BlockLogicError.JNB__EXPRESSIONS, jump.StatementUid);
                                retValue = false;
                            }
                            else
                            {
                                this.m_ErrorLogger.LogError(jumpUnit, jump.StatementUid, BlockLogicError.JUMP__ALLOWED, jump.StatementUid);
                                retValue = false;
                            }
                        }
                        else if (!retNflFalse)
                        {
                            this.m_ErrorLogger.LogError(jumpUnit, jump.StatementUid, BlockLogicError.JUMP__ALLOWED, jump.StatementUid);
                            retValue = false;
                        }
                        else
                        {
                            // With an NFL reset, this flag limits the jump to one JUMP__ALLOWED
                            // error. For example, retNflTrue true and the jump in an OR chain logs
                            // once, not twice.
                            bool retInBrackets = false;
                            if (retNflTrue)
                            {
                                this.m_ErrorLogger.LogError(jumpUnit, jump.StatementUid, BlockLogicError.JUMP__ALLOWED, jump.StatementUid);
                                retValue = false;
                                retInBrackets = true;
                            }

                            // Unlike retORChain, this also checks the jump statement itself, so an
                            // OR chain on either side triggers the error.
                            if (jumpsInOutBooleanExpressionManager.IsStatementInORChain(jump) || jumpsInOutBooleanExpressionManager.IsStatementInORChain(label))
                            {
                                if (!retInBrackets)
                                {
                                    this.m_ErrorLogger.LogError(jumpUnit, jump.StatementUid, BlockLogicError.JUMP__ALLOWED, jump.StatementUid);
                                    retValue = false;
                                }
                            }
                        }
                    }
                }
            }

            // These errors are logged without consulting the earlier analysis, so a jump over
            // brackets is always reported when it has a compile unit.
            foreach (var jump in jumpsInOutBooleanExpressionManager.GetJumpsOverBrackets())
            {
                var carUnit = jumpsInOutBooleanExpressionManager.GetCompileUnitByRefId(jump.SectionId);
                if (carUnit == null)
                {
                    continue;
                }

                this.m_ErrorLogger.LogError(carUnit, jump.StatementUid, BlockLogicError.JNB_BRACKETS, jump.StatementUid);
                retValue = false;
            }

            return retValue;
        }
    }
}
