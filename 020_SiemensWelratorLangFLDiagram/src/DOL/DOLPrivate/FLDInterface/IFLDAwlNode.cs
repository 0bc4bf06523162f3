/*
 * Declares a node of the tree built from IAwlStatement input. Each node links to its father, left
 * and right siblings, first and last children, a brother and Sons, and carries a TreeOp operation
 * and a token type. Read-only predicates classify the node, and a group of DI indexes records
 * positions tied to the node's statements. Mutating members insert logic parents, copy from other
 * nodes, remove nodes and move statement positions by relative amounts.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.AwlToTree;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
    internal interface IFLDAwlNode : IFLDNode
    {
        ImportantAwlStatements AwlStatements { get; }

        /// <summary>
        /// All links are settable, so the contract itself does not keep Father and the child and
        /// sibling links consistent with each other.
        /// </summary>
        IFLDAwlNode Father { get; set; }
        IFLDAwlNode Right { get; set; }
        IFLDAwlNode Left { get; set; }
        IFLDAwlNode First { get; set; }
        IFLDAwlNode Last { get; set; }
        TreeOp Operation { get; set; }
        IFLDAwlNode Brother { get; set; }
        /// <summary>
        /// These classifiers are all read-only, so a node's kind can only change through members
        /// such as Operation or TokenType.
        /// </summary>
        bool IsTreeBigLogic { get; }
        bool IsTreeCoil { get; }
        bool IsTreeTab { get; }
        bool IsTreeQBox { get; }
        bool IsTreeLeaf { get; }
        bool IsTreeLogicAnd { get; }
        bool IsTreeTabOperand { get; }
        bool IsTreeLogicOr { get; }
        bool IsTreeLogicXor { get; }
        bool IsTreeAndish { get; }
        bool IsTreeBox { get; }
        bool IsLastSon { get; }
        bool IsFirstSon { get; }
        bool IsTreeAnd { get; }
        bool IsTreeOAB { get; }
        bool IsTreeEnoBox { get; }
        bool IsTreeOSolo { get; }
        bool IsTreeLogic { get; }
        bool IsTreeTriggerBox { get; }
        bool IsTreeNOP { get; }
        bool IsTreeOpenBracket { get; }
        bool IsTreeXO  { get; }
        bool IsTreeFlipFlop { get; }
        bool IsAppendPointLimit { get; }
        GateTypeInternal LogicGate { get; }
        AwlTokenType TokenType { get; set; }
        /// <summary>
        /// These indexes are plain settable ints, and their meaning is left to the implementation;
        /// this contract fixes no range.
        /// </summary>
        int NegationIndex { get; set; }
        bool DICopyParent { get; set; }
        bool DICopyLast { get; set; }
        int DIJumpIndex { get; set; }
        int DIOperandIndex { get; set; }
        int DIPart2Index { get; set; }
        int DIPartIndex { get; set; }
        int DINegationIndex { get; set; }
        int StatementIndex { get; set; }
        /// <summary>
        /// Unlike StatementIndex, InstructionIndex is read-only.
        /// </summary>
        int InstructionIndex { get; }
        AwlNodeTypes NodeType { get; }
        /// <summary>
        /// Sons is typed as a single node, not a collection.
        /// </summary>
        IFLDAwlNode Sons { get; set; }
        IFLDTreeReference LineLabel { get; set; }
        bool LogicAndNegationMatches(IFLDAwlNode otherNode);
        void AppendLogicParent();
        void MoveJumpStatement(int indexRelative);
        IFLDAwlNode InsertLogicParent();
        void ZeroRefKeys();
        void CopyFromNode(StatementsVectorType tag, IFLDAwlNode copyFromNode);
        /// <summary>
        /// Returns a bool, so callers learn from the result whether the removal step succeeded.
        /// </summary>
        bool RemoveUnnecessaryNodes();
        AwlOperator AwlOperatorFromTreeOp();
        /// <summary>
        /// The names of this pair refer to RemoveUnnecessaryNodes, but the contract does not
        /// enforce calling them in any order around it.
        /// </summary>
        void SaveDebugTreeBeforRemoveUnnecessaryNodes();
        void SaveDebugTreeAfterRemoveUnnecessaryNodes();
        void SetPartStatement(IAwlStatement statement);
        void SetPart2Statement(IAwlStatement statement);
        /// <summary>
        /// The int overloads take an index, while the Move methods take a relative offset to shift
        /// an existing position.
        /// </summary>
        void SetPartStatement(int index);
        void SetOperandStatement(int index);
        void MovePartStatement(int indexRelative);
        void MoveNegationStatement(int indexRelative);
        void MovePart2Statement(int indexRelative);
        bool SonsEndInLogic();
        bool SonsEndInLeaf();
        bool SonsEndInCoil();
        bool LogicMatches(IFLDAwlNode otherNode);
        bool TokenToNode();
        /// <summary>
        /// The overload without a parameter takes no token, while this one converts the token that
        /// is passed in.
        /// </summary>
        bool TokenToNode(AwlToken token);
        void ZeroRefId();
        void SetAWLRef(IReference zRef,int awlStatementUId);

    }
}
