/*
 * Declares the tree builder that turns a list of IAwlStatement objects into IFLDAwlNode trees. It
 * exposes the current and previous token, the current and last node, an append point with a
 * pushable limit, a level stack and a stack of tab operands as shared state. The Append, Prepend
 * and Insert members grow the tree at that state, and ToTree drives the whole conversion with a
 * bool result. Lookups translate between statement indexes and instruction indexes, and the Debug
 * members write trace output.
 */
using System.Collections.Generic;

using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.AwlToTree;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
    internal interface IFLDAwlToTree : IFLDTree
    {
        /// <summary>
        /// The statement list is read-only as a property, and the other members resolve index
        /// lookups against it.
        /// </summary>
        IList<IAwlStatement> Statements { get; }
        IFLDAwlNode AppendPointLimitTop { get; }
        TreeOpToGate TreeOpToGateMap { get; }
        AwlToken CurrentToken { get; set; }
        IFLDAwlNode CurrentNode { get; }
        IFLDAwlNode LastNode { get; set; }
        AwlTokenTypeToTreeOp AwlTokenTypeToTreeOpMap { get; }
        /// <summary>
        /// AppendPoint is settable directly, and AppendPointLimitPop can also set it when it is
        /// called with setAppendPoint.
        /// </summary>
        IFLDAwlNode AppendPoint { get; set; }
        /// <summary>
        /// PrevToken is read-only while CurrentToken is settable.
        /// </summary>
        AwlToken PrevToken { get; }
        int InstructionCount { get; }
        bool InOpenPar { get; set; }
        AwlQueueStack FbfcParamQueue { get; set; }
        /// <summary>
        /// LevelStackTop and LevelStackCount only expose the stack; LevelStackPush and
        /// LevelStackPop change it.
        /// </summary>
        IFLDAwlNode LevelStackTop { get; }
        IFLDTreeReference Parameter1 { get; set; }
        IFLDTreeReference Parameter2 { get; set; }
        IIdent CurrentTabOperand { get; }
        bool InOrSolo { get; set; }
        int LevelStackCount { get; }
        int LCache { get; }
        AwlGrammar Grammar { get; set; }
        /// <summary>
        /// Holds instruction indexes as ints, not statements.
        /// </summary>
        IList<int> Flipflop2ndOperatorInstructionIndexes { get; }
        bool ToTree();
        /// <summary>
        /// GetInstructionStatement and GetStatementInstructionIndex map in opposite directions, and
        /// InstructionIndexFromStatementIndex maps statement indexes to instruction indexes.
        /// </summary>
        IAwlStatement GetInstructionStatement(int instructionIndex);
        int GetStatementInstructionIndex(IAwlStatement statement);
        /// <summary>
        /// Each append and insert member returns a bool, so a failed grammar step can be passed
        /// back up to the caller.
        /// </summary>
        bool AppendNode();
        bool AppendNode(IFLDAwlNode node);
        bool AppendNopNode();
        bool AppendDrawingLayerContact();
        bool AppendXorNode();
        bool AppendAndNode();
        bool PrependNopNode();
        bool AppendOrNode();
        bool InsertNodeAsParent();
        bool InsertNodeAsParent(IFLDAwlNode nodeToInsert);
        /// <summary>
        /// This overload takes an operation and an operator instead of a ready node.
        /// </summary>
        bool InsertNodeAsParent(TreeOp op, AwlOperator opr);
        IAwlStatement GetStatement(int statementIndex);
        AwlInstruction GetInstruction(int instructionIndex);
        /// <summary>
        /// OpenParenthesisWrapsCall and CloseParenthesisWrapsCall both take a starting index.
        /// </summary>
        bool OpenParenthesisWrapsCall(int initIdx);
        void LevelStackPush(IFLDAwlNode pushNode);
        void AddLBit(IFLDTreeReference lbit);
        bool AddJumpLabelDefinition(string strLabelDef);
        void AddConstant(IFLDTreeReference constant);
        bool AddJumpLabelReference(IFLDNode nodeIn, bool isSPBNBJump);
        bool OperandBitAddressGTAnyTabOperand(IIdent opInQuestion);
        /// <summary>
        /// The overload without an argument is separate from the one that pushes a given node.
        /// </summary>
        void AppendPointLimitPush();
        void AppendPointLimitPush(IFLDAwlNode nodeToPush);
        bool AppendToNodeParent(IFLDAwlNode node);
        IFLDAwlNode AppendPointLimitPop();
        IFLDAwlNode AppendPointLimitPop(bool setAppendPoint);
        void AppendParamAsContact(IFLDTreeReference refer);
        /// <summary>
        /// The saveAp flag is passed through to the implementation on each pop.
        /// </summary>
        IFLDAwlNode LevelStackPop(bool saveAp);
        bool CloseParenthesisWrapsCall(int initIdx);
        bool IsDone();
        /// <summary>
        /// TabOperandHasBeenSeen, PushTabOperand, FindNextTabOp and PopTabOperand share one set of
        /// tab operands held by the implementation.
        /// </summary>
        bool TabOperandHasBeenSeen(IIdent opInQuestion);
        void PushTabOperand(IIdent tabOperand);
        bool PrependNode(IFLDAwlNode node);
        void PrependParamAsContact(IFLDTreeReference refer);
        bool InsertTabNode();
        bool FindNextTabOp( IIdent tabOperand);
        void PopTabOperand();
        bool InsertAndNode();
        bool InsertCoil(bool multicoil);
        bool InsertCoil(IFLDTreeReference operand);
        bool InTab();
        bool ProcessBinaryInputParam();
        bool AppendContact(IFLDTreeReference refer, AwlOperator opr);
        bool AppendTabOperand(IFLDTreeReference tabOp, AwlOperator opr);
        bool ValidateAndCreateContact();
        bool ValidateOperand(IFLDAwlNode nodeIn);
        int InstructionIndexFromStatementIndex(int statementIndex);
        int GetOperandLocalOffset(IIdent op);
        bool IsOpenBracket(AwlOperator op);
        bool IsCloseBracket(AwlOperator op);
        void DebugWriteEnter(string method);
        /// <summary>
        /// Receives the success flag of a grammar step together with the name of the function it
        /// came from.
        /// </summary>
        void DebugCheckBreakOnGrammerFalse(bool success, string functionName);
        void DumpToken();
        void DebugWriteExit(string method);
    }
}
