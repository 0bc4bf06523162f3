/*
 * Converts the instruction list of one network into a logic tree of nodes and reports whether the
 * conversion succeeded. The constructor copies the compiler's statements into three parallel
 * lists. ToTree then scans the instructions for labels and operand references, drops comment
 * lines, and drives the token sequence starting from a token placed before the first instruction.
 * The grammar and tokens build the tree by calling the append, prepend and insert helpers here,
 * which all go through NodeToTree. NodeToTree places each node relative to a shared cursor
 * (AppendPoint), the bracket level stack, the append-point limit stack and the stack of tab
 * operands. After the sequence ToTree checks that every instruction was consumed, every internal
 * label was jumped to, all brackets were closed and the call parameter queue was drained, then
 * prunes the tree and attaches debug-info statements.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.NodeIterator;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.Serialization;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.Statement;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.PLInterface;
using IdentState = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates;
using GateFamilyType = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FamilyType;

// ReSharper disable once CheckNamespace

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.AwlToTree
{
    /// <summary>
    /// AwlToTree
    /// </summary>
    internal class AwlToTree : Tree, IFLDAwlToTree, IFLDTree
    {
        #region class data

        /// <summary>
        /// Instruction index at which DumpToken stops in the debugger; -1 disables it. InitStatus
        /// can set it from the InstId variable, and DumpToken resets it to -1 after the first hit
        /// so the break fires once.
        /// </summary>
        private int m_breakOnInstructionIndex = -1;
        private const int LOG_TREE_INSERTS_STACK_LINES = 4;

        /// <summary>
        /// Created on first read of TreeOpToGateMap, not in the constructor.
        /// </summary>
        private TreeOpToGate m_treeOpToGateMap;
        /// <summary>
        /// Reachable through the Result property. ToTree builds and returns its own local result
        /// and does not read this field.
        /// </summary>
        private bool m_result = true;

        private readonly Dictionary<string, int> m_methodCallStack =
            new Dictionary<string, int>();

        /// <summary>
        /// Name of the label on the first non-comment instruction, set in ToTree.
        /// AddJumpLabelReference accepts jumps to this name without recording them, because a jump
        /// to the network's own label needs no matching definition inside the network.
        /// </summary>
        private string m_networkLabelName;
        /// <summary>
        /// Queue of call parameter nodes filled by ProcessBinaryInputParam. At the end of ToTree it
        /// may hold at most one entry, and that entry must be empty. Otherwise the conversion
        /// fails.
        /// </summary>
        private AwlQueueStack m_fbfcParamQueue;
        /// <summary>
        /// Stack of tab operands that are currently open, with the innermost on top. PushTabOperand
        /// and PopTabOperand must be balanced. CurrentTabOperand peeks the top, and InTab is true
        /// while the stack is not empty.
        /// </summary>
        private readonly Stack<IIdent>
            m_tabOperandsSeen;

        /// <summary>
        /// Parameters
        ///     string jump destination
        /// </summary>
        private readonly Stack<string>
            m_SPBNBJumpRefs;

        /// <summary>
        /// Parameters
        ///     string jmp dest
        /// </summary>
        private readonly List<string>
            m_labelJumpRefs; // doesn't contain an entry if referenced from SPBN or SPB jump.

        /// <summary>
        /// Parameters
        ///     string label
        ///     bool processed yes/no
        /// </summary>
        private readonly Dictionary<string, bool>
            m_internalLabels; // each label is stored here until referenced by SPB or SPBN. if processed yes/no flag set accordingly
        /// <summary>
        /// Parameters
        ///     string label
        /// </summary>
        private readonly Stack<string>
            m_internalJumpRefs;
        /// <summary>
        /// Nodes saved by AppendPointLimitPush. When the argument is null the current cursor is
        /// saved. AppendPointLimitPop can restore a saved node as the cursor, and
        /// AppendPointLimitTop reads the top without popping.
        /// </summary>
        private readonly Stack<IFLDAwlNode>
            m_appendPointLimit;

        /// <summary>
        /// Holds one AwlInstruction per compiler statement, numbered from 0 in the constructor.
        /// ToTree removes the comment instructions before parsing, so this list and m_StatementList
        /// stop lining up position for position.
        /// </summary>
        private readonly List<AwlInstruction>
            m_InstructionList; // the list of instructions that we are working with.

        /// <summary>
        /// The actual instructions in a network, not including any comments or extra LAD/FBD statements like 'IDENT expr' or 'ASSIGN expr'.
        /// </summary>
        private readonly List<IAwlStatement>
            m_InstructionStatementList; // corresponding instruction statements of m_InstructionList

        /// <summary>
        /// All statements in a network (includes MCV information, instructions, comments, etc.)
        /// </summary>
        private readonly List<IAwlStatement>
            m_StatementList; // the list of statements corresponding to the instructions; includes all statements

        /// <summary>
        /// Created in the constructor and exposed read-only through AwlTokenTypeToTreeOpMap.
        /// </summary>
        private readonly AwlTokenTypeToTreeOp
            m_awlTokenTypeToTreeOpMap; // a map of tokens to TreeOps for our state table
        /// <summary>
        /// Size of the local stack reserved by the user, refreshed by InitLStackSizeReservedByUser
        /// at the start of every ToTree call. It is 0 when the block's memory layout has no
        /// offsets.
        /// </summary>
        private int m_LCache;

        /// <summary>
        /// NodeToTree sets this to each node that passes CheckNodeBeforeInsertion.
        /// ProcessBinaryInputParam clears it after cutting a node out. Several insertion paths move
        /// the cursor to this node.
        /// </summary>
        private IFLDAwlNode
            m_lastNode; // the last node inserted into the tree

        private IFLDTreeReference
            m_parameter1; // This is the parameter to the function or the method of the function object currently being parsed

        private IFLDTreeReference
            m_parameter2; // This is the parameter to the method of the function object currently being parsed, if any

        /// <summary>
        /// The CurrentToken setter moves the old value into m_prevToken before storing a new one,
        /// so the two fields always hold the last two tokens assigned.
        /// </summary>
        private AwlToken m_currentToken;

        private AwlToken
            m_prevToken; // save the value of the last token because some grammer decisions need look behind information

        /// <summary>
        /// The cursor that every insertion is made relative to. When it is null, or the tree has no
        /// root, NodeToTree starts a new tree with the incoming node. After InsertAsParent it
        /// always moves to the inserted node.
        /// </summary>
        private IFLDAwlNode
            m_appendPoint; // the node that we will be appending our next node (or a node before) in the tree

        private bool
            m_inOpenPar; // In many syntactical constructions, the 1/0 operand may legally be omitted if a parenthesis precedes it

        private bool
            m_inOrSolo; // There are many places in AWL where '=' is a valid operand (e.g. '= =' ), so this helps flag that we should create a 1 instead of undoing everything

        /// <summary>
        /// AddLBit fills this list and ignores null and duplicate references.
        /// </summary>
        private readonly List<IFLDTreeReference>
            m_lBits; // collects lbit operands found in this network's instructions
        /// <summary>
        /// NodeToTree adds the L-bit reference of each node it inserts, except Tab and TabOperand
        /// nodes. AddUglyUserBit ignores duplicates.
        /// </summary>
        private readonly List<IFLDTreeReference>
            m_uglyUserBits; // collects lbit references for later association with appropriate leaf node
        /// <summary>
        /// AddConstant fills this list and ignores null and duplicate references.
        /// </summary>
        private readonly List<IFLDTreeReference>
            m_constRefs; // collection of constants encountered in this network's instructions
        /// <summary>
        /// Pushed when a bracket opens and popped when it closes, so its count is the current
        /// nesting depth. ToTree fails if any entry is left at the end. The bracket searches use
        /// the count as their base level, and NodeToTree compares the cursor with the top entry to
        /// detect the start of a bracket.
        /// </summary>
        private readonly Stack<IFLDAwlNode>
            m_levelStack; // stores the current bracket level as open parentheses are encountered (0 == no parentheses, 1 == one set of parentheses, etc.) and the parent of the m_appendPoint cursor when the level is closed
        /// <summary>
        /// Created in the constructor with this instance as its tree.
        /// </summary>
        private AwlGrammar m_grammar;

        // Logging support
        private readonly IFLDAwlToTree
            m_tree; // A redundant reference to "this" that is necessary to invoke the interface implementations.
        /// <summary>
        /// Set after the first break in DebugCheckBreakOnGrammerFalse, so one instance breaks on a
        /// failed grammar rule only once.
        /// </summary>
        private bool m_firstBreak;
        /// <summary>
        /// InitStatus sets this when the entry assembly's full name contains "nunit", ignoring
        /// case.
        /// </summary>
        private bool m_InNUnit;
        /// <summary>
        /// Set only when the NUnit name also contains "console". While it is true, DebugWriteLine
        /// prints nothing and InitStatus skips reading the environment variables.
        /// </summary>
        private bool m_InNUnitConsole;

        /// <summary>
        /// Gates DebugWriteLine. InitStatus can set it from the ShowDebugOutput machine variable.
        /// </summary>
        private bool m_ShowDebugInfo;
        /// <summary>
        /// Read from the BreakOnGrammarFalse machine variable by InitStatus.
        /// DebugCheckBreakOnGrammerFalse breaks only when this is true.
        /// </summary>
        private bool m_BreakOnGrammarFalse;
        /// <summary>
        /// Created on first read of Flipflop2ndOperatorInstructionIndexes.
        /// </summary>
        private IList<int> m_Flipflop2ndOperatorInstructionIndexes;
        #endregion

        #region Indexers

        /// <summary>
        /// Linear search by reference over all statements, comments included. It returns -1 when
        /// the statement is not in the network.
        /// </summary>
        internal int this[IAwlStatement statement] => m_StatementList.IndexOf(statement);

        /// <summary>
        /// Returns null for any index outside the statement list instead of throwing.
        /// </summary>
        internal IAwlStatement this[int index] =>
            index < m_StatementList.Count && index >= 0 ? m_StatementList[index] : null;

        #endregion

        #region Properties

        public bool InOpenPar
        {
            set => m_inOpenPar = value;
            get => m_inOpenPar;
        }

        public bool InOrSolo
        {
            get => m_inOrSolo;
            set => m_inOrSolo = value;
        }

        /// <summary>
        /// Returns null on an empty stack, while AppendPointLimitPop on an empty stack throws
        /// InvalidOperationException from Stack.Pop.
        /// </summary>
        public IFLDAwlNode AppendPointLimitTop => m_appendPointLimit.Count > 0 ? m_appendPointLimit.Peek() : null;

        public IFLDAwlNode AppendPoint
        {
            get => m_appendPoint;
            set => m_appendPoint = value;
        }

        /// <summary>
        /// The map is built on the first read and the same instance is returned after that.
        /// </summary>
        public TreeOpToGate TreeOpToGateMap => m_treeOpToGateMap ?? (m_treeOpToGateMap = new TreeOpToGate());

        public AwlQueueStack FbfcParamQueue
        {
            get => m_fbfcParamQueue;
            set => m_fbfcParamQueue = value;
        }

        public bool ShowDebugInfo
        {
            get => m_ShowDebugInfo;
            set => m_ShowDebugInfo = value;
        }

        /// <summary>
        /// Explicit interface implementation with an empty body. Calls made through an
        /// IFLDAwlToTree reference, such as m_tree, land here and not in the public DEBUG method
        /// below.
        /// </summary>
        void IFLDAwlToTree.DebugCheckBreakOnGrammerFalse(bool success, string functionName)
        {
        }

        /// <summary>
        /// Because of Conditional("DEBUG"), direct calls are removed from non-DEBUG builds. The
        /// method breaks into the debugger when a grammar step reports failure, but only if the
        /// BreakOnGrammarFalse variable was set, and only the first time. It then reports the exit
        /// of the named function.
        /// </summary>
        [Conditional("DEBUG")]
        public void DebugCheckBreakOnGrammerFalse(bool success, string functionName)
        {
            // Both conditions must hold: the step failed, and breaking is enabled but has not
            // happened yet on this instance.
            if(!success && (!m_firstBreak && m_BreakOnGrammarFalse))
            {
                m_firstBreak = true;
                Debugger.Break();
            }
            m_tree.DebugWriteExit(functionName);
        }

        public bool InNUnit
        {
            set => m_InNUnit = value;
            get => m_InNUnit;
        }

        public bool InNUnitConsole
        {
            set => m_InNUnitConsole = value;
            get => m_InNUnitConsole;
        }

        public AwlGrammar Grammar
        {
            get => m_grammar;
            set => m_grammar = value;
        }

        public AwlToken PrevToken => m_prevToken;

        public AwlToken CurrentToken
        {
            set
            {
                // The old token has to be saved before it is overwritten, otherwise PrevToken
                // would equal CurrentToken.
                m_prevToken = m_currentToken;
                m_currentToken = value;
            }
            get => m_currentToken;
        }

        /// <summary>
        /// Returns 0 when the list was never created, which happens when the net was null or had no
        /// compile unit.
        /// </summary>
        public int InstructionCount => m_InstructionList == null ? 0 : m_InstructionList.Count;

        /// <summary>
        /// Null when no token has been set, or when the current token carries no node.
        /// </summary>
        public IFLDAwlNode CurrentNode => m_currentToken != null ? m_currentToken.Node : null;

        public IFLDTreeReference Parameter1
        {
            set => m_parameter1 = value;
            get => m_parameter1;
        }

        public IFLDTreeReference Parameter2
        {
            set => m_parameter2 = value;
            get => m_parameter2;
        }

        public IList<IAwlStatement> Statements => m_StatementList;

        public AwlTokenTypeToTreeOp AwlTokenTypeToTreeOpMap => m_awlTokenTypeToTreeOpMap;

        public int LevelStackCount => m_levelStack.Count;

        /// <summary>
        /// Pops the top limit and makes it the cursor again. An empty stack throws
        /// InvalidOperationException.
        /// </summary>
        public IFLDAwlNode AppendPointLimitPop()
        {
            return AppendPointLimitPop(true);
        }

        /// <summary>
        /// With setAppendPoint false, the popped node is returned but the cursor stays where it is.
        /// </summary>
        public IFLDAwlNode AppendPointLimitPop(bool setAppendPoint)
        {
            var node = m_appendPointLimit.Pop();
            if (setAppendPoint)
                AppendPoint = node;
            return node;
        }


        /// <summary>
        /// A null argument saves the current cursor, so the parameterless overload records where
        /// insertion is happening now.
        /// </summary>
        public void AppendPointLimitPush(IFLDAwlNode nodeToPush)
        {
            if (nodeToPush == null)
                nodeToPush = m_appendPoint;
            m_appendPointLimit.Push(nodeToPush);
        }

        public void AppendPointLimitPush()
        {
            AppendPointLimitPush(null);
        }
        #endregion


        /// <summary>
        /// Turns the current parameter into a boolean call input. If the cursor's father is an open
        /// bracket and the cursor is not its first son, an And node is first inserted above the
        /// cursor so the input has a logic parent. CallBoolInputAwlNode is built from the cursor
        /// and Parameter1's ident. If it produces a node, that node is cut out of the tree and
        /// queued for the call, and the token advances. If it produces no node, the method returns
        /// false and the token stays put.
        /// </summary>
        public bool ProcessBinaryInputParam()
        {
            var result = false;
            var parent = AppendPoint.Father;
            if (parent != null && parent.IsTreeOpenBracket && !parent.IsFirstSon)
                m_tree.InsertNodeAsParent(TreeOp.And, AwlOperator.A);
            var paramNode = new CallBoolInputAwlNode(m_tree.AppendPoint,
                m_tree.Parameter1.Ident);

            if (paramNode.Node != null)
            {
                // The father is taken before CutOut, so the cursor stays on a node that is still
                // in the tree.
                AppendPoint = paramNode.Node.Father;
                LastNode = null; // We inserted a Father, so the node we cut out is not immediately under the LastNode.
                FLDNodeExtension.CutOut(paramNode.Node);
                FbfcParamQueue.QueueNode(paramNode);
                result = CurrentToken.GetNextToken();
            }

            return result;
        }


        /// <summary>
        /// Returns null without changing the cursor when no bracket level is open. With saveAp
        /// true, the popped node becomes the cursor again.
        /// </summary>
        public IFLDAwlNode LevelStackPop(bool saveAp)
        {
            IFLDAwlNode node = null;
            if (m_levelStack.Count > 0)
            {
                node = m_levelStack.Pop();

                if (saveAp)
                    AppendPoint = node;
            }

            return node;
        }


        /// <summary>
        /// A null argument pushes a copy of the current top. If the stack is empty, the top is null
        /// and null is pushed, so the count still goes up by one.
        /// </summary>
        public void LevelStackPush(IFLDAwlNode pushNode)
        {
            if (pushNode == null)
                m_levelStack.Push(LevelStackTop);
            else
                m_levelStack.Push(pushNode);
        }


        public IFLDAwlNode LevelStackTop => m_levelStack.Count > 0 ? m_levelStack.Peek() : null;


        void IFLDAwlToTree.DumpToken()
        {
        }

        /// <summary>
        /// Runs only in DEBUG builds and needs a current token. When the token's instruction index
        /// equals the configured break index, the break index is reset to -1 and the debugger
        /// breaks. The reset makes later tokens at the same index run on.
        /// </summary>
        [Conditional("DEBUG")]
        public void DumpToken()
        {
            if (m_breakOnInstructionIndex == m_currentToken.InstructionIndex)
            {
                m_breakOnInstructionIndex = -1;
                Debugger.Break();
            }
        }


        public IFLDAwlNode LastNode
        {
            set => m_lastNode = value;
            get => m_lastNode;
        }


        /// <summary>
        /// Null when no tab is open, which also stands for "not in a tab".
        /// </summary>
        public IIdent CurrentTabOperand => m_tabOperandsSeen.Count > 0 ? m_tabOperandsSeen.Peek() : null;


        /// <summary>
        /// Checks every open tab level, not only the innermost, using the stack's default equality.
        /// </summary>
        public bool TabOperandHasBeenSeen(IIdent opInQuestion)
        {
            return m_tabOperandsSeen.Contains(opInQuestion);
        }


        public bool InTab()
        {
            return m_tabOperandsSeen.Count > 0;
        }


        public void PushTabOperand(IIdent tabOperand)
        {
            m_tabOperandsSeen.Push(tabOperand);
        }


        /// <summary>
        /// Closes the innermost tab. The match test runs before the pop because CurrentTabOperand
        /// changes once the stack is popped. The cursor counts as matching when it is a Tab node
        /// whose reference ident is the current tab operand, or when both are null. Pop throws on
        /// an empty stack, so every call needs a matching PushTabOperand.
        /// </summary>
        public void PopTabOperand()
        {
            var foundOp = AppendPoint != null && AppendPoint.IsTreeTab &&
                          ((null == CurrentTabOperand && null == AppendPoint.TreeReference) ||
                           (null != CurrentTabOperand && null != AppendPoint &&
                            null != AppendPoint.TreeReference && CurrentTabOperand == AppendPoint.TreeReference.Ident));

            // The compiler bit is returned only for a real operand, not for the null placeholder.
            if (CurrentTabOperand != null)
                ReturnCompilerBit(CurrentTabOperand);
            m_tabOperandsSeen.Pop();
            // After a matching tab is closed, the cursor climbs one level only if the father is
            // also a Tab, so the outer tab of a nested pair becomes the cursor again.
            if (foundOp && AppendPoint.Father != null && AppendPoint.Father.IsTreeTab)
                AppendPoint = AppendPoint.Father;
        }


        /// <summary>
        /// Returns true when no tab is open. Inside a tab, it returns true only if some open tab
        /// operand has a local offset strictly smaller than the operand in question. For example,
        /// with the operand at offset 8 and tab operands at 4 and 12, 4 &lt; 8 gives true. With tab
        /// operands at 8 and 12 it gives false. A non-local operand counts as -1, so a non-local
        /// tab operand makes any local operand at offset 0 or more pass.
        /// </summary>
        public bool OperandBitAddressGTAnyTabOperand(IIdent opInQuestion)
        {
            bool result = true;

            if (InTab())
            {
                result = false;


                var i = GetOperandLocalOffset(opInQuestion);
                foreach (var tabOp in m_tabOperandsSeen)
                {
                    if (GetOperandLocalOffset(tabOp ) < i)
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        public void AddUglyUserBit(IFLDTreeReference uub)
        {
            if (!m_uglyUserBits.Contains(uub))
                m_uglyUserBits.Add(uub);
        }

        /// <summary>
        /// Resolves a label definition against the most recent pending conditional jump target
        /// only. The label must be the top of m_SPBNBJumpRefs and not already resolved. It then
        /// moves into m_internalJumpRefs and is popped from the pending stack. For example, with
        /// pending targets M1 and then M2, defining M2 returns true and leaves M1 pending. Defining
        /// M1 while M2 is still on top returns false. So conditional jumps must close
        /// innermost-first.
        /// </summary>
        public bool AddJumpLabelDefinition(string strLabelDef)
        {
            bool result = false;
            if (m_SPBNBJumpRefs.Count != 0 && strLabelDef == m_SPBNBJumpRefs.Peek() &&
                !m_internalJumpRefs.Contains(strLabelDef))
            {
                m_internalJumpRefs.Push(strLabelDef);
                m_SPBNBJumpRefs.Pop();
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Records a jump target. It returns false for a node without an operand label, a repeated
        /// pending SPB/SPBN target, or an SPB/SPBN to a label already resolved. A jump to the
        /// network's own label is accepted without recording.
        /// </summary>
        public bool AddJumpLabelReference(IFLDNode nodeIn, bool isSPBNBJump)
        {
            if (nodeIn == null)
                throw new ArgumentNullException(nameof(nodeIn));
            // Starts true, so a jump to the network's own label falls through every check and is
            // accepted without being recorded anywhere.
            bool result = true;

            if (!nodeIn.HasOpLabel)
            {
                result = false;
            }
            else
            {
                var jmpdest = nodeIn.OpLabel;

                if (jmpdest != m_networkLabelName)
                {
                    // A target that is already waiting for its definition cannot be referenced
                    // again by any kind of jump.
                    if (m_SPBNBJumpRefs.Contains(jmpdest))
                    {
                        result = false;
                    }
                    else
                    {
                        if (isSPBNBJump)
                        {
                            // A conditional jump to a label that AddJumpLabelDefinition has
                            // already resolved is rejected, because that label was defined before
                            // this jump.
                            if (m_internalJumpRefs.Contains(jmpdest))
                            {
                                result = false;
                            }
                            else
                            {
                                // The target waits on the stack until its definition arrives
                                // through AddJumpLabelDefinition.
                                m_SPBNBJumpRefs.Push(jmpdest);
                                // Marks an internal label as used. ToTree fails if any internal
                                // label is still false at the end.
                                if (m_internalLabels.ContainsKey(jmpdest))
                                {
                                    m_internalLabels[jmpdest] = true;
                                }
                            }
                        }
                        else
                        {
                            // Other jumps are only collected, once per target, and are not matched
                            // against definitions here.
                            if (!m_labelJumpRefs.Contains(jmpdest))
                                m_labelJumpRefs.Add(jmpdest);
                        }
                    }
                }
            }

            return result;
        }

        public bool Result
        {
            set => m_result = value;
            get => m_result;
        }

        /// <summary>
        /// Set by InitLStackSizeReservedByUser when ToTree starts.
        /// </summary>
        public int LCache => m_LCache;

        /// <summary>
        /// The list is created on the first read and then reused, so callers can add to it
        /// directly.
        /// </summary>
        public IList<int> Flipflop2ndOperatorInstructionIndexes => m_Flipflop2ndOperatorInstructionIndexes ??
                                                                   (m_Flipflop2ndOperatorInstructionIndexes =
                                                                       new List<int>());

        #region debug methods

        public void DebugWriteComment(string comment)
        {
            
        }

        void IFLDAwlToTree.DebugWriteEnter(string method)
        {
        }

        /// <summary>
        /// Conditional("LOG_TREE_INSERTS") removes direct calls unless that symbol is defined. The
        /// body is empty either way, as are the other logging hooks below.
        /// </summary>
        [Conditional("LOG_TREE_INSERTS")]
        public void DebugWriteEnter(string method)
        {
        }

        void IFLDAwlToTree.DebugWriteExit(string method)
        {
        }

        [Conditional("LOG_TREE_INSERTS")]
        public void DebugWriteExit(string method)
        {
        }

        [Conditional("LOG_TREE_INSERTS")]
        public void DumpCallStack(int startIndex, string endLine, string startLine, string decoratorString)
        {
        }

        #endregion debug methods


        /// <summary>
        /// 
        /// </summary>
        /// <param name="net"></param>
        /// <param name="awlStatementCompiler"></param>
        public AwlToTree(IFLDNet net, IAwlStatementCompiler awlStatementCompiler) : base(net)
        {
            // Set before the null check, so even an instance built with a null net can call its
            // interface implementations through m_tree.
            m_tree = this;

            // Constructor tests are being performed with a null value.
            if (net != null)
            {
                // These static initializers of AwlInstruction and AwlToken run before any
                // AwlInstruction is created further down in this constructor.
                AwlInstruction.InitSrcDestHash();
                AwlToken.InitAwlOpToOpRange();

                m_grammar = new AwlGrammar(this);
                // These collections are created only for a non-null net. With a null net every
                // collection field stays null, and the members that use them cannot be called.
                m_levelStack = new Stack<IFLDAwlNode>();
                m_tabOperandsSeen = new Stack<IIdent>();

                m_appendPointLimit = new Stack<IFLDAwlNode>();

                m_fbfcParamQueue = new AwlQueueStack();

                m_internalJumpRefs = new Stack<string>();
                m_SPBNBJumpRefs = new Stack<string>();
                m_labelJumpRefs = new List<string>();
                m_internalLabels = new Dictionary<string, bool>();

                if (m_awlTokenTypeToTreeOpMap == null)
                {
                    m_awlTokenTypeToTreeOpMap = new AwlTokenTypeToTreeOp();
                }

                m_lBits = new List<IFLDTreeReference>();
                m_constRefs = new List<IFLDTreeReference>();
                m_uglyUserBits = new List<IFLDTreeReference>();

                m_StatementList = new List<IAwlStatement>();

                // The tree starts empty. NodeToTree sets the root when the first node is inserted.
                Root = null;
                // The instruction lists exist only when the net has a compile unit. Without one,
                // m_InstructionList stays null, InstructionCount is 0 and ToTree returns false
                // without parsing.
                if (net.Dependency.CompileUnit != null)
                {
                    m_InstructionList = new List<AwlInstruction>();
                    m_InstructionStatementList = new List<IAwlStatement>();
                    // When no compiler is passed in, the compile unit's own compiler is used. If
                    // that is also null, the lists stay empty.
                    if (awlStatementCompiler == null)
                        awlStatementCompiler = net.Dependency.CompileUnit.GetAwlCompiler();

                    if (awlStatementCompiler != null)
                    {
                        // Counts positions in the full statement array, starting at 0, and gives
                        // each AwlInstruction its index.
                        int iKeepPosition = 0;


                        // All three lists are filled in the same order, so at this point position
                        // i in each refers to the same statement. ToTree later removes comment
                        // instructions from the two instruction lists only, and the index
                        // conversion methods translate between the two numberings.
                        foreach (IAwlStatementInternal itor in awlStatementCompiler.StatementArray)
                        {
                            m_StatementList.Add(itor); // used for bracket checks, too.
                            m_InstructionStatementList.Add(itor);
                            m_InstructionList.Add(new AwlInstruction(m_tree, itor, iKeepPosition++));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs only in DEBUG builds. It detects an NUnit host from the entry assembly name, and
        /// outside the NUnit console it reads four machine-level environment variables. Each value
        /// that is missing or does not parse leaves its default: -1 for the two indices and false
        /// for the two flags. For example, InstId set to "12" makes DumpToken break at instruction
        /// 12.
        /// </summary>
        [Conditional("DEBUG")]
        private void InitStatus()
        {
            
            // GetEntryAssembly can return null, for example when the process was not started from
            // a managed entry point. The NUnit detection is then skipped.
            Assembly thisProcess = Assembly.GetEntryAssembly();
            if (thisProcess != null)
            {
                string processName = thisProcess.FullName;
                if (processName.IndexOf("nunit", StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    m_InNUnit = true;
                    m_InNUnitConsole = processName.IndexOf("console", StringComparison.InvariantCultureIgnoreCase) >= 0;
                }
            }

            // Under the NUnit console no variables are read, so the break index, node id and both
            // flags keep their field defaults.
            if (!InNUnitConsole)
            {
                int instId = -1;
                int nodeId = -1;
                bool showDebugInfo = false;
                bool BreakOnGrammarFalse = false;

                try
                {
                    string instIdString = Environment.GetEnvironmentVariable("InstId", EnvironmentVariableTarget.Machine);
                    // GetEnvironmentVariable returns null when the variable is not set. Parsing is
                    // attempted only for a value that exists.
                    if (instIdString != null)
                        instId = int.Parse(instIdString);
                }
                catch (FormatException)
                {
                    instId = -1;
                }
                catch (OverflowException)
                {
                    instId = -1;
                }

                try
                {
                    string nodeIdString = Environment.GetEnvironmentVariable("NodeId", EnvironmentVariableTarget.Machine);
                    if (nodeIdString != null)
                        nodeId = int.Parse(nodeIdString);
                }
                catch (FormatException)
                {
                    nodeId = -1;
                }
                catch (OverflowException)
                {
                    nodeId = -1;
                }

                try
                {
                    string breakString = Environment.GetEnvironmentVariable("BreakOnGrammarFalse", EnvironmentVariableTarget.Machine);
                    if (breakString != null)
                        BreakOnGrammarFalse = bool.Parse(breakString);
                }
                catch (FormatException)
                {
                    BreakOnGrammarFalse = false;
                }
                catch (OverflowException)
                {
                    BreakOnGrammarFalse = false;
                }

                try
                {
                    string showString = Environment.GetEnvironmentVariable("ShowDebugOutput", EnvironmentVariableTarget.Machine);
                    if (showString != null)
                        showDebugInfo = bool.Parse(showString);
                }
                catch (FormatException)
                {
                    showDebugInfo = false;
                }
                catch (OverflowException)
                {
                    showDebugInfo = false;
                }

                ShowDebugInfo = showDebugInfo;
                m_BreakOnGrammarFalse = BreakOnGrammarFalse;
                m_breakOnInstructionIndex = instId;
                BreakOnNodeId = nodeId;
            }
        }

        public override string DebugXmlTree =>
            TreeSerializer.WriteDebugXmlToString(this, false, false, true, false);

        /// <summary>
        /// Runs only in DEBUG builds, writes nothing under the NUnit console, and writes only when
        /// ShowDebugInfo is set.
        /// </summary>
        [Conditional("DEBUG")]
        public void DebugWriteLine(string strToWrite)
        {
            if (!InNUnitConsole && m_ShowDebugInfo)
            {
                System.Diagnostics.Debug.WriteLine(strToWrite);
            }
        }


        public void AddLBit(IFLDTreeReference lbit)
        {
            if (lbit != null && !m_lBits.Contains(lbit))
                m_lBits.Add(lbit);
        }


        public void AddConstant(IFLDTreeReference constant)
        {
            if (constant != null && !m_constRefs.Contains(constant))
                m_constRefs.Add(constant);
        }


        /// <summary>
        /// Appends a placeholder node. ConvertNopNodesWithIdentToDrawingLayerContacts may later
        /// turn it into a drawn contact.
        /// </summary>
        public bool AppendNopNode()
        {
            return AppendNode(CreateNewNode(TreeOp.Nop, AwlOperator.Nop));
        }

        public bool PrependNopNode()
        {
            var node = CreateNewNode(TreeOp.Nop, AwlOperator.Nop);
            return PrependNode(node);
        }


        /// <summary>
        /// The contact uses the Nop operator and goes straight onto the drawing layer.
        /// </summary>
        public bool AppendDrawingLayerContact()
        {
            IFLDAwlNode node = CreateNewNode(TreeOp.Contact, AwlOperator.Nop);
            node.Layer = new Layer(ElementLayer.Draw);

            return AppendNode(node);
        }


        /// <summary>
        /// Wraps the cursor in a Tab node that carries the current node's operand, when it has one.
        /// This needs a current node. Because the Tab is inserted as a parent, it becomes the
        /// cursor, so the following tab operands are appended beneath it.
        /// </summary>
        public bool InsertTabNode()
        {
            IFLDAwlNode node = CreateNewNode(TreeOp.Tab, AwlOperator.Nop);
            if (node != null && (CurrentNode.HasOperand))
                node.TreeReference = CurrentNode.TreeReference;

            return InsertNodeAsParent(node);
        }


        /// <summary>
        /// Tab operands are appended as sons. NodeToTree then drops their Part-tagged statements.
        /// </summary>
        public bool AppendTabOperand(IFLDTreeReference tabOp, AwlOperator opr)
        {
            return AppendNode(CreateNewNode(TreeOp.TabOperand, tabOp, opr));
        }


        /// <summary>
        /// The coil becomes the parent of the current logic and the new cursor.
        /// </summary>
        public bool InsertCoil(IFLDTreeReference operand)
        {
            return InsertNodeAsParent(CreateNewNode(TreeOp.Coil, operand, AwlOperator.A));
        }


        /// <summary>
        /// Appends the coil as a son and leaves the cursor unchanged.
        /// </summary>
        public bool AppendCoil(TreeReference operand)
        {
            return AppendNode(CreateNewNode(TreeOp.Coil, operand, AwlOperator.A));
        }


        public bool AppendOrNode()
        {
            return AppendNode(TreeOp.Or, AwlOperator.O);
        }


        public bool AppendXorNode()
        {
            return AppendNode(TreeOp.Xor, AwlOperator.X);
        }


        public bool AppendAndNode()
        {
            return AppendNode(TreeOp.And, AwlOperator.A);
        }


        /// <summary>
        /// Appends the current token's node. It returns false when there is no current token or
        /// node.
        /// </summary>
        public bool AppendNode()
        {
            return AppendNode(CurrentNode);
        }


        public bool AppendNode(TreeOp op, AwlOperator opr)
        {
            IFLDAwlNode newNode = CreateNewNode(op, opr);

            if (newNode == null)
                return false;
            return AppendNode(newNode);
        }

        /// <summary>
        /// The reference is set after the node is created, so the node's constructor only sees the
        /// operator.
        /// </summary>
        public bool AppendContact(IFLDTreeReference refer, AwlOperator opr)
        {
            IFLDAwlNode newNode = CreateNewNode(TreeOp.Contact, opr);
            if (newNode == null)
                return false;
            newNode.TreeReference = refer;
            return AppendNode(newNode);
        }


        public bool AppendNode(IFLDAwlNode node)
        {
            if (node == null)
                return false;
            return NodeToTree(node, eNodeInsertType.AppendSon);
        }

        /// <summary>
        /// After the append, the cursor moves to LastNode. On success that is the appended node. If
        /// the node was the cursor itself or failed the insertion checks, the cursor moves to
        /// whatever node was inserted last.
        /// </summary>
        public bool AppendToNodeParent(IFLDAwlNode node)
        {
            if (node == null)
                return false;

            var result = NodeToTree(node, eNodeInsertType.AppendSon);
            AppendPoint = m_lastNode;
            return result;
        }


        public bool PrependNode(IFLDAwlNode node)
        {
            if (node == null)
                return false;
            return NodeToTree(node, eNodeInsertType.PrependSon);
        }


        /// <summary>
        /// Builds a fresh node and puts it above the cursor. On success that node becomes the
        /// cursor.
        /// </summary>
        public bool InsertNodeAsParent(TreeOp op, AwlOperator opr)
        {
            IFLDAwlNode node = CreateNewNode(op, opr);
            return NodeToTree(node, eNodeInsertType.InsertAsParent);
        }
        public bool InsertNodeAsParent(IFLDAwlNode nodeToInsert)
        {
            return NodeToTree(nodeToInsert, eNodeInsertType.InsertAsParent);
        }



        public bool InsertAndNode()
        {
            return NodeToTree(CreateNewNode(TreeOp.And, AwlOperator.A), eNodeInsertType.InsertAsParent);
        }


        public bool InsertOrNode()
        {
            return NodeToTree(CreateNewNode(TreeOp.Or, AwlOperator.O), eNodeInsertType.InsertAsParent);
        }


        public bool InsertXorNode()
        {
            return NodeToTree(CreateNewNode(TreeOp.Xor, AwlOperator.X), eNodeInsertType.InsertAsParent);
        }


        /// <summary>
        /// With multiple coils, or while the cursor is a Tab, the coil is appended as a son and the
        /// cursor moves to it only if the append succeeds. Otherwise it is inserted as a parent,
        /// and NodeToTree moves the cursor. In both cases a successful call leaves the cursor on
        /// the coil.
        /// </summary>
        public bool InsertCoil(bool multicoil)
        {
            if (multicoil || (AppendPoint != null && AppendPoint.IsTreeTab))
            {
                bool result = NodeToTree(CurrentNode, eNodeInsertType.AppendSon);
                if (result)
                    AppendPoint = LastNode;
                return result;
            }

            return NodeToTree(CurrentNode, eNodeInsertType.InsertAsParent);
        }


        public bool InsertNodeAsParent()
        {
            return NodeToTree(CurrentNode, eNodeInsertType.InsertAsParent);
        }


        /// <summary>
        /// Handles the plain and negated And, Or, Xor forms, including their tab operand variants.
        /// Any other token type returns false and leaves the tree and token alone. A node without
        /// an operand is a status-bit check and is retyped from the instruction's condition. A node
        /// with an operand becomes a contact and must pass ValidateOperand. The node is then
        /// appended and the token advances. The steps short-circuit, so a failure leaves the token
        /// where it was.
        /// </summary>
        public bool ValidateAndCreateContact()
        {
            IFLDAwlNode node = CurrentNode;
            var result = false;

            switch (m_currentToken.Type)
            {
                case AwlTokenType.ON:
                case AwlTokenType.UN:
                case AwlTokenType.XN:
                case AwlTokenType.TABopndUN:
                case AwlTokenType.TABopndON:
                case AwlTokenType.TABopndXN:
                    // The negated forms set Negated before the null check and before validation. A
                    // contact that is later rejected therefore keeps the flag.
                    node.Negated = true; // All types get negated
                    break;
                case AwlTokenType.O:
                case AwlTokenType.U:
                case AwlTokenType.X:
                case AwlTokenType.TABopndU:
                case AwlTokenType.TABopndO:
                case AwlTokenType.TABopndX:
                    break;
                default:
                    return result;
            }

            if (null == node)
                result = false;
            else
            {
                // Without an operand the instruction tests a condition flag. For example, a
                // statement with condition OV becomes an Ovl node with the OvFlag gate. Every
                // branch here reports success.
                if (!node.HasOperand)
                {
                    result = true;
                    switch (CurrentToken.Instruction.StatementCondition)
                    {
                        case Condition.OS:
                            node.Operation = TreeOp.Ovs;
                            node.GateType = GateTypeInternal.OsFlag;
                            break;
                        case Condition.OV:
                            node.Operation = TreeOp.Ovl;
                            node.GateType = GateTypeInternal.OvFlag;
                            break;
                        case Condition.UO:
                            node.Operation = TreeOp.Uo;
                            node.GateType = GateTypeInternal.UoFlag;
                            break;
                        case Condition.BR:
                            node.Operation = TreeOp.Bie;
                            node.GateType = GateTypeInternal.BrFlag;
                            break;
                        case Condition.UC_GT:
                            node.Operation = TreeOp.Gt;
                            node.GateType = GateTypeInternal.GtFlag;
                            break;
                        case Condition.UC_LT:
                            node.Operation = TreeOp.Lt;
                            node.GateType = GateTypeInternal.LtFlag;
                            break;
                        case Condition.UC_NE:
                            node.Operation = TreeOp.Ne;
                            node.GateType = GateTypeInternal.NeFlag;
                            break;
                        case Condition.UC_EQ:
                            node.Operation = TreeOp.Eq;
                            node.GateType = GateTypeInternal.EqFlag;
                            break;
                        case Condition.UC_GE:
                            node.Operation = TreeOp.Ge;
                            node.GateType = GateTypeInternal.GeFlag;
                            break;
                        case Condition.UC_LE:
                            node.Operation = TreeOp.Le;
                            node.GateType = GateTypeInternal.LeFlag;
                            break;
                        default:
                            // An unmatched condition on a plain contact only moves the node onto
                            // the drawing layer. The layer is created if missing, otherwise its
                            // layer value is overwritten.
                            if (node.GateType == GateTypeInternal.Contact)
                            {
                                if (null == node.Layer)
                                    node.Layer = new Layer(ElementLayer.Draw);
                                else
                                    node.Layer.ElementLayer = ElementLayer.Draw;
                            }

                            break;
                    }
                }
                else
                {
                    // Tab operands keep their operation so the node stays tied to its tab.
                    // Everything else becomes a contact before validation.
                    if (node.Operation != TreeOp.TabOperand)
                        node.Operation = TreeOp.Contact;
                    result = ValidateOperand(node);
                }
            }

            if (result)
                result = AppendNode(node);
            if (result)
                result = CurrentToken.GetNextToken();

            return result;
        }

        /// <summary>
        /// Searches forward for the next instruction that uses the tab operand.
        /// </summary>
        /// <returns>True if there is a subsequent Tab operand.  False if the procedure is done processing the network.</returns>
        public bool FindNextTabOp(IIdent tabOperand)
        {
            if (IsDone()) 
                return false;

            // The scan starts at the list position equal to the current token's instruction index,
            // so the current instruction is tested first. The first instruction that references
            // the operand decides the answer: TAD gives false, anything else gives true. A null
            // operand, or no later reference, also gives false.
            int i = CurrentToken.InstructionIndex;

            if (tabOperand != null)
            {
                while (i < InstructionCount)
                {
                    AwlInstruction instr = GetInstruction(i++);
                    if (instr != null)
                    {
                        if (instr.Reference != null && tabOperand == instr.Reference.Operand)
                        {
                            if (instr.Operation == AwlOperator.TAD)
                                return false;
                            {
                                return true;
                            }

                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Determines if AWL is "done" hitting all of the nodes
        /// </summary>
        /// <returns>Returns true if AWL is "done" hitting all of the nodes.</returns>
        public bool IsDone()
        {
            // A missing token counts as done, so IsDone is true before ToTree has set its start
            // token.
            if (m_currentToken == null)
            {
                return true;
            }

            // The start token has index -1 and is not done. With 3 instructions, index 3 is the
            // first index that counts as done.
            return (m_currentToken.InstructionIndex >= m_InstructionList.Count);
        }

        /// <summary>
        /// Maps a tree operation to its node class. Comparisons show the split: Eq, a flag test, is
        /// a Leaf, while EqInt, EqDint and EqReal are SLeaf. Arithmetic, conversion, timer, counter
        /// and call operations are Box. Any operation not listed gives None.
        /// </summary>
        public AwlNodeTypes TreeOpToBoxType(TreeOp op)
        {
            switch (op)
            {
                case TreeOp.Root:
                    return AwlNodeTypes.Root;
                case TreeOp.Uroot:
                    return AwlNodeTypes.URoot;
                case TreeOp.RloNeg:
                case TreeOp.RloPos:
                case TreeOp.And:
                case TreeOp.Or:
                case TreeOp.Xor:
                case TreeOp.Tab:
                case TreeOp.Nop:
                case TreeOp.Connector:
                    return AwlNodeTypes.Node;
                case TreeOp.Contact:
                case TreeOp.Eq:
                case TreeOp.Ge:
                case TreeOp.Le:
                case TreeOp.Lt:
                case TreeOp.Gt:
                case TreeOp.Ne:
                case TreeOp.Ovl:
                case TreeOp.Ovs:
                case TreeOp.Uo:
                case TreeOp.Bie:
                    return AwlNodeTypes.Leaf;
                case TreeOp.TrigPos:
                case TreeOp.TrigNeg:
                case TreeOp.GtInt:
                case TreeOp.LtInt:
                case TreeOp.NeInt:
                case TreeOp.EqInt:
                case TreeOp.GeInt:
                case TreeOp.LeInt:
                case TreeOp.GtReal:
                case TreeOp.LtReal:
                case TreeOp.NeReal:
                case TreeOp.EqReal:
                case TreeOp.GeReal:
                case TreeOp.LeReal:
                case TreeOp.GtDint:
                case TreeOp.LtDint:
                case TreeOp.NeDint:
                case TreeOp.EqDint:
                case TreeOp.GeDint:
                case TreeOp.LeDint:
                    return AwlNodeTypes.SLeaf;
                case TreeOp.CoilSc:
                case TreeOp.CoilSi:
                case TreeOp.CoilSv:
                case TreeOp.CoilSe:
                case TreeOp.CoilSs:
                case TreeOp.CoilSa:
                    return AwlNodeTypes.Scoil;
                case TreeOp.Coil:
                case TreeOp.CoilS:
                case TreeOp.CoilR:
                case TreeOp.CoilSave:
                case TreeOp.OpenDB:
                case TreeOp.OpenDI:
                case TreeOp.CoilCall:
                case TreeOp.CoilCu:
                case TreeOp.CoilCd:
                case TreeOp.CoilJmpn:
                case TreeOp.CoilJmp:
                case TreeOp.CoilMcron:
                case TreeOp.CoilMcroff:
                case TreeOp.CoilMcrdeactivate:
                case TreeOp.CoilMcractivate:
                case TreeOp.CoilRet:
                    return AwlNodeTypes.Coil;
                case TreeOp.Sr:
                case TreeOp.Rs:
                case TreeOp.Si:
                case TreeOp.Sv:
                case TreeOp.Se:
                case TreeOp.Ss:
                case TreeOp.Sa:
                case TreeOp.Cud:
                case TreeOp.Cu:
                case TreeOp.Cd:
                case TreeOp.Mov:
                case TreeOp.AddInt:
                case TreeOp.AddDint:
                case TreeOp.AddReal:
                case TreeOp.SubInt:
                case TreeOp.SubDint:
                case TreeOp.SubReal:
                case TreeOp.MultInt:
                case TreeOp.MultDint:
                case TreeOp.MultReal:
                case TreeOp.DivInt:
                case TreeOp.DivDint:
                case TreeOp.DivReal:
                case TreeOp.ModDint:
                case TreeOp.ShlWord:
                case TreeOp.ShlDword:
                case TreeOp.ShrWord:
                case TreeOp.ShrDword:
                case TreeOp.ShrsWord:
                case TreeOp.ShrsDword:
                case TreeOp.RolDword:
                case TreeOp.RorDword:
                case TreeOp.WandWord:
                case TreeOp.WandDword:
                case TreeOp.WorWord:
                case TreeOp.WorDword:
                case TreeOp.WxorWord:
                case TreeOp.WxorDword:
                case TreeOp.Sin:
                case TreeOp.Cos:
                case TreeOp.Tan:
                case TreeOp.Asin:
                case TreeOp.Acos:
                case TreeOp.Atan:
                case TreeOp.AbsReal:
                case TreeOp.Sqr:
                case TreeOp.Sqrt:
                case TreeOp.Ln:
                case TreeOp.Log:
                case TreeOp.Exp:
                case TreeOp.InvInt:
                case TreeOp.InvDint:
                case TreeOp.NegInt:
                case TreeOp.NegDint:
                case TreeOp.NegReal:
                case TreeOp.BcdToInt:
                case TreeOp.BcdToDint:
                case TreeOp.IntToBcd:
                case TreeOp.DintToBcd:
                case TreeOp.DintToReal:
                case TreeOp.IntToDint:
                case TreeOp.Round:
                case TreeOp.Trunc:
                case TreeOp.Ceil:
                case TreeOp.Floor:
                case TreeOp.BoxCallFb:
                case TreeOp.BoxCallFc:
                case TreeOp.BoxCallSfb:
                case TreeOp.BoxCallSfc:
                    return AwlNodeTypes.Box;
                default:
                    return AwlNodeTypes.None;
            }
        }


        /// <summary>
        /// Only contacts, result-of-logic nodes, connectors and the three basic coils are checked,
        /// and every other operation passes. Without an operand the node passes. With one, the
        /// operand must be valid or a valueless symbol. A connector on an instruction whose operand
        /// is local is still rejected.
        /// </summary>
        public bool ValidateOperand(IFLDAwlNode nodeIn)
        {
            if (nodeIn == null)
                throw new ArgumentNullException(nameof(nodeIn));
            switch (nodeIn.Operation)
            {
                case TreeOp.Contact:
                case TreeOp.RloPos:
                case TreeOp.RloNeg:
                case TreeOp.Connector:
                case TreeOp.Coil:
                case TreeOp.CoilS:
                case TreeOp.CoilR:
                    if (!nodeIn.HasOperand)
                        return true;
                    else if (((IIdent) nodeIn.TreeReference.Operand).IsValid() || (nodeIn.TreeReference.Operand.IdentState == IdentState.ValuelessSymbol))
                    {
                        if (CurrentToken.Instruction.IsOperandLocal && TreeOp.Connector == nodeIn.Operation)
                            return false;
                        else
                            return true;
                    }
                    else
                    {
                        return false;
                    }
                default:
                    return true;
            }
        }


        /// <summary>
        /// A reference with an operand becomes a contact using the Nop operator. A null or empty
        /// reference becomes a Nop placeholder, so each parameter still takes a slot in the tree.
        /// The result of AppendNode is not passed back.
        /// </summary>
        public void AppendParamAsContact(IFLDTreeReference refer)
        {
            IFLDAwlNode node;

            if (refer != null && (refer.Operand != null))
            {
                node = new AwlNode(this, TreeOp.Contact, AwlOperator.Nop);
                node.TreeReference = refer;
            }
            else
            {
                node = new AwlNode(this, TreeOp.Nop, AwlOperator.Nop);
            }

            AppendNode(node);
        }


        /// <summary>
        /// Same choice as AppendParamAsContact, but the node goes in front of the cursor's existing
        /// sons.
        /// </summary>
        public void PrependParamAsContact(IFLDTreeReference refer)
        {
            IFLDAwlNode node;

            if (refer != null && (refer.Operand != null))
            {
                node = new AwlNode(this, TreeOp.Contact, AwlOperator.Nop);
                node.TreeReference = refer;
            }
            else
            {
                node = new AwlNode(this, TreeOp.Nop, AwlOperator.Nop);
            }

            PrependNode(node);
        }


        /// <summary>
        /// Only the upper bound is checked. A negative index reaches the List indexer, which throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public AwlInstruction GetInstruction(int instructionIndex)
        {
            if (instructionIndex < m_InstructionList.Count)
                return m_InstructionList[instructionIndex];
            return null;
        }


        /// <summary>
        /// The test shape passed to the bracket searches to say which instructions count as a hit.
        /// </summary>
        internal delegate bool testOperator(AwlOperator op);


        internal bool IsCall(AwlOperator op)
        {
            return op == AwlOperator.Call;
        }


        public bool IsCloseBracket(AwlOperator op)
        {
            return op == AwlOperator.NestedClose;
        }


        /// <summary>
        /// Six operators open a bracket, and NestedClose is the only one that closes one. The
        /// searches below therefore treat every one of these openers as balanced by NestedClose.
        /// </summary>
        public bool IsOpenBracket(AwlOperator op)
        {
            bool fisOpenBracket = (AwlOperator.AndNested == op || AwlOperator.OrNested == op ||
                                   AwlOperator.XorNested == op ||
                                   AwlOperator.SolidBraceOpen == op || AwlOperator.ORBoxBegin == op ||
                                   AwlOperator.XORBoxBegin == op);
            return fisOpenBracket;
        }

        /// <summary>
        /// Determines if an instruction is the first of its network or there are only comment lines ahead of it
        /// </summary>
        /// <param name="instruction">the first instruction of a statement</param>
        internal bool IsFirstNonBlankInstructionInNet(AwlInstruction instruction, List<AwlInstruction> ignoreLines)
        {
            // Walks every earlier position. Each one must belong to an ignored line whose
            // operation is Comment2. For example, with Comment2 at 0 and Comment1 at 1, an
            // instruction at 2 is not first, because position 1 is a Comment1 line. Since ToTree
            // passes only the lines collected so far, all of them lie before this instruction.
            var instrIndex = instruction.InstructionIndex;
            const bool result = true;
            if (0 == instrIndex)
                return result;
            for (var i = 0; i < instrIndex; i++)
            {
                var ignorelineMatch = false;
                foreach (var ignoreline in ignoreLines)
                {
                    if (ignoreline.InstructionIndex == i)
                    {
                        ignorelineMatch = ignoreline.Operation == AwlOperator.Comment2;
                        break;
                    }
                }

                if (!ignorelineMatch)
                    return false;
            }

            return result;
        }

        /// <summary>
        /// Scans forward from the instruction after initIdx, starting at the current bracket depth.
        /// Each opener raises the depth. A close at the starting depth ends the enclosing bracket
        /// and stops the search with false. The match test runs before the bracket tests, so hits
        /// inside nested brackets also count. For example, at depth 1, "U(" then "CALL" goes to
        /// depth 2 and then matches, giving true.
        /// </summary>
        internal bool SearchForwardInParentheses(int initIdx, testOperator Matches, out int idx)
        {
            int nestLevel = LevelStackCount;
            int iMax = m_InstructionList.Count;
            idx = initIdx + 1;
            while (idx < iMax)
            {
                AwlInstruction curInstr = m_InstructionList[idx];
                if (Matches(curInstr.Operation))
                    return true;
                if (IsOpenBracket(curInstr.Operation))
                {
                    nestLevel++;
                    idx++;
                    continue;
                }

                if (IsCloseBracket(curInstr.Operation))
                {
                    if (nestLevel == LevelStackCount)
                        break;
                    nestLevel--;
                }

                idx++;
            }

            return false;
        }

        /// <summary>
        /// The backward mirror of the forward search. A close seen while walking back goes one
        /// level deeper, and an opener at the starting level is the bracket that encloses initIdx,
        /// so the search stops there. For example, starting at level 1, a NestedClose and then a
        /// CALL going backward finds the call and returns true.
        /// </summary>
        internal bool SearchBackwardInParentheses(int initIdx, int initStackLevel, testOperator Matches, out int idx)
        {
            int nestLevel = initStackLevel;
            int iMin = 0;
            idx = initIdx - 1;
            while (idx >= iMin)
            {
                AwlInstruction curInstr = m_InstructionList[idx];
                if (Matches(curInstr.Operation))
                    return true;
                if (IsCloseBracket(curInstr.Operation))
                {
                    nestLevel--;
                }

                if (IsOpenBracket(curInstr.Operation))
                {
                    if (nestLevel == initStackLevel)
                        break;
                    nestLevel++;
                }

                idx--;
            }

            return false;
        }

        /// <summary>
        /// Reports whether a call appears after initIdx before the enclosing bracket closes. The
        /// position of the call is thrown away.
        /// </summary>
        public bool OpenParenthesisWrapsCall(int initIdx)
        {
            int idx;
            return (SearchForwardInParentheses(initIdx, IsCall, out idx));
        }

        /// <summary>
        /// Reports whether a call appears before initIdx within the enclosing bracket, starting
        /// from the current bracket depth.
        /// </summary>
        public bool CloseParenthesisWrapsCall(int initIdx)
        {
            int idx;
            int levelStackCount = LevelStackCount;
            return (SearchBackwardInParentheses(initIdx, levelStackCount, IsCall, out idx));
        }


        /// <summary>
        /// Returns -1 for a statement that is not an instruction, such as a comment removed by
        /// ToTree.
        /// </summary>
        public int GetStatementInstructionIndex(IAwlStatement statement)
        {
            return m_InstructionStatementList.IndexOf(statement);
        }

        /// <summary>
        /// Just returns a statement at an index into the instruction list.
        /// </summary>
        /// <param name="instructionIndex">Index into the instruction list.</param>
        /// <returns>
        /// A mc7 statement at an instruction list index.  This can be useful for compiling tree elements to statements.
        /// </returns>
        public IAwlStatement GetInstructionStatement(int instructionIndex)
        {
            if (instructionIndex > -1 && instructionIndex < m_InstructionStatementList.Count)
            {
                return m_InstructionStatementList[instructionIndex];
            }

            return null;
        }

        public IAwlStatement GetStatement(int statementIndex)
        {
            if (statementIndex >= 0 && statementIndex < m_StatementList.Count)
            {
                return m_StatementList[statementIndex];
            }

            return null;
        }

        /// <summary>
        /// Maps a position in the instruction list back to the full statement list. For example,
        /// with statements [comment, U a, = b], ToTree leaves instructions [U a, = b], so
        /// instruction 1 maps to statement 2. Out of range gives -1.
        /// </summary>
        public int StatementIndexFromInstructionIndex(int instructionIndex)
        {
            int result = -1;

            if (instructionIndex >= 0 && instructionIndex < m_InstructionStatementList.Count)
            {
                IAwlStatement stmt = m_InstructionStatementList[instructionIndex];
                if (stmt != null)
                {
                    result = m_StatementList.IndexOf(stmt);
                }
            }

            return result;
        }


        /// <summary>
        /// Rewrites every node's debug-info indices from statement numbering to instruction
        /// numbering, node by node, through the static callback below.
        /// </summary>
        public void ConvertDIFromStatementIndexToInstructionIndex()
        {
            IteratorExtension.IterateNode(Root, ConvertNodeDIToInstructionIndexes, null, null);
        }


        /// <summary>
        /// Nodes that are not AwlNodes, or that do not belong to an IFLDAwlToTree, are skipped.
        /// Each of the five indices is translated. An index that pointed at a comment statement, or
        /// was already out of range, becomes -1. The callback returns true for every node.
        /// </summary>
        private static bool ConvertNodeDIToInstructionIndexes(IFLDNode nodeThis, params object[] extraData)
        {
            var node = nodeThis as IFLDAwlNode;

            if (node != null)
            {
                var tree = node.Tree as IFLDAwlToTree;
                if (tree != null)
                {
                    node.DIJumpIndex = tree.InstructionIndexFromStatementIndex(node.DIJumpIndex);
                    node.DIPartIndex = tree.InstructionIndexFromStatementIndex(node.DIPartIndex);
                    node.DIPart2Index = tree.InstructionIndexFromStatementIndex(node.DIPart2Index);
                    node.DINegationIndex = tree.InstructionIndexFromStatementIndex(node.DINegationIndex);
                    node.DIOperandIndex = tree.InstructionIndexFromStatementIndex(node.DIOperandIndex);
                }
            }

            return true;
        }


        /// <summary>
        /// Inverse of StatementIndexFromInstructionIndex. In the example there, statement 2 maps to
        /// instruction 1 and statement 0, the comment, maps to -1.
        /// </summary>
        public int InstructionIndexFromStatementIndex(int statementIndex)
        {
            int result = -1;

            if (statementIndex >= 0 && statementIndex < m_StatementList.Count)
            {
                IAwlStatement stmt = m_StatementList[statementIndex];
                if (stmt != null)
                {
                    result = m_InstructionStatementList.IndexOf(stmt);
                }
            }

            return result;
        }


        /// <summary>
        /// Gives the byte offset of an operand that lives in local data: a simple access in the
        /// local range, or an interface access in the temp section that has no access objects. Any
        /// other operand, or null, gives -1. OperandBitAddressGTAnyTabOperand compares these
        /// values.
        /// </summary>
        public int GetOperandLocalOffset(IIdent op)
        {
            if (op == null)
                return -1;
            if (op is ISimpleAccess)
            {
                if (((ISimpleAccess) op).Range == OperandRange.Local)
                    return (int) ((ISimpleAccess) op).AbsOffset;
            }
            else if (op is IInterfaceAccess && this.Net.Dependency.IdentInfo.TopSection((IInterfaceAccess) op) == Section.TempSect &&
                     ((IInterfaceAccess) op).AccessObjects == null)
                return (int) ((IInterfaceAccess) op).AbsOffset;
            return -1;
        }


        /// <summary>
        /// Requires a non-null root that is an IFLDAwlNode. Otherwise the cast throws.
        /// </summary>
        public void ZeroRefIds()
        {
            ((IFLDAwlNode) Root).ZeroRefId();
        }

        /// <summary>
        /// Checks the rules a node must meet before it enters the tree. A null node fails. A
        /// midline node whose label starts with an underscore fails. Jump, return and master
        /// control relay coils must not carry an operand, while special coils must carry one. Every
        /// other node passes. When this returns false, NodeToTree neither inserts the node nor
        /// updates LastNode.
        /// </summary>
        private bool CheckNodeBeforeInsertion(IFLDAwlNode node)
        {
            bool result = true;
            if (node != null)
                switch (node.NodeType)
                {
                    case AwlNodeTypes.SLeaf:
                        break;
                    case AwlNodeTypes.Leaf:
                    case AwlNodeTypes.Coil:
                        switch (node.Operation)
                        {
                            case TreeOp.MidOline:
                            case TreeOp.MidOlinen:
                                if (node.HasOpLabel && (node.OpLabel)[0] == '_')
                                    result = false;

                                break;
                            case TreeOp.CoilJmp:
                            case TreeOp.CoilJmpn:
                            case TreeOp.CoilRet:
                            case TreeOp.CoilMcron:
                            case TreeOp.CoilMcroff:
                            case TreeOp.CoilMcractivate:
                            case TreeOp.CoilMcrdeactivate:
                                if (node.HasOperand)
                                    result = false;
                                break;
                        }

                        break;
                    case AwlNodeTypes.Scoil:
                        if (!node.HasOperand)
                            result = false;
                        break;
                }
            else
                result = false;
            return result;
        }


        [Conditional("DEBUG")]
        private void SetDbgInsType(IFLDAwlNode node, string strType)
        {
            if (null != node)
                node.DbgInsType = strType;
        }


        /// <summary>
        /// An empty tree, or a root that is not an IFLDAwlNode, counts as nothing to remove.
        /// </summary>
        private bool RemoveUnnecessaryNodes()
        {
            if (Root == null)
                return true;
            if (!(Root is IFLDAwlNode))
                return true;
            return ((IFLDAwlNode) Root).RemoveUnnecessaryNodes();
        }

        /// <summary>
        /// All insertion helpers end here. Null gives false. Inserting the cursor itself gives true
        /// and changes nothing, not even LastNode. A new node gets an id when insertion counting is
        /// on, and a fresh part key if it has none, before the rule check. The insert type then
        /// decides where the node goes relative to the cursor.
        /// </summary>
        private bool NodeToTree(IFLDAwlNode node, eNodeInsertType insertType)
        {
            var result = false;

            if (node != null)
            {
                if (node == m_appendPoint)
                {
                    // Most commonly, the node was appended twice
                    return true;
                }

                if (UseInsertionCount)
                {
                    node.NodeId = GetNextNodeId();
                }

                if (node.PartKey == 0)
                {
                    node.PartKey = Net.NextUID();
                }

                if (CheckNodeBeforeInsertion(node))
                {
                    // Starts a new tree. A big-logic node becomes root and cursor. A leaf first
                    // gets a logic parent through InsertLogicParent, then hangs under the cursor
                    // if one exists, or else becomes root and cursor itself.
                    if (m_appendPoint == null || Root == null)
                    {
                        if (node.IsTreeBigLogic)
                        {
                            Root = node;
                            AppendPoint = node;
                        }
                        else
                        {
                            if (node.IsTreeLeaf)
                            {
                                node.InsertLogicParent();
                            }

                            if (m_appendPoint != null)
                            {
                                FLDNodeExtension.AppendSon(m_appendPoint, node);
                            }
                            else
                            {
                                Root = node;
                                AppendPoint = node;
                            }
                        }

                        result = true;
                    }
                    else
                    {
                        // Nodes are appended instead of wrapped under a Tab, under an append-point
                        // limit, or when a box arrives at the start of a bracket level. In every
                        // other case the node is inserted between the cursor and its parent.
                        // Either way the node becomes the cursor.
                        if (insertType == eNodeInsertType.InsertAsParent)
                        {
                            if (m_appendPoint.IsTreeTab)
                            {
                                FLDNodeExtension.AppendSon(m_appendPoint, node);
                            }
                            else if (m_appendPoint.IsAppendPointLimit)
                            {
                                FLDNodeExtension.AppendSon(m_appendPoint, node);
                            }
                            else if (0 < LevelStackCount && m_appendPoint == LevelStackTop && node.IsTreeBox)
                            {
                                FLDNodeExtension.AppendSon(m_appendPoint, node);
                            }
                            else
                            {
                                FLDNodeExtension.InsertParent(m_appendPoint, node);
                            }

                            result = true;
                            AppendPoint = node;
                        }
                        else if (insertType == eNodeInsertType.AppendSon)
                        {
                            // Only leaves can change the cursor before appending. Under a tab or
                            // box, logic leaves get a logic parent, inserted for trigger boxes and
                            // appended otherwise. Under a coil, the choice depends on whether the
                            // coil opened the current bracket level. Under big logic, the logic
                            // kind and negation are compared with the cursor's.
                            if (node.IsTreeLeaf)
                            {
                                if (m_appendPoint.IsTreeTab || m_appendPoint.IsTreeBox)
                                {
                                    if (node.IsTreeLogic)
                                    {
                                        if (m_appendPoint.IsTreeTriggerBox)
                                        {
                                            node.InsertLogicParent();
                                        }
                                        else
                                        {
                                            node.AppendLogicParent();
                                        }

                                        AppendPoint = LastNode;
                                    }
                                }
                                else if (m_appendPoint.IsTreeCoil)
                                {
                                    if (LevelStackTop == m_appendPoint)
                                    {
                                        node.AppendLogicParent();
                                    }
                                    else
                                    {
                                        node.InsertLogicParent();
                                    }

                                    AppendPoint = LastNode;
                                }
                                else if (m_appendPoint.IsTreeBigLogic)
                                {
                                    // The logic and negation comparison applies only when the
                                    // cursor already has sons. For the first son of a logic node,
                                    // only the check after this block applies.
                                    if (FLDNodeExtension.CountSons(m_appendPoint) != 0)
                                    {
                                        if (m_appendPoint.LogicAndNegationMatches(node))
                                        {
                                            if (m_appendPoint.Negated)
                                            {
                                                node.AppendLogicParent();
                                            }
                                        }
                                        else
                                        {
                                            if (0 < LevelStackCount && m_appendPoint == LevelStackTop)
                                            {
                                                node.AppendLogicParent();
                                                AppendPoint = LastNode;
                                            }
                                            else
                                            {
                                                if (m_appendPoint.IsTreeXO)
                                                {
                                                    // Additionally, we need to special case for XOR and ORs, because we want AND before we OR (or XOR)
                                                    node.AppendLogicParent();
                                                }
                                                else
                                                {
                                                    node.InsertLogicParent();
                                                }

                                                AppendPoint = LastNode;
                                            }
                                        }
                                    }

                                    // This check runs after the block above, on the cursor as it
                                    // is now. A logic mismatch, or a cursor that opened the
                                    // current bracket level, adds a logic parent and moves the
                                    // cursor to LastNode.
                                    if (!m_appendPoint.LogicMatches(node) || (0 < LevelStackCount && m_appendPoint == LevelStackTop))
                                    {
                                        node.AppendLogicParent();
                                        AppendPoint = LastNode;
                                    }
                                }
                            }

                            FLDNodeExtension.AppendSon(m_appendPoint, node);
                            result = true;
                        }
                        else if (insertType == eNodeInsertType.PrependSon)
                        {
                            FLDNodeExtension.PrependSon(m_appendPoint, node);
                            result = true;
                        }
                    }

                    // Tab operand and Nop nodes give up their Part-tagged statements here. This
                    // runs whenever the rule check passed, whether or not the insertion reported
                    // success.
                    if (node.IsTreeTabOperand || node.IsTreeNOP)
                    {
                            node.AwlStatements.RemoveTag(StatementsVectorType.Part);
                    }

                    // L-bit operands that are not on a tab or tab operand are recorded for later
                    // association with their leaf node, but only after a successful insertion.
                    if (result && node.TreeReference != null && node.TreeReference.IsLBit())
                    {
                        switch (node.Operation)
                        {
                            case TreeOp.Tab:
                            case TreeOp.TabOperand:
                                // Do nothing - those operators are legal
                                break;
                            default:
                                AddUglyUserBit(node.TreeReference);
                                break;
                        }
                    }

                    LastNode = node;
                }
            }

            return result;
        }


        /// <summary>
        /// Converts the network and returns true only if it can be shown as a diagram. The net
        /// language is STL while parsing and switches to FBD only on success, so after a failure it
        /// stays STL. Every path clears the temp operand stack before returning. The temp stack is
        /// also cleared on both early returns.
        /// </summary>
        public bool ToTree()
        {
            var result = false;
            Net.Language = ProgrammingLanguage.STL;

            InitLStackSizeReservedByUser();
            if (m_InstructionList != null && m_InstructionList.Count > 0)
            {
                // Tracks the largest UID seen across the first statement, every instruction, every
                // label reference and every operand reference. The net's UID counter is raised to
                // it later.
                var maxUid = 0;
                var firstInstruction = m_InstructionList[0];
                if (firstInstruction != null && firstInstruction.Statement != null)
                    maxUid = Math.Max(firstInstruction.Statement.UId, maxUid);
                
                // The start token sits at index -1, before the first instruction, so the first
                // GetNextToken moves onto instruction 0.
                var startToken = new AwlToken(this, -1);
                CurrentToken = startToken;

                // Parsing runs only for a net with no references and no labels yet. Any other net
                // leaves the result false.
                if (Net.References != null && Net.References.Count == 0 && Net.Labels != null && Net.Labels.Count == 0)
                {
                    NetworkLabel = null;

                    var i = 0;
                    var ignoreLines = new List<AwlInstruction>();
                    // Becomes true after the first non-comment instruction. Only a label on that
                    // first real instruction names the network.
                    var hasDescriptiveID = false;
                    foreach (var instruction in m_InstructionList)
                    {
                        if (null != instruction)
                        {
                            if (instruction.Operation == AwlOperator.Comment2 ||
                                (instruction.Operation == AwlOperator.Comment1))
                            {
                                // Comments are not information we want to see counted for the purposes of creating idents, so
                                //  we need to push them all in one list should we need to retrieve them to assign to instructions, later.
                                ignoreLines.Add(instruction);
                            }
                            else
                            {
                                if ((instruction.Node != null) && (instruction.Statement.Label != null))
                                {

                                    // A label that is not on the first real instruction is an
                                    // internal label and starts as unreferenced. Dictionary.Add
                                    // throws ArgumentException if two instructions carry the same
                                    // label name.
                                    if (!IsFirstNonBlankInstructionInNet(instruction, ignoreLines))
                                    {
                                        m_internalLabels.Add(instruction.Statement.Label.Operand.Name, false);
                                    }
                                    if ((AwlOperator.Label != instruction.Operation)
                                        && (AwlOperator.A != instruction.Operation)
                                        && (OperandRange.LabelDef == instruction.OperandRange) && i != 0)
                                    {
                                        //then we are seeing a label before the begging of a network
                                        Net.TempIdentContainer.ClearTempOpStack();
                                        return false;
                                    }

                                    // Adjust an instruction's reference with its label.
                                    instruction.LabelOp.SetAWLRef(instruction.Statement.Label);
                                    instruction.LabelOp.LabelDef = true;

                                    if (!hasDescriptiveID)
                                    {
                                        NetworkLabel = instruction.LabelOp;

                                        m_networkLabelName = instruction.Statement.Label.Operand.Name;
                                    }

                                    maxUid = Math.Max(instruction.LabelOp.AWLRefID, maxUid);
                                }

                                maxUid = Math.Max(instruction.Statement.UId, maxUid);

                                // Only an operand with a nonzero UID gets a TreeReference. An
                                // indirectly addressed operand aborts the whole conversion,
                                // because the diagram cannot show it.
                                var statementReference = instruction.Statement.Operands[0];
                                if (statementReference != null && statementReference.UId != 0)
                                {
                                    maxUid = Math.Max(statementReference.UId, maxUid);

                                    if (Net.Dependency.AwlAccessExtension.IsIndirectAccess(instruction.Statement.Access))
                                    {
                                        Net.TempIdentContainer.ClearTempOpStack();
                                        return false;
                                    }

                                    instruction.Reference = new TreeReference(statementReference, instruction.Statement.UId, Net);
                                }

                                hasDescriptiveID = true;
                            }
                        }

                        i++;
                    }

                    // get rid of any non-instructions (loose nodes, comments)
                    foreach (AwlInstruction inst in ignoreLines)
                    {
                        if (m_InstructionStatementList.Contains(inst.Statement))
                            m_InstructionStatementList.Remove(inst.Statement);
                        m_InstructionList.Remove(inst);
                    }

                    Net.UpdateMaxUId(maxUid);
                    ResetNodeIds(2);
                    // With insertion counting off, NodeToTree no longer assigns NodeIds during the
                    // sequence.
                    UseInsertionCount = false;

                    if (startToken != null)
                    {
                        // The sequence runs only when the first token has a node. Otherwise the
                        // result of the first advance is kept and is then checked by IsDone.
                        result = startToken.GetNextToken();
                        if (result && CurrentNode != null)
                        {
                            result = startToken.AwlSequence();
                        }
                    }
                }
            }

            // Checks what must hold after parsing. Every instruction was consumed, every internal
            // label was reached by a conditional jump, and every bracket was closed.
            if (result && !IsDone())
                result = false;
            if (result && m_internalLabels.Count > 0)
            {
                foreach (var itor in m_internalLabels)
                {
                    if (!itor.Value)
                    {
                        result = false;
                    }
                }
            }

            if (result && LevelStackCount != 0)
                result = false;
            // The parameter queue may hold one empty entry at most. For example, one entry that
            // still holds two parameter nodes means a call consumed fewer inputs than were queued,
            // and the network fails.
            if (result)
            {
                // if we didn't have enough boxes, then bad code
                if (FbfcParamQueue.Count > 1) // 1 term 1 def
                {
                    result = false;
                }
                else if ((FbfcParamQueue.Count == 1) && (FbfcParamQueue.Peek().Count != 0))
                {
                    result = false;
                }
            }

            if (result)
            {
                // AwlCompileTree is a setting on the base tree. When it is set, the tree is
                // converted before nodes are pruned.
                if (AwlCompileTree)
                {
                    ConvertFromAwlCompileTree();
                }

                RemoveUnnecessaryNodes();

                if (m_tree.Root != null)
                {
                    // Attaches part and negation statements to each node once the tree has its
                    // final shape, which is why this runs after pruning.
                    IteratorExtension.IterateNode(m_tree.Root, FixupDI, null);

                    // When the network has a label, the first entry of the full statement list is
                    // attached to the root under the NetworkLabel tag.
                    if (NetworkLabel != null && m_StatementList.Count > 0)
                    {
                        ((IFLDAwlNode)m_tree.Root).AwlStatements.AddAwlStatement(StatementsVectorType.NetworkLabel,
                            m_StatementList[0]);
                    }
                }
                ConvertNopNodesWithIdentToDrawingLayerContacts();

                Net.Language = ProgrammingLanguage.FBD;
            }

            Net.TempIdentContainer.ClearTempOpStack();
            return result;
        }

        /// <summary>
        /// Requires the net's dependency parent to be an IIECPLObject, otherwise the cast throws.
        /// Blocks whose memory layout has no offsets count as having no reserved local stack.
        /// </summary>
        private void InitLStackSizeReservedByUser()
        {
            var layout = ((IIECPLObject)Net.Dependency.Parent).BlockInterface.BlockMemoryLayout;
            if (layout.HasOffsets)
            {
                m_LCache = layout.LocalStack.LocalStackUnpaddedSize;
            }
            else
            {
                m_LCache = 0;
            }
        }

        /// <summary>
        /// Per-node callback for the debug-info pass. Its flags decide where a node's part
        /// statement comes from. addLast copies it from the last descendant. addParent copies this
        /// node's part statements up into its tab ancestors. uncopy gives the father the negation
        /// statement. The chosen flags are stored on the node, and the callback returns true for
        /// every node.
        /// </summary>
        static bool FixupDI(IFLDNode nodeThis, params object[] extraData)
        {
            var node = nodeThis as IFLDAwlNode;

            if (node != null)
            {
                IFLDAwlNode father = null;
                var tree = node.Tree as IFLDAwlToTree;

                IAwlStatement part = null;
                bool addLast = false; // Whether to add the part statement of the last descendant.
                bool addParent = false; // Whether to add to a node's parent
                bool uncopy = false; // Certain logic without this condition would then have the wrong source statement.
                father = node.Parent as IFLDAwlNode;

                // NegationIndex is used here as a position in the full statement list, and the
                // statement found there is added under the Negation tag.
                if (0 <= node.NegationIndex)
                {
                    part = tree.Statements[node.NegationIndex];
                    if (part != null)
                    {
                        node.AwlStatements.AddAwlStatement(StatementsVectorType.Negation, part);
                    }
                }

                var prevStm = tree.GetInstructionStatement(node.DIPartIndex);
                var currStm = tree.GetInstructionStatement(node.DIPartIndex + 1);

                // Handle negation fixup to prevent copying, below
                if (prevStm != null && AwlOperator.NestedClose == prevStm.Operation &&
                    currStm != null && AwlOperator.Not == currStm.Operation)
                {
                    var dipartidx = node.DIPartIndex;
                    if (father != null)
                    {
                        if (FLDNodeExtension.IsSetCoil(father) || FLDNodeExtension.IsSetTab(father))
                        {
                            if (!node.Negated || node.IsTreeXO)
                            {
                                dipartidx--;
                            }
                        }
                        else if (father.IsTreeQBox)
                        {
                            if (!node.Negated || !FLDNodeExtension.IsSetLogic(node))
                            {
                                dipartidx--;
                            }
                        }
                        else if (FLDNodeExtension.IsSetLogic(father) && node.Operation != father.Operation)
                        {
                            dipartidx--;
                        }

                        if (dipartidx != node.DIPartIndex)
                        {
                            currStm = tree.GetInstructionStatement(dipartidx);
                            if (currStm != null)
                            {
                                node.SetPartStatement(currStm);
                            }
                        }
                    }
                }

                // Logic nodes decide between taking the part statement from their last descendant
                // and propagating it upward, depending on their own kind, their sons and their
                // father.
                if (FLDNodeExtension.IsSetLogic(node))
                {
                    if (father != null)
                    {
                        if (node.IsTreeAnd)
                        {
                            if (node.IsTreeOAB)
                            {
                                if (FLDNodeExtension.IsSetLeaf(node))
                                {
                                    addLast = true;
                                }
                                else
                                {
                                    var index = node.DINegationIndex;
                                    if (0 <= index)
                                    {
                                        // For an And node over a bracket that is not a plain leaf,
                                        // the part statement is the one just before the negation
                                        // statement.
                                        node.SetPartStatement(index - 1);
                                    }
                                }
                            }
                            else if (node.SonsEndInLogic())
                            {
                                addLast = true;
                                if (father.IsTreeCoil)
                                {
                                    addLast = false;
                                }

                                if (father.IsTreeAnd || FLDNodeExtension.IsSetTab(father))
                                {
                                    addLast = false;
                                }
                            }
                            else if (node.SonsEndInLogic())
                            {
                                addLast = true;
                            }
                            else if (node.SonsEndInLeaf())
                            {
                                addLast = true;
                            }
                        }
                        else if (FLDNodeExtension.IsOX(node))
                        {
                            if (node.IsTreeOSolo)
                            {
                                addLast = !node.Negated;
                            }
                            else if (node.SonsEndInLeaf())
                            {
                                addLast = true;
                            }
                            else if (node.IsTreeOpenBracket)
                            {
                                addLast = false;
                            }
                            else if (father.IsTreeAnd && node.SonsEndInCoil())
                            {
                                addLast = false;
                            }
                            else if (FLDNodeExtension.IsSetCoil(father))
                            {
                                addLast = false;
                            }
                            else if (node.SonsEndInLogic())
                            {
                                addLast = true;
                            }

                            // A negated last son of an Or or Xor father hands the negation
                            // statement back to the father instead of propagating upward.
                            if (FLDNodeExtension.IsOX(father) && node.Negated && node.IsLastSon)
                            {
                                uncopy = true;
                            }
                        }

                        // Propagate up.
                        if (FLDNodeExtension.IsSetTab(father))
                        {
                            addParent = !node.Negated;
                        }
                        else if (father.IsTreeOSolo && 
                            !father.Negated)
                        {
                            addParent = true;
                        }
                    }
                }
                else if (FLDNodeExtension.IsSetTab(node) || FLDNodeExtension.IsMidlineCoil(node))
                {
                    // Tabs and midline coils take their part statement from the statement one
                    // position earlier.
                    node.MovePartStatement(-1);
                }
                else if (node.IsTreeEnoBox)
                {
                    addLast = false;
                }
                else if (FLDNodeExtension.IsSetLeaf(node))
                {
                    if (father != null && father.IsTreeOSolo)
                    {
                        addParent = !father.Negated;
                    }
                    else if (node.IsTreeTabOperand && node.Negated)
                    {
                            // A negated tab operand moves its negation statement instead of
                            // copying it upward.
                            node.MoveNegationStatement(0);
                    }
                }

                if (addLast)
                {
                    // When the last descendant already has a part index, its Part statements are
                    // copied. Otherwise its own statement index becomes the part.
                    var last = FLDNodeExtension.GetLastDescendant(nodeThis) as IFLDAwlNode;
                    if (null != last)
                    {
                        if (0 <= last.DIPartIndex)
                        {
                            node.CopyFromNode(StatementsVectorType.Part, last);
                        }
                        else
                        {
                            node.SetPartStatement(last.StatementIndex);
                        }
                    }
                }

                if (uncopy)
                {
                    if (null != part)
                        father.SetPartStatement(part);
                }
                // subnode (to parent) handling because moving the index to the top of the node doesn't work
                else if (addParent)
                {
                    // Copies into the immediate father first. It then climbs only through fathers
                    // for which IsSetTab holds, and stops after the first father that is a Tab
                    // node.
                    while (null != father)
                    {
                        father.CopyFromNode(StatementsVectorType.Part, node);
                        if (father.IsTreeTab)
                            break;
                        father = father.Parent as IFLDAwlNode;
                        if (null == father || false == (FLDNodeExtension.IsSetTab(father)))
                            break;
                    }
                }

                node.DICopyLast = addLast;
                node.DICopyParent = addParent;

            }

            return true;
        }


        /// <summary>
        /// Turns Nop nodes that carry an ident or hang below a node gate into contacts on the drawing layer.
        /// </summary>
        private void ConvertNopNodesWithIdentToDrawingLayerContacts()
        {
            // Walks every node reachable from the root through its First and Right links. A Nop
            // gate that carries an ident, or a Nop gate whose parent belongs to the Node gate
            // family, becomes a contact on the drawing layer. The layer is created when missing.
            if (null != Root)
            {
                var queue = new List<IFLDNode>(16);
                queue.Add(Root);
                while (queue.Count > 0)
                {
                    IFLDNode nop = queue[0];
                    queue.RemoveAt(0);
                    if (nop.First != null)
                        queue.Add(nop.First);
                    if (nop.Right != null)
                        queue.Add(nop.Right);

                    if ((GateTypeInternal.Nop == nop.Gate.Type && nop.HasIdent)
                        || (GateTypeInternal.Nop == nop.Gate.Type && nop.Parent != null &&
                            GateFamilyType.Node == nop.Parent.Gate.Family.Type))
                    {
                        nop.GateType = GateTypeInternal.Contact;
                        if (nop.Layer == null)
                            nop.Layer = new Layer(ElementLayer.Draw);
                        else
                            nop.Layer.ElementLayer = ElementLayer.Draw;
                    }
                }
            }
        }


        /// <summary>
        /// With a null target it returns false at once. Recursion follows First then Right.
        /// </summary>
        public bool PurgeNode(IFLDNode startNode, IFLDNode targetNode)
        {
            // Searches depth-first, following First before Right, and purges only the first node
            // equal to the target.
            if (startNode == null) return false;
            if (targetNode == null) return false;

            if (startNode == targetNode)
            {
                FLDNodeExtension.Purge(startNode);
                return true;
            }

            if (startNode.First != null && PurgeNode(startNode.First, targetNode))
                return true;
            if (startNode.Right != null && PurgeNode(startNode.Right, targetNode))
                return true;

            return false;
        }


        private bool ResolveLabels()
        {
            return false;
        }

        [Conditional("LOG_TREE_INSERTS")]
        private void DumpStackPop(IFLDAwlNode poppedNode)
        {
        }


        [Conditional("LOG_TREE_INSERTS")]
        private void DumpStackPush()
        {
        }


        [Conditional("LOG_TREE_INSERTS")]
        private void DumpInsertionPointStack()
        {
        }


        /// <summary>
        /// Produces a bare NoOp node with the Nop operator, which TokenToNode then fills in.
        /// </summary>
        private IFLDAwlNode CreateNewNode()
        {
            return CreateNewNode(TreeOp.NoOp, AwlOperator.Nop);
        }


        /// <summary>
        /// The node is constructed as NoOp, and the requested operation and reference are set
        /// afterwards, so the constructor only sees the operator.
        /// </summary>
        private IFLDAwlNode CreateNewNode(TreeOp op, IFLDTreeReference refer, AwlOperator opr)
        {
            IFLDAwlNode node = new AwlNode(this, TreeOp.NoOp, opr);
            node.Operation = op;
            node.TreeReference = refer;

            return node;
        }


        /// <summary>
        /// Here the operation is passed to the constructor and then set again on the property.
        /// </summary>
        private IFLDAwlNode CreateNewNode(TreeOp op, AwlOperator opr)
        {
            IFLDAwlNode node = new AwlNode(this, op, opr);
            node.Operation = op;

            return node;
        }

        private IFLDAwlNode CreateNewNode(IFLDAwlNode tempFather)
        {
            return CreateNewNode(TreeOp.NoOp, tempFather);
        }

        /// <summary>
        /// Returns null when there is no token or when TokenToNode rejects the token, so callers
        /// get no half-filled node.
        /// </summary>
        private IFLDAwlNode CreateNewNode(AwlToken token)
        {
            if (token != null)
            {
                IFLDAwlNode node = CreateNewNode();
                if (node != null && node.TokenToNode(token))
                {
                    return node;
                }
            }

            return null;
        }

        /// <summary>
        /// Sets the father directly, without any insertion logic, so the node is not added as a son
        /// through NodeToTree.
        /// </summary>
        private IFLDAwlNode CreateNewNode(TreeOp op, IFLDAwlNode Father)
        {
            IFLDAwlNode node = new AwlNode(this, TreeOp.NoOp, AwlOperator.Nop);
            node.Operation = op;
            node.Father = Father;

            return node;
        }


        private IFLDAwlNode CreateNewNode(TreeOp op, IFLDAwlNode Father, TreeReference refer, AwlOperator opr)
        {
            IFLDAwlNode node = new AwlNode(this, TreeOp.NoOp, opr);
            node.Operation = op;
            node.Father = Father;
            node.TreeReference = refer;

            return node;
        }

        /// <summary>
        /// Only the four box call operations count as calls. Other box types return false.
        /// </summary>
        private bool IsBoxCall(TreeOp op)
        {
            bool result = false;

            switch (op)
            {
                case TreeOp.BoxCallFb:
                case TreeOp.BoxCallFc:
                case TreeOp.BoxCallSfb:
                case TreeOp.BoxCallSfc:
                    result = true;
                    break;
            }

            return result;
        }

    } // class AwlToTree : Tree {
} // namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.AwlToTree
