/*
 * Wraps one STL statement as an instruction for building an expression tree, holding the
 * statement, its index in the tree's instruction list and the AwlNode built for it. The
 * constructor creates a NoOp node and passes it to SetNode, which attaches the current reference,
 * lets AwlOperatorToTreeOp convert the node for the statement's operation, and copies source and
 * destination type classes from the shared static table. Call-box gates whose call has a generic
 * interface are wrapped in an LREFGate, and a label reference is attached when the statement has a
 * label. The operand properties (local, compiler memory, tab operand, range) all read the operand
 * of Reference and return false or None when it is absent. InitSrcDestHash has to run before any
 * instance is constructed, because SetNode reads s_sdTypes without a null check and would throw a
 * NullReferenceException.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.CompilerInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.ExpressionTreeInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.LrInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.Service;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.TextInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.VarInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FLDPinAssignment;
using Siemens.Welrator.Lang.FLDiagram.DOL.Gates;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.Graph.Nodes;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.Statement;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.FLD.Common;
using Siemens.Automation.Utilities;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.AwlToTree
{
    /// <summary>
    /// One statement of the network being converted, together with the tree node that stands for
    /// it; most state is kept on the node and reached through delegating properties.
    /// </summary>
    internal class AwlInstruction
    {
        public AwlTokenType TokenType
        {
            get { return m_tokenType; }
            set { m_tokenType = value; }
        }

        /// <summary>
        /// Each instance has its own converter, used by SetNode to shape the node and by GetTreeOp
        /// to map the operation.
        /// </summary>
        private readonly AwlOperatorToTreeOp m_awlOpToTreeOp = new AwlOperatorToTreeOp();

        private IAwlStatementInternal m_statement;
        
        /// <summary>
        /// Position in the tree's instruction list; IsFirst and IsLast compare against it, and the
        /// constructor does not check its range.
        /// </summary>
        private readonly int m_instructionIndex;

        /// <summary>
        /// Starts as Undef and changes only through the TokenType setter.
        /// </summary>
        private AwlTokenType m_tokenType = AwlTokenType.Undef;

        private AwlNode m_treeNode;

        private readonly IFLDAwlToTree m_tree;

        /// <summary>
        /// Filled by TryGetValue in SetNode; for an operator with no table entry it is overwritten
        /// with the default SrcDestType, so SrcType and DestType then report that default.
        /// </summary>
        private SrcDestType m_currentSrcDestType;

        public bool IsFirst
        {
            get
            {
                return m_instructionIndex == 0;
            }
        }
        /// <summary>
        /// Reads InstructionCount at each call, so the answer follows later changes to the list;
        /// with 5 instructions, only index 4 is last.
        /// </summary>
        public bool IsLast
        {
            get { return m_instructionIndex == m_tree.InstructionCount - 1; }
        }


        /// <summary>
        /// Checks the statement's own label, not LabelOp on the node, so it still works while Node
        /// is null.
        /// </summary>
        public bool IsLabelEmpty
        {
            get { return Statement.Label == null; }
        }


        /// <summary>
        /// The setter writes through to the statement only; it does not call SetNode again, so the
        /// node's conversion and the cached source and destination types stay those of the earlier
        /// operation.
        /// </summary>
        public AwlOperator Operation
        {
            get
            {
                return m_statement.Operation;
            }
            set
            {
                m_statement.Operation = value;
            }
        }

        /// <summary>
        /// Shared by all instances and null until InitSrcDestHash runs; it maps operators to the
        /// type classes they read and produce.
        /// </summary>
        private static Dictionary<AwlOperator, SrcDestType> s_sdTypes;

        private TreeReference m_reference;
        /// <summary>
        /// The setter copies the reference onto the current node so that both stay in step; SetNode
        /// does the same for a node set later.
        /// </summary>
        public TreeReference Reference
        {
            get
            {
                return m_reference;
            }
            set
            {
                m_reference = value;
                if (Node != null)
                {
                    Node.TreeReference = value;
                }
            }
        }
        
        public int InstructionIndex
        {
            get { return m_instructionIndex; }
        }

        /// <summary>
        /// FALSE, if the statement consists of the opcode only
        /// </summary>
        public bool HasOperand
        {
            // A null Reference counts as having no operand.
            get { return (Reference != null) && (Reference.Operand != null); }
        }

        public bool HasIdent
        {
            get { return (Reference != null) && (Reference.Ident != null); }
        }

        /// <summary>
        /// tests if the operand is a local variable FROM THE CURRENT FB/FC
        /// (it does NOT test if the operand is a compiler memory :  use IsCompilerMemory() for this test)
        /// </summary>
        public bool IsOperandLocal
        {
            get
            {
                if (!HasOperand)
                {
                    return false;
                }
                // An interface access is local only when its top section is LocalTempMemory and it
                // has no AccessObjects chained after it.
                if (Reference.Operand is IInterfaceAccess)
                {
                    var operand = (IInterfaceAccess)Reference.Operand;
                    return m_tree.Net.Dependency.IdentInfo.TopSection(operand) == Section.LocalTempMemory && operand.AccessObjects == null;
                }
                // A simple access is local when it addresses the L range.
                if (Reference.Operand is ISimpleAccess)
                {
                    var simpleAccess = Reference.Operand as ISimpleAccess;
                    return simpleAccess != null && (simpleAccess.Range == OperandRange.L);
                }
                return false;
            }
        }

        public bool IsTabOperand
        {
            get
            {
                // Compares by reference identity: only a Load whose operand is the very object the
                // tree holds as CurrentTabOperand counts, not an equal copy.
                return HasOperand && Operation == AwlOperator.Load &&
                    ReferenceEquals(m_tree.CurrentTabOperand, Reference.Operand);
            }
        }

        /// <summary>
        /// tests if the operand is a compiler memory
        /// (it does NOT test if the operand is a local variable of the current FB/FC : use IsOperandLocal() for this test)
        /// </summary>
        public bool IsCompilerMemory()
        {
            // Compiler memory is a local operand at or beyond the tree's LCache offset; with
            // LCache 20, offset 24 gives true and offset 8 gives false.
            if (!HasOperand || !IsOperandLocal)
            {
                return false;
            }
            return m_tree.GetOperandLocalOffset(Reference.Operand) >= m_tree.LCache;
        }
        
        /// <summary>
        /// Only a Call yields a value other than None: the constant value of its first operand is
        /// turned into a string and parsed into BldType, so a number with no named member still
        /// comes back as that number cast to BldType.
        /// </summary>
        internal BldType GetBldType()
        {
            BldType bldType = BldType.None;
            if (Operation == AwlOperator.Call)
            {
                IReference operand = (Statement).Operands[0];
                int value = -1;
                // When the first operand or its inner operand is null, bldType stays None and the
                // -1 is never parsed.
                if ((operand != null) && (operand.Operand != null))
                {
                    value = AwlToken.GetOperandConstantValue(operand.Operand);
                    bldType = (BldType)Enum.Parse(typeof(BldType), value.ToString());
                }
            }
            return bldType;
        }
        
        public OperandRange OperandRange
        {
            get
            {
                // Only simple accesses carry a range; interface accesses and a missing reference
                // give None.
                if (Reference != null)
                {
                    if (Reference.Operand is ISimpleAccess)
                    {
                        var simpleAccess = Reference.Operand as ISimpleAccess;
                        if (simpleAccess != null)
                        {
                            return simpleAccess.Range;
                        }
                    }
                }
                return OperandRange.None;
            }
        }
        

        /// <summary>
        /// An empty string stands for "no label", so callers cannot tell a missing label from an
        /// empty display name.
        /// </summary>
        public string Label => LabelOp != null ? LabelOp.DisplayName : string.Empty;

        /// <summary>
        /// Stored on the node, so it reads null and the setter does nothing while Node is null.
        /// </summary>
        public IFLDTreeReference LabelOp
        {
            get { return Node != null ? (Node.LineLabel) : null; }
            set
            {
                if (Node != null)
                {
                    Node.LineLabel = value;
                }
            }
        }


        public Condition StatementCondition
        {
            get { return m_statement.StatementCondition; }
        }

        public AwlNode Node
        {
            get
            {
                return m_treeNode;
            }
            set
            {
                m_treeNode = value;
            }
        }

        internal IAwlStatementInternal Statement
        {
            get
            {
                return m_statement;
            }
            set
            {
                m_statement = value;
            }
        }

        /// <summary>
        /// Delegates to the node's Father; reads null and ignores writes while there is no node.
        /// </summary>
        public IFLDAwlNode Father
        {
            get { return m_treeNode != null ? (m_treeNode.Father) : null; }
            set
            {
                if (m_treeNode != null)
                {
                    m_treeNode.Father = value;
                }
            }
        }

        private AwlInstruction()
        {

        }

        /// <summary>
        /// Throws ArgumentNullException for a null tree or statement before any field is set.
        /// </summary>
        internal AwlInstruction(IFLDAwlToTree tree, IAwlStatementInternal statement, int instructionIndex)
        {
            if (tree == null)
            {
                throw new ArgumentNullException("tree");
            }
            if (statement == null)
            {
                throw new ArgumentNullException("statement");
            }
            m_tree = tree;
            m_statement = statement;
            m_instructionIndex = instructionIndex;
            // The node is created before the label is attached because LabelOp is stored on the
            // node; Reference is still null at this point, so the node starts with a null
            // TreeReference.
            SetNode(new AwlNode(m_tree, TreeOp.NoOp, Statement.Operation));
            // For a call-box gate whose call has a generic interface, the original gate becomes
            // the father of a new LREFGate that replaces it on the node.
            if ((Node.Gate is IFLDCallBoxGate) && ((Statement.CallInfo != null) && (Statement.CallInfo.GenericInterface != null)))
            {
                IFLDGate father = Node.Gate;
                LREFGate lREFGate = new LREFGate(true, true, father);
                Node.Gate = lREFGate;
            }
            // The label reference is built from the statement's label and UId within the tree's
            // network.
            if (statement.Label != null)
            {
                LabelOp = new TreeReference(statement.Label, statement.UId, tree.Net);
            }
        }

        public TreeOp GetTreeOp()
        {
            // Maps the statement's current operation, so it follows changes made through the
            // Operation setter.
            return m_awlOpToTreeOp[m_statement.Operation];
        }

        #region Plumbing

        /// <summary>
        /// Order matters: the reference is attached first, then the converter reshapes the node,
        /// then the types from the table are applied on top of whatever the conversion set.
        /// </summary>
        public void SetNode(AwlNode node)
        {
            m_treeNode = node;
            if (node != null)
            {
                node.TreeReference = Reference;
                m_awlOpToTreeOp.ConvertNode(node, Operation);
                // Guards against a null statement but not a null table; operators without an entry
                // leave the node's SrcType and DestType unchanged.
                if ((m_statement != null) && s_sdTypes.TryGetValue(m_statement.Operation, out m_currentSrcDestType))
                {
                    node.SrcType = m_currentSrcDestType.SrcType;
                    node.DestType = m_currentSrcDestType.DestType;
                }
            }
        }

        #endregion

        #region ToString

        public override string ToString()
        {
            if (HasOperand)
            {
                // The operand must implement IIdent, otherwise this cast throws
                // InvalidCastException.
                return $"{Operation} {((IIdent) Reference.Operand).Display()}";
            }
            return Operation.ToString();
        }

        #endregion

        /// <summary>
        /// Reflects the lookup made by the most recent SetNode, not a fresh lookup of the current
        /// operation.
        /// </summary>
        public TypeClass SrcType => m_currentSrcDestType.SrcType;

        public TypeClass DestType => m_currentSrcDestType.DestType;

        /// <summary>
        /// Builds the table only on the first call; later calls return at once, and adding a
        /// duplicate operator would make Dictionary.Add throw.
        /// </summary>
        public static void InitSrcDestHash()
        {
            if (s_sdTypes == null)
            {
                s_sdTypes = new Dictionary<AwlOperator, SrcDestType>();
                if (s_sdTypes != null)
                {
                    // Arithmetic, shift, rotate, word logic, negate, invert and compare operators
                    // pair their operand type with Dummy as destination, since the result keeps
                    // the source type or is a comparison.
                    s_sdTypes.Add(AwlOperator.AddInt, new SrcDestType(TypeClass.Int, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.AddDInt, new SrcDestType(TypeClass.DInt, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.AddReal, new SrcDestType(TypeClass.Real, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.SubInt, new SrcDestType(TypeClass.Int, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.SubDInt, new SrcDestType(TypeClass.DInt, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.SubReal, new SrcDestType(TypeClass.Real, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.MulInt, new SrcDestType(TypeClass.Int, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.MulDInt, new SrcDestType(TypeClass.DInt, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.MulReal, new SrcDestType(TypeClass.Real, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.DivInt, new SrcDestType(TypeClass.Int, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.DivDInt, new SrcDestType(TypeClass.DInt, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.DivReal, new SrcDestType(TypeClass.Real, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.ShiftLeftWord, new SrcDestType(TypeClass.Word, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.ShiftLeftDWord, new SrcDestType(TypeClass.DWord, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.ShiftRightWord, new SrcDestType(TypeClass.Word, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.ShiftRightDWord, new SrcDestType(TypeClass.DWord, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.ShiftSignedInt, new SrcDestType(TypeClass.Int, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.ShiftSignedDInt, new SrcDestType(TypeClass.DInt, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.RotateLeftDWord, new SrcDestType(TypeClass.DWord, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.RotateRightDWord, new SrcDestType(TypeClass.DWord, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.AndWord, new SrcDestType(TypeClass.Word, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.AndDWord, new SrcDestType(TypeClass.DWord, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.OrWord, new SrcDestType(TypeClass.Word, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.OrDWord, new SrcDestType(TypeClass.DWord, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.XorWord, new SrcDestType(TypeClass.Word, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.XorDWord, new SrcDestType(TypeClass.DWord, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.NegateInt, new SrcDestType(TypeClass.Int, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.NegateDInt, new SrcDestType(TypeClass.DInt, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.NegateReal, new SrcDestType(TypeClass.Real, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.InvertInt, new SrcDestType(TypeClass.Int, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.InvertDInt, new SrcDestType(TypeClass.DInt, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.CompareGreaterEqualInt, new SrcDestType(TypeClass.Int, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.CompareGreaterEqualDInt, new SrcDestType(TypeClass.DInt, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.CompareGreaterEqualReal, new SrcDestType(TypeClass.Real, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.CompareLessInt, new SrcDestType(TypeClass.Int, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.CompareLessDInt, new SrcDestType(TypeClass.DInt, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.CompareLessReal, new SrcDestType(TypeClass.Real, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.CompareUnequalInt, new SrcDestType(TypeClass.Int, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.CompareUnequalDInt, new SrcDestType(TypeClass.DInt, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.CompareUnequalReal, new SrcDestType(TypeClass.Real, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.CompareLessEqualInt, new SrcDestType(TypeClass.Int, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.CompareLessEqualDInt, new SrcDestType(TypeClass.DInt, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.CompareLessEqualReal, new SrcDestType(TypeClass.Real, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.CompareGreaterInt, new SrcDestType(TypeClass.Int, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.CompareGreaterDInt, new SrcDestType(TypeClass.DInt, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.CompareGreaterReal, new SrcDestType(TypeClass.Real, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.CompareEqualInt, new SrcDestType(TypeClass.Int, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.CompareEqualDInt, new SrcDestType(TypeClass.DInt, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.CompareEqualReal, new SrcDestType(TypeClass.Real, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.ModDInt, new SrcDestType(TypeClass.DInt, TypeClass.Dummy));
                    // Rounding and truncation read a Real and produce a DInt.
                    s_sdTypes.Add(AwlOperator.Round, new SrcDestType(TypeClass.Real, TypeClass.DInt));
                    s_sdTypes.Add(AwlOperator.Truncate, new SrcDestType(TypeClass.Real, TypeClass.DInt));
                    s_sdTypes.Add(AwlOperator.AbsReal, new SrcDestType(TypeClass.Real, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.SqrReal, new SrcDestType(TypeClass.Real, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.SqrtReal, new SrcDestType(TypeClass.Real, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.ExpReal, new SrcDestType(TypeClass.Real, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.LnReal, new SrcDestType(TypeClass.Real, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.SinReal, new SrcDestType(TypeClass.Real, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.CosReal, new SrcDestType(TypeClass.Real, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.TanReal, new SrcDestType(TypeClass.Real, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.AsinReal, new SrcDestType(TypeClass.Real, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.AcosReal, new SrcDestType(TypeClass.Real, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.AtanReal, new SrcDestType(TypeClass.Real, TypeClass.Dummy));
                    s_sdTypes.Add(AwlOperator.RoundUp, new SrcDestType(TypeClass.Real, TypeClass.DInt));
                    s_sdTypes.Add(AwlOperator.RoundDown, new SrcDestType(TypeClass.Real, TypeClass.DInt));
                    // The conversions name both sides, for example IntToBcd reads Int and writes
                    // Bcd16, and BcdToDInt reads Bcd32 and writes DInt.
                    s_sdTypes.Add(AwlOperator.IntToBcd, new SrcDestType(TypeClass.Int, TypeClass.Bcd16));
                    s_sdTypes.Add(AwlOperator.BcdToInt, new SrcDestType(TypeClass.Bcd16, TypeClass.Int));
                    s_sdTypes.Add(AwlOperator.BcdToDInt, new SrcDestType(TypeClass.Bcd32, TypeClass.DInt));
                    s_sdTypes.Add(AwlOperator.IntToDInt, new SrcDestType(TypeClass.Int, TypeClass.DInt));
                    s_sdTypes.Add(AwlOperator.DIntToBcd, new SrcDestType(TypeClass.DInt, TypeClass.Bcd32));
                    s_sdTypes.Add(AwlOperator.DIntToReal, new SrcDestType(TypeClass.DInt, TypeClass.Real));
                    return;
                }
                throw new NetException("Error creating s_sdTypes");
            }
        }

    }
}
