/*
 * Declares the manager that follows statement-list jumps and labels into and out of boolean
 * expressions, keyed by UniqueStatementId. It registers compile units and their statements by
 * reference id, and finds jumps over brackets. It also pairs each jump with its label, decides
 * whether a jump is allowed, and reports the first-check (NFL) state at a label.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.StatementLevelInfo.Collectors;
using Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.Interfaces
{
    /// <summary>
    /// The jumps in out boolean expression manager of the PLC languages (named by CompileContextHelperExtension, JumpsAllowedEvaluator, JumpsInOutBooleanExpressionManager); internal, as the statement ids it hands are.
    /// </summary>
    internal interface IJumpsInOutBooleanExpressionManager
    {
        bool IsStatementInORChain(UniqueStatementId statement);

        void AddStatementsToRefId(int refId, IList<IBaseStatement> statements);

        /// <summary>
        /// Compile units registered here are found again by reference id through
        /// GetCompileUnitByRefId.
        /// </summary>
        void AddCompileUnit(ICompileUnit compileUnit);

        ICompileUnit GetCompileUnitByRefId(int refId);

        ICriticalJumpsCollector CriticalJumpsCollector();

        bool ManageStatement(IAwlStatement statement);

        ICollection<UniqueStatementId> GetJumpsOverBrackets();

        bool AnalyzeStatementsAfterLabel();

        void RemoveJumpFromLabel(UniqueStatementId jumpStatement);

        IDictionary<UniqueStatementId, UniqueStatementId> GetJumpsAndLabels();

        /// <summary>
        /// Gives the label one jump goes to, while GetJumpsAndLabels gives the whole map from jump
        /// to label.
        /// </summary>
        UniqueStatementId GetLabelToJump(UniqueStatementId jumpStatement);

        bool IsJumpOverBrackets(UniqueStatementId jumpStatement);

        bool IsJumpAllowed(UniqueStatementId jumpStatement, UniqueStatementId labelStatement);

        bool IsJumpResettingNFL(UniqueStatementId jumpStatement);

        bool GetNFLStateAtLabel(UniqueStatementId labelStatement);

        bool IsBracketStackDepthExceeded();
    }
}
