/*
 * Declares the view of an STL statement that editor object model code reads and sets: its label,
 * operation, condition, operands with their width, range and access, its comments and tokens, and
 * the uid provider and ident manager it holds. Beside these sit an indirect access check that
 * reports to an error logger, setting an operand by number with a uid and an ident, and a
 * completion test for a given state.
 */
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Awl;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.Statement;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation.Interface
{
    /// <summary>
    /// An STL statement as the editor object model sees it (implemented by AwlStatement): its operands and
    /// their checks.
    /// </summary>
    public interface IEOMSTLStatement
    {
        bool CheckIndirectAccess(IErrorLogger errorObject, ParserOperandClass operandSet, IReference operandRef);

        /// <summary>
        /// Operands are addressed by number here, while Operands exposes them as an array.
        /// </summary>
        bool SetOperand(int operandNumber, int uid, IIdent ident);

        ParserOperandClass GetParserOperandClass();

        bool IsComplete(CompletionState state);

        // The statement's members the EOM generator and validators read and set (AwlStatement has them public).
        IReference Label { get; set; }

        IReference[] Operands { get; }

        IReference IndirectIdent { get; }

        AwlOperator Operation { get; set; }

        Condition StatementCondition { get; set; }

        OperandWidth Width { get; set; }

        OperandRange Range { get; set; }

        AwlAccess Access { get; }

        AwlAccess OperandAccess { get; set; }

        ICallInfo CallInfo { get; set; }

        ICommentItem[] Comments { get; set; }

        string AbsOperandString { get; }

        int UId { get; set; }

        int CurrentTokenNumber { get; }

        int[] NumBLs { get; }

        TokenBase OperationToken { get; }

        TokenBase OperandToken { get; set; }

        /// <summary>
        /// Both services are settable, so a caller can hand them to the statement after it is
        /// built.
        /// </summary>
        IUIdProvider UIdProvider { get; set; }

        IIdentManager IdentManager { get; set; }

        string GetLeftOfOperand(Mnemonic mnemonic);

        void CreateSpecialIndirektIdentIfNeeded(IIdentManagerExternal identManager);
    }
}
