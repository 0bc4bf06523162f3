/*
 * Translates one function-block-diagram network tree into statement-list instructions by recursive
 * descent from its root. Parse checks the root and hands it to ParseCoil, ParseBox or ParseTab,
 * which recurse through ParseSon, ParseNode, ParseLeaf, the AND/OR/XOR parsers and one parser per
 * box family (flip-flop, timer, counter, binary, unary, trigger, compare, FC/FB call).
 * Instructions are appended through m_fragment, and the debug-information helpers that run after
 * each construct pick statements by offset from the fragment's end, so they depend on the exact
 * number and order of statements just emitted. Nested operands are framed by A(, O( or X( brackets
 * that are closed only after the operand parsed without error, and most parsers return at the
 * first ErrorMessage instead of throwing. CompileBitSource lends temporary Bool bits for Bool call
 * parameters and lets the OR/XOR parsers rewind and reuse them.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Siemens.Automation.ObjectFrame.Diagnostic;
using Siemens.Automation.Utilities;

using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.Statement;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.Lang.BlockHandling.Internal;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.FLDescription;
using Siemens.Welrator.Lang.FLDiagram.DOL.Fragment;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.BlockLogic;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator.InstructionDecorator;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator.GateExecutorInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator
{
    /// <summary>
    /// Recursive code generator for network trees. It holds the output fragment, a pool of
    /// temporary bits, an optional debug-information sink and the network whose dependencies supply
    /// reference creation and ident lookups; each call to Parse compiles the tree below one root
    /// node into the fragment.
    /// </summary>
    internal class ClassicGenerator : ClassicGeneratorBase
    {        
        /// <summary>
        /// Target of every Generate overload and source of statement lookups by index; all
        /// positional debug-information offsets used below are counted back from this fragment's
        /// last statement.
        /// </summary>
        private IFLDAwlFragment      m_fragment;
        /// <summary>
        /// Supplies temporary Bool local-stack bits for Bool call parameters; it is built in the
        /// constructor from the identManager argument, not from m_Net.
        /// </summary>
        private CompileBitSource     m_compilerBitSrc;
        /// <summary>
        /// Optional sink: when null, Parse skips SetNet and UpdateTree, and AddAwlStatement and
        /// AddAwlReference do nothing, so code generation itself does not depend on it.
        /// </summary>
        private IDebugInformationCreatorFLDClassicCompiler m_DebugInformationCreatorFLDClassicCompiler;
        /// <summary>
        /// Required network; its Dependency provides the ident manager, the reference factory used
        /// by CreateNewAwlReference and the ident information used for FB parameter checks.
        /// </summary>
        private IFLDNet m_Net;


        /// <summary>
        /// Table from gate type and operand type class to operator. Parsers test both keys here
        /// before asking GetAwlCommand, so an unsupported pair becomes error 32 instead of a failed
        /// lookup.
        /// </summary>
        private IDictionary<GateTypeInternal, IDictionary<TypeClass, AwlOperator>> CommandHash
        {
            get 
            {
                return AwlDefinitions.CommandHash;
            }
        }

        /// <summary>
        /// Resolved from m_Net on every access; CompileBitSource instead uses the identManager
        /// argument given to the constructor.
        /// </summary>
        private IIdentManager IdentManager
        {
            get
            {
                return m_Net.Dependency.IdentManager;
            }
        }
        #region ThClassicCompilerImpl

        /// <summary>
        /// fragment and net are checked first and throw ArgumentNullException; a null identManager
        /// throws inside the CompileBitSource constructor, while a null debug-information creator
        /// is accepted.
        /// </summary>
        internal ClassicGenerator(IFLDAwlFragment fragment,
                                 IIdentManager                    identManager,
                                 IDebugInformationCreatorFLDClassicCompiler  debugInformationCreatorFLDClassicCompiler,
                                 IFLDNet net)
        {
            if (fragment == null) 
            {
                throw new ArgumentNullException("fragment");
            }
            if (net == null)
            {
                throw new ArgumentNullException("net");
            }

            m_fragment = fragment;
            m_compilerBitSrc = new CompileBitSource(identManager);
            m_DebugInformationCreatorFLDClassicCompiler = debugInformationCreatorFLDClassicCompiler;
            m_Net = net;
        }


        /**
         * Corresponding to Th_FLD_ClassicCompilerImpl::parse
         */

        public ErrorMessage Parse(IFLDNode root)
        {
            // Debug information is bound to the root's net and tree before any validation, so it
            // is updated even when the root is rejected below.
            if (root != null
                && root.Tree != null
                && m_DebugInformationCreatorFLDClassicCompiler != null)
            {
                m_DebugInformationCreatorFLDClassicCompiler.SetNet(root.Tree.Net);
                m_DebugInformationCreatorFLDClassicCompiler.UpdateTree(root.Tree);
            }

            ErrorMessage error = null;

            // A null root is not treated as an error: the method returns null without generating
            // anything.
            if (root == null)
            {
                return error;
            }
            // Gate and family type are read once; they drive the checks below and the text of
            // every error message built here.
            GateTypeInternal currentType = root.GateType;
            FamilyType currentFamilyType = root.FamilyType;

            /* last check before recursive evaluation is started */
            if (root.Parent != null || root.Left != null || root.Right != null)
            {
                // Only an isolated node, with no parent and no siblings, may start the recursive
                // evaluation; anything else returns error 10 before a single statement is
                // generated.
                return new ErrorMessage(null,
                                        10, "");
            }
            // When no conversion language is set, set nodes, set leaves and members of the
            // trigger-box, trigger-contact and compare families cannot end a network and are
            // rejected with BL_ILLEGAL_RIGHT_ELEM and the gate type name.
            if (!IsLanguageConvert(root) && (
                   root.IsSetNode()
                || root.IsSetLeaf()
                || currentFamilyType == FamilyType.TriggerBox
                || currentFamilyType == FamilyType.TriggerContact
                || currentFamilyType == FamilyType.Compare))
            {
                return new ErrorMessage("BL_ILLEGAL_RIGHT_ELEM",
                                        11,
                                        currentType.ToString());
            }
            // Coils, boxes and Tab nodes are the only roots that produce code; jokers, multi-rung
            // roots and set nodes under conversion, and every other remaining kind, all yield
            // error 12 with the gate type name.
            if (root.IsSetCoil())
            {
                error = ParseCoil(root);
            }
            else if (root.IsSetBox())
            {
                error = ParseBox(root);
            }
            else if (currentType == GateTypeInternal.Tab)
            {
                error = ParseTab(root);
            }
            else if (IsLanguageConvert(root) && (root.Gate.Family.Type == FamilyType.Joker))
            {
                error = new ErrorMessage(
                             null, 12,
                             currentType.ToString());               
            }
            else if (IsLanguageConvert(root) && (root.Gate.Type == GateTypeInternal.MultiRungRoot))
            {
                error = new ErrorMessage(
                             null, 12,
                             currentType.ToString());               
            }
            else if (IsLanguageConvert(root) && (root.IsSetNode()))
            {
                error = new ErrorMessage(
                             null, 12,
                             currentType.ToString());
            }
            else
            {
                error = new ErrorMessage(
                             null, 12,
                             currentType.ToString());
            }
            return error;
        }

        #endregion

        #region Own Methods

        /// <summary>
        /// Tells whether sonNode, after climbing past superfluous AND nodes, is the first operand
        /// of current when chains of the same non-negated AND, OR or XOR gate are treated as one
        /// combined gate. The AND, OR and XOR parsers use a true result to omit the opening bracket
        /// for that operand. When current is itself the first son of an equal gate above it, the
        /// question is repeated one level up.
        /// </summary>
        internal static bool IsFirstSonOfCombinedLogicGate(IFLDNode current, IFLDNode sonNode)
        {
            if (current == null)
            {
                return false;
            }
            if (sonNode == null)
            {
                return false;
            }
            if (current.First == null)
            {
                return false;
            }

            IFLDNode noneSuperfluousParentSon;
            // noneSuperfluousParentSon becomes the node directly below the first parent of sonNode
            // that is not a superfluous AND; sonNode itself when its own parent is already such a
            // node.
            GetNoneSuperflousParentNode(sonNode, out noneSuperfluousParentSon);
            if (current != noneSuperfluousParentSon.Parent)
            {
                return false;
            }
            if (current.First != noneSuperfluousParentSon)
            {
                return false;
            }

            // Gates that are not A/O/X, and negated gates, are never merged with their parent;
            // since the two position checks above already passed, both returns here yield true.
            if (IsAOX(current) == false)
            {
                return current.First == noneSuperfluousParentSon;
            }
            if (current.Negated == true)
            {
                return current.First == noneSuperfluousParentSon;
            }

            // non negated AND / OR / XOR
            IFLDNode lastNodeToCurrentVisited;
            // For a non-negated A/O/X, find the first real gate above current;
            // lastNodeToCurrentVisited is current itself or the topmost superfluous AND between
            // the two.
            IFLDNode superfluousParentOfCurrent = GetNoneSuperflousParentNode(current, out lastNodeToCurrentVisited);
            // With no such gate, a non-A/O/X gate or a different gate type above, current stands
            // alone and the result is whether sonNode itself is current's first son.
            if (superfluousParentOfCurrent == null)
            {
                return current.First == sonNode;
            }
            if (IsAOX(superfluousParentOfCurrent) == false)
            {
                return (current.First == sonNode);
            }
            if (superfluousParentOfCurrent.GateType != current.GateType)
            {
                return (current.First == sonNode);
            }
            // Same gate type above: current only counts as first if its branch is the upper gate's
            // first son, and then the upper gate is asked in turn. Example: O(O(a,b),c) asked
            // about a: a is first in the inner O, the inner O is first in the outer O, the outer O
            // has no parent, so the answer is true.
            if (superfluousParentOfCurrent.First != lastNodeToCurrentVisited)
            {
                return false;
            }
            return IsFirstSonOfCombinedLogicGate(superfluousParentOfCurrent, lastNodeToCurrentVisited);           
        }

        /// <remarks/> 
        internal static IFLDNode GetNoneSuperflousParentNode(IFLDNode current, out IFLDNode lastSonToParentVisited)
        {
            // Walks up from current through each parent for which IsSuperflousANDNode holds and
            // returns the first parent that is not superfluous, or null at the top of the tree.
            // The out value is the node directly below the returned parent; for a null input both
            // results are null.
            IFLDNode result = null;
            lastSonToParentVisited = null;
            if (current == null)
            {
                return result;
            }
            lastSonToParentVisited = current;
            result = lastSonToParentVisited.Parent;
            // Example: leaf under a superfluous AND under an OR returns the OR, with the out value
            // set to that AND.
            while (result != null && IsSuperflousANDNode(result))
            {
                lastSonToParentVisited = result;
                result = result.Parent;
            }
            return result;
        }

        /// <remarks/> 
        internal static IList<SonNodeContainer> GetListOfSonNodesFromLeftToRightIgnoreSuperfluousNodes(IFLDNode parent)
        {
            // Builds one container per direct son of parent, left to right, pairing the son with
            // the node reached by descending through superfluous AND nodes via their first sons
            // only. A null parent or a parent without sons yields an empty list; the list is
            // returned read-only.
            List<SonNodeContainer> result = new List<SonNodeContainer>();
            if (parent != null)
            {
                if (parent.First != null)
                {
                    for (IFLDNode currentSon = parent.First; currentSon != null; currentSon = currentSon.Right)
                    {
                        IFLDNode noneSuperfluousSon = currentSon;
                        // The descent stops at a node without sons or at the first node that is
                        // not a superfluous AND, so the second member of each container is never a
                        // superfluous AND with sons.
                        while (noneSuperfluousSon != null && noneSuperfluousSon.First != null)
                        {
                            bool isSuperfluousSon = false;
                            if (IsSuperflousANDNode(noneSuperfluousSon))
                            {
                                isSuperfluousSon = true;
                            }
                            if (!isSuperfluousSon)
                            {
                                break;
                            }
                            noneSuperfluousSon = noneSuperfluousSon.First;
                        }
                        SonNodeContainer sonNodeContainer = new SonNodeContainer(currentSon, noneSuperfluousSon);
                        result.Add(sonNodeContainer);
                    }
                }
            }
            return result.AsReadOnly();
        }

        /// <remarks/> 
        private IReference CreateNewAwlReference(int uid = 0,
                                                IIdent operand = null)
        {
            // Callers in this class always pass a fresh statement UID from GetNextStatementUID;
            // the defaults of 0 and no operand are not used here.
            return m_Net.Dependency.BlockLogicExtractionInterface.CreateAwlReference(uid, operand);
        }

        /// <remarks/> 
        private IAwlStatement Generate(AwlOperator op,
                                       IFLDTreeReference treeRef)
        {
            // Callers treat the returned statement as the newest one in the fragment, which is
            // what the later offset lookups rely on.
            return m_fragment.Generate(op, treeRef);
        }
        /// <remarks/> 
        private IAwlStatement Generate(AwlOperator op,
                                       IIdent ident)
        {
            return m_fragment.Generate(op, ident);
        }
        /// <remarks/> 
        private IAwlStatement Generate(AwlOperator op)
        {
            // Operand-less form used for brackets, NOT, NOP 0, SAVE, CLR, SET and status-flag
            // tests.
            return m_fragment.Generate(op);
        }
        /// <remarks/> 
        private AwlOperator GetAwlCommand(GateTypeInternal gateType, TypeClass operandType)
        {           
            // Callers first confirm through CommandHash that the gate type and type class pair
            // exists before asking for the operator.
            return m_fragment.GetAwlCommand(gateType, operandType);
        }
        private AwlOperator GetClassicConversion(TypeClass srcType, TypeClass destType)
        {           
            // The result may be AwlOperator.USER or AwlOperator.NULL, which ParseUnary treats as
            // special cases.
            return m_fragment.GetClassicConversion(srcType, destType);
        }
        /// <remarks/> 
        private IAwlStatement GetLastStatementPlusOffset(int offset)
        {
            // Reads a statement relative to the fragment's last index: offset 0 is the last
            // statement, -1 the one before it, and so on. A positive offset returns null, and so
            // does any statement that is not an IAwlStatement. Example: after L a, L b and a
            // compare, offset -2 returns L a.
            IAwlStatement result = null;
            if (offset <= 0)
            {
                result = m_fragment.Compiler.GetStatement(m_fragment.LastStatementIndex + offset) as IAwlStatement;
            }
            return result;
        }

        /// <remarks/> 
        private ErrorMessage ParseSon(IFLDNode current)
        {
            // Parses one son whose result is AND-combined with the current logic: leaves give A or
            // AN, midline coils are parsed as coils, non-negated boxes and non-negated OR/XOR
            // nodes are framed by A( ... ). Negated boxes bracket themselves in ParseBox and
            // negated OR/XOR nodes in their own parsers, and AND nodes need no bracket.
            ErrorMessage error = null;
            // Counts the brackets opened for this son that must be closed after it; here it is
            // either 0 or 1.
            int statementToDepletteCount = 0;
            if (current.IsSetLeaf())
            {
                error = ParseLeaf(current, AwlOperator.A);
            }
            else if (current.IsMidlineCoil())
            {
                error = ParseCoil(current);
            }
            else if (current.IsSetBox())
            {
                if (current.Negated == false)
                {
                    Generate(AwlOperator.A_BRACKET);
                    statementToDepletteCount = 1;
                }
                error = ParseBox(current);
            }
            else if (current.IsSetNode())
            {
                if (current.Negated == false && current.IsOX())
                {
                    Generate(AwlOperator.A_BRACKET);
                    statementToDepletteCount = 1;
                }
                error = ParseNode(current);
            }
            // The closing bracket is emitted only when the son parsed without error; on error the
            // bracket stays open and the error goes back to the caller.
            if (statementToDepletteCount != 0)
            {
                if (error == null)
                {
                    Generate(AwlOperator.CLOSE_BRACKET);
                    statementToDepletteCount = 0;
                }
            }
            return error;
        }

        /// <remarks/> 
        private ErrorMessage ParseTab(IFLDNode current)
        {
            ErrorMessage error = null;
            
            // The first son is the Tab's input logic and every later son is an output, so fewer
            // than three sons means fewer than two outputs.
            int nSon = current.CountSons();
            IFLDNode tabLevel = null;
            GateTypeInternal currentType = current.GateType;

            /* check if parameters are list of OK fields */
            if (nSon < 3)
            {
                // Reached when the Tab has fewer than three sons; returns error 13 with the gate
                // type.
                return new ErrorMessage(null, 13, currentType.ToString());
            }
            
            /* check  subsequent list
             * E_1...E_(length-2) must be result objects at top
             */
            for (tabLevel = current.Last;
                 nSon > 0 && !IsLanguageConvert(current); nSon--) 
            {
                // The loop runs from the last son backwards, so nSon equal to 1 is the first son,
                // the input, which must be a set box, node or leaf. All other sons are outputs and
                // may not be set nodes, set leaves, compares or trigger elements. During language
                // conversion the loop condition fails at once and the whole check is skipped.
                if (nSon == 1)
                {/* 2. Parameter link with left */
                    if (!tabLevel.IsSetBoxNodeOrLeaf())
                    {
                        return new ErrorMessage(null,
                                                14,
                                                tabLevel.GateType.ToString(), currentType.ToString());
                    }
                } 
                else 
                {
                    if (tabLevel.IsSetNode()
                        || tabLevel.IsSetLeaf()
                        || tabLevel.FamilyType == FamilyType.Compare
                        || tabLevel.FamilyType == FamilyType.TriggerBox
                        || tabLevel.FamilyType == FamilyType.TriggerContact)
                    {
                        return new ErrorMessage(null,
                                                15,
                                                tabLevel.GateType.ToString(), currentType.ToString());
                    }
                }
                tabLevel = tabLevel.Left;
            }

            /* E_(length-1) must be a operand object; E_Length must be reserved for future use */
            tabLevel = current.First;
            // Second pass, left to right: the first son generates the input logic, reaching the
            // second son decides whether the input result is assigned to the Tab's own operand,
            // and every son after the first is parsed as an output.
            for (;
                 error == null && tabLevel != null; tabLevel = tabLevel.Right)
            {
                if (tabLevel != current.First)
                {
                    if (tabLevel == current.First.Right)
                    {
                        // Scans the siblings from the second son onward, counting coils whose
                        // input wire node is a non-negated TabOperand; any other sibling sets
                        // exit.
                        IFLDNode nextTabSibling = tabLevel;

                        int count = 0;
                        bool exit = false;

                        // The loop keeps scanning while no exit was seen or fewer than two such
                        // coils were counted, and ends early at the last sibling.
                        while (exit == false || count <= 1)
                        {
                            if (nextTabSibling == null)
                            {
                                break;
                            }
                            if (nextTabSibling.IsSetCoil())
                            {
                                IFLDNode op = nextTabSibling.Gate.InWireNode(nextTabSibling);
                                if ((op == null ? GateTypeInternal.Undef : op.Gate.Type) == GateTypeInternal.TabOperand)
                                {
                                    if (op.Negated == false)
                                    {
                                        count++;
                                    }
                                    else
                                    {
                                        exit = true;
                                    }
                                }
                                else
                                {
                                    exit = true;
                                }
                            }
                            else
                            {
                                exit = true;
                            }

                            nextTabSibling = nextTabSibling.Right;
                        }
                        // ASSIGN is skipped only when every sibling from the second on is such a
                        // coil and there are at least two. Example: two coils fed by non-negated
                        // TabOperands give count 2 and no exit, so no ASSIGN; a single such coil
                        // gives count 1, so ASSIGN is emitted.
                        if (exit == true || count <= 1)
                        {
                            // The input result is stored in the Tab's operand and the Tab node is
                            // marked Determined.
                            Generate(AwlOperator.ASSIGN, current.TreeReference);
                            current.Determined = true;
                        }
                    }
                    // Outputs may be nested Tabs, handled by recursion, coils or boxes; any other
                    // kind is passed over without code or error.
                    if (tabLevel.GateType == GateTypeInternal.Tab)
                    {
                        error = ParseTab(tabLevel);
                    }
                    else if (tabLevel.IsSetCoil())
                    {
                        error = ParseCoil(tabLevel);
                    }
                    else if (tabLevel.IsSetBox())
                    {
                        error = ParseBox(tabLevel);
                    }
                }
                else
                { 
                    // First son: generate the input logic in AND context, then register the last
                    // emitted statement as part of the Tab's debug information.
                    if (tabLevel.IsSetLeaf())
                    {
                        error = ParseLeaf(tabLevel, AwlOperator.A);
                    }
                    else if (tabLevel.IsSetNode())
                    {
                        error = ParseNode(tabLevel);
                    }
                    else if (tabLevel.IsSetBox())
                    {
                        error = ParseBox(tabLevel);
                    }
                    else if (tabLevel.IsMidlineCoil())
                    {
                        error = ParseCoil(tabLevel);
                    }

                    if (error == null)
                    {
                        IAwlStatement lastStatement = GetLastStatementPlusOffset(0);
                        AddAwlStatement(current, StatementsVectorType.Part, lastStatement);
                    }
                }
                // The first error ends the loop; statements already emitted remain in the
                // fragment.
                if (error != null)
                {
                    return error;
                }
            }
            return error;
        }

        /// <remarks/> 
        private ErrorMessage ParseCoil(IFLDNode current)
        {
            ErrorMessage error = null;
            int statementToDepletteCount = 0;
            GateTypeInternal  currentType       = current.GateType;
            FamilyType                currentFamilyType = current.FamilyType;
            // einNr is the number of input sons; it selects the validity rules below and whether
            // the two-input super coil path is taken.
            int                einNr           = current.CountSons();
            IFLDNode         son             = null;
            IAwlStatement    statement       = null;


            // A super coil may only be the root or sit directly under a Tab or a multi-rung root;
            // elsewhere it is error 18.
            if (currentFamilyType == FamilyType.SuperCoil
				&& current.Parent != null
                && current.Parent.Gate.Type != GateTypeInternal.Tab
				&& current.Parent.Gate.Type != GateTypeInternal.MultiRungRoot) 
			{
                return new ErrorMessage(null,
                                        18,
                                        currentType.ToString());
            }
            
            
            // Son count rules: no input only for the MCR family, OpenDB, OpenDI and Return; one
            // input for everything except super coils and the MCR family; two inputs only for
            // super coils; three or more is always error 19.
            switch (einNr)
            {
                case 0: /* No parameters */
                    if (currentFamilyType != FamilyType.Mcr &&
                        currentType != GateTypeInternal.OpenDB &&
                        currentType != GateTypeInternal.OpenDI &&
                        currentType != GateTypeInternal.Return)
                    {
                        return new ErrorMessage(null,
                                                16,
                                                currentType.ToString());
                    }
                    break;            
                case 1: /* One parameter ... */
                    if (currentFamilyType == FamilyType.SuperCoil
                        || currentFamilyType == FamilyType.Mcr)
                    {
                        return new ErrorMessage(null, 
                                                17,
                                                currentType.ToString());
                    }
                    break;            
                case 2: /* ... or two parameters */
                    if (currentFamilyType != FamilyType.SuperCoil)
                    {
                        return new ErrorMessage(null,
                                                18,
                                                currentType.ToString());
                    }
                    break;
                default:
                    return new ErrorMessage(null,
                                            19,
                                            currentType.ToString());
            }
            
            // Input checks are skipped during language conversion. An input that is not a set box,
            // node or connected leaf is tolerated only for FcCoil, Jump, SvCoil, IlCoil and
            // TrCoil, and even then only while it is not code relevant.
            if (einNr > 0 && !IsLanguageConvert(current))
            {
                son = current.First;
                /* check coil input */
                if (!son.IsSetBoxNodeOrConnectedLeaf())
                    if (
                    (currentType != GateTypeInternal.FcCoil
                    && currentType != GateTypeInternal.Jump
                    && currentType != GateTypeInternal.SvCoil
                    && currentType != GateTypeInternal.IlCoil
                    && currentType != GateTypeInternal.TrCoil)
                     || son.IsCodeRelevant()
                    )
                    {
                        // This error is tied to the UID of the coil's wire part.
                        int statementUId = current.FldParts.PartSelector(FldPartsVectorType.PartWire).UId;
                        return new ErrorMessage(statementUId,
                                                "BL_UNSET_BINARY_PARAM",
                                                20,
                                                son.GateType.ToString(), currentType.ToString());
                    }
                // For a two-input super coil the first son is loaded with L further down and must
                // therefore be a plain Contact.
                if (einNr == 2 && son.GateType != GateTypeInternal.Contact)
                {
                    return new ErrorMessage(null,
                                         21,
                                         son.GateType.ToString(), currentType.ToString());
                }
            }

            // Plain and negated coils are only accepted at the root or directly below a Tab or a
            // multi-rung root.
            if (current.Gate.Type == GateTypeInternal.Coil || current.Gate.Type == GateTypeInternal.NCoil)
            {
                IFLDNode parent = current.Parent;
                if (parent != null && 
					parent.Gate.Type != GateTypeInternal.Tab &&
					parent.Gate.Type != GateTypeInternal.MultiRungRoot) 
                {
                    return new ErrorMessage(null,
                                             12,
                                             currentType.ToString());

                }
            }
            
            // A Coil node that is itself marked negated is rejected with error 12.
            if (current.Gate.Type == GateTypeInternal.Coil
			     && current.Negated == true) 
			{
                return new ErrorMessage(null,
                                         12,
                                         currentType.ToString());
			}

			// Parse the logic input; for a two-input super coil this is the second son, because
			// the first one carries the value loaded later.
			if (einNr > 0) 
			{
                error = null;
                son = current.First;
                if (einNr == 2)
                {
                    son = son.Right;
                }

                // A code-relevant leaf is always parsed. Otherwise code is produced only during
                // language conversion: a contact feeding an S or R coil needs an ident or display
                // name, a contact feeding anything but NOpenDB or NOpenDI is always parsed, and
                // non-contact leaves are parsed unless they belong to the Nop family.
                if (son.IsSetLeaf())
                {
                    if (son.IsCodeRelevant())
                    {
                        error = ParseLeaf(son, AwlOperator.A);
                    }
                    else if (IsLanguageConvert(son) == true)
                    {
                        FamilyType sonFamilyType = son.FamilyType;
                        if (sonFamilyType == FamilyType.Contact)
                        {
                            if (currentType == GateTypeInternal.SCoil || currentType == GateTypeInternal.RCoil)
                            {
                                if (son.TreeReference != null
                                    && (son.TreeReference.Ident != null || son.TreeReference.DisplayName != null))
                                {
                                    error = ParseLeaf(son, AwlOperator.A);
                                }
                            }
                            else if (currentType != GateTypeInternal.NOpenDB
                                     && currentType != GateTypeInternal.NOpenDI)
                            {
                                error = ParseLeaf(son, AwlOperator.A);
                            }
                        }
                        else if (sonFamilyType != FamilyType.Nop)
                        {
                            error = ParseLeaf(son, AwlOperator.A);
                        }
                    }
                }
                else if (son.IsSetBox())
				{  
                    // Brackets are opened only for a midline coil whose input is a non-negated
                    // box; statementToDepletteCount then makes the loop below close it.
                    if (current.IsMidlineCoil())
                    {
                        if (son.Negated == false)
                        {
                            Generate(AwlOperator.A_BRACKET);
                            statementToDepletteCount = 1;
                        }
                    }
                    error = ParseBox(son);
                }
                else if (son.IsSetNode())
                {
                    // Likewise only a midline coil brackets a non-negated OR or XOR input node.
                    if (current.IsMidlineCoil())
                    {
                        if (son.IsOX() && son.Negated == false) 
                        {
                            Generate(AwlOperator.A_BRACKET);
                            statementToDepletteCount = 1;
                        }
                    }
                    error = ParseNode(son);                   
                }
                else if (son.IsSetCoil()) 
				{
                    // A coil input may itself be a coil, which continues the recursion along the
                    // chain.
                    error = ParseCoil(son);
				}
			}

			// Returning here means no closing bracket follows a failed input.
			if (error != null)
			{
				return error;
			}

			while (statementToDepletteCount > 0)
			{	/* Evaluate clr commands */
				Generate (AwlOperator.CLOSE_BRACKET);
				statementToDepletteCount--;
			}

			// Two-input super coil: load the value from the first son, then emit the timer
			// operation for the coil type, where ScCoil maps to S and the other five to their
			// same-named operators; other gate types in this branch emit only the load.
			if (einNr == 2)
			{	
                statement = Generate(AwlOperator.L, current.First.TreeReference);
                switch (currentType)
				{
					case GateTypeInternal.ScCoil:
                        statement = Generate(AwlOperator.S, current.TreeReference);
						break;

					case GateTypeInternal.SdCoil:
                        statement = Generate(AwlOperator.SD, current.TreeReference);
						break;

					case GateTypeInternal.SeCoil:
                        statement = Generate(AwlOperator.SE, current.TreeReference);
						break;

					case GateTypeInternal.SfCoil:
                        statement = Generate(AwlOperator.SF, current.TreeReference);
						break;

					case GateTypeInternal.SpCoil:
                        statement = Generate(AwlOperator.SP, current.TreeReference);
						break;

					case GateTypeInternal.SsCoil:
                        statement = Generate(AwlOperator.SS, current.TreeReference);
						break;
			    }
                // Registers the timer operation, the load and the statement before the load for
                // debug information; see CreateSuperCoilDI.
                CreateSuperCoilDI(current);
            }
            else
            {
                switch (currentType)
                {
                    // ASSIGN to the coil's operand, registered and given the node's comment. The
                    // following A on the same operand is emitted unless the coil is the root or a
                    // non-midline coil directly under a Tab; the condition reduces to: parent
                    // present and (parent is not a Tab or the coil is a midline coil).
                    case GateTypeInternal.Coil:
                        statement = Generate(AwlOperator.ASSIGN, current.TreeReference);
                        // This should probably not be necessary. But it is done as such in the classic compiler.
                        IAwlStatement lastStatement = GetLastStatementPlusOffset(0);
                        AddAwlStatement(current, StatementsVectorType.Part, lastStatement);
                        CreateComment(current, statement);
                        if (current.Parent != null
                            && 
                                !(current.Parent.GateType == GateTypeInternal.Tab 
                                 && (current.Parent.GateType != GateTypeInternal.Tab || current.IsMidlineCoil() != true)
                                ))
                        {
                            statement = Generate(AwlOperator.A, current.TreeReference);
                        }
                        break;
                    // Counter coils emit CD or CU on their operand; CreateCounterCoilDI registers
                    // that statement as Part and the statement before it as Part2.
                    case GateTypeInternal.CdCoil:
                        statement = Generate(AwlOperator.CD, current.TreeReference);
                        CreateCounterCoilDI(current);
                        break;
                    case GateTypeInternal.CuCoil:
                        statement = Generate(AwlOperator.CU, current.TreeReference);
                        CreateCounterCoilDI(current);
                        break;
                    // JC is emitted only when there is an input son that is code relevant and the
                    // fragment already holds statements; the statement just before JC, its
                    // condition, is registered as Part. Otherwise the jump is unconditional JU.
                    case GateTypeInternal.Jump:
                        if (current.CountSons() > 0 && m_fragment.StatementCount > 0 && current.First.IsCodeRelevant())
                        {
                            statement = Generate(AwlOperator.JC, current.TreeReference);
                            AddAwlStatement(current, StatementsVectorType.Jump, statement);
                            IAwlStatement conditionStatement = GetLastStatementPlusOffset(-1);
                            AddAwlStatement(current, StatementsVectorType.Part, conditionStatement);
                        }
                        else
                        {
                            statement = Generate(AwlOperator.JU, current.TreeReference);
                            AddAwlStatement(current, StatementsVectorType.Jump, statement);
                        }
                        break;
                    // Same scheme as Jump with JCN for the conditional form; the unconditional
                    // form emits SPBN.
                    case GateTypeInternal.JumpNot:
                        if (current.CountSons() > 0 && m_fragment.StatementCount > 0 && current.First.IsCodeRelevant())
                        {
                            statement = Generate(AwlOperator.JCN, current.TreeReference);
                            AddAwlStatement(current, StatementsVectorType.Jump, statement);
                            IAwlStatement conditionStatement = GetLastStatementPlusOffset(-1);
                            AddAwlStatement(current, StatementsVectorType.Part, conditionStatement);
                        }
                        else
                        {
                            statement = Generate(AwlOperator.SPBN, current.TreeReference);
                            AddAwlStatement(current, StatementsVectorType.Jump, statement);
                        }
                        break;
                    // The MCR control coils emit their operand-less operator and register it as
                    // Part.
                    case GateTypeInternal.Mcra:
                        statement = Generate(AwlOperator.MCRA);
                        AddAwlStatement(current, StatementsVectorType.Part, statement);
                        break;
                    case GateTypeInternal.Mcrd:
                        statement = Generate(AwlOperator.MCRD);
                        AddAwlStatement(current, StatementsVectorType.Part, statement);
                        break;
                    case GateTypeInternal.McrClose:
                        statement = Generate(AwlOperator.MCR);
                        AddAwlStatement(current, StatementsVectorType.Part, statement);
                        break;
                    case GateTypeInternal.McrOpen:
                        statement = Generate(AwlOperator.MCRON);
                        AddAwlStatement(current, StatementsVectorType.Part, statement);
                        break;
                    // Reset and set coils emit R or S on their operand; the bit value comes from
                    // the input logic emitted above.
                    case GateTypeInternal.RCoil:
                        statement = Generate(AwlOperator.R, current.TreeReference);
                        AddAwlStatement(current, StatementsVectorType.Part, statement);
                        break;
                    case GateTypeInternal.SCoil:
                        statement = Generate(AwlOperator.S, current.TreeReference);
                        AddAwlStatement(current, StatementsVectorType.Part, statement);
                        break;
                    // son is the input set above; UC is used when it is not code relevant and CC
                    // otherwise, and the call is registered as a Jump.
                    case GateTypeInternal.FcCoil:
                        if (!son.IsCodeRelevant())
                        {
                            statement = Generate(AwlOperator.UC, current.TreeReference);
                        }
                        else
                        {
                            statement = Generate(AwlOperator.CC, current.TreeReference);
                        }
                        AddAwlStatement(current, StatementsVectorType.Jump, statement);
                        break;
                    case GateTypeInternal.OpenDB:
                        statement = Generate(AwlOperator.OPN_DB, current.TreeReference);
                        AddAwlStatement(current, StatementsVectorType.Part, statement);
                        break;
                    case GateTypeInternal.OpenDI:
                        statement = Generate(AwlOperator.OPN_DI, current.TreeReference);
                        AddAwlStatement(current, StatementsVectorType.Part, statement);
                        break;
                    // Return emits SAVE, registered as Part, followed by BEC, registered as Part2.
                    case GateTypeInternal.Return:
                        statement = Generate(AwlOperator.SAVE);
                        AddAwlStatement(current, StatementsVectorType.Part, statement);
                        statement = Generate(AwlOperator.BEC);
                        AddAwlStatement(current, StatementsVectorType.Part2, statement);
                        break;
                    case GateTypeInternal.Save:
                        statement = Generate(AwlOperator.SAVE);
                        AddAwlStatement(current, StatementsVectorType.Part, statement);
                        break;
                }
            }
            return error;
        }

        /// <remarks/> 
        private void CreateComment(IFLDNode current, IAwlStatement st)
        {
            // Comments are attached only during language conversion and only for a positive
            // comment id; the other arguments are fixed values passed through to AddComment.
            if (current.CommentId > 0 && IsLanguageConvert(current))
            {
                (st as IAwlStatementInternal).AddComment(current.CommentId, null, 1000, 0, 0,
                    Siemens.Welrator.PlcLanguages.PLInterface.TokenType.COMMENT, 0);
            }
        }

        private bool IsLanguageConvert(IFLDNode current)
        {
            // True when the node's network has a conversion target language other than UNDEFINED;
            // a null node or a missing net gives false. Many validations in this class are skipped
            // when it is true.
            if (current == null)
            {
                return false;
            }
            if (current.Tree.Net == null)
            {
                return false;
            }
            if (current.Tree.Net.ConvertToLanguage == ProgrammingLanguage.UNDEFINED)
            {
                return false;
            }
            return true;
        }

        private int GetNextStatementUID()
        {
            // Every reference, label reference and call info created in this class takes a fresh
            // UID from here.
            return m_fragment.Compiler.GetNextStatementUID();
        }

        /// <remarks/> 
        private ErrorMessage ParseAnd(IFLDNode current)
        {
            ErrorMessage error = null;
            
            int statementToDepletteCount = 0;
            GateTypeInternal gateType = current.GateType;
            FamilyType gateFamilyType = current.FamilyType;
            // A superfluous AND below a parent is transparent: only its first son is parsed, with
            // the parser for that son's kind, and no bracket, NOT or debug entry is generated for
            // the AND itself.
            if (current.Parent != null && IsSuperflousANDNode(current))
            {
                IFLDNode noncommutativeSonNode = current.First;
                if (noncommutativeSonNode != null)
                {
                    if (noncommutativeSonNode.IsSetLeaf())
                    {
                        return ParseLeaf(noncommutativeSonNode, AwlOperator.A);
                    }
                    else if (noncommutativeSonNode.IsSetBox())
                    {
                        return ParseBox(noncommutativeSonNode);
                    }
                    else if (noncommutativeSonNode.IsSetNode())
                    {
                        return ParseNode(noncommutativeSonNode);
                    }
                    else if (noncommutativeSonNode.IsMidlineCoil())
                    {
                        return ParseCoil(noncommutativeSonNode);
                    }
                }
                // This error should not happen.
                return new ErrorMessage (-1, "", -1, null);
            }
            statementToDepletteCount = 0;
            GateTypeInternal currentType = gateType;
            FamilyType currentFamilyType = gateFamilyType;

            // The list skips superfluous ANDs below each direct son; each container keeps the
            // direct son for the first-operand test and the effective son for parsing.
            IList<SonNodeContainer> sonNodeContainerList = GetListOfSonNodesFromLeftToRightIgnoreSuperfluousNodes(current);

            // count of sons must be at least 1:
            if (current.CountSons() < 1)
            {
                // An AND needs at least one son, unlike OR and XOR which need two.
                return new ErrorMessage(null,
                                        23,
                                        currentType.ToString());
            }

            // Outside language conversion each effective son must be a set box, node or connected
            // leaf; otherwise error 24 is returned before any code.
            if (!IsLanguageConvert(current))
            {
                // check left elements
                foreach (SonNodeContainer sonNodeContainer in sonNodeContainerList)
                {
                    IFLDNode to_check = sonNodeContainer.NoneSuperflousSonNode;

                    if (!to_check.IsSetBoxNodeOrConnectedLeaf())
                    {
                        return new ErrorMessage(null,
                                                24,
                                                to_check.GateType.ToString(), currentType.ToString());
                    }
                }
			}
			// Each son is emitted in order. An opening bracket is added when the son cannot simply
			// be AND-ed into the running result, and the loop at the end of each pass closes
			// exactly the brackets opened for that son.
			foreach (SonNodeContainer containedSon in sonNodeContainerList)
			{
				IFLDNode to_parse = containedSon.NoneSuperflousSonNode;
				IFLDNode lastNodeToCurrentVisited = containedSon.FirstLevelSon;
				if (to_parse.IsSetLeaf())
				{
					error = ParseLeaf(to_parse, AwlOperator.A);
				}
				else if (to_parse.IsSetBox())
				{
					// Boxes are bracketed with A( unless they are the first operand and negated;
					// in that case ParseBox opens its own bracket for the negation.
					if (IsFirstSonOfCombinedLogicGate(current, lastNodeToCurrentVisited) == false) 
					{
						Generate(AwlOperator.A_BRACKET);
						statementToDepletteCount = 1;
					}
					else if (to_parse.Negated == false)
					{
						Generate(AwlOperator.A_BRACKET);
						statementToDepletteCount = 1;
					}
					error = ParseBox(to_parse);
				}
				else if (to_parse.IsSetNode())
				{
					switch (to_parse.GateType)
					{
						// A nested AND merges into the running AND chain; it only needs its own
						// bracket when it is negated and not the first operand.
						case GateTypeInternal.A:
							if (IsFirstSonOfCombinedLogicGate(current, lastNodeToCurrentVisited) == false
								&& to_parse.Negated == true)
							{
								Generate(AwlOperator.A_BRACKET);
								statementToDepletteCount = 1;
							}
							break;
						// OR and XOR nodes always need a bracket, except as a negated first
						// operand, where ParseOr or ParseXor opens A( for the negation themselves.
						case GateTypeInternal.O:
						case GateTypeInternal.X:
							if (IsFirstSonOfCombinedLogicGate(current, lastNodeToCurrentVisited) == false)
							{
								Generate(AwlOperator.A_BRACKET);
								statementToDepletteCount = 1;
							}
							else
							{
								if (to_parse.Negated == false)
								{
									Generate(AwlOperator.A_BRACKET);
									statementToDepletteCount = 1;
								}
							}
							break;
						// Other node kinds, such as trigger boxes, get one bracket when not first
						// and a second one when negated as well, giving a depth of 2 to close.
						default:
							if (IsFirstSonOfCombinedLogicGate(current, lastNodeToCurrentVisited) == false)
							{
								Generate(AwlOperator.A_BRACKET);
								statementToDepletteCount = 1;
								if (to_parse.Negated == true)
								{
									Generate(AwlOperator.A_BRACKET);
									statementToDepletteCount = 2;
								}
							}
							break;
					}
					error = ParseNode(to_parse);
				}
				else if (to_parse.IsMidlineCoil())
				{
					// Midline coils not in first position get one or two brackets like other
					// nodes. In first position a bracket is added when the parent is an AND or OR,
					// the coil's input is a TabOperand and the coil has a right sibling, or when
					// the input depends on a TabOperand.
					if (IsFirstSonOfCombinedLogicGate(current, lastNodeToCurrentVisited) == false)
					{
						Generate(AwlOperator.A_BRACKET);
						statementToDepletteCount = 1;
						if (to_parse.Negated == true)
						{
							Generate(AwlOperator.A_BRACKET);
							statementToDepletteCount = 2;
						}
					}
					else if (current.Parent.IsAO() 
							 && to_parse.First.IsGT(GateTypeInternal.TabOperand) 
							 && to_parse.Right != null
							 || to_parse.First.IsTabOperandDependent())
					{
						Generate(AwlOperator.A_BRACKET);
						statementToDepletteCount = 1;
					}
					error = ParseCoil(to_parse);
				}

                // Stop at the first failed son; brackets opened for it are not closed.
                if (error != null)
                {
                    return error;
                }

				// Close as many brackets as were opened for this son, so nesting is balanced
				// before the next son starts.
				while (statementToDepletteCount > 0)
				{
					/* evaluate clr command */
					Generate(AwlOperator.CLOSE_BRACKET);
					statementToDepletteCount--;
				}
            }

            // When the AND tree is negated, a NOT command is generated at the end of the respective AND expression.
            if (current.Negated == true)
            {
                Generate(AwlOperator.NOT);
            }
            // Registered after the optional NOT, so the offsets inside
            // AddAwlStatementForFamilyLogic count back from that NOT.
            AddAwlStatementForFamilyLogic(current);

            return error;
        }

        /// <remarks/> 
        private ErrorMessage ParseOr(IFLDNode current)
        {
            ErrorMessage error = null;
            
            // Temporary-bit position on entry; after each box son the bit source is rewound to it,
            // so later box sons reuse the same temporary bits.
            int floorPos = m_compilerBitSrc.CurPos;
            int statementToDepletteCount = 0;
            GateTypeInternal currentType = current.GateType;
            FamilyType currentFamilyType = current.FamilyType;

            IList<SonNodeContainer> sonNodeContainerList = GetListOfSonNodesFromLeftToRightIgnoreSuperfluousNodes(current);

            // OR needs at least two sons, otherwise error 22.
            if (current.CountSons() < 2)
            {
                return new ErrorMessage(null,
                                        22,
                                        currentType.ToString());
            }

            // check left elements
            foreach (SonNodeContainer sonNodeContainer in sonNodeContainerList)
            {
                // Unlike ParseAnd, this check also runs during language conversion.
                IFLDNode to_check = sonNodeContainer.NoneSuperflousSonNode;
                if (!to_check.IsSetBoxNodeOrConnectedLeaf())
                {
                    return new ErrorMessage(null,
                                            24,
                                            to_check.GateType.ToString(), currentType.ToString());
                }
            }

            // setup current rlo, bring rlo of first element to stack 
            if (current.Negated == true)
            {
                // A negated OR is framed by A( here and closed with ) NOT at the end, so the
                // complement applies to the whole OR.
                Generate(AwlOperator.A_BRACKET);
            }

            foreach (SonNodeContainer containedSon in sonNodeContainerList)
            {
                IFLDNode to_parse = containedSon.NoneSuperflousSonNode;
				IFLDNode lastNodeToCurrentVisited = containedSon.FirstLevelSon;
                if (to_parse.IsSetLeaf())
                {
                    // Leaves are OR-ed directly, becoming O or ON.
                    error = ParseLeaf(to_parse, AwlOperator.O);
                }
                else if (to_parse.IsSetBox())
                { /* set next function block to stackposition  0 */
                    // Boxes get O( unless they are the negated first operand, which ParseBox
                    // brackets itself.
                    if (IsFirstSonOfCombinedLogicGate(current, lastNodeToCurrentVisited) == false)
                    {
                        Generate(AwlOperator.O_BRACKET);
                        statementToDepletteCount = 1;
                    }
                    else if (to_parse.Negated == false)
                    {
                        Generate(AwlOperator.O_BRACKET);
                        statementToDepletteCount = 1;
                    }
                    error = ParseBox(to_parse);
                    // Rewinds the bit cursor to the entry position, which releases bits used by
                    // this box's call parameters for the next son.
                    m_compilerBitSrc.ReuseFloorPos = floorPos;
                }
                else if (to_parse.IsSetNode())
                {
                    switch (to_parse.GateType)
                    {
                        // A nested OR merges into the chain; when negated and not first, a
                        // standalone O precedes it and the nested parser's own A( ... ) NOT groups
                        // it.
                        case GateTypeInternal.O:
                            if (IsFirstSonOfCombinedLogicGate(current, lastNodeToCurrentVisited) == false
                                && to_parse.Negated == true)
                            {
                                Generate(AwlOperator.O);
                            }
                            break;
                        // An AND that is not first is preceded by a standalone O, which in
                        // statement list starts a new AND group inside the OR; a negated AND, or
                        // one with a coil-like descendant, is framed by O( instead.
                        case GateTypeInternal.A:
                            if (IsFirstSonOfCombinedLogicGate(current, lastNodeToCurrentVisited) == false)
                            {
                                if (to_parse.Negated == true || to_parse.HasCoilishDecendent())
                                {
                                    Generate(AwlOperator.O_BRACKET);
                                    statementToDepletteCount = 1;
                                }
                                else
                                {
                                    Generate(AwlOperator.O);
                                }
                            }
                            break;
                        // A nested XOR that is not first is preceded by O; a non-negated XOR is
                        // then framed by A( ... ), while a negated one gets its bracket from
                        // ParseXor.
                        case GateTypeInternal.X:
                            if (IsFirstSonOfCombinedLogicGate(current, lastNodeToCurrentVisited) == false)
                            {
                                Generate(AwlOperator.O);
                            }
                            if (to_parse.Negated == false)
                            {
                                Generate(AwlOperator.A_BRACKET);
                                statementToDepletteCount = 1;
                            }
                            break;
                        // Other node kinds, such as trigger boxes, are framed by O( when not
                        // first.
                        default:
                            if (IsFirstSonOfCombinedLogicGate(current, lastNodeToCurrentVisited) == false)
                            {
                                Generate(AwlOperator.O_BRACKET);
                                statementToDepletteCount = 1;
                            }
                            break;
                    }
                    error = ParseNode(to_parse);
                }
                else if (GateTypeInternal.Coil == to_parse.GateType)
                {
                    // Among coils, only the plain Coil type is parsed here; it is framed by O(
                    // when not first.
                    if (IsFirstSonOfCombinedLogicGate(current, lastNodeToCurrentVisited) == false)
                    {
                        Generate(AwlOperator.O_BRACKET);
                        statementToDepletteCount = 1;
                    }
                    error = ParseCoil(to_parse);
                }
                if (error != null)
                {
                    return error;
                }

                // At most one bracket is opened per son in this method, so a single CLOSE_BRACKET
                // balances it.
                if (statementToDepletteCount != 0)
                { /* evaluate deferred statements */
                    Generate(AwlOperator.CLOSE_BRACKET);
                    statementToDepletteCount = 0;
                }
            }

            if (current.Negated == true)
            { /* complement final result */
                // Closes the A( opened at the start and complements the whole OR; the debug entry
                // then takes the statement before this ) as the gate's Part.
                Generate(AwlOperator.CLOSE_BRACKET);
                Generate(AwlOperator.NOT);
            }

            AddAwlStatementForFamilyLogic(current);

            return error;
        }

        /// <remarks/> 
        private ErrorMessage ParseXor(IFLDNode current)
        {
            ErrorMessage error = null;
            
            // Same reuse scheme for temporary bits as in ParseOr.
            int floorPos = m_compilerBitSrc.CurPos;
            int statementToDepletteCount = 0;
            GateTypeInternal currentType = current.GateType;
            FamilyType currentFamilyType = current.FamilyType;


            IList<SonNodeContainer> sonNodeContainerList = GetListOfSonNodesFromLeftToRightIgnoreSuperfluousNodes(current);


            // XOR needs at least two sons, otherwise error 22.
            if (current.CountSons() < 2)
            {
                return new ErrorMessage(null,
                                        22,
                                        currentType.ToString());
            }

            // check left elements
            foreach (SonNodeContainer sonNodeContainer in sonNodeContainerList)
            {
                // As in ParseOr, this check runs during language conversion too.
                IFLDNode to_check = sonNodeContainer.NoneSuperflousSonNode;
                if (!to_check.IsSetBoxNodeOrConnectedLeaf())
                {
                    return new ErrorMessage(null,
                                            24,
                                            to_check.GateType.ToString(), currentType.ToString());
                }
            }
			// A negated XOR is framed by A( ... ) NOT, as in ParseOr.
			if (current.Negated == true)
			{
				Generate(AwlOperator.A_BRACKET);
			}
			foreach (SonNodeContainer containedSon in sonNodeContainerList)
			{
				IFLDNode to_parse = containedSon.NoneSuperflousSonNode;
				IFLDNode lastNodeToCurrentVisited = containedSon.FirstLevelSon;
				if (to_parse.IsSetLeaf())
				{
					// Leaves are XOR-ed directly, becoming X or XN.
					error = ParseLeaf(to_parse, AwlOperator.X);
				}
				else if (to_parse.IsSetBox())
				{
					// Boxes get X( unless they are the negated first operand.
					if (IsFirstSonOfCombinedLogicGate(current, lastNodeToCurrentVisited) == false)
					{
						Generate(AwlOperator.X_BRACKET);
						statementToDepletteCount = 1;
					}
					else if (to_parse.Negated == false)
					{
						Generate(AwlOperator.X_BRACKET);
						statementToDepletteCount = 1;
					}
					error = ParseBox(to_parse);
					m_compilerBitSrc.ReuseFloorPos = floorPos;
				}
				else if (to_parse.IsSetNode())
				{
					switch (to_parse.GateType)
					{
						// A nested XOR merges into the chain and is framed by X( only when negated
						// and not first.
						case GateTypeInternal.X:
							if (IsFirstSonOfCombinedLogicGate(current, lastNodeToCurrentVisited) == false
								&& to_parse.Negated == true)
							{
								Generate(AwlOperator.X_BRACKET);
								statementToDepletteCount = 1;
							}
							break;
						// OR and AND children get X( except as a negated first operand, which
						// opens its own bracket.
						case GateTypeInternal.O:
						case GateTypeInternal.A:
							if (IsFirstSonOfCombinedLogicGate(current, lastNodeToCurrentVisited) == false)
							{
								Generate(AwlOperator.X_BRACKET);
								statementToDepletteCount = 1;
							}
							else
							{
								if (to_parse.Negated == false)
								{
									Generate(AwlOperator.X_BRACKET);
									statementToDepletteCount = 1;
								}
							}
							break;
						// Other node kinds are framed by X( when not first.
						default:
							if (IsFirstSonOfCombinedLogicGate(current, lastNodeToCurrentVisited) == false)
							{
								Generate(AwlOperator.X_BRACKET);
								statementToDepletteCount = 1;
							}
							break;
					}
					error = ParseNode(to_parse);
				}
				else if (GateTypeInternal.Coil == to_parse.GateType)
				{
					// Coil sons are framed by X( whatever their position.
					Generate(AwlOperator.X_BRACKET);
					statementToDepletteCount = 1;
					error = ParseCoil(to_parse);
				}
				if (error != null)
				{
					return error;
				}
                // One bracket at most per son, so one CLOSE_BRACKET balances it.
                if (statementToDepletteCount != 0)
                {
                    Generate(AwlOperator.CLOSE_BRACKET);
                    statementToDepletteCount = 0;
                }
            }

            if (current.Negated == true)
            {   /* complement final result */
                Generate(AwlOperator.CLOSE_BRACKET);
                Generate(AwlOperator.NOT);
            }
            AddAwlStatementForFamilyLogic(current);

            return error;
        }

        /// <summary>
        /// Registers the statements that represent a logic gate in the debug information. A Part
        /// entry is added only for gates that are not combined into their parent, or are always
        /// first sibling: for a non-negated gate the last statement, for a negated AND the one
        /// before its NOT, for a negated OR or XOR the one before ) NOT. Example: ... ON b ) NOT
        /// gives ON b at offset -2. A negated gate also gets its final NOT as Negation. Null or
        /// non-logic nodes throw.
        /// </summary>
        private void AddAwlStatementForFamilyLogic( IFLDNode current)
        {
            if (current == null)
            {
                throw new ArgumentNullException("current");
            }
            if (current.Gate.Family.Type != FamilyType.Logic)
            {
                throw new ArgumentException("the handed over node is not of family logic", "current");
            }

            bool isCombinableLogicGate;
            bool isAlwaysFirstSibling;
            IsCombinableLogicGate(current, out isCombinableLogicGate, out isAlwaysFirstSibling);
            if (isCombinableLogicGate == false || isAlwaysFirstSibling)
            {
                IAwlStatement statementToAdd = null;
                if (current.Negated)
                {
                    GateTypeInternal currentType = current.Gate.Type;
                    switch (currentType)
                    {
                        case GateTypeInternal.A:
                            statementToAdd = GetLastStatementPlusOffset(-1);
                            break;
                        case GateTypeInternal.O:
                        case GateTypeInternal.X:
                            statementToAdd = GetLastStatementPlusOffset(-2);
                            break;
                    }
                }
                else
                {
                    statementToAdd = GetLastStatementPlusOffset(0);
                }
                AddAwlStatement(current, StatementsVectorType.Part, statementToAdd);
            }
            if (current.Negated)
            {
                IAwlStatement tmpStatement = GetLastStatementPlusOffset(0);
                AddAwlStatement(current, StatementsVectorType.Negation, tmpStatement);
            }
        }

        /// <summary>
        /// Adapter over the base-class overload that discards its last two outputs.
        /// </summary>
        private void IsCombinableLogicGate(IFLDNode current, out bool isCombinableLogicGate, out bool isAlwaysFirstSibling)
        {
            bool notUsed0;
            IFLDNode notUsed1;
            ClassicGeneratorBase.IsCombinableLogicGate(current, out isCombinableLogicGate, out isAlwaysFirstSibling, out notUsed0, out notUsed1);
        }

        /// <summary>
        /// True for AND, OR and XOR gates; false for null or any other gate type.
        /// </summary>
        private static bool IsAOX(IFLDNode node)
        {
            if (node == null)
            {
                return false;
            }
            return node.IsGT(GateTypeInternal.O)
                || node.IsGT(GateTypeInternal.X)
                || node.IsGT(GateTypeInternal.A);
        }
        /// <remarks/> 
        private ErrorMessage ParseTriggerBox(IFLDNode current)
        {
            // At most two sons are allowed; the first must be a set box, node or connected leaf
            // and is parsed in AND context.
            int nEin = current.CountSons();
            IFLDNode son = null;
            GateTypeInternal currentType = current.GateType;
            FamilyType currentFamilyType = current.FamilyType;

            // check son count
            if (nEin > 2)
            {
                return new ErrorMessage(null,
                                        25,
                                        current.GateType.ToString());
            }

            // first son must be operand or connection
            son = current.First;
            if (!son.IsSetBoxNodeOrConnectedLeaf())
            {
                return new ErrorMessage(null,
                                        26,
                                        son.GateType.ToString(), currentType.ToString());
            }

            // parse first son
            ErrorMessage error = ParseSon(son);

            // NBox and NContact select the negative-edge operator FN, every other type FP, both on
            // the box's own operand.
            if (current.GateType == GateTypeInternal.NBox || current.GateType == GateTypeInternal.NContact)
            {
                Generate(AwlOperator.FN, current.TreeReference);
            }
            else
            {
                Generate(AwlOperator.FP, current.TreeReference);
            }
            // The edge statement is registered as the box's Part.
            IAwlStatement lastStatement = GetLastStatementPlusOffset(0);
            AddAwlStatement(current, StatementsVectorType.Part, lastStatement);
            // Negation here is a NOT after the edge instruction, without brackets, registered as
            // Negation.
            if (current.Negated == true)
            {
                IAwlStatement noUse = Generate(AwlOperator.NOT);
                AddAwlStatement(current, StatementsVectorType.Negation, noUse);
            }
            return error;
        }

        /// <remarks/> 
        private ErrorMessage ParseNode(IFLDNode current)
        {
            // Dispatches nodes by family: logic nodes by gate type to the AND, OR or XOR parser
            // and trigger boxes to ParseTriggerBox; any other family or logic gate type generates
            // nothing and returns null.
            ErrorMessage error = null; /* (ALL_OK) */
            switch (current.FamilyType)
            {
                case FamilyType.Logic:
                    switch (current.GateType)
                    {
                        case GateTypeInternal.A:
                            error = ParseAnd(current);
                            break;
                        case GateTypeInternal.O:
                            error = ParseOr(current);
                            break;
                        case GateTypeInternal.X:
                            error = ParseXor(current);
                            break;
                    }
                    break;
                case FamilyType.TriggerBox:
                    error = ParseTriggerBox(current);
                    break;
            }
            return error;
        }

        /// <remarks/> 
        private ErrorMessage ParseFlipFlop(IFLDNode current)
        {
            ErrorMessage error = null;
            int nEin = current.CountSons();
            GateTypeInternal currentGateType = current.GateType;
            FamilyType currentFamilyType = current.FamilyType;
            IFLDNode son = null;
            
            /* check son count */
            if (nEin != 2)
            {
                return new ErrorMessage(null,
                                        27,
                                        currentGateType.ToString());
            }

            /* check left sons */
            son = current.First;
            if (!son.IsSetBoxNodeOrConnectedLeaf())
            {
                return new ErrorMessage(null,
                                        28,
                                        son.GateType.ToString(), currentGateType.ToString());
            }
            son = son.Right;
            if (!son.IsSetBoxNodeOrLeaf())
            {
                return new ErrorMessage(null,
                                        29,
                                        son.GateType.ToString(), currentGateType.ToString());
            }

            // Each son is parsed in AND context and followed by its output operation: for Rs the
            // first son drives R and the second S, for Sr the first drives S and the second R. The
            // second operation is only emitted when that son is code relevant.
            son = current.First;
            for (;
                 son != null; son = son.Right)
            {
                error = ParseSon(son);
                if (error != null)
                {
                    return error;
                }

                /* set r/s output */
                if (currentGateType == GateTypeInternal.Rs)
                {
                    if (son == current.First)
                    {
                        Generate(AwlOperator.R, current.TreeReference);
                    }
                    else if (son.IsCodeRelevant())
                    {
                        Generate(AwlOperator.S, current.TreeReference);
                    }
                }                
                else if (currentGateType == GateTypeInternal.Sr) 
				{
                    if (son == current.First)
                    {
                        Generate(AwlOperator.S, current.TreeReference);
                    }
                    else if (son.IsCodeRelevant())
                    {
                        Generate(AwlOperator.R, current.TreeReference);
                    }
				}
            }

            // At the root the sequence ends with NOP 0; elsewhere A on the flip-flop's operand
            // gives the parent its result.
            if (current.IsRoot())
            {
                Generate(AwlOperator.NOP0);
            }
            else
            {
                Generate(AwlOperator.A, current.TreeReference);
            }
			// Registers the statement before NOP 0 at the root, or the final A elsewhere, as the
			// flip-flop's Part.
			CreateFlipFlopDI(current);

            return error;
        }

        /// <remarks/> 
        private ErrorMessage ParseTimer(IFLDNode current)
        {
            ErrorMessage error = null;
            int nEin = current.CountSons();
            GateTypeInternal currentType = current.GateType;
            FamilyType currentFamilyType = current.FamilyType;

            IFLDNode son;
            // Statement count recorded after the value load; CreateTimerDI turns it into an offset
            // from the fragment's end.
            int nFormal = 0;
            
            /* check number of sons */
            if (nEin != 5)
            {
                // A timer box must have exactly five sons.
                return new ErrorMessage(null,
                                        30,
                                        currentType.ToString());
            }
            
            son = current.Last;

            // Validation runs right to left with count equal to the son's position, 1 being the
            // first son.
            for (int count = nEin;
                 count > 0; count--, son = son.Left)
            {
                switch (count)
                {
                    // Position 1, whose logic precedes the timer operation, must be a set box,
                    // node or connected leaf.
                    case 1:
                        if (!son.IsSetBoxNodeOrConnectedLeaf())
                        {
                            return new ErrorMessage(null,
                                                    31,
                                                    son.GateType.ToString(), currentType.ToString());
                        }
                        break;
                    // Position 2 is loaded with L and must be a Contact.
                    case 2:
                        if (son.GateType != GateTypeInternal.Contact)
                        {
                            return new ErrorMessage(null,
                                                    31,
                                                    son.GateType.ToString(), currentType.ToString());
                        }
                        break;
                    // Position 3, whose logic precedes R, may be any set box, node or leaf.
                    case 3:
                        if (!son.IsSetBoxNodeOrLeaf())
                        {
                            return new ErrorMessage(null,
                                                    31,
                                                    son.GateType.ToString(), currentType.ToString());
                        }
                        break;
                    // Positions 4 and 5 receive values by T and must be Contacts whenever they are
                    // code relevant.
                    case 4:
                    case 5:
                        if (son.GateType != GateTypeInternal.Contact)
                            if (son.IsCodeRelevant())
                            {
                                return new ErrorMessage(null,
                                                        31,
                                                        son.GateType.ToString(), currentType.ToString());
                            }
                        break;
                }

            }
            son = current.First;

            // Emission runs left to right: position 1 logic, then L of position 2 and the timer
            // operation; position 3 logic and, if connected, R; positions 4 and 5 get L or LC of
            // the timer followed by T into the son, or NOP 0 when unconnected.
            for (int count = 0;
                 son != null; son = son.Right)
            {
                count++;
                // Only positions 1 and 3 carry logic; an error there ends the method at once.
                if (count == 1 || count == 3)
                {
                    error = ParseSon(son);
                    if (error != null)
                    {
                        return error;   /* parameter has wrong bool value */
                    }
                }
                switch (count)
                {
                    case 2:
                        Generate(AwlOperator.L, son.TreeReference);
                        // Counts the statements right after the load, so the load's offset can be
                        // found again once the rest of the box is emitted.
                        nFormal = m_fragment.StatementCount; 
                        switch (currentType)
                        {
                            case GateTypeInternal.Sp:
                                Generate(AwlOperator.SP, current.TreeReference);
                                break;
                            case GateTypeInternal.Se:
                                Generate(AwlOperator.SE, current.TreeReference);
                                break;
                            case GateTypeInternal.Sd:
                                Generate(AwlOperator.SD, current.TreeReference);
                                break;
                            case GateTypeInternal.Ss:
                                Generate(AwlOperator.SS, current.TreeReference);
                                break;
                            case GateTypeInternal.Sf:
                                Generate(AwlOperator.SF, current.TreeReference);
                                break;
                        }
                        break;
                    case 3:
                        if (son.IsCodeRelevant())
                        {
                            Generate(AwlOperator.R, current.TreeReference);
                        }
                        break;
                    // The NOP 0 for an unconnected output keeps the number of statements per
                    // position fixed, which the offsets in CreateTimerCounterNumericalsDI rely on.
                    case 4:
                        if (son.IsCodeRelevant())
                        {
                            Generate(AwlOperator.L, current.TreeReference);
                            Generate(AwlOperator.T, son.TreeReference);
                        }
                        else
                        {
                            Generate(AwlOperator.NOP0);
                        }
                        break;
                    case 5:
                        if (son.IsCodeRelevant())
                        {
                            Generate(AwlOperator.LC, current.TreeReference);
                            Generate(AwlOperator.T, son.TreeReference);
                        }
                        else
                        {
                            Generate(AwlOperator.NOP0);
                        }
                        break;
                    default:
                        break;  /* skip others */
                }
            }

            // The "incoming" RLO can not be determined for timers. Therefore we
            // generate NOP 0 at the root node.
            CheckParentNopRule(current);
            // nFormal lets the debug information find the value load after all later statements
            // were added.
            CreateTimerDI(current, nFormal);
            return error;
        }

        /// <remarks/> 
        private ErrorMessage ParseCounter(IFLDNode current)
        {
            ErrorMessage error = null;
            int nEin = current.CountSons();
            GateTypeInternal currentType = current.GateType;
            FamilyType currentFamilyType = current.FamilyType;

            IFLDNode son;
            // Recorded only when the preset value son is connected; stays 0 otherwise.
            int nFormal = 0;
            
            /* check number of sons */
            if (nEin != 7)
            {
                // A counter box must have exactly seven sons.
                return new ErrorMessage(null,
                                        35,
                                        currentType.ToString());
            }
            // A Cud counter needs at least one of its first two sons, which drive CU and CD, to be
            // code relevant.
            if (currentType == GateTypeInternal.Cud)
            {
                son = current.First;
                if (!son.IsCodeRelevant() &&
                     !son.Right.IsCodeRelevant())
                {
                    return new ErrorMessage(null,
                                             36,
                                             currentType.ToString());
                }
            }

            // Right-to-left validation with count as position: 1 drives CU and must be unconnected
            // for Cd but connected for Cu; 2 drives CD with the mirrored rule; 3 and 5 must be set
            // boxes, nodes or leaves; 4 is the preset value; 6 and 7 are outputs.
            son = current.Last;

            for (int count = nEin;
                 count > 0; count--, son = son.Left)
            {
                switch (count)
                {
                    case 1:
                        if (currentType == GateTypeInternal.Cd)
                        {
                            if (son.IsCodeRelevant())
                            {
                                return new ErrorMessage(null,
                                                         37,
                                                         son.GateType.ToString(), count.ToString(), currentType.ToString());
                            }
                        }

                        else if (currentType == GateTypeInternal.Cu)
                        {
                            if (!son.IsSetBoxNodeOrConnectedLeaf())
                            {
                                return new ErrorMessage(null,
                                                         37,
                                                         son.GateType.ToString(), count.ToString(), currentType.ToString());
                            }
                        }
                        else if (!son.IsSetBoxNodeOrLeaf())
                        {
                            return new ErrorMessage(null,
                                                     37,
                                                     son.GateType.ToString(), count.ToString(), currentType.ToString());
                        }
                        break;
                    case 2:
                        if (currentType == GateTypeInternal.Cu)
                        {
                            if (son.IsCodeRelevant())
                            {
                                return new ErrorMessage(null,
                                                         37,
                                                         son.GateType.ToString(), count.ToString(), currentType.ToString());
                            }
                        }
                        else if (currentType == GateTypeInternal.Cd)
                        {
                            if (!son.IsSetBoxNodeOrConnectedLeaf())
                            {
                                return new ErrorMessage(null,
                                                         37,
                                                         son.GateType.ToString(), count.ToString(), currentType.ToString());
                            }
                        }
                        else if (!son.IsSetBoxNodeOrLeaf())
                        {
                            return new ErrorMessage(null,
                                                     37,
                                                     son.GateType.ToString(), count.ToString(), currentType.ToString());
                        }
                        break;
                    case 3:
                    case 5:
                        if (!son.IsSetBoxNodeOrLeaf())
                        {
                            return new ErrorMessage(null,
                                                     37,
                                                     son.GateType.ToString(), count.ToString(), currentType.ToString());
                        }
                        break;
                    // Position 4 must be unconnected when position 3 is unconnected, and a Contact
                    // when position 3 is code relevant.
                    case 4:
                        if (!son.Left.IsCodeRelevant())
                        {
                            if (son.IsCodeRelevant())
                            {
                                return new ErrorMessage(null,
                                                         37,
                                                         son.GateType.ToString(), count.ToString(), currentType.ToString());
                            }
                        }
                        else if (son.GateType != GateTypeInternal.Contact)
                        {
                            return new ErrorMessage(null,
                                    37,
                                    son.GateType.ToString(), count.ToString(), currentType.ToString());
                        }
                        break;
                    // Outputs must be Contacts whenever they are code relevant.
                    case 6:
                    case 7:
                        if (son.GateType != GateTypeInternal.Contact
                            && son.IsCodeRelevant())
                        {
                            return new ErrorMessage(null,
                                    37,
                                    son.GateType.ToString(), count.ToString(), currentType.ToString());
                        }
                        break;
                }
            }

            son = current.First;

            // Here count is zero-based. Sons 0, 1, 2 and 4 carry logic; son 0 is skipped for Cd
            // and son 1 for Cu, matching the validation above.
            for (int count = 0;
                 son != null; son = son.Right, count++)
            {
                if ((count == 0 && currentType != GateTypeInternal.Cd) ||
                     (count == 1 && currentType != GateTypeInternal.Cu) ||
                     (count == 2 || count == 4))
                {
                    error = ParseSon(son);
                    if (error != null)
                    {
                        return error;   /* parameter has wrong bool value */
                    }
                }
                switch (count)
                {
                    // CU follows the first son's logic when that son is connected; only a plain Cu
                    // adds BLD 101 after it.
                    case 0:
                        if (currentType != GateTypeInternal.Cd)
                        {
                            if (son.IsCodeRelevant())
                            {
                                Generate(AwlOperator.CU, current.TreeReference);
                                if(currentType == GateTypeInternal.Cu)
                                {
                                    GenerateStatementBLD(current, 101);
                                }
                            }
                        }
                        break;
                    // CD follows the second son's logic; only a plain Cd adds BLD 101 after it.
                    case 1:
                        if (currentType != GateTypeInternal.Cu)
                        {
                            if (son.IsCodeRelevant())
                            {
                                Generate(AwlOperator.CD, current.TreeReference);
                                if (currentType == GateTypeInternal.Cd)
                                {
                                    GenerateStatementBLD(current, 101);
                                }
                            }
                        }
                        break;
                    // The logic of son 2 was just emitted with no operation of its own, so S here
                    // sets the counter with that result and the value loaded from son 3; an
                    // unconnected son 3 gives NOP 0 instead.
                    case 3:
                        if (son.IsCodeRelevant())
                        {
                            Generate(AwlOperator.L, son.TreeReference);
                            // Statement count right after the load, used by CreateCounterDI to
                            // locate it later.
                            nFormal = m_fragment.StatementCount; 
                            Generate(AwlOperator.S, current.TreeReference);
                        }
                        else
                        {
                            Generate(AwlOperator.NOP0);
                        }
                        break;
                    // R follows the logic of son 4 when that son is connected.
                    case 4:
                        if (son.IsCodeRelevant())
                        {
                            Generate(AwlOperator.R, current.TreeReference);
                        }
                        break;
                    // Outputs: L or LC of the counter and T into the son, or NOP 0 so the
                    // statement count per son stays fixed.
                    case 5:
                        if (son.IsCodeRelevant())
                        {
                            Generate(AwlOperator.L, current.TreeReference);
                            Generate(AwlOperator.T, son.TreeReference);
                        }
                        else
                        {
                            Generate(AwlOperator.NOP0);
                        }
                        break;
                    case 6:
                        if (son.IsCodeRelevant())
                        {
                            Generate(AwlOperator.LC, current.TreeReference);
                            Generate(AwlOperator.T, son.TreeReference);
                        }
                        else
                        {
                            Generate(AwlOperator.NOP0);
                        }
                        break;
                    default:
                        break;
                }
            }

            // The "incoming" RLO can not be determined for counters. Therefore we
            // generate NOP 0 at the root node.
            CheckParentNopRule(current);
            CreateCounterDI(current, nFormal);
            return error;
        }

        /// <remarks/> 
        private ErrorMessage ParseBinary(IFLDNode current)
        {
            ErrorMessage error = null;
            // Set for rotate and shift types, which swap the load order and the debug offsets of
            // their inputs.
            bool isShift = false;
            int nEin = current.CountSons();
            GateTypeInternal currentType = current.GateType;
            FamilyType currentFamilyType = current.FamilyType;

            IFLDNode son;
            IAwlStatement statement = null;
            ILabel jumpLabel = null;
         
            /* check number of sons */
            if (nEin != 4)
            {
                // A binary box must have exactly four sons.
                return new ErrorMessage(null,
                                         32,
                                         currentType.ToString());
            }
            
            /* check if parameters are list of OK fields */
            son = current.First;
            // The first son, the enable, must be a set box, node or leaf; the three following sons
            // must all be Contacts.
            if (!son.IsSetBoxNodeOrLeaf())
            {
                return new ErrorMessage(null,
                                         33,
                                         son.GateType.ToString(), currentType.ToString());
            }
            else
            {
                son = son.Right;
                while (son != null)
                {
                    if (son.GateType != GateTypeInternal.Contact)
                    {
                        return new ErrorMessage(null,
                                             34,
                                             son.GateType.ToString(), currentType.ToString());
                    }

                    son = son.Right;
                }
                // ExtensibleInput boxes without a resolved source type are rejected with error 34.
                if (current.SrcType == TypeClass.Undefined && current.FamilyType == FamilyType.ExtensibleInput)
                {
                    return new ErrorMessage(null,
                                             34,
                                             current.GateType.ToString(), currentType.ToString());
                }
            }

            son = current.First;
            // With a connected enable, its logic is generated and JNB jumps to a label that is
            // attached to the last statement of this box, skipping the operation when the enable
            // is false.
            if (son.IsCodeRelevant())  
            {
                error = ParseSon(son);  /* parameter has wrong bool value */
                if (error != null)
                {
                    return error;        
                }

                jumpLabel = GenerateStatementJump (current);
            }

            son = son.Right;
            // Ordinary operations load the second son and then the third; rotate and shift types
            // skip this load and load the third son first and the second son after it. Example for
            // Shl: L third son, L second son, then the shift.
            if (currentType != GateTypeInternal.Rl
                && currentType != GateTypeInternal.Rr
                && currentType != GateTypeInternal.Rla
                && currentType != GateTypeInternal.Rra
                && currentType != GateTypeInternal.Shl
                && currentType != GateTypeInternal.Shr) 
			{
				statement = Generate (AwlOperator.L, son.TreeReference);
			}
			else 
			{
				isShift = true;
			}
            son = son.Right;
            statement = Generate (AwlOperator.L, son.TreeReference);
			if (isShift == true) 
			{
				statement = Generate (AwlOperator.L, son.Left.TreeReference);
			}

            son = son.Right;

            // Unsupported gate and source type pairs give error 32 tied to the part key.
            if (!CommandHash.ContainsKey(currentType) || !CommandHash[currentType].
                ContainsKey(current.SrcType))
            {
                return new ErrorMessage(current.PartKey, null,
                                         32,
                                         currentType.ToString());
            }

            // Operation from the command table, its optional comment, then T into the fourth son.
            statement = Generate(GetAwlCommand(currentType, current.SrcType));
            CreateComment(current, statement);
            statement = Generate(AwlOperator.T, son.TreeReference);
			// At the root only NOP 0 follows. Elsewhere the parent's result is built: AN OV for
			// Add, Sub, Mul, Div and Mod, SET for other operations, then SAVE, CLR and A BR.
			if (current.IsRoot()) 
			{
				statement = Generate(AwlOperator.NOP0);
			}
			else 
			{
                if (currentType == GateTypeInternal.Add
                     || currentType == GateTypeInternal.Sub
                     || currentType == GateTypeInternal.Mul
                     || currentType == GateTypeInternal.Div
                     || currentType == GateTypeInternal.Mod)
                {
                    statement = GenerateStatementFlag(AwlOperator.AN, current, Condition.OV);
                }
                else
                {
                    statement = Generate(AwlOperator.SET);
                }
                Generate(AwlOperator.SAVE);
                Generate(AwlOperator.CLR);
                statement = GenerateStatementFlag(AwlOperator.A, current, Condition.BR);
			}

            // The enable's jump target is the final statement, so a false enable lands at the end
            // of the box; AddReference is called on the label operand for this use.
            if (jumpLabel != null)
            {
                statement.Label = CreateNewAwlReference(GetNextStatementUID(), jumpLabel);
                statement.Label.Operand.AddReference();
            }
            // Offsets in CreateBinaryDI assume exactly the sequence built above.
            CreateBinaryDI(current, isShift);
            return error;
        }

        /// <remarks/> 
        private ErrorMessage ParseUnary(IFLDNode current)
        {
            ErrorMessage error = null;
            int nEin = current.CountSons();
            GateTypeInternal currentType = current.GateType;
            FamilyType currentFamilyType = current.FamilyType;
            
            IFLDNode son;
            IStatement statement = null;
            // Set only when the enable is connected; the label is then placed on the final
            // statement.
            ILabel jumpLabel = null;

            /* check number of sons */
            if (nEin != 3)
            {
                // A unary box must have exactly three sons: enable, input and output.
                return new ErrorMessage( null,
                                        38,
                                        currentType.ToString());
            }
            
            /* check if parameters are list of OK fields */
            son = current.Last;
            // Right-to-left check: position 1, the enable, must be a set box, node or leaf,
            // positions 2 and 3 must be Contacts; skipped during language conversion.
            for (int count = nEin;
                 count > 0 && !IsLanguageConvert(current); son = son.Left, count--)
            {
                switch (count) 
				{
                    case 1:
                        if (!son.IsSetBoxNodeOrLeaf())
                        {
                            return new ErrorMessage(null,
                                                     39,
                                                     son.GateType.ToString(), count.ToString(), currentType.ToString());
                        }
                        break;
                    case 2:
                    case 3:
                        if (son.GateType != GateTypeInternal.Contact)
                        {
                            return new ErrorMessage(null,
                                                     39,
                                                     son.GateType.ToString(), count.ToString(), currentType.ToString());
                        }
                        break;
                }
            }

            son = current.First;
            /* generate calls for parameters */
            for (int count = 0;
                 son != null; son = son.Right)
            {
                count++;
                switch (count)
				{
                    // A connected enable generates its logic and a JNB over the operation.
                    case 1:
                        if (son.IsCodeRelevant())  
                        {
                            error = ParseSon(son);      /* parameter has wrong bool value */
                            if (error != null)
                            {
                                return error;     
                            }

                            jumpLabel = GenerateStatementJump (current);
                        }
                        break;
                    // Loads the input, then adds the operation: Move needs none, other non-convert
                    // families use the command table, Convert first asks for a direct conversion
                    // operator.
                    case 2:
                        statement = Generate(AwlOperator.L, son.TreeReference);
                        if (currentType != GateTypeInternal.Move)
                        {
                            if (currentFamilyType != FamilyType.Convert)
                            {
                                if (!CommandHash.ContainsKey(currentType) || !CommandHash[currentType].
                                ContainsKey(current.SrcType))
                                {
                                    return new ErrorMessage(current.PartKey, null,
                                                            32,
                                                            currentType.ToString());
                                }
                                Generate(GetAwlCommand(currentType, current.SrcType));
                            }
                            else
                            {
                                AwlOperator tmpAwlOperator = GetClassicConversion(current.SrcType, current.DestType);
                                // USER falls back to the gate's own command from the table; NULL
                                // means no conversion exists for the source and destination pair,
                                // giving error 40.
                                if (tmpAwlOperator == AwlOperator.USER)
                                {
                                    if (!CommandHash.ContainsKey(currentType) || !CommandHash[currentType].
                                        ContainsKey(current.SrcType))
                                    {
                                        return new ErrorMessage(current.PartKey, null,
                                                                32,
                                                                currentType.ToString());
                                    }
                                    tmpAwlOperator = GetAwlCommand(currentType, current.SrcType);
                                }

                                if (tmpAwlOperator != AwlOperator.NULL)
                                {
                                    Generate (tmpAwlOperator);
                                }
                                else
                                {
                                    return new ErrorMessage(null,
                                                            40,
                                                            current.SrcType.ToString(), current.DestType.ToString());
                                }
                            }
                        }
                        break;
                    case 3:
                        // Store into the output. SET is used for Inv on non-Real, Neg on Real,
                        // Abs, Move and conversions whose destination is neither T nor C; the
                        // other types test the overflow flag with AN OV, followed by SAVE, CLR and
                        // A BR as in ParseBinary.
                        statement = Generate(AwlOperator.T, son.TreeReference);
                        if (current.IsRoot())
                        {
                            statement = Generate(AwlOperator.NOP0);
                        }
                        else
                        {
                            //OV OS
                            if ((currentType == GateTypeInternal.Inv && current.SrcType != TypeClass.Real)
                                || (currentType == GateTypeInternal.Neg && current.SrcType == TypeClass.Real)
                                || (currentType == GateTypeInternal.Abs)
                                || (currentType == GateTypeInternal.Move)
                                || (currentType == GateTypeInternal.Convert && current.DestType != TypeClass.T && current.DestType != TypeClass.C))
                            {
                                Generate(AwlOperator.SET);
                            }
                            //OV OS
                            else
                            {
                                statement = GenerateStatementFlag(AwlOperator.AN, current, Condition.OV);
                            }
                            Generate(AwlOperator.SAVE);
                            Generate(AwlOperator.CLR);
                            statement = GenerateStatementFlag(AwlOperator.A, current, Condition.BR);
                        }

                        // With an enable, the final statement gets the jump label and is also
                        // registered as Jump2.
                        if (jumpLabel != null)
                        {
                            statement.Label = CreateNewAwlReference(GetNextStatementUID(), jumpLabel);
                            statement.Label.Operand.AddReference();
                            IAwlStatement tmpStatement = GetLastStatementPlusOffset(0);
                            AddAwlStatement(current, StatementsVectorType.Jump2, tmpStatement);
                        }
                        // Part points at the operation: the root sequence ends op, T, NOP 0, so
                        // offset -2; elsewhere op, T, SET or AN OV, SAVE, CLR, A BR puts it at -5.
                        // For Move, which has no operation, the same offsets reach the L.
                        IAwlStatement tmpStatement0 = null;
                        if (current.IsRoot())
                        {
                            tmpStatement0 = GetLastStatementPlusOffset(-2);
                        }
                        else
                        {
                            tmpStatement0 = GetLastStatementPlusOffset(-5);
                        }
                        AddAwlStatement(current, StatementsVectorType.Part, tmpStatement0);
                        CreateUnaryDI(current);
                        break;
                }
                if (error != null)
                {
                    return error;
                }
            }
            return error;
        }

        /// <remarks/> 
        private ErrorMessage ParseTriggerContact(IFLDNode current)
        {
            ErrorMessage error = null;
            
            // At most two sons; the first must be a Contact holding the operand to test, and a
            // second son, if present, must not be code relevant.
            int nEin = current.CountSons();
            GateTypeInternal currentType = current.GateType;
            FamilyType currentFamilyType = current.FamilyType;
            IFLDNode son = null;

            /* check son count */
            if (nEin > 2)
            {
                return new ErrorMessage(null,
                                         41,
                                         currentType.ToString());
            }

            /* check contact tpe */
            son = current.First;
            if (son.GateType != GateTypeInternal.Contact)
            {
                return new ErrorMessage(null,
                                         42,
                                         son.GateType.ToString(), currentType.ToString());
            }

            /* check second parameter if necessary */
            if (error == null && nEin == 2)
            {
                son = son.Right;
                if (son.IsCodeRelevant())
                {
                    return new ErrorMessage(null,
                                             43,
                                             son.GateType.ToString(), currentType.ToString());
                }
            }

            // Sequence: A on the first son's operand, BLD 100, then FP for PBox or PContact and FN
            // for all other types, on the box's own operand.
            son = current.First;
            Generate(AwlOperator.A, son.TreeReference);

            GenerateStatementBLD(current, 100);
            if (currentType == GateTypeInternal.PBox || currentType == GateTypeInternal.PContact)
            {
                Generate(AwlOperator.FP, current.TreeReference);
            }
            else
            {
                Generate(AwlOperator.FN, current.TreeReference);
            }
            // Passing true makes CreateTriggerDI step over the BLD, so the A statement is found at
            // offset -2.
            CreateTriggerDI(current, true);
            return error;
        }

        /// <remarks/> 
        private ErrorMessage ParseCompare(IFLDNode current)
        {
            ErrorMessage error = null;
            int nEin = current.CountSons();
            GateTypeInternal currentType = current.GateType;
            FamilyType currentFamilyType = current.FamilyType;
            IFLDNode son = null;

            // Odt source types use the command table entries for Dat.
            TypeClass tc = current.SrcType;
            if (tc == TypeClass.Odt)
            {
                tc = TypeClass.Dat;
            }
            // An undefined source type and an unsupported gate and type pair are rejected before
            // any son is checked.
            if (tc == TypeClass.Undefined)
            {
                return new ErrorMessage(current.PartKey, null,
                                        44,
                                        currentType.ToString());
            }

            if (!CommandHash.ContainsKey(currentType) || !CommandHash[currentType].
                ContainsKey(tc))
            {
                return new ErrorMessage(current.PartKey, null,
                                        32,
                                        currentType.ToString());
            }

            /* check son count */
            if (nEin != 2)
            {
                // Reached when the compare box does not have exactly two sons; returns error 44.
                return new ErrorMessage(null,
                                         44,
                                         currentType.ToString());
            }

            /* check left sons if parameters are list of OK fields */
            son = current.First;
            // Both sons must be Contacts, because their operands are loaded with L.
            if (son.GateType != GateTypeInternal.Contact)
            {
                return new ErrorMessage(null,
                                         45,
                                         son.GateType.ToString(), currentType.ToString());
            }
            son = son.Right;
            if (son.GateType != GateTypeInternal.Contact)
            {
                return new ErrorMessage(null,
                                         46,
                                         son.GateType.ToString(), currentType.ToString());
            }
            
            // Loads both operands, then the compare. Its Range is the gate type's enum name in
            // upper case, invariant culture, parsed as an OperandRange, so every compare gate type
            // needs an OperandRange of that name or Enum.Parse throws. Example: a member named Abc
            // maps to ABC.
            son = current.First;
            /* load first parameter value  */
            Generate(AwlOperator.L, son.TreeReference);
            /* load second value */
            Generate(AwlOperator.L, son.Right.TreeReference);
            /* execute compare command   */
            ((IStatement)Generate(GetAwlCommand(currentType, tc))).Range = 
					(OperandRange)System.Enum.Parse(typeof(OperandRange), 
					System.Enum.GetName(typeof(GateTypeInternal), currentType).ToUpper(
					System.Globalization.CultureInfo.InvariantCulture));
            // The compare statement is the box's Part; CreateCompareDI maps the first son to the
            // first load at offset -2 and the second son to the second load at -1.
            AddAwlStatement(current, StatementsVectorType.Part, GetLastStatementPlusOffset(0));
            CreateCompareDI(current);
            return error;
        }

        /// <remarks/> 
        private ErrorMessage ParseParameter(IFLDNode son, bool bHasGateAndEN, ref IIdent[] paras)
        {
			ErrorMessage error = null;

            // Walks the parent part's connections together with the sons starting at son; paras
            // receives one ident per formal parameter, left null when the son has no operand.
            IFLDNode parent = son.Parent;
            IFLDDictionary<IFLDPartConnectionInternalUId, IFLDPartConnection> connections = parent.Tree.Net.Parts[parent.PartKey].Connections;

            IFLDPinInstance to_pf = null;
            int iStartPos = 0;

            // paras.Length fixes how many sons are consumed, so it must not exceed the number of
            // sons remaining from son onward.
            int paraPosEnd = paras.Length;
            
            // We need to make sure that the son list starts at position 0
            // when there is a signal list and EN at the first processed
            // position in the sons list.
            int paraOffset = bHasGateAndEN ? 2
                             : 0;

            // Example: with bHasGateAndEN set, formal i is read from connection i + 2, because the
            // first two connections belong to the gate and EN.
            for (int i = 0; i < paraPosEnd; ++i)
            {
                to_pf = connections.Values[(iStartPos + i) + paraOffset].Pin;
                /*  transpose formal parameter with and if necessary expr */
                if (to_pf.Dir == PinDirection.Input && to_pf.Type == TypeClass.Bool
					&& son.IsCodeRelevant())
				{
                    /* land new result in temporary */
                    paras[i] = m_compilerBitSrc.GetNextBit();

                    // A Bool input with code-relevant logic is evaluated into a fresh temporary
                    // bit: the logic is generated, assigned to the bit and marked with BLD 103,
                    // and the bit becomes the actual parameter.
                    error = ParseSon(son);
                    if (error != null)
                    {
                        return error;
                    }
                    Generate(AwlOperator.ASSIGN, paras[i]);
                    GenerateStatementBLD(son, 103);

                }
                else if (son.TreeReference != null && son.TreeReference.Operand != null)
                {
                    // Any other formal takes the son's operand directly.
                    paras[i] = son.TreeReference.Operand;
                }
                son = son.Right;
            }
			return error;
		}

        /// <remarks/> 
        private ErrorMessage ParseFCBox(IFLDNode current)
        {
            ErrorMessage error = null;
            // Sons of an FC box: the first, whose ident becomes the block interface info, the
            // second, used as EN, then the formal parameters.
            int nEin = current.CountSons();
            
            // Removing the first two sons leaves the number of formal parameters passed on.
            nEin -= 2;          /* dont count gate and already present parameter result */

            GateTypeInternal currentType = current.GateType;
            FamilyType currentFamilyType = current.FamilyType;

            /* for each presented parameter to <op> * generate a statement  */
            IFLDNode son = null;

            // get the first formal parameter
            son = current.First.Right;

            IStatement noNeed;
            IFLDNode firstFormalParam = son.Right;
            bool isFbCall = false;
            // For an FC call the callee is the box's own operand.
            return ParseCallCommon(current,
                                    firstFormalParam,
                                    isFbCall,
                                    current.TreeReference.Operand,
                                    current.First.TreeReference.Ident,
                                    error,
                                    nEin,
                                    son,
                                    true,
                                    out noNeed);
            
        }

        /// <summary>
        /// Shared call generation for FC, FB and multi-instance boxes. Bool parameter logic is
        /// first evaluated into temporary bits, then the EN condition with a JNB over the call,
        /// then the CALL with its actual parameters, and last the result for the parent, which also
        /// receives the jump label. callStatement returns the CALL statement.
        /// </summary>
        internal ErrorMessage ParseCallCommon(IFLDNode current,
                                              IFLDNode firstFormalParam,
                                              bool isFbCall,
                                              IIdent callee,
                                              IIdent bii,
                                              ErrorMessage errorMessage,
                                              int nSon,
                                              IFLDNode son,
                                              bool bHasGateAndEN,
                                              out IStatement callStatement)
        {
            IStatement statement = null;
            ILabel jumpLabel = null;
            IIdent[] paras = null;
            callStatement = null;
            // With no formal parameters paras stays null and the parameter loop below runs zero
            // times.
            if (nSon > 0)
            {
                paras = new IIdent[nSon];

                errorMessage = ParseParameter(firstFormalParam,
                                       bHasGateAndEN,
                                       ref paras);
                if (errorMessage != null)
                {
                    return errorMessage;
                }
            }

            /* build EN condition for box statement */

            if (bHasGateAndEN && son != null && son.IsCodeRelevant() == true)
            {
                // EN logic is generated only when the EN son is code relevant; otherwise the call
                // is unconditional and no label is created.
                errorMessage = ParseSon(son);
                if (errorMessage != null)
                {
                    return errorMessage;       /* signal that end condition was interrupted */
                }
                jumpLabel = GenerateStatementJump (current);
            }

            /* generate call */
            ICallInfo pcall = GenerateCall(current, isFbCall, callee, bii, out callStatement);
            statement = callStatement;

            /* generate statement for each parameter */
            for (int i = 0; i < nSon; )
            {
                // i is incremented before SetActPara, so actual parameter positions are 1-based:
                // paras[0] is set at position 1.
                IIdent para = paras[i++];
                if (para != null)
                {
                    IReference tR = CreateNewAwlReference(GetNextStatementUID(), para);
                    // Temporary idents get AddReference for this use.
                    if (IdentManagerStaticHelper.IsTemporaryIdent(tR.Operand) == true)
                    {
                        tR.Operand.AddReference();
                    }
                    pcall.SetActPara(i, tR);
                }
            }

            pcall.Valid = TokenProperty.OP_SYMBOL;

            if ((pcall.Valid & TokenProperty.OP_SYMBOL) != TokenProperty.OP_SYMBOL)
            {
                if (!IsLanguageConvert(current))
                {
                    switch (pcall.Valid)
                    {
                        case TokenProperty.OP_ID:
                            return new ErrorMessage("BL_TYPE_MATCH",
                                                     48);
                        case TokenProperty.OP_ARRAY:
                        case TokenProperty.OP_STRUCT:
                        case TokenProperty.OP_SIZE_CONST:
                            return new ErrorMessage("BL_EMPTY",
                                                     48);
                        default:
                            return new ErrorMessage("BL_CALL_CHANGED",
                                                     48);
                    }
                }
                else
                {
                    statement.Valid = pcall.Valid | (statement.Valid & ~TokenProperty.OP_SYMBOL);
                }
            }

            // Every position from 1 to ParaNum is marked OP_SYMBOL, matching the 1-based numbering
            // used above.
            for (int i = 0; i < pcall.ParaNum; i++)
            {
                pcall.SetActParaProperty(i + 1, TokenProperty.OP_SYMBOL);     /* signal that expression parameters are correctly generated */
            }

            // NOP 0 at the root; elsewhere A BR gives the parent the call's result.
            if (current.IsRoot())
            {
                statement = Generate(AwlOperator.NOP0);
            }
            else
            {
                statement = GenerateStatementFlag(AwlOperator.A, current, Condition.BR);
            }

            if (jumpLabel != null)
            {
                statement.Label = CreateNewAwlReference(GetNextStatementUID(), jumpLabel);
                statement.Label.Operand.AddReference();
            }

			// CreateCallBoxDI finds the CALL at offset -1, just before this final statement.
			CreateCallBoxDI(current);
            return errorMessage;
        }

        /// <remarks/> 
        private ErrorMessage ParseFBBox(IFLDNode current)
        {
            ErrorMessage error = null;
            int nEin = current.CountSons();
            GateTypeInternal currentType = current.GateType;
            FamilyType currentFamilyType = current.FamilyType;

            IFLDNode son = null;

            // Three sons precede the formals: the instance block, whose ident must be an
            // IBlockInterfaceInfo, the DB parameter and the EN; a negative remainder is error 48.
            nEin -= 3;          /* dont need gate, counter deposit stuff */
            if (nEin < 0)
            {
                return new ErrorMessage(null,
                                         48);
            }

            /* check instance block */
            son = current.First;
            if (son.GateType != GateTypeInternal.Contact)
            {
                return new ErrorMessage(null,
                                         48);
            }
            if (son.TreeReference == null || son.TreeReference.Ident == null || !(son.TreeReference.Ident is IBlockInterfaceInfo))
            {
                return new ErrorMessage(null,
                                         48);
            }

            /* check DB param */
            son = current.First.Right;
            if (son.GateType != GateTypeInternal.Contact)
            {
                return new ErrorMessage(null,
                                         48);
            }

			// Accept DB blocks and interface accesses as instance link.
			if (son.TreeReference == null || 
				((son.TreeReference.Operand is IDBBlock) == false 
				&& IsFBParaAccess(son.TreeReference.Operand as IInterfaceAccess) == false) ) 
            {
                // Reached when the DB son has no tree reference, or its operand is neither a DB
                // block nor an FB parameter access accepted by IsFBParaAccess.
                return new ErrorMessage(null,
                                        48);
            }

            /* generate call */
            IFLDNode lSon = current.First.Right.Right;	/* <bool/error>  <block> <db/idb param*/
            IFLDNode firstFormalParam = lSon.Right;
            bool isFbCall = true;
            IStatement noNeed;
            // For a global-instance FB the callee is the box's own operand, and the block
            // interface comes from the first son.
            return ParseCallCommon(current,
                       firstFormalParam,
                       isFbCall,
                       current.TreeReference.Operand,
                       current.First.TreeReference.Ident,
                       error,
                       nEin,
                       lSon,
                       true,
                       out noNeed);
        }

        /// <summary>
        /// Null-tolerant wrapper over the net's IsFBParaStatAccess check.
        /// </summary>
        private bool IsFBParaAccess(IInterfaceAccess interfaceAccess)
        {
            if (interfaceAccess == null)
            {
                return false;
            }

            if (m_Net.Dependency.IdentInfo.IsFBParaStatAccess(interfaceAccess))
            {
                return true;
            }
            return false;
        }

        /// <remarks/> 
        private ErrorMessage ParseFBMultiInstanceBox(IFLDNode current)
        {
            ErrorMessage error = null;
            int nEin = current.CountSons();
            GateTypeInternal currentType = current.GateType;
            FamilyType currentFamilyType = current.FamilyType;

            IFLDNode son = null;

            // Three sons precede the formals here as well; a negative remainder is error 48.
            nEin -= 3;          /* dont need gate, counter deposit stuff, instance block */
            if (nEin < 0)
            {
                return new ErrorMessage(null,
                                         48);
            }

            /* check instance block */
            son = current.First;
            if (son.GateType != GateTypeInternal.Contact)
            {
                return new ErrorMessage(null,
                                         48);
            }

            // Both instance checks in this method apply only when the son has a tree reference.
            if (son.TreeReference != null && (son.TreeReference.Ident is IBlockInterfaceInfo) == false)
            {
                return new ErrorMessage(null,
                                        48);
            }

            /* check instanc DB param */
            son = current.First.Right;
            if (son.GateType != GateTypeInternal.Contact)
            {
                return new ErrorMessage(null,
                                        48);
            }

			if (son.TreeReference != null && IsFBParaAccess(son.TreeReference.Ident as IInterfaceAccess) == false)
            {
                return new ErrorMessage(null,
                                         48);
            }
            
			// When the instance access has no data type yet and the box refers to an FB block,
			// that FB is stored as the access's data type before the call is generated.
			if (son.HasIdent 
				&& son.TreeReference.Ident is IInterfaceAccess 
				&& ((IInterfaceAccess)son.TreeReference.Ident).DataTypeReference == null
				&& current.HasIdent
				&& current.TreeReference.Ident is IFBBlock)
			{
				((IInterfaceAccess)son.TreeReference.Ident).DataTypeReference = current.TreeReference.Ident as ITypeOperand;
            }


            /* generate call */
            IFLDNode lSon = current.First.Right.Right;	/* <bool/error> , <<fblock>>, <block> <db/idb param */
            IFLDNode firstFormalParam = lSon.Right;
            bool isFbCall = true;
            IStatement result;

            // The callee is the instance access, the second son's operand, not the box's own
            // operand as for FC and global-instance FB calls.
            error = ParseCallCommon(current,
                                        firstFormalParam,
                                        isFbCall,
                                        current.First.Right.TreeReference.Operand,
                                        current.First.TreeReference.Ident,
                                        error,
                                        nEin,
                                        lSon,
                                        true,
                                        out result);

            return error;
        }
                                        

        // this method is used for nodes that are supposed to be FLD box representation of
        // a 'PL-real' gate implementation, thus they are supposed not to force a valid MC7
        // instruction to be generated
        private void CheckParentNopRule(IFLDNode current)
        {
            // NOP 0 at the root; elsewhere A on the box's own operand gives the parent a result.
            if (current.IsRoot())
			{
				Generate (AwlOperator.NOP0);
			}
			else
			{
                Generate(AwlOperator.A, current.TreeReference);
			}
        }

        private ICallInfo GenerateCall(IFLDNode current,
                                                bool isFbCall,
                                                IIdent callee,
                                                IIdent bii,
                                                out IStatement callStatement)
		{
            // The CALL's operand is the callee; its call info records the callee, a fresh UID and
            // the block interface.
            callStatement = Generate(AwlOperator.CALL, callee);
            ICallInfo pc = callStatement.AddCallInfo();
            pc.Callee = callee;
            // Instruction parts: an FB call on an FB parameter access keeps the original operand
            // in operand 0; other FB calls put the instruction in operand 0 and the original
            // operand in operand 1; non-FB calls only put the instruction in operand 0.
            if (current.Part != null && current.Part is IFLDInstructionPart)
            {
                // DoCompile --> Part is IFLDInstructionPart AND IsFb
                // 
                if (isFbCall)
                {
                    IReference originalOperand = CreateNewAwlReference(GetNextStatementUID(), current.TreeReference.Operand);
                    if (current.TreeReference.Operand != null
                        && m_Net.Dependency.IdentInfo.IsFBParaStatAccess(current.TreeReference.Operand as IInterfaceAccess))
                    {
                        // For an FB parameter the pointer variable name does not exist,
                        // so the name of the FB variable is used.
                        callStatement.SetOperand(0, originalOperand.UId, originalOperand.Operand);
                        originalOperand = callStatement.Operands[0];
                    }
                    else
                    {
                        PutInstructionInOperand0(current, callStatement);
                        callStatement.Operands[1] = originalOperand;
                    }
                }
                else
                {
                    // generate the instruction name in the operand 0 of the call statement
                    PutInstructionInOperand0(current, callStatement);
                }
            }
            else if (isFbCall
                    && !IsFBParaAccess(pc.Callee as IInterfaceAccess))
            {
                // DoCompile --> Part is not IFLDInstructionPart AND IsFb (FBs called from code block box only (FCs uses contacts)
                // 
                if (current.First.Right.TreeReference != null
                    && current.First.Right.TreeReference.Operand != null)
                {
                    IReference originalOperand = CreateNewAwlReference(GetNextStatementUID(), current.First.Right.TreeReference.Operand);
                    callStatement.Operands[1] = originalOperand;
                }
            }

            pc.UId = GetNextStatementUID();
            pc.BlockInterfaceInfo = bii as IBlockInterfaceInfo;
            // If bii is not a block interface, the interface is taken from the part's call data
            // instead.
            if (pc.BlockInterfaceInfo == null)
            {
                // This is supposed to only be executed when the method is executed from the factory
                // that deals with Block boxes
                IFLDPart part = current.Tree.Net.Parts[current.PartKey];
    			pc.BlockInterfaceInfo    = part.AsCallPart.BlockIF;
            }
			return pc;
		}

        private void PutInstructionInOperand0(IFLDNode current, IStatement callStatement)
        {
            // Wraps the part's generic instruction in a decorator that maps the new statement UID
            // to the part's UID, and places a reference to it in operand 0.
            IInstruction funcCode = current.PartAttributes.GenericInterface;
            int statementUId = GetNextStatementUID();
            IReference o1 = CreateNewAwlReference(statementUId, new InstructionDecoratorUIdMapper((IInstructionInternal)funcCode).AddUIdMapping(statementUId, current.Part.UId));
            callStatement.Operands[0] = o1;
        }

        /// <remarks/> 
        private ErrorMessage ParseBox(IFLDNode current)
        {
            ErrorMessage error = null;
            // A negated box is framed by A( ... ) NOT, with the NOT registered as Negation; the
            // bracket is only closed when the box parsed without error.
            if (current.Negated == true)
            {
                Generate(AwlOperator.A_BRACKET);
            }

            // Dispatch by box family; the several binary and unary families share one parser each.
            switch (current.FamilyType)
            {
                case FamilyType.FlipFlop:
                    error = ParseFlipFlop(current);
                    break;
                case FamilyType.Timer:
                    error = ParseTimer(current);
                    break;
                case FamilyType.Counter:
                    error = ParseCounter(current);
                    break;
                case FamilyType.Binary:
                case FamilyType.BinaryExpt:
                case FamilyType.BinaryFixedIN2:
                case FamilyType.BinaryNoTemplates:
                case FamilyType.ExtensibleInput:
                    error = ParseBinary(current);
                    break;
                case FamilyType.Move:
                case FamilyType.Unary:
                case FamilyType.Convert:
                case FamilyType.ExtensibleOutput:
                    error = ParseUnary(current);
                    break;
                case FamilyType.TriggerContact:
                    error = ParseTriggerContact(current);
                    break;
                case FamilyType.Compare:
                    error = ParseCompare(current);
                    break;
                case FamilyType.CallBox:
                    // Call boxes: LREF gates parse themselves through ClassicParse with this
                    // generator; otherwise FC and SFC interfaces go to ParseFCBox, FB and SFB with
                    // a local instance to the multi-instance parser, with a global instance DB to
                    // ParseFBBox, and everything else gives error 48.
                    if (current.Gate is IFLDLREFGate)
                    {
                        error = ((IFLDLREFGate)current.Gate).ClassicParse(current, this);
                    }
                    else
                    {
                        if (current.PartAttributes == null)
						{
                            error = new ErrorMessage(null, 
                                                     48, null);
                        }
                        else if (current.PartAttributes.BlockIfIsFcOrSFc() == true)
                        {
                            error = ParseFCBox(current);
                        }

                        else if (current.PartAttributes.BlockIfIsFbOrSFb() == true)
                        {
                            // A missing instance son gives error 48 with the callee's name.
                            if (current.First == null || current.First.Right == null || current.First.Right.TreeReference == null)
                            {
                                error = new ErrorMessage(null, 48, current.TreeReference.Operand.Name);
                            }
                            else
                            {
                                IIdent bii = current.First.Right.TreeReference.Ident;
                                if (current.PartAttributes.BlockIfIsFbOrSFbWithLocalInstance(bii) == true)
                                {
                                    error = ParseFBMultiInstanceBox(current);
                                }
                                else if (current.PartAttributes.BlockIfIsFbOrSFbWithGlobalInstance(bii) == true && (bii is IDBBlock))
                                {
                                    error = ParseFBBox(current);
                                }
                                else
                                {
                                    error = new ErrorMessage(null,
                                                            48, null);
                                }
                            }
                        }
                        else
                        {
                            error = new ErrorMessage(null,
                                                    48, null);
                        }
                    }
                    break;
                // Families without a parser fail with BL_COMPILE_FAILED tied to the part key.
                default:
                    error = new ErrorMessage(current.PartKey, "BL_COMPILE_FAILED", 0, null);
                    break;
            }

            if (error == null && current.Negated == true)
            {
                Generate(AwlOperator.CLOSE_BRACKET);
                IAwlStatement noName = Generate(AwlOperator.NOT);
                AddAwlStatement(current, StatementsVectorType.Negation, noName);
            }
            return error;
        }

        /// <remarks/> 
        private ErrorMessage ParseLeaf(IFLDNode current, AwlOperator awl)
        {
            ErrorMessage error = null;
            GateTypeInternal currentType = current.GateType;

            // Leaves must have no sons, otherwise error 47.
            if (current.CountSons() != 0)
            {
                return new ErrorMessage(null,
                                        47,
                                        currentType.ToString());
            }

            // Negation is folded into the operator: A becomes AN, O becomes ON and X becomes XN;
            // other operators are left unchanged.
            if (current.Negated == true)
            {
                if (awl == AwlOperator.A)
                {
                    awl = AwlOperator.AN;
                }
                else if (awl == AwlOperator.O)
                {
                    awl = AwlOperator.ON;
                }
                else if (awl == AwlOperator.X)
                {
                    awl = AwlOperator.XN;
                }
            }

            // Only contacts and flags register their statement as Part; Nop, TabOperand and
            // unknown leaves clear this flag.
            bool doUpdateAwls = true;
            switch (currentType)
            {
                case GateTypeInternal.Contact:
                    // Outside language conversion an unconnected contact goes to the Nop case.
                    // During conversion it still emits its operation when it has an ident or
                    // display name, has no parent, or its parent is of logic, McrOpen or coil
                    // family or a Save gate.
                    if (!current.IsCodeRelevant()
                        && (!IsLanguageConvert(current)
                            || current.TreeReference == null
                            || (current.TreeReference.Ident == null && current.TreeReference.DisplayName == null))
                        && (!IsLanguageConvert(current)
                            || (current.Parent != null
                                && current.Parent.Gate.Family.Type != FamilyType.Logic
                                && current.Parent.Gate.Family.Type != FamilyType.McrOpen
                                && current.Parent.Gate.Type != GateTypeInternal.Save
                                && current.Parent.Gate.Family.Type != FamilyType.Coil)))
                    {
                        goto case GateTypeInternal.Nop;
                    }
                    Generate(awl, current.TreeReference);
                    break;
                // Flag leaves emit the operator without an operand, recording which status
                // condition it tests.
                case GateTypeInternal.BrFlag:
                    GenerateStatementFlag(awl, current, Condition.BR);
                    break;
                case GateTypeInternal.OvFlag:
                    GenerateStatementFlag(awl, current, Condition.OV);
                    break;
                case GateTypeInternal.OsFlag:
                    GenerateStatementFlag(awl, current, Condition.OS);
                    break;
                case GateTypeInternal.UoFlag:
                    GenerateStatementFlag(awl, current, Condition.UO);
                    break;
                case GateTypeInternal.EqFlag:
                    GenerateStatementFlag(awl, current, Condition.EqualZero);
                    break;
                case GateTypeInternal.GeFlag:
                    GenerateStatementFlag(awl, current, Condition.GreaterEqualZero);
                    break;
                case GateTypeInternal.GtFlag:
                    GenerateStatementFlag(awl, current, Condition.GreaterZero);
                    break;
                case GateTypeInternal.LeFlag:
                    GenerateStatementFlag(awl, current, Condition.LessEqualZero);
                    break;
                case GateTypeInternal.LtFlag:
                    GenerateStatementFlag(awl, current, Condition.LessZero);
                    break;
                case GateTypeInternal.NeFlag:
                    GenerateStatementFlag(awl, current, Condition.NotEqualZero);
                    break;
                // During conversion a Nop below a logic, Save or McrOpen parent is treated as a
                // contact; the two goto conditions exclude each other, so they cannot cycle.
                // Otherwise NOP 0 is emitted and not registered.
                case GateTypeInternal.Nop:
                    if (IsLanguageConvert(current) && current.Parent != null && 
                        (current.Parent.Gate.Family.Type == FamilyType.Logic
                         || current.Parent.Gate.Type == GateTypeInternal.Save
                         || current.Parent.Gate.Family.Type == FamilyType.McrOpen))
                    {
                        goto case GateTypeInternal.Contact;
                    }
                    doUpdateAwls = false;
                    Generate(AwlOperator.NOP0);
                    break;
                // A TabOperand reads its operand only when it is Determined and has one; when
                // negated inside an AND and not first, the read is framed by A( ... ).
                case GateTypeInternal.TabOperand:
                    doUpdateAwls = false;
                    if (current.Negated == true
                        && current.Parent.GateType == GateTypeInternal.A
                        && current != current.Parent.First)
                    {
                        Generate(AwlOperator.A_BRACKET);
                    }
                    // Temporary operands get AddReference for this read.
                    if (current.Determined == true && current.TreeReference != null && current.TreeReference.Operand != null)
                    {
                        if (IdentManagerStaticHelper.IsTemporaryIdent(current.TreeReference.Operand) == true)
                        {
                            current.TreeReference.Operand.AddReference();
                        }
                        Generate(awl, current.TreeReference);
                        // BLD 102 follows the read when the parent is a non-midline coil and the
                        // operand is not negated.
                        if (current.Parent.IsSetCoil()
                            && current.Negated == false
                            && current.Parent.IsMidlineCoil() == false)
                        {
                            GenerateStatementBLD(current, 102);
                        }
                    }
                    if (current.Negated == true
                        && current.Parent.GateType == GateTypeInternal.A
                        && current != current.Parent.First)
                    {
                        Generate(AwlOperator.CLOSE_BRACKET);
                    }
                    break;
                default:
                    doUpdateAwls = false;
                    break;
            }

            if (doUpdateAwls == true)
            {
                IAwlStatement tmpStatement = GetLastStatementPlusOffset(0);
                AddAwlStatement(current, StatementsVectorType.Part, tmpStatement);
            }
            else
            {
                // A negated TabOperand registers its last statement as Negation instead of Part.
                if (current.GateType == GateTypeInternal.TabOperand
                     && current.Negated == true)
                {
                    IAwlStatement tmpStatement = GetLastStatementPlusOffset(0);
                    AddAwlStatement(current, StatementsVectorType.Negation, tmpStatement);
                }
            }

            return error;
        }

        /// <summary>
        /// Builds a DWord constant in hexadecimal format holding BLDNumber and emits BLD with it.
        /// </summary>
        private IAwlStatement GenerateStatementBLD(IFLDNode node, UInt64 BLDNumber)
        {
            IInitInfo cInit = IdentManager.CreateInitInfo();
            cInit.Value64 = BLDNumber;
            cInit.DataType = TypeClass.DWord;
            cInit.ConstantFormat = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format.Hex;
            IConstant c = IdentManager.IdentFactory.CreateConstant(null, String.Empty, cInit, 0);

            return Generate(AwlOperator.BLD, c);
        }

        private ILabel GenerateStatementJump(IFLDNode current)
        {
            m_fragment.GetLastStatement();
            // Creates a new label ident in the local-stack scope, emits JNB to it and registers
            // the JNB as a Jump; the caller later sets this label on the statement that ends the
            // box.
            ILabel label = (ILabel)IdentManager.IdentFactory.CreateIdent(null, null,
                OperandScope.LStackScope, AccessModifier.None);
			IAwlStatement statement = Generate(AwlOperator.JNB, label);
            AddAwlStatement(current, StatementsVectorType.Jump, statement);
            return label;
        }

        private IAwlStatement GenerateStatementFlag(AwlOperator awl, 
                                                    IFLDNode node, 
                                                    Condition condition)
        {
            // The operator is emitted without an operand, and the status condition it tests is
            // recorded on the statement.
            IAwlStatement statement = Generate(awl);
            statement.StatementCondition = condition;
            return statement;
        }

        /// <summary>
        /// Runs right after the two-input super coil code: offset 0 is the timer operation, -1 the
        /// L of the first son's value, -2 the statement before that load. The load is registered
        /// for the first son when that son is code relevant.
        /// </summary>
        private void CreateSuperCoilDI(IFLDNode current)
        {
            IAwlStatement tmpStatement = GetLastStatementPlusOffset(0);
            AddAwlStatement(current, StatementsVectorType.Part, tmpStatement);
            tmpStatement = GetLastStatementPlusOffset(-2);
            AddAwlStatement(current, StatementsVectorType.Part2, tmpStatement);
            IFLDNode son = current.First;
            if (son != null && son.IsCodeRelevant())
            {
                tmpStatement = GetLastStatementPlusOffset(-1);
                AddAwlStatement(son, StatementsVectorType.Part, tmpStatement);
            }
        }


        private void CreateCounterCoilDI(IFLDNode current)
        {
            // Offset 0 is CU or CD, registered as Part; the statement before it becomes Part2.
            IAwlStatement tmpStatement = GetLastStatementPlusOffset(0);
            AddAwlStatement(current, StatementsVectorType.Part, tmpStatement);
            tmpStatement = GetLastStatementPlusOffset(-1);
            AddAwlStatement(current, StatementsVectorType.Part2, tmpStatement);
        }

        private void CreateFlipFlopDI(IFLDNode current)
        {
            IAwlStatement tmpStatement;
            // At the root offset -1 skips the closing NOP 0; elsewhere offset 0 is the final A.
            if (current.IsRoot())
            {
                tmpStatement = GetLastStatementPlusOffset(-1);
                AddAwlStatement(current, StatementsVectorType.Part, tmpStatement);
            }
            else
            {
                tmpStatement = GetLastStatementPlusOffset(0);
                AddAwlStatement(current, StatementsVectorType.Part, tmpStatement);
            }
        }

        private void CreateTimerCounterNumericalsDI(IFLDNode son, int valueLoadPos)
        {
            // son is the value son; its load is found from the recorded count. Two sons further
            // right are the two outputs, located from the fragment's end.
            if (son.IsCodeRelevant())
            {
                CreateNumericConnectionDI(son, valueLoadPos - m_fragment.StatementCount);
            }
            son = son.Right.Right;
            if (son.IsCodeRelevant())
            {
                // The first output's L sits two statements back plus the statements of the second
                // output. Example: second output connected, L C and T take 2 statements, so -2 - 2
                // = -4; unconnected, its single NOP 0 gives -3.
                CreateNumericConnectionDI(son, -2 - (son.Right.IsCodeRelevant() == false ? 1 : 2));
            }
            son = son.Right;
            if (son.IsCodeRelevant())
            {
                // The second output's LC is two back, past its T and the closing NOP 0 or A.
                CreateNumericConnectionDI(son, -2);
            }
        }
        private void CreateTimerCounterDI(IFLDNode current, int blockOffset, int operandOffset, bool hasIntegralOutput)
        {
            // Registers the statement at blockOffset as the box's Part and the one at
            // operandOffset as its Operand.
            IAwlStatement tmpStatement = GetLastStatementPlusOffset(blockOffset);
            AddAwlStatement(current, StatementsVectorType.Part, tmpStatement);
            tmpStatement = GetLastStatementPlusOffset(operandOffset);
            AddAwlStatement(current, StatementsVectorType.Operand, tmpStatement);
        }

        private void CreateTimerDI(IFLDNode current, int valueLoadPos)
        {
            bool hasIntegralOutput = false;
            int blockOffset = -4;
            int operandOffset = -4;

            IFLDNode son0 = current.First.Right.Right;
            // Loop index 2 to 4 covers the third to fifth son; the last code-relevant one decides:
            // the third or fourth gives -3, the fifth -2, none leaves -4.
            for (int i = 2; i < 5; ++i)
            {
                if (son0.IsCodeRelevant())
                {
                    if (i > 2)
                    {
                        hasIntegralOutput = true;
                    }
                    if (i < 4)
                    {
                        blockOffset = operandOffset = -3;
                    }
                    else
                    {
                        blockOffset = operandOffset = -2;
                    }
                }
                son0 = son0.Right;
            }
            // Away from the root both offsets are 0, the final A on the timer's operand.
            if (!current.IsRoot())
            {
                blockOffset = operandOffset = 0;
            }
            CreateTimerCounterDI(current, blockOffset, operandOffset, hasIntegralOutput);
            CreateTimerCounterNumericalsDI(current.First.Right, valueLoadPos);
        }

        private void CreateCounterDI(IFLDNode current, int valueLoadPos)
        {
            bool hasIntegralOutput = false;
            int blockOffset = -7;
            int operandOffset = -7;
            IFLDNode son0 = current.First;

            // Same scheme over all seven counter sons: index 1 counts only for Cud and gives -6, 2
            // gives -4, 4 and 5 give -3, 6 gives -2; indices 0 and 3 keep the previous choice and
            // the default is -7.
            for (int i = 0; i < 7; ++i, son0 = son0.Right)
            {
                if (son0.IsCodeRelevant())
                {
                    if (i > 4)
                    {
                        hasIntegralOutput = true;
                    }

                    switch (i)
                    {
                        case 1:
                            if (current.GateType != GateTypeInternal.Cud)
                            {
                                // continue still advances son0, because the advance is part of the
                                // for header.
                                continue;
                            }
                            blockOffset = operandOffset = -6;
                            break;
                        case 2:
                            blockOffset = operandOffset = -4;
                            break;
                        case 4:
                        case 5:
                            blockOffset = operandOffset = -3;
                            break;
                        case 6:
                            blockOffset = operandOffset = -2;
                            break;
                    }
                }
            }
            if (!current.IsRoot())
            {
                blockOffset = operandOffset = 0;
            }
            CreateTimerCounterDI(current, blockOffset, operandOffset, hasIntegralOutput);
            // Passes the fourth son, the preset value, whose load position was recorded when it
            // was connected.
            CreateTimerCounterNumericalsDI(current.First.Right.Right.Right, valueLoadPos);
        }


        /// <summary>
        /// Maps the output son and the two input sons to statements counted from startOffset, which
        /// points at the operation; the inputs map to the loads one and two positions before it.
        /// </summary>
        private void CreateBinaryNumericalsDI(IFLDNode current, int startOffset, bool isShift)
        {
            IFLDNode son = current.Last;
            if (son.IsCodeRelevant())
            {
                CreateNumericConnectionDI(son, startOffset);
            }
            son = son.Left;
            // Shift types loaded the third son before the second, so the third son maps to
            // startOffset - 2 and the second to startOffset - 1, the reverse of the ordinary case.
            if (isShift)
            {
                if (son.IsCodeRelevant())
                {
                    CreateNumericConnectionDI(son, startOffset - 2);
                }
                son = son.Left;
                if (son.IsCodeRelevant())
                {
                    CreateNumericConnectionDI(son, startOffset - 1);
                }
            }
            else
            {
                if (son.IsCodeRelevant())
                {
                    CreateNumericConnectionDI(son, startOffset - 1);
                }
                son = son.Left;
                if (son.IsCodeRelevant())
                {
                    CreateNumericConnectionDI(son, startOffset - 2);
                }
            }
        }

        private void CreateBinaryDI(IFLDNode current, bool isShift)
        {
            IAwlStatement tmpStatement = GetLastStatementPlusOffset(0);
            AddAwlStatement(current, StatementsVectorType.Part, tmpStatement);
            // Non-root boxes end op, T, AN OV or SET, SAVE, CLR, A BR, so the operation sits at
            // -5; root boxes end op, T, NOP 0, putting it at -2.
            if (!current.IsRoot())
            {
                CreateBinaryNumericalsDI(current, -5, isShift);
            }
            else
            {
                CreateBinaryNumericalsDI(current, -2, isShift);
            }
        }

        /// <summary>
        /// The output son maps to the statement just before startOffset, and the input son one
        /// further back unless the box is a Move, which has no operation statement between load and
        /// store.
        /// </summary>
        private void CreateUnaryNumericalsDI(IFLDNode current, int startOffset)
        {
            IFLDNode son = current.Last;
            if (son.IsCodeRelevant())
            {
                CreateNumericConnectionDI(son, startOffset - 1);
            }
            // Example for a root non-Move box: L, op, T, NOP 0 with startOffset -1 maps the output
            // to -2, the operation, and the input to -3, the L.
            if (current.GateType != GateTypeInternal.Move)
            {
                --startOffset;
            }
            son = son.Left;
            if (son.IsCodeRelevant())
            {
                CreateNumericConnectionDI(son, startOffset - 1);
            }
        }
        private void CreateUnaryDI(IFLDNode current)
        {
            IAwlStatement tmpStatement = GetLastStatementPlusOffset(0);

            // Non-root boxes have four statements after T, root boxes only NOP 0, hence -4 and -1.
            if (!current.IsRoot())
            {
                CreateUnaryNumericalsDI(current, -4);
            }
            else
            {
                CreateUnaryNumericalsDI(current, -1);
            }
        }

        private void CreateTriggerDI(IFLDNode current, bool withBLD100)
        {
            // With BLD 100 between the A and the edge operation, the A is at -2; without it, at
            // -1.
            int offset = withBLD100 == true ? -2 : -1;
            IAwlStatement tmpStatement = GetLastStatementPlusOffset(offset);
            AddAwlStatement(current, StatementsVectorType.Part, tmpStatement);
            IFLDNode son = current.First;
            // The same A statement is registered for the box and its first son; offset 0, the edge
            // operation, becomes the box's Operand.
            tmpStatement = GetLastStatementPlusOffset(offset);
            AddAwlStatement(son, StatementsVectorType.Part, tmpStatement);
            tmpStatement = GetLastStatementPlusOffset(0);
            AddAwlStatement(current, StatementsVectorType.Operand, tmpStatement);            
        }

        private void CreateCompareDI(IFLDNode current)
        {
            IAwlStatement tmpStatement = GetLastStatementPlusOffset(0);
            // Right after the compare, offset -2 is the first load and -1 the second load.
            CreateNumericConnectionDI(current.First, -2);
            CreateNumericConnectionDI(current.Last, -1);
        }

        private void CreateCallBoxDI(IFLDNode current)
        {
            // The CALL is at offset -1, followed by NOP 0 or A BR.
            IAwlStatement callStatement = GetLastStatementPlusOffset(-1);
            AddAwlStatement(current, StatementsVectorType.Part, callStatement);            
            // Non-root boxes also register their final A BR as Part2.
            if (!current.IsRoot())
            {
                IAwlStatement tmpStatement = GetLastStatementPlusOffset(0);
                AddAwlStatement(current, StatementsVectorType.Part2, tmpStatement);
            }
            // For non-LREF gates, operand 0 of the CALL is registered as the box's Operand
            // reference.
            if (!(current.Gate is IFLDLREFGate))
            {
				if (callStatement.Operation == AwlOperator.CALL && callStatement.Operands[0] != null)
                {
                    AddAwlReference(current, StatementsVectorType.Operand, callStatement.Operands[0]);
                }
            }
        }
        private void CreateNumericConnectionDI(IFLDNode current, int offset)
        {
            // Registers the statement at the given offset as the node's Part.
            IAwlStatement tmpStatement = GetLastStatementPlusOffset(offset);
            AddAwlStatement(current, StatementsVectorType.Part, tmpStatement);
        }

        /// <summary>
        /// Forwards to the debug-information creator only when the creator, the node and the
        /// statement are all non-null; otherwise nothing is recorded.
        /// </summary>
        private bool AddAwlStatement(IFLDNode node, StatementsVectorType tag, IAwlStatement awlStatement)
        {
            bool result = false;
            if (m_DebugInformationCreatorFLDClassicCompiler != null && node != null && awlStatement != null)
            {
                m_DebugInformationCreatorFLDClassicCompiler.AddAwlStatement(node, tag, awlStatement);                
            }
            return result;
        }

        /// <summary>
        /// Same null checks as AddAwlStatement, for a reference instead of a statement.
        /// </summary>
        private bool AddAwlReference(IFLDNode node, StatementsVectorType tag, IReference awlReference)
        {
            bool result = false;
            if (m_DebugInformationCreatorFLDClassicCompiler != null && node != null && awlReference != null)
            {
                m_DebugInformationCreatorFLDClassicCompiler.AddAwlReference(node, tag, awlReference);
            }
            return result;
        }
        #endregion Own Methods

        /// <summary>
        /// Pool of temporary Bool local-stack bits. CurPos is the next slot to hand out; setting
        /// ReuseFloorPos rewinds CurPos to that floor, so bits allocated after it are handed out
        /// again instead of new ones being created. Example: two bits allocated from floor 0 leave
        /// CurPos at 2; after ReuseFloorPos = 0 the next two requests return those same bits, and
        /// the third creates a new one.
        /// </summary>
        private class CompileBitSource
        {
			IIdentManager  m_IdentManager;
            /// <summary>
            /// Every bit ever created, in creation order; the list only grows.
            /// </summary>
            List<IInterfaceAccess> m_allocatedCompilerBits;
            /// <summary>
            /// Index of the next bit to hand out.
            /// </summary>
            int m_curpos;
            int m_reuseFloorPos;

            /// <summary>
            /// The setter also moves the cursor, which is how ParseOr and ParseXor release bits
            /// used by a box son.
            /// </summary>
            public int ReuseFloorPos
            {
                get
                {
                    return m_reuseFloorPos;
                }
                set
                {
                    m_reuseFloorPos = value;
                    m_curpos = m_reuseFloorPos;
                }
            }

            public CompileBitSource(IIdentManager identManager)
            {
                if (identManager == null)
                {
                    throw new ArgumentNullException("identManager", "ident manager");
                }

                m_IdentManager = identManager;
                m_allocatedCompilerBits = new List<IInterfaceAccess>();
            }

            public int  CurPos
            {
                get
                {
                    return m_curpos;
                }
            }

            /// <remarks/> 
            public IInterfaceAccess GetNextBit()
            {
                IInterfaceAccess result = null;

                // Reuses an already allocated bit when the cursor lies inside the list and is not
                // below the floor.
                if (m_allocatedCompilerBits.Count > m_curpos
                    
                    && m_curpos >= ReuseFloorPos)
                {
                    result = m_allocatedCompilerBits[m_curpos++];
                }
                else
                {
                    /* get and init new temp */
                    /* convert the type to operand software type */
                    Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType iSplSwType = TypeSystemUtilities.ToOperandSoftwareType(TypeClass.Bool, false);
                    // Otherwise creates a new, non-paged local-stack access of Bool software type
                    // with size 1 and offset arguments 1 and 0, appends it and advances the
                    // cursor.
                    result = (m_IdentManager.IdentFactory as IBaseIdentFactoryInternal).
                        CreateLStackAccess(iSplSwType,
                                      1, 0, Siemens.Welrator.PlcLanguages.PLInternal.LocalStackStorageType.NotPaged);

                    m_allocatedCompilerBits.Add(result);
                    ++m_curpos;
                }
                return result;
            }
        }

    }

}
