/*
 * Turns the AWL instructions held by an IFLDAwlToTree into typed tokens for AwlGrammar, and drives
 * the grammar over them. Each AwlToken holds an index into the tree's instruction list.
 * SetInstruction and MoveToNextInstruction fetch the instruction at that index and attach a fresh
 * AwlNode to it, which keeps the node, the statement index and the instruction in step.
 * GetNextToken advances one instruction and classifies its operator; for several operators it
 * peeks one to three instructions ahead and sometimes consumes them, so that patterns such as two
 * loads, a load then a timer start, or a set then logic become a single token type. Tab
 * bookkeeping lives on the tree (seen tab operands, constants, L bits, jump labels, Parameter1 and
 * Parameter2), and the case helpers write to it; AwlSequence then dispatches on the current token
 * type to grammar rules and succeeds only when the tree reports it is done.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.SwTarget.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal.Blocks;
using Siemens.Welrator.Lang.BlockLogic.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;


namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.AwlToTree
{
    /// <summary>
    /// Token objects represent the tokens produced by the lexical analyzer and are used by
    /// the grammar to produce a tree.  The token objects contain an AwlInstruction object as well 
    /// as additional information initialized by the grammar.
    /// </summary>

    class AwlToken
    {
        /// <summary>
        /// The instruction at m_instructionIndex, or null when that index lies outside
        /// 0..InstructionCount-1. Only SetInstruction refreshes it, so changing the index by any
        /// other route leaves this stale.
        /// </summary>
        private AwlInstruction m_instruction = null;
        /// <summary>
        /// Position in the tree's instruction list. It is -1 until SetInstruction runs, and it can
        /// move one past the last instruction, which IsDone and IsNetworkEnd are there to detect.
        /// </summary>
        private int m_instructionIndex = -1;
        private int m_statementIndex = -1; // Index of the tokens statement in tree.Statements
        /// <summary>
        /// Owner of the instruction list, the operator maps and all tab bookkeeping; the
        /// constructor rejects null, so every method may dereference it.
        /// </summary>
        private IFLDAwlToTree m_tree = null;
        // This is an almost unused data member.  It was used to keep track
        // of the current state one an AWL token.
        private AwlTokenType m_Type = AwlTokenType.Undef;
        /// <summary>
        /// Taken from the tree once in the constructor; AwlSequence calls its rules.
        /// </summary>
        private AwlGrammar m_grammar = null;

        /// <summary>
        /// The node belongs to the instruction, not to the token. Reading with no instruction gives
        /// null, and writing with no instruction is dropped without any error.
        /// </summary>
        public AwlNode Node {
            get {
                if (Instruction == null)
                    return null;
                else
                    return Instruction.Node;
            }
            set {
                if (Instruction != null) {
                    Instruction.Node = value;
                }
            }
        }
            
        /// <summary>
        /// Setting this moves only the index; the instruction, node and statement index stay as
        /// they were until SetInstruction is called with the new value.
        /// </summary>
        public int InstructionIndex {
            get { return m_instructionIndex; }
            set { m_instructionIndex = value; }
        }

        /// <summary>
        /// The setter overwrites only the token's copy; the node's StatementIndex, which
        /// SetInstruction filled, is not touched.
        /// </summary>
        public int StatementIndex {
            get { return m_statementIndex; }
            set { m_statementIndex = value; }
        }

        /// <summary>
        /// True on the last instruction or beyond it. With InstructionCount 5, index 4 gives 4+1
        /// &gt;= 5, true, and index 3 gives false; index -1 counts as the end only when the list is
        /// empty.
        /// </summary>
        public bool IsNetworkEnd()
        {
            return ((m_instructionIndex + 1) >= m_tree.InstructionCount);
        }

        /// <summary>
        /// Unlike IsNetworkEnd, this is true only once the index has gone past the last
        /// instruction, for example index 5 of 5; caseL checks it before peeking ahead.
        /// </summary>
        private bool IsDone 
        {
            get {
                return m_instructionIndex >= m_tree.InstructionCount;
            }            
        }

        /// <summary>
        /// The negated types are the N forms of the U, O and X families, with or without a
        /// parenthesis; ToString reports this flag.
        /// </summary>
        public bool IsNegated
        {
            get {
                switch (m_Type) {
                    case AwlTokenType.ON:
                    case AwlTokenType.ONPAR:
                    case AwlTokenType.UN:
                    case AwlTokenType.UNPAR:
                    case AwlTokenType.XN:
                    case AwlTokenType.XNPAR:
                        return true;
                    default:
                        return false;
                }
            }
        }

        public bool IsNOT
        {
            get {
                return m_Type == AwlTokenType.NOT;
            }
        }

        public bool IsNOP
        {
            get {
                return m_Type == AwlTokenType.NOP_0;
            }
        }        

        /// <summary>
        /// The four U-family types, plain, negated and parenthesised, count as and; IsOr and IsXor
        /// split the O and X families the same way, and Osolo belongs to none of the three.
        /// </summary>
        public bool IsAnd
        {
            get {
                switch (m_Type) {
                    case AwlTokenType.U:
                    case AwlTokenType.UN:
                    case AwlTokenType.UNPAR:
                    case AwlTokenType.UPAR:
                        return true;
                    default:
                        return false;
                }
            }
        }

        public bool IsOr
        {
            get {
                switch (m_Type) {
                    case AwlTokenType.O:
                    case AwlTokenType.ON:
                    case AwlTokenType.ONPAR:
                    case AwlTokenType.OPAR:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Only the X family; an operand-less X that caseX turns into Undef therefore fails all
        /// three family tests.
        /// </summary>
        public bool IsXor
        {
            get {
                switch (m_Type) {
                    case AwlTokenType.X:
                    case AwlTokenType.XN:
                    case AwlTokenType.XPAR:
                    case AwlTokenType.XNPAR:
                        return true;
                    default:
                        return false;
                }
            }
        }


        /// <summary>
        /// Gets the associated AwlInstruction for this token
        /// </summary>
        /// <remarks>
        /// The AwlInstruction for this token always has an AwlNode object associated with it.
        /// </remarks>
        public AwlInstruction Instruction
        {
            get { return m_instruction; }
        }

        /// <summary>
        /// Gets/sets the token type which is distinct from the associated instruction
        /// </summary>
        public AwlTokenType Type
        {
            get { return m_Type; }
            // The setter keeps the node in step: the node's Operation comes from looking the new
            // type up in the tree's AwlTokenTypeToTreeOpMap, and its TokenType is copied. When
            // there is no instruction, and so no node, only m_Type changes.
            set {
                m_Type = value;
                if (Node != null) {
                    Node.Operation = m_tree.AwlTokenTypeToTreeOpMap[m_Type];
                    Node.TokenType = value;
                }
            }
        }

        /// <summary>
        /// AwlToken Constructor
        /// </summary>
        /// <param name="tree"></param>
        /// <param name="instructionIndex"></param>
        public AwlToken(IFLDAwlToTree tree, int instructionIndex)
        {
            // The null check must run first, because the grammar is read from the tree and
            // SetInstruction builds a node straight away. Constructing a token therefore replaces
            // whatever node the instruction at instructionIndex already had, and because m_Type is
            // still Undef, that node gets the operation mapped for Undef.
            if (tree == null)
                throw new ArgumentNullException("tree");
            m_tree = tree;
            m_grammar = m_tree.Grammar;
            SetInstruction(instructionIndex);
        }

        /// <summary>
        /// Detects and returns true of a token can corresponds to the 
        /// beginning of a TAB
        /// </summary>
        /// <remarks>
        /// What detects a tab:
        /// The GT/LT/EQ is of type ???.???
        /// It is preceeded by an assign through a compiler memory bit.
        /// It is negated. 
        /// </remarks>
        public bool IsTBranch()
        {
            // The only test made here is whether the instruction's operand is already recorded on
            // the tree as a tab operand; an instruction without an operand never counts. A token
            // with no instruction throws a NullReferenceException here.
            if (Instruction.HasOperand)
                return m_tree.TabOperandHasBeenSeen(Instruction.Reference.Operand);
            else
                return false;
        }

        /// <summary>
        /// Sets the instruction to a new instruction for the specified index
        /// In lieu of a smart pointer.  Given an instructionIndex, updates all the
        /// associated private data members
        /// </summary>
        /// <param name="instructionIndex"></param>
        /// <returns></returns>
        public bool SetInstruction(int instructionIndex)
        {
            // The index is stored even when it is out of range, so IsDone can see that the token
            // walked past the end. The instruction then becomes null, while the statement index
            // and the previous instruction's node are left untouched.
            m_instructionIndex = instructionIndex;
            // Should never happen.  IsDone() is the correct check.
            if ((m_instructionIndex >= 0) && (m_instructionIndex < m_tree.InstructionCount))
            {
                m_instruction = m_tree.GetInstruction(m_instructionIndex);
            }
            else
                m_instruction = null;
            if (m_instruction != null) {
                // The statement index is the position of the instruction's statement in
                // tree.Statements, so instructions that belong to one statement share the same
                // value.
                m_statementIndex = m_tree.Statements.IndexOf(m_instruction.Statement);
                // Initialize the node.  It's initialized to null, create it here.
                m_instruction.SetNode(NewNode(this));
                // The node just built takes its operation from the token's current m_Type, which
                // still holds the previous instruction's type until Type is set again; the
                // statement index is copied onto it here.
                if (m_instruction.Node != null) {
                    m_instruction.Node.StatementIndex = m_statementIndex;
                }
            }

            // Returns true in every case; callers test Instruction for null to learn whether the
            // index was valid.
            return true;
        }
        
        /// <summary>
        /// This function takes the current instruction and creates with it and 
        /// related AWL instructions, an AWL token representation of a token as used by 
        /// the compiler grammar class.  It produces either an assc list or tree node.
        /// </summary>
        /// <returns></returns>
        public bool GetNextToken()
        {
            // These receive the instructions that a case helper peeks at. They are filled by
            // reference, and only the helpers themselves use them.
            AwlInstruction nextInstruction = null;
            AwlInstruction twoAheadInstruction = null;
            AwlTokenType workingTokenType = AwlTokenType.Undef;
            // We are NOT there yet
            MoveToNextInstruction();
            // Pre-initialize the type to the token type we already have.  Bug 423750
            AwlTokenType newType = m_tree.CurrentToken.Type;
            // Early exist, instruction is null - we moved to the next one and it's out of bounds
            if (Instruction == null)
                return false;
                   
            // From here on the classification reads m_tree.CurrentToken rather than this token. A
            // reference that is an L bit is collected on the tree before classification.
            if ((m_tree.CurrentToken.Instruction.Reference != null) && m_tree.CurrentToken.Instruction.Reference.IsLBit()) {
                m_tree.AddLBit(m_tree.CurrentToken.Instruction.Reference);
            }
            // Found a line label, keep track of it.
            if (m_tree.CurrentNode.LineLabel != null) {
                // A labelled line registers its label as a jump target; if AddJumpLabelDefinition
                // returns false, tokenising stops with false.
                string lab = m_tree.CurrentNode.LineLabel.Operand.ToString();
                if (!m_tree.AddJumpLabelDefinition(lab))
                    return false;
            }
            // Create a type based on op code
            switch (m_tree.CurrentToken.Instruction.Operation) {
                // Most operators map one to one onto a token type. The operators handled by a case
                // helper look ahead and may advance this token past the instructions they fold
                // into the same token.
                case AwlOperator.OpenDB:
                    newType = AwlTokenType.OpenDB;
                    break;
                case AwlOperator.OpenDI:
                    newType = AwlTokenType.OpenDI;
                    break;
                case AwlOperator.ABS:                    
                    newType = AwlTokenType.ABS;
                    break;
                case AwlOperator.ACOS:
                    newType = AwlTokenType.ACOS;
                    break;
                case AwlOperator.ASIN:
                    newType = AwlTokenType.ASIN;
                    break;
                case AwlOperator.ATAN:                   
                    newType = AwlTokenType.ATAN;
                    break;
                case AwlOperator.BLD:      
                    // BLD takes its type from its constant operand. A constant that caseBLD does
                    // not recognise leaves Undef, and tokenising ends with false.
                    newType = caseBLD(newType);
                    if (newType == AwlTokenType.Undef)
                        return false;
                    // ultimate EARLY RETURN HERE as well.
                    // This came about as it was desirable to combine the L SEC
                    // and L SC into a single tab.
                    break;
                // caseCall fails when no instruction follows the call, or in the SPBNB case when
                // the following instruction has an unlabelled statement.
                case AwlOperator.CALL:
                    // Give nextInstruction a value in case we don't get to it below
                    if (!caseCall(ref nextInstruction, ref newType)) 
                        return false;
                    break;
                case AwlOperator.UC:
                    newType = AwlTokenType.UCoil;
                    break;
                case AwlOperator.C:
                    newType = AwlTokenType.CCoil;
                    break;
                case AwlOperator.COS:
                    newType = AwlTokenType.COS;
                    break;
                case AwlOperator.CLR:
                    newType = AwlTokenType.CLR;                
                    break;
                case AwlOperator.DECD:
                    newType = AwlTokenType.DED;
                    break;
                case AwlOperator.DECB:
                    newType = AwlTokenType.DEF;
                    break;
                case AwlOperator.DivD:                  
                    newType = AwlTokenType.DIVD;
                    break;
                case AwlOperator.DivI:                  
                    newType = AwlTokenType.DIVI;                 
                    break;
                case AwlOperator.DivR:
                    newType = AwlTokenType.DIVR;
                    break;
                case AwlOperator.EXP:                        
                    newType = AwlTokenType.EXP;
                    break;
                case AwlOperator.FD:
                    newType = AwlTokenType.FD;
                    break;
                case AwlOperator.FDG:
                    newType = AwlTokenType.FDG;
                    break;
                case AwlOperator.FN:
                    newType = AwlTokenType.FN;
                    break;
                case AwlOperator.FP:
                    newType = AwlTokenType.FP;
                    break;
                case AwlOperator.INCD:
                    // Increment and decrement map onto the DUD/DUF and DED/DEF token types, with
                    // the double-word form first in each pair.
                    newType = AwlTokenType.DUD;
                    break;
                case AwlOperator.INCB:
                    newType = AwlTokenType.DUF;
                    break;
                case AwlOperator.INVD:
                    newType = AwlTokenType.INVD;
                    break;
                case AwlOperator.INVI:
                    newType = AwlTokenType.INVI;
                    break;
                case AwlOperator.Assign:
                    // Depending on the next one or two instructions, Assign may become ASGNbin,
                    // ASGNtab, ASGN_U or Undef. ASGNbin and some ASGN_U cases also consume the
                    // following instruction.
                    caseAssign(ref nextInstruction, ref twoAheadInstruction, ref newType);
                    break;
                case AwlOperator.L:
                    // L will not be type undefined past this call - it
                    // will be a non-L token type
                    caseL(ref nextInstruction, ref twoAheadInstruction, ref workingTokenType, ref newType);
                    break;
                case AwlOperator.LC:                     
                    newType = AwlTokenType.LC;
                    break;
                case AwlOperator.LN:                   
                    newType = AwlTokenType.LN;
                    break;
                case AwlOperator.MCRS:                       
                    newType = AwlTokenType.MCRS;
                    break;
                case AwlOperator.MCRE:
                    newType = AwlTokenType.MCRE;
                    break;
                case AwlOperator.MCRA:
                    newType = AwlTokenType.MCRA;
                    break;
                case AwlOperator.MCRD:
                    newType = AwlTokenType.MCRD;
                    break;
                case AwlOperator.MinD:                  
                    newType = AwlTokenType.SUBD;
                    break;
                case AwlOperator.MinI:                   
                    newType = AwlTokenType.SUBI;
                    break;
                case AwlOperator.MinR:                  
                    newType = AwlTokenType.SUBR;
                    break;
                case AwlOperator.MOD:                  
                    newType = AwlTokenType.MOD;
                    break;
                case AwlOperator.MulD:                  
                    newType = AwlTokenType.MULD;
                    break;
                case AwlOperator.MulI:                   
                    newType = AwlTokenType.MULI;
                    break;
                case AwlOperator.MulR:                  
                    newType = AwlTokenType.MULR;
                    break;
                case AwlOperator.NOT:                   
                    newType = AwlTokenType.NOT;
                    break;
                case AwlOperator.NEGD:
                    newType = AwlTokenType.NEGD;
                    break;
                case AwlOperator.NEGI:
                    newType = AwlTokenType.NEGI;
                    break;
                case AwlOperator.NEGR:
                    newType = AwlTokenType.NEGR;
                    break;
                case AwlOperator.NOP_0:                   
                    newType = AwlTokenType.NOP_0;
                    break;
                case AwlOperator.O:                    
                    // An O with no operand and no status condition becomes Osolo rather than O.
                    newType = caseO(newType);
                    break;
                case AwlOperator.OPARENTHESIS:               
                    newType = AwlTokenType.OPAR;
                    break;
                case AwlOperator.OD:
                    newType = AwlTokenType.OD;
                    break;
                case AwlOperator.ON:                   
                    newType = AwlTokenType.ON;
                    break;
                case AwlOperator.ONPAR:
                    newType = AwlTokenType.ONPAR;
                    break;
                case AwlOperator.OW:                   
                    newType = AwlTokenType.OW;
                    break;
                case AwlOperator.PAR:                    
                    newType = AwlTokenType.PAR;
                    break;
                case AwlOperator.PlusD:                    
                    newType = AwlTokenType.ADDD;
                    break;
                case AwlOperator.PlusI:                    
                    newType = AwlTokenType.ADDI;
                    break;
                case AwlOperator.PlusR:                   
                    newType = AwlTokenType.ADDR;
                    break;
                case AwlOperator.R:                   
                    // R looks one or two instructions ahead to choose between a coil, a plain
                    // reset and a flip-flop.
                    caseR(ref nextInstruction, ref twoAheadInstruction, ref newType);
                    break;
                case AwlOperator.RLD:
                    newType = AwlTokenType.RLD;
                    break;
                case AwlOperator.RND:
                    newType = AwlTokenType.RND;
                    break;
                case AwlOperator.RND_P:
                    newType = AwlTokenType.CEIL;
                    break;
                case AwlOperator.RND_M:
                    newType = AwlTokenType.FLR;
                    break;
                case AwlOperator.RRD:
                    newType = AwlTokenType.RRD;
                    break;
                case AwlOperator.S:                   
                    // S looks one instruction ahead, and possibly hands the choice to the
                    // flip-flop recognizer.
                    caseS(ref nextInstruction, ref newType);
                    break;
                case AwlOperator.SAVE:                   
                    // SAVE may absorb a following BEB.
                    caseSave(ref nextInstruction, ref newType);
                    break;
                case AwlOperator.SET:                    
                    newType = AwlTokenType.SET;
                    break;
                case AwlOperator.SIN:                    
                    newType = AwlTokenType.SIN;
                    break;
                case AwlOperator.SLD:                    
                    newType = AwlTokenType.SLD;
                    break;
                case AwlOperator.SLW:                   
                    newType = AwlTokenType.SLW;
                    break;
                case AwlOperator.SPA:                    
                    newType = AwlTokenType.SPA;
                    // Each jump records its node on the tree as a reference to a label; only SPBNB
                    // passes true as the flag. A false result stops tokenising.
                    if (!m_tree.AddJumpLabelReference(Node, false))
                        return false;
                    break;
                case AwlOperator.SPB:                    
                    newType = AwlTokenType.SPB;
                    if (!m_tree.AddJumpLabelReference(Node, false))
                        return false;
                    break;
                case AwlOperator.SPBN:                    
                    newType = AwlTokenType.SPBN;
                    if (!m_tree.AddJumpLabelReference(Node, false))
                        return false;
                    break;
                case AwlOperator.SPBNB:                  
                    newType = AwlTokenType.SPBNB;
                    if (!m_tree.AddJumpLabelReference(Node, true))
                        return false;
                    break;
                case AwlOperator.SQR:
                    newType = AwlTokenType.SQR;
                    break;
                case AwlOperator.SQRT:
                    newType = AwlTokenType.SQRT;
                    break;
                case AwlOperator.SRD:                    
                    newType = AwlTokenType.SRD;
                    break;
                case AwlOperator.SRW:                    
                    newType = AwlTokenType.SRW;
                    break;
                case AwlOperator.SSD:                    
                    newType = AwlTokenType.SVD;
                    break;
                case AwlOperator.SSI:                    
                    newType = AwlTokenType.SVW;
                    break;
                case AwlOperator.T:                   
                    newType = AwlTokenType.T;
                    break;
                case AwlOperator.TAN:                   
                    newType = AwlTokenType.TAN;
                    break;
                case AwlOperator.TRUNC:                    
                    newType = AwlTokenType.TRC;
                    break;
                case AwlOperator.U:                    
                    newType = AwlTokenType.U;
                    break;
                case AwlOperator.UPARENTHESIS:
                    newType = AwlTokenType.UPAR;
                    break;
                case AwlOperator.AD:
                    newType = AwlTokenType.AD;
                    break;
                case AwlOperator.UN:
                    newType = AwlTokenType.UN;
                    break;
                case AwlOperator.UNPARENTHESIS:
                    newType = AwlTokenType.UNPAR;
                    break;
                case AwlOperator.AW:                    
                    newType = AwlTokenType.AW;
                    break;
                case AwlOperator.CmpLED:                    
                    newType = AwlTokenType.LED;
                    break;
                case AwlOperator.CmpNED:                    
                    newType = AwlTokenType.NED;
                    break;
                case AwlOperator.CmpGED:                   
                    newType = AwlTokenType.GED;
                    break;
                case AwlOperator.CmpLTD:                   
                    newType = AwlTokenType.LTD;
                    break;
                case AwlOperator.CmpGTD:                    
                    newType = AwlTokenType.GTD;
                    break;
                case AwlOperator.CmpEQD:                   
                    newType = AwlTokenType.EQD;
                    break;
                case AwlOperator.CmpLEI:                    
                    newType = AwlTokenType.LEI;
                    break;
                case AwlOperator.CmpNEI:                    
                    newType = AwlTokenType.NEI;
                    break;
                case AwlOperator.CmpGEI:                    
                    newType = AwlTokenType.GEI;
                    break;
                case AwlOperator.CmpLTI:                    
                    newType = AwlTokenType.LTI;
                    break;
                case AwlOperator.CmpGTI:                    
                    newType = AwlTokenType.GTI;
                    break;
                case AwlOperator.CmpEQI:                   
                    newType = AwlTokenType.EQI;
                    break;
                case AwlOperator.CmpLER:                    
                    newType = AwlTokenType.LER;
                    break;
                case AwlOperator.CmpNER:                    
                    newType = AwlTokenType.NER;
                    break;
                case AwlOperator.CmpGER:                   
                    newType = AwlTokenType.GER;
                    break;
                case AwlOperator.CmpLTR:
                    newType = AwlTokenType.LTR;
                    break;
                case AwlOperator.CmpGTR:
                    newType = AwlTokenType.GTR;
                    break;
                case AwlOperator.CmpEQR:                    
                    newType = AwlTokenType.EQR;
                    break;
                case AwlOperator.X:                   
                    // An operand-less X with no listed status condition comes back as Undef.
                    newType = caseX(newType);
                    break;
                case AwlOperator.XPARENTHESIS:
                    newType = AwlTokenType.XPAR;
                    break;
                case AwlOperator.XN:                    
                    newType = AwlTokenType.XN;
                    break;
                case AwlOperator.XNPARENTHESIS:
                    newType = AwlTokenType.XNPAR;
                    break;
                case AwlOperator.XOD:
                    newType = AwlTokenType.XOD;
                    break;
                case AwlOperator.XOW:
                    newType = AwlTokenType.XOW;
                    break;
                case AwlOperator.CD:
                    // CD and CU choose between a counter coil and a counter box by looking at what
                    // follows.
                    caseCD(ref nextInstruction, ref newType);
                    break;
                case AwlOperator.CU:                    
                    caseCU(ref nextInstruction, ref newType);
                    break;
                default:
                    // An operator that is not listed, including BEB when SAVE did not absorb it,
                    // gives Undef; the token is still typed and returned with its node.
                    newType = AwlTokenType.Undef;
                    break;
                // Unknown and Empty instructions are skipped by recursing, and the recursion
                // advances once more. A run of such instructions recurses once per instruction.
                case AwlOperator.Unknown:
                case AwlOperator.Empty:
                    return GetNextToken();
            }
            // An operation on a compiler memory bit that was already seen as a tab operand
            // overrides the type chosen above. GetTabOperandTokenType throws for any operator
            // other than U, UN, O, ON, X and XN.
            if (m_tree.CurrentToken.Instruction.IsCompilerMemory() && m_tree.TabOperandHasBeenSeen(m_tree.CurrentToken.Instruction.Reference.Operand)) {
                newType = GetTabOperandTokenType(m_tree.CurrentToken.Instruction.Operation);
            }
            // Assigning Type also rewrites the node's Operation and TokenType through the setter.
            Type = newType;
            if (Instruction != null) {
                if (Instruction.Node != null) {
                    if (Node != null) {
                        // The instruction keeps its own copy of the token type as well.
                        Instruction.TokenType = newType;  
                        Node.TokenType = newType;
                    }
                }
            }
            // False only when there is no node, which also happens when a helper's final move ran
            // past the last instruction.
            return (Node != null);
        }

        /// <summary>
        /// An O with an operand is a normal O. Without an operand it is still O under the listed
        /// status conditions (A1, A0, OV, OS and the BI forms), and otherwise it is Osolo. The
        /// incoming type is always overwritten.
        /// </summary>
        private AwlTokenType caseO(AwlTokenType workingTokenType)
        {
            if (Instruction.HasOperand)
                workingTokenType = AwlTokenType.O;
            else {
                switch (Instruction.StatementCondition) {
                    case Condition.A1:
                    case Condition.A0:
                    case Condition.OV:
                    case Condition.OS:
                    case Condition.BIE:
                    case Condition.BI0:
                    case Condition.BI1:
                    case Condition.BI2:
                    case Condition.BIAnd0:
                    case Condition.BIAnd1:
                        workingTokenType = AwlTokenType.O;
                        break;
                    default:
                        workingTokenType = AwlTokenType.Osolo;
                        break;
                }
            }
            return workingTokenType;
        }

        /// <summary>
        /// Maps the six logic operators onto their TABopnd counterparts, for example UN onto
        /// TABopndUN; any other operator throws ArgumentOutOfRangeException.
        /// </summary>
        private static AwlTokenType GetTabOperandTokenType(AwlOperator operation)
        {
            AwlTokenType retVal = AwlTokenType.Undef;
            switch (operation) {
                case AwlOperator.U:
                    retVal = AwlTokenType.TABopndU;
                    break;
                case AwlOperator.UN:
                    retVal = AwlTokenType.TABopndUN;
                    break;
                case AwlOperator.O:
                    retVal = AwlTokenType.TABopndO;
                    break;
                case AwlOperator.ON:
                    retVal = AwlTokenType.TABopndON;
                    break;
                case AwlOperator.X:
                    retVal = AwlTokenType.TABopndX;
                    break;
                case AwlOperator.XN:
                    retVal = AwlTokenType.TABopndXN;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("TabOperand on "+retVal.ToString());
            }

            return retVal;
        }

        /// <summary>
        /// Starts from ZVcoil and keeps it when this is the last instruction or nothing follows. A
        /// following BLD or NOP_0 makes it ZV.
        /// </summary>
        private void caseCU(ref AwlInstruction nextInstruction, ref AwlTokenType workingTokenType)
        {
            // Assume it's a coil, reassign if not!
            workingTokenType = AwlTokenType.ZVcoil;
            if (!(Instruction.IsLast)) {
                // Peek ahead at next instruction
                nextInstruction = GetInstructionRelative(1);
                if (nextInstruction != null) {
                    switch (nextInstruction.Operation) {
                        case AwlOperator.BLD:
                        case AwlOperator.NOP_0:
                            workingTokenType = AwlTokenType.ZV;
                            break;
                        default:
                            // Any other follower hands the decision to TimerCounterRecognizer,
                            // which gets ZV and the coil type as its two choices and scans forward
                            // from offset 1.
                            TimerCounterRecognizer tCR = new TimerCounterRecognizer(m_tree, this, AwlTokenType.ZV, workingTokenType);

                            // Traverse the next 15 or less instructions
                            // looking for a specific combination of instruction and
                            // operands that indicate it's a counter
                            workingTokenType = tCR.RecognizeCounterForward(1);
                            break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Works like caseCU with ZR and ZRcoil, except that the decision is made here and not by a
        /// recognizer. Anything other than the listed followers keeps ZRcoil, as does being the
        /// last instruction.
        /// </summary>
        private void caseCD(ref AwlInstruction nextInstruction, ref AwlTokenType workingTokenType)
        {
            // Assume it's a coil, reassign if not!
            workingTokenType = AwlTokenType.ZRcoil;
            if (!(Instruction.IsLast)) {
                // Peek ahead at next instruction
                nextInstruction = GetInstructionRelative(1);
                if (nextInstruction != null) {
                    switch (nextInstruction.Operation) {
                        case AwlOperator.U:
                            // A following U gives ZR, unless the U's operand turns out to be an
                            // IInterfaceAccess, which restores ZRcoil.
                            workingTokenType = AwlTokenType.ZR;
                            // The index passed in is the next instruction's index, and building
                            // this token also puts a new node on that instruction.
                            AwlToken tempToken = new AwlToken(m_tree, m_instructionIndex + 1);
                            // The probe token has not been typed, so its new node carries the
                            // Undef operation; only the operand of its TreeReference is examined.
                            if (tempToken != null && tempToken.Node != null &&
                                tempToken.Node.TreeReference != null &&
                                tempToken.Node.TreeReference.Operand is IInterfaceAccess) {
                                workingTokenType = AwlTokenType.ZRcoil;
                            }
                            break;
                        case AwlOperator.UN:
                        case AwlOperator.O:
                        case AwlOperator.ON:
                        case AwlOperator.X:
                        case AwlOperator.XN:
                        case AwlOperator.BLD:
                        case AwlOperator.UPARENTHESIS:
                        case AwlOperator.UNPARENTHESIS:
                        case AwlOperator.OPARENTHESIS:
                        case AwlOperator.ONPAR:
                        case AwlOperator.XPARENTHESIS:
                        case AwlOperator.XNPARENTHESIS:
                        case AwlOperator.NOP_0:
                            // The other logic and bracket openers, BLD and NOP_0 all make it the
                            // ZR box without probing the operand.
                            workingTokenType = AwlTokenType.ZR;
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same rule as caseO, except that an operand-less X outside the listed
        /// conditions becomes Undef, so GetNextToken returns an Undef token for it.
        /// </summary>
        private AwlTokenType caseX(AwlTokenType workingTokenType)
        {
            if (Instruction.HasOperand) {
                workingTokenType = AwlTokenType.X;
            }
            else {
                switch (Instruction.StatementCondition) {
                    case Condition.A1:
                    case Condition.A0:
                    case Condition.OV:
                    case Condition.OS:
                    case Condition.BIE:
                    case Condition.BI0:
                    case Condition.BI1:
                    case Condition.BI2:
                    case Condition.BIAnd0:
                    case Condition.BIAnd1:
                        workingTokenType = AwlTokenType.X;
                        break;
                    default:
                        workingTokenType = AwlTokenType.Undef;
                        break;
                }
            }
            return workingTokenType;
        }
        
        /// <summary>
        /// A SAVE directly followed by BEB becomes one SAVE_BEB token, and the BEB is consumed.
        /// Otherwise the SAVE stands alone and the token stays on it.
        /// </summary>
        private void caseSave(ref AwlInstruction nextInstruction, ref AwlTokenType workingTokenType)
        {
            workingTokenType = AwlTokenType.SAVE;   // FIRST ASSUMPTION
            nextInstruction = GetInstructionRelative(1);   // Look ahead
            if (nextInstruction != null && nextInstruction.Operation == AwlOperator.BEB) {
                workingTokenType = AwlTokenType.SAVE_BEB;
                MoveToNextInstruction();
            }
        }

        /// <summary>
        /// Defaults to Scoil, which is kept when nothing follows or the follower is not one of the
        /// listed operators. NOP_0 makes it a plain S.
        /// </summary>
        private void caseS(ref AwlInstruction nextInstruction, ref AwlTokenType workingTokenType)
        {
            workingTokenType = AwlTokenType.Scoil;  // FIRST ASSUMPTION
            // Always see what's next!
            nextInstruction = GetInstructionRelative(1);
            if (nextInstruction != null) {
                switch (nextInstruction.Operation) {
                    case AwlOperator.U:
                    case AwlOperator.UN:
                    case AwlOperator.O:
                    case AwlOperator.ON:
                    case AwlOperator.X:
                    case AwlOperator.XN:
                    case AwlOperator.UPARENTHESIS:
                    case AwlOperator.UNPARENTHESIS:
                    case AwlOperator.OPARENTHESIS:
                    case AwlOperator.ONPAR:
                    case AwlOperator.XPARENTHESIS:
                    case AwlOperator.XNPARENTHESIS:
                        // Logic and bracket followers send the choice to FlipFlopRecognizer, which
                        // looks forward from offset 1 for a matching R.
                        workingTokenType = new FlipFlopRecognizer(m_tree, this).RecognizeFlipFlopForward(1, AwlOperator.R);                        
                        break;
                    case AwlOperator.NOP_0:
                        workingTokenType = AwlTokenType.S;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Defaults to Rcoil. NOP_0 gives a plain R, and logic or bracket followers go to
        /// FlipFlopRecognizer, which looks for a matching S.
        /// </summary>
        private void caseR(ref AwlInstruction nextInstruction, ref AwlInstruction twoAheadInstruction, ref AwlTokenType workingTokenType)
        {
            workingTokenType = AwlTokenType.Rcoil;   // First assumption
            // Always see what's next!
            nextInstruction = GetInstructionRelative(1);
            if (nextInstruction != null) {
                switch (nextInstruction.Operation) {
                    // R, then L, then a timer start (SV, SA, SS, SE or SI) stays Rcoil. R, then L,
                    // then any other instruction becomes R. An L that is the last instruction also
                    // keeps Rcoil.
                    case AwlOperator.L:
                        twoAheadInstruction = GetInstructionRelative(2);
                        if (twoAheadInstruction != null) {
                            switch (twoAheadInstruction.Operation) {
                                case AwlOperator.SV:
                                case AwlOperator.SA:
                                case AwlOperator.SS:
                                case AwlOperator.SE:
                                case AwlOperator.SI:
                                    break;
                                default:       
                                    workingTokenType = AwlTokenType.R;
                                    break;
                            }
                        }
                        break;
                    case AwlOperator.NOP_0:
                        workingTokenType = AwlTokenType.R;
                        break;
                    case AwlOperator.U:
                    case AwlOperator.UN:
                    case AwlOperator.UPARENTHESIS:
                    case AwlOperator.UNPARENTHESIS:
                    case AwlOperator.O:
                    case AwlOperator.ON:
                    case AwlOperator.OPARENTHESIS:
                    case AwlOperator.ONPAR:
                    case AwlOperator.X:
                    case AwlOperator.XN:
                    case AwlOperator.XPARENTHESIS:
                    case AwlOperator.XNPARENTHESIS:
                        workingTokenType = new FlipFlopRecognizer(m_tree, this).RecognizeFlipFlopForward(1, AwlOperator.S);
                        break;                    
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Classifies a load by what follows it. LoadD, LoadI, LC, an unlisted follower or no
        /// follower at all leave a plain L; a second L, S or a timer start produce the combined
        /// types below, and these advance the token.
        /// </summary>
        private void caseL(ref AwlInstruction nextInstruction, ref AwlInstruction twoAheadInstruction, ref AwlTokenType nonCoilType, ref AwlTokenType workingTokenType)
        {
            workingTokenType = AwlTokenType.L;
            // What's next? Peek ahead
            if (!IsDone) {
                // GetInstructionRelative returns null past the end, which leaves a plain L.
                nextInstruction = GetInstructionRelative(1);
                if (nextInstruction != null) {
                    switch (nextInstruction.Operation) {
                        case AwlOperator.LoadD:
                        case AwlOperator.LoadI:
                        case AwlOperator.LC:
                            break;
                        case AwlOperator.L: // Next L is always a TAB start (2 L's = TAB
                            // Two loads in a row form L_L. Both references are stored on the tree
                            // as Parameter1 and Parameter2, and the second load is consumed.
                            workingTokenType = AwlTokenType.L_L;
                            m_tree.Parameter1 = Instruction.Reference;
                            m_tree.Parameter2 = nextInstruction.Reference;                            
                            // After this move, offset 1 is relative to the second load.
                            MoveToNextInstruction();
                            if (!IsDone) {
                                nextInstruction = GetInstructionRelative(1);
                                // A compare right after the pair makes it L_Lsuper. The test
                                // relies on all compare operators lying between CmpLEI and CmpEQD
                                // in AwlOperator's order.
                                if (nextInstruction != null &&
                                    nextInstruction.Operation >= AwlOperator.CmpLEI &&
                                    nextInstruction.Operation <= AwlOperator.CmpEQD)
                                    workingTokenType = AwlTokenType.L_Lsuper;
                            }                            
                            break;
                        case AwlOperator.S:
                            // For L followed by S, the instruction after the S decides; if the S
                            // is the last instruction, the result is L_S directly.
                            twoAheadInstruction = GetInstructionRelative(2);
                            if (twoAheadInstruction != null) {
                                switch (twoAheadInstruction.Operation) {
                                    // A U after the S makes L_S only when the U's operand is
                                    // already a seen tab operand; otherwise the load stays L.
                                    case AwlOperator.U:
                                        // If statement value operand has already been seen, a compiler 
                                        // memory L / T where the T operand was seen in a tab as a compiler memory L / T
                                        if (m_tree.TabOperandHasBeenSeen(twoAheadInstruction.Reference.Operand)) {
                                            workingTokenType = AwlTokenType.L_S;
                                            ScoilCommon(nextInstruction);
                                        }
                                        break;
                                    case AwlOperator.UN:
                                    case AwlOperator.O:
                                    case AwlOperator.ON:
                                    case AwlOperator.X:
                                    case AwlOperator.XN:
                                    case AwlOperator.UPARENTHESIS:
                                    case AwlOperator.UNPARENTHESIS:
                                    case AwlOperator.OPARENTHESIS:
                                    case AwlOperator.ONPAR:
                                    case AwlOperator.XPARENTHESIS:
                                    case AwlOperator.XNPARENTHESIS:
                                    case AwlOperator.NOP_0:
                                        // For the other logic and bracket followers a probe token
                                        // is built three ahead. For example, with L at 10, S at 11
                                        // and the follower at 12, the probe is at 13, and it gets
                                        // a fresh node. L_S is chosen only inside a tab with a
                                        // current tab operand, and only when FindTABOperand,
                                        // scanning from this token, finds it.
                                        AwlToken followingToken = new AwlToken(m_tree, m_instructionIndex + 3);
                                        if (followingToken.Instruction != null && m_tree.InTab() && m_tree.CurrentTabOperand != null) {
                                            // The probe's type is set to O only around the search
                                            // and then restored; because Type also rewrites the
                                            // probe node's Operation, that is restored in the same
                                            // way.
                                            AwlTokenType savedType = followingToken.Type;
                                            followingToken.Type = AwlTokenType.O;
                                            bool tabOperandFound = FindTABOperand(m_tree.CurrentTabOperand);
                                            followingToken.Type = savedType;
                                            if (tabOperandFound) {
                                                workingTokenType = AwlTokenType.L_S;
                                                ScoilCommon(nextInstruction);
                                            }
                                        }
                                        break;
                                    default: // default case means it fits into the very / most general sort of case
                                        workingTokenType = AwlTokenType.L_S;
                                        ScoilCommon(nextInstruction);
                                        break;
                                }
                            }
                            else {
                                // An S that is the last instruction also gives L_S.
                                workingTokenType = AwlTokenType.L_S;
                                ScoilCommon(nextInstruction);
                            }
                            break;
                        case AwlOperator.SA: // S_P
                            // A load followed by a timer start first assumes the coil form, and
                            // the plain form goes to TimerCommon as the alternative. For example,
                            // L then SE starts as L_SEcoil, with L_SE as the other choice.
                            workingTokenType = AwlTokenType.L_SAcoil;
                            nonCoilType = AwlTokenType.L_SA;
                            TimerCommon(ref twoAheadInstruction, nonCoilType, ref workingTokenType,nextInstruction);
                            break;
                        case AwlOperator.SE: // S_P
                            workingTokenType = AwlTokenType.L_SEcoil;
                            nonCoilType = AwlTokenType.L_SE;
                            TimerCommon(ref twoAheadInstruction, nonCoilType, ref workingTokenType, nextInstruction);
                            break;
                        case AwlOperator.SI: // S_P
                            workingTokenType = AwlTokenType.L_SIcoil;
                            nonCoilType = AwlTokenType.L_SI;
                            TimerCommon(ref twoAheadInstruction, nonCoilType, ref workingTokenType, nextInstruction);
                            break;
                        case AwlOperator.SS: // S_P
                            workingTokenType = AwlTokenType.L_SScoil;
                            nonCoilType = AwlTokenType.L_SS;
                            TimerCommon(ref twoAheadInstruction, nonCoilType, ref workingTokenType, nextInstruction);
                            break;
                        case AwlOperator.SV: // S_P
                            workingTokenType = AwlTokenType.L_SVcoil;
                            nonCoilType = AwlTokenType.L_SV;
                            TimerCommon(ref twoAheadInstruction, nonCoilType, ref workingTokenType, nextInstruction);
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Looks at the instruction two ahead of the load, that is, the one after the timer start,
        /// to pick between the coil and plain timer types. Whatever that instruction is,
        /// ScoilCommon then records both references and consumes the timer instruction.
        /// </summary>
        private void TimerCommon(ref AwlInstruction twoAheadInstruction, AwlTokenType nonCoilType, ref AwlTokenType workingTokenType, AwlInstruction nextInstruction)
        {
            twoAheadInstruction = GetInstructionRelative(2);
            if (twoAheadInstruction != null) {
                switch (twoAheadInstruction.Operation) {
                    case AwlOperator.U:
                    case AwlOperator.UN:
                    case AwlOperator.UPARENTHESIS:
                    case AwlOperator.UNPARENTHESIS:
                    case AwlOperator.O:
                    case AwlOperator.ON:
                    case AwlOperator.OPARENTHESIS:
                    case AwlOperator.ONPAR:
                    case AwlOperator.X:
                    case AwlOperator.XN:
                    case AwlOperator.XPARENTHESIS:
                    case AwlOperator.XNPARENTHESIS:
                        // Logic and bracket operators hand the decision to TimerCounterRecognizer,
                        // scanning from offset 2. Its start token is a new token at this index,
                        // and building that token attaches a fresh node to the load instruction.
                        TimerCounterRecognizer tCR = new TimerCounterRecognizer(m_tree, new AwlToken(m_tree, m_instructionIndex), nonCoilType, workingTokenType);
                        workingTokenType = tCR.RecognizeTimerForward(2);
                        break;
                    case AwlOperator.NOP_0:
                        // NOP_0 chooses the plain timer type; any other instruction, or none,
                        // keeps the coil type.
                        workingTokenType = nonCoilType;
                        break;
                    default: break;
                }
            }
            ScoilCommon(nextInstruction);
        }

        /// <summary>
        /// Stores this instruction's reference and the next instruction's reference on the tree,
        /// then advances onto the next instruction so the pair forms one token. nextInstruction
        /// must not be null.
        /// </summary>
        private void ScoilCommon(AwlInstruction nextInstruction)
        {
            m_tree.Parameter1 = Instruction.Reference;
            m_tree.Parameter2 = nextInstruction.Reference;
            // Set instruction index to T instruction index -1
            MoveToNextInstruction();
        }

        /// <summary>
        /// Only an assignment whose operand has not yet been seen as a tab operand can start a tab,
        /// and only when the tree reports its bit address as greater than every tab operand. A
        /// following U on a different, already seen operand object rules it out. nextInstruction is
        /// dereferenced before it is tested, so callers must pass a non-null one.
        /// </summary>
        private bool AssignmentIsStartOfTAB(ref AwlInstruction nextInstruction)
        {
            bool retval = false;
            IOperand firstOp = m_tree.CurrentToken.Instruction.Reference.Operand;
            IOperand secondOp = (nextInstruction.Reference == null) ? null : nextInstruction.Reference.Operand;            

            // upFirst being false returns false at once, without looking at the next instruction.
            bool upFirst = !m_tree.TabOperandHasBeenSeen(firstOp);
            if (upFirst) {                                        // Operand has not been seen
                bool upSecond = m_tree.TabOperandHasBeenSeen(secondOp);          // Operand became a TABOperand
                bool fail =
                  (nextInstruction == null) ||
                  ((nextInstruction.Operation == AwlOperator.U) && (secondOp != null) &&
                   upSecond && !(secondOp == firstOp));
                retval =
                  (upFirst &&                                 // Operand has not been seen
                  !fail &&                                      //    and ensure no Ts or Assignments follow
                  m_tree.OperandBitAddressGTAnyTabOperand(firstOp)); // Operand is a compiler memory bit                                                  
            }
            return retval;
        }

        private void caseAssign(ref AwlInstruction nextInstruction, ref AwlInstruction twoAheadInstruction, ref AwlTokenType workingTokenType)
        {
            // Starts as ASGN, and stays ASGN when nothing follows or the follower is not listed
            // below.
            workingTokenType = AwlTokenType.ASGN; // First Assuption           

            nextInstruction = GetInstructionRelative(1);
            if (nextInstruction != null) {
                // Test for T_BOOL, signals end of compiler memory TAP
                bool isCompilerMemoryBit = m_tree.CurrentToken.Instruction.IsCompilerMemory();
                bool isStartOfTAB = false;
                if (isCompilerMemoryBit) {
                    isStartOfTAB = AssignmentIsStartOfTAB(ref nextInstruction);
                }

                // A BLD follower gives Undef for an ordinary bit. For a compiler memory bit
                // followed by BLD with constant 103, it gives ASGNbin, saves the bit as Parameter1
                // and consumes the BLD. Any other constant keeps ASGN.
                switch (nextInstruction.Operation) {
                    case AwlOperator.BLD:
                        // it's unflagged, return, FIRST ASSUMPTION is false
                        if (!isCompilerMemoryBit) {
                            workingTokenType = AwlTokenType.Undef;
                            break;
                        }
                        else {
                            // Was it a real assign through a compiler memory bit 
                            // followed by a BLD 103?
                            if (GetOperandConstantValue(nextInstruction.Reference.Operand) == 103) {
                                m_tree.Parameter1 = m_tree.CurrentToken.Instruction.Reference;
                                workingTokenType = AwlTokenType.ASGNbin;
                                MoveToNextInstruction();
                            }                            
                        }
                        break;
                    // A following U first checks for a tab start, which gives ASGNtab. Otherwise
                    // the U matters only when it names the same ident as the assignment.
                    case AwlOperator.U:
                        if (isStartOfTAB) {
                            workingTokenType = AwlTokenType.ASGNtab;
                            break;
                        }
                        // Bug fix: bug 303898 (2/25/99)
                        bool isSymmetric = false;
                        // Symmetry means the Assign and the U carry the same ident RefId; if
                        // either instruction has no ident, they never count as symmetric.
                        if (Instruction.HasIdent && nextInstruction.HasIdent) {
                            isSymmetric = Instruction.Reference.Ident.RefId == nextInstruction.Reference.Ident.RefId;
                        }
                        if (isSymmetric) {                                                        
                            // The instruction two ahead decides: another Assign keeps ASGN,
                            // anything else gives ASGN_U, and with nothing there the type stays
                            // ASGN.
                            twoAheadInstruction = GetInstructionRelative(2);
                            if (twoAheadInstruction != null) {
                                if (twoAheadInstruction.Operation == AwlOperator.Assign) {
                                    workingTokenType = AwlTokenType.ASGN;
                                }
                                else {
                                    workingTokenType = AwlTokenType.ASGN_U;
                                }
                                // PAR or SPBNB two ahead, or a non-local operand, forces ASGN_U
                                // and consumes the U. For example, = M1, U M1, PAR gives ASGN_U,
                                // and the token moves onto U M1.
                                if (twoAheadInstruction.Operation == AwlOperator.PAR ||
                                    twoAheadInstruction.Operation == AwlOperator.SPBNB    ||
                                    !(Instruction.IsOperandLocal)) {
                                    workingTokenType = AwlTokenType.ASGN_U;
                                    MoveToNextInstruction();
                                }
                            }
                        }
                        break;
                    case AwlOperator.UN:
                    case AwlOperator.O:
                    case AwlOperator.ON:
                    case AwlOperator.X:
                    case AwlOperator.XN:
                    case AwlOperator.UPARENTHESIS:
                    case AwlOperator.UNPARENTHESIS:
                    case AwlOperator.OPARENTHESIS:
                    case AwlOperator.ONPAR:
                    case AwlOperator.XPARENTHESIS:
                    case AwlOperator.XNPARENTHESIS:
                        // The other logic and bracket followers change the type only for a tab
                        // start.
                        if (isStartOfTAB) {
                            workingTokenType = AwlTokenType.ASGNtab;
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Defaults to UCoil, and a following U, UN or NOP_0 makes it CallBox. With no following
        /// instruction the result is false.
        /// </summary>
        private bool caseCall(ref AwlInstruction nextInstruction, ref AwlTokenType workingTokenType)
        {
            workingTokenType = AwlTokenType.UCoil; // First assumption

            nextInstruction = GetInstructionRelative(1);
            if (nextInstruction != null) {
                switch (nextInstruction.Operation) {
                    case AwlOperator.U:
                    case AwlOperator.UN:
                    case AwlOperator.NOP_0:
                        // Special case, if it's calling FB0 with no label
                        // it's probably an LC34 SPBNB _LBL1
                        if (m_tree.CurrentToken.Type == AwlTokenType.SPBNB) {                        
                            // When the tree's current token is already SPBNB and the follower is
                            // NOP_0 or U whose statement label name has length 0, the call is
                            // rejected with false.
                            if (AwlOperator.NOP_0 == nextInstruction.Operation || AwlOperator.U == nextInstruction.Operation) {
                                if (nextInstruction.Statement.Label.Operand.Name.Length == 0)
                                    return false;
                            }
                        }
                        workingTokenType = AwlTokenType.CallBox;
                        break;
                    default:break;
                }
                return true;
            }
            // Bad jump call format?  Can't find instruction past current node.!
            return false;
        }

        /// <summary>
        /// Reads the BLD's constant through its node and records that reference on the tree before
        /// classifying it. 101 gives BLDctr, 102 BLDtab and 100 U_BLDedge; anything else gives
        /// Undef, which GetNextToken treats as failure. A non-constant operand reads as 0 and so
        /// also ends as Undef.
        /// </summary>
        private AwlTokenType caseBLD(AwlTokenType workingTokenType)
        {
            int retVal = GetOperandConstantValue(Node.TreeReference.Operand);
            // The constant is needed later for the tab recognition.
            m_tree.AddConstant(Node.TreeReference);

            switch (retVal) {
                case 101:
                    workingTokenType = AwlTokenType.BLDctr;
                    break;
                case 102:
                    workingTokenType = AwlTokenType.BLDtab;
                    break;
                case 100:
                    workingTokenType = AwlTokenType.U_BLDedge;
                    break;
                default:
                    workingTokenType = AwlTokenType.Undef;
                    break;
            }
            return workingTokenType;
        }

        /// <summary>
        /// True for a U or UN followed by an Assign and then a BLD whose first statement operand is
        /// the constant 103, as in U, =, BLD 103. Any other sequence, including one that runs off
        /// the end, is false.
        /// </summary>
        public bool IsBinaryInputParam()
        {
            bool result = false;

            switch (Instruction.Operation) {
                case AwlOperator.U:
                case AwlOperator.UN:
                    AwlInstruction next = GetInstructionRelative(1);                    
                    if (next != null && next.Operation == AwlOperator.Assign) {
                        next = GetInstructionRelative(2);
                        if (next != null) {
                            // The constant is read from the third instruction's statement operands
                            // before its operator is checked; a null reference or operand leaves
                            // -1, which never matches.
                            IReference bldParm = next.Statement.Operands[0];
                            int constVal = -1;
                            if (bldParm != null && bldParm.Operand != null) {
                                constVal = GetOperandConstantValue(bldParm.Operand);
                            }
                            if (constVal == 103 && next.Operation == AwlOperator.BLD) {
                                result = true;
                            }
                        }
                    }
                    break;
            }
            return result;
        }
                

        #region Token functional layer
        /// <summary>
        /// Token functional layer implementation
        /// </summary>
        /// <returns></returns>
        /// <remarks>context-sensitive recognizer functionality - 
        /// rely solely on the public Awl operational layer and / or the private
        /// data members to determine token validity.
        /// </remarks>
        public bool AwlSequence()
        {
            bool success = false;
            

            AwlNode currentNode = (AwlNode)m_tree.CurrentNode;

            AwlTokenType type = m_tree.CurrentToken.Type;
            // Dispatch is on the tree's current token type. Coil-like and other terminating types
            // go straight to Tail; logic types run Logic, then TailOrBox, then possibly another
            // Logic and a Tail. Load and call types go to EnoBoxPlusTail, L_Lsuper and U_BLDedge
            // go to SuperLeafPlusTail, and any other type, Undef included, fails.
            switch (type) {
                // bring this states in sync with the logic state table

                case AwlTokenType.Rcoil:
                case AwlTokenType.Scoil:
                case AwlTokenType.CCoil:
                case AwlTokenType.UCoil:
                case AwlTokenType.ZRcoil:
                case AwlTokenType.ZVcoil:
                case AwlTokenType.L_S:
                case AwlTokenType.L_SAcoil:
                case AwlTokenType.L_SEcoil:
                case AwlTokenType.L_SIcoil:
                case AwlTokenType.L_SScoil:
                case AwlTokenType.L_SVcoil:
                case AwlTokenType.OpenDB:
                case AwlTokenType.OpenDI:
                case AwlTokenType.SPA:
                case AwlTokenType.SPB:
                case AwlTokenType.SPBN:
                case AwlTokenType.MCRS:
                case AwlTokenType.MCRA:
                case AwlTokenType.MCRD:
                case AwlTokenType.MCRE:
                case AwlTokenType.SAVE:
                case AwlTokenType.SAVE_BEA:
                case AwlTokenType.SAVE_BEB:
                case AwlTokenType.CLR:
                case AwlTokenType.SET:
                    success = m_grammar.Tail();
                    break;
                case AwlTokenType.ASGN:
                case AwlTokenType.ASGNtab:
                    success = m_grammar.Tail();
                    break;
                case AwlTokenType.ASGN_U:
                case AwlTokenType.FN:
                case AwlTokenType.FP:
                case AwlTokenType.NOT:
                case AwlTokenType.O:
                case AwlTokenType.OPAR:
                case AwlTokenType.ON:
                case AwlTokenType.ONPAR:
                case AwlTokenType.U:
                case AwlTokenType.UN:
                case AwlTokenType.UPAR:
                case AwlTokenType.UNPAR:
                case AwlTokenType.X:
                case AwlTokenType.XN:
                case AwlTokenType.XPAR:
                case AwlTokenType.XNPAR:
                    success = m_grammar.Logic();
                    // Once the tree is done, the last rule's result is returned directly, so no
                    // later rule runs without a token.
                    if (m_tree.IsDone())
                        return success;
                    if (success)
                        success = m_grammar.TailOrBox();
                    if (m_tree.IsDone())
                        return success;
                    if (success) {
                        // After TailOrBox, the new current token decides whether one more Logic
                        // pass runs and then whether a Tail follows; this method makes only this
                        // one extra round.
                        switch (m_tree.CurrentToken.Type) {
                            case AwlTokenType.ASGN_U:
                            case AwlTokenType.FN:
                            case AwlTokenType.FP:
                            case AwlTokenType.NOT:
                            case AwlTokenType.O:
                            case AwlTokenType.OPAR:
                            case AwlTokenType.ON:
                            case AwlTokenType.ONPAR:
                            case AwlTokenType.U:
                            case AwlTokenType.UN:
                            case AwlTokenType.UPAR:
                            case AwlTokenType.UNPAR:
                            case AwlTokenType.X:
                            case AwlTokenType.XN:
                            case AwlTokenType.XPAR:
                            case AwlTokenType.XNPAR:
                                success = m_grammar.Logic();
                                break;
                        }
                    }
                    if (success) {
                        switch (m_tree.CurrentToken.Type) {
                            case AwlTokenType.ASGN:
                            case AwlTokenType.ASGNtab:
                            case AwlTokenType.OpenDB:
                            case AwlTokenType.OpenDI:
                            case AwlTokenType.CCoil:
                            case AwlTokenType.CLR:
                            case AwlTokenType.L_S:
                            case AwlTokenType.L_SAcoil:
                            case AwlTokenType.L_SEcoil:
                            case AwlTokenType.L_SIcoil:
                            case AwlTokenType.L_SScoil:
                            case AwlTokenType.L_SVcoil:
                            case AwlTokenType.MCRA:
                            case AwlTokenType.MCRD:
                            case AwlTokenType.MCRE:
                            case AwlTokenType.MCRS:
                            case AwlTokenType.Rcoil:
                            case AwlTokenType.Scoil:
                            case AwlTokenType.SAVE:
                            case AwlTokenType.SAVE_BEA:
                            case AwlTokenType.SAVE_BEB:
                            case AwlTokenType.SET:
                            case AwlTokenType.SPA:
                            case AwlTokenType.SPB:
                            case AwlTokenType.SPBN:
                            case AwlTokenType.UCoil:
                            case AwlTokenType.ZRcoil:
                            case AwlTokenType.ZVcoil:
                                success = m_grammar.Tail();
                                break;
                        }
                    }                        
                    break;
                case AwlTokenType.L:
                case AwlTokenType.L_L:
                case AwlTokenType.CallBox:
                    success = m_grammar.EnoBoxPlusTail(true);
                    break;
                case AwlTokenType.L_Lsuper:
                    success = m_grammar.SuperLeafPlusTail();
                    break;
                case AwlTokenType.U_BLDedge:
                    success = m_grammar.SuperLeafPlusTail(); 
                    break;
                default:
                    success = false;
                    break;                
            }
            // Even when every rule succeeds, the sequence counts only if the tree reports it is
            // done afterwards.
            if (success)
                success = m_tree.IsDone();

            return success;
        }

        /// <summary>
        /// ToString implementation
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Builds a one-line debug description. It gives the instruction index and operator,
            // then negation, then either the node operand and gate or the raw instruction operand,
            // then the tree's two parameters, and finally the token type unless it is Undef. A
            // missing tree or instruction gives a fixed message instead.
            if (m_tree == null)
                return "No tree object!";
            if (m_instruction == null)
                return "No instruction object!";
                
            // The index shown is the instruction's own InstructionIndex, not m_instructionIndex.
            string retString = 
                string.Format("Instruction[{0}] = {1}", m_instruction.InstructionIndex,
                m_instruction.Operation.ToString());
            

            if (Instruction != null) {

                if (IsNegated) {
                    retString += ", Negated = true";
                }

                if (Node != null) {
                    if (Node.HasOperand)
                        retString += ", Node Operand = " + Node.TreeReference.Operand.Display();

                    retString += ", Node Gate = " + Node.GateType.ToString();
                }
                else {
                    if (Instruction.Reference != null && Instruction.Reference.Operand != null)
                        retString += ", Inst Operand = " + Instruction.Reference.Operand.Display();
                }

                if (m_tree.Parameter1 != null && m_tree.Parameter1.Operand != null)
                    retString += ", m_tree.Parameter1 = " + m_tree.Parameter1.Operand.Display();
                if (m_tree.Parameter2 != null && m_tree.Parameter2.Operand != null)
                    retString += ", m_tree.Parameter2 = " + m_tree.Parameter2.Operand.Display();
            }

            if (m_Type != AwlTokenType.Undef) {
                retString += ", Token Type = " + m_Type.ToString();
            }


            return retString;
        }


        /// <summary>
        /// Gets the associated AWL instruction a given number of statements before or after 
        /// the associated instruction for this token.  
        /// Useable in both LAD and the subclass Awl (but currently only used in Awl).
        /// </summary>
        /// <param name="RelativeIndex">An integer specifying the relative position of
        /// the instruction to retrieve.  A 0 gets the instruction associated with the token.</param>
        /// <returns>An AwlInstruction object when the index is within the bounds
        /// fo Statements.Count or null when the specified offset is out of bounds</returns>
        /// <remarks> Two stage lexeme recognition
        /// Awl requires as many as I_T and _I_NEG.
        /// In Awl if we have two STATEMENTS in a row the second of which
        /// is negated, they both must be on one NODE.  THE POINT it is not
        /// sufficient to simply get one STATEMENT at a time.  We have to look
        /// ahead!
        /// </remarks>
        public AwlInstruction GetInstructionRelative(int RelativeIndex)
        {               
            // The offset is added to this token's index, so index 8 with offset 2 reads
            // instruction 10. Offsets that land below 0 or at or beyond InstructionCount give
            // null, which the case helpers treat as having no follower.
            int index = m_instructionIndex + RelativeIndex;

            // If index is in range, return the token.
            if (index >= 0 && index < m_tree.InstructionCount) {
                return m_tree.GetInstruction(index);
            }
            // If index is out of range, return null
            return null;
        }

        public bool IsOsolo()
        {
            return m_Type == AwlTokenType.Osolo;
        }

        /// <summary>
        /// True for the six parenthesis forms only; Osolo and the plain forms are not brackets.
        /// </summary>
        public bool IsBracket()
        {
            bool retVal = false;
            switch (m_Type) {
                case AwlTokenType.ONPAR:
                case AwlTokenType.OPAR:
                case AwlTokenType.UNPAR:
                case AwlTokenType.UPAR:
                case AwlTokenType.XNPAR:
                case AwlTokenType.XPAR:
                    retVal = true;
                    break;
                default:
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// Looks at the next instruction, or, when that one is a load, at the instruction after it.
        /// The result is true when that instruction's tree operation is one of the listed
        /// flip-flop, counter or coil operations (Sr, Rs, Cu, Cd and the Coil group), and false
        /// otherwise or when no instruction is there.
        /// </summary>
        public bool IsMultiCoil()
        {
            AwlInstruction workingNext = GetInstructionRelative(1);
            if (workingNext != null) {
                if (workingNext.Operation == AwlOperator.L) {
                    workingNext = GetInstructionRelative(2);
                }
            }
            if (workingNext != null) {
                switch (workingNext.GetTreeOp()) {
                    case TreeOp.Sr:
                    case TreeOp.Rs:
                    case TreeOp.Cu:
                    case TreeOp.Cd:
                    case TreeOp.CoilSi:
                    case TreeOp.CoilSv:
                    case TreeOp.CoilSe:
                    case TreeOp.CoilSs:
                    case TreeOp.CoilSa:
                    case TreeOp.Coil:
                    case TreeOp.CoilS:
                    case TreeOp.CoilR:
                    case TreeOp.CoilCu:
                    case TreeOp.CoilCd:
                    case TreeOp.CoilMcron:
                    case TreeOp.CoilSet:
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Static method to extract a constant from an operand.
        /// </summary>
        /// <param name="constantOperand">Operand originating from a block or 
        /// crossref interface.</param>
        /// <returns>Integer representation of the constant (0 if no constant)</returns>
        static public int GetOperandConstantValue(IIdent operand)
        {
            // Non-constants and constants of unlisted type classes give 0, so a result of 0 does
            // not show whether a constant was present. Real values go through Convert.ToInt32,
            // which rounds to the nearest integer with ties to even (102.5 gives 102) and throws
            // OverflowException outside the Int32 range.
            int retVal = 0;
            if (operand is IConstant) {
                IConstant constant = (IConstant)operand;
                switch (constant.Type.TypeClass) {
                    case Types.DOLExternal.TypeSystem.TypeClass.Real:
                        retVal = System.Convert.ToInt32(constant.ConstantValue.RealVal);
                        break;
                    case Types.DOLExternal.TypeSystem.TypeClass.Int:
                        retVal = System.Convert.ToInt32(constant.ConstantValue.DintVal);
                        break;
                    case Types.DOLExternal.TypeSystem.TypeClass.Word:
                        retVal = System.Convert.ToInt32(constant.ConstantValue.WordVal);
                        break;
                    case Types.DOLExternal.TypeSystem.TypeClass.Dint:
                        retVal = System.Convert.ToInt32(constant.ConstantValue.DintVal);
                        break;
                    case Types.DOLExternal.TypeSystem.TypeClass.Dword:
                        retVal = System.Convert.ToInt32(constant.ConstantValue.DwordVal);
                        break;
                    case Types.DOLExternal.TypeSystem.TypeClass.Char:
                        retVal = System.Convert.ToInt32(constant.ConstantValue.CharValue);
                        break;
                    case Types.DOLExternal.TypeSystem.TypeClass.Byte:
                        retVal = System.Convert.ToInt32(constant.ConstantValue.ByteValue);
                        break;
                    default:
                        break;
                };
            }
            return retVal;
        }
        #endregion

        /// <summary>
        /// Compares a displaced token with this one for operator aCode, reporting a match through
        /// found. It returns false for a null token, and also when this is a compiler memory
        /// instruction whose displaced counterpart uses the current tab operand.
        /// </summary>
        internal bool CheckCorresponding(AwlToken displacedToken, AwlOperator aCode,
            ref bool found)
        {
            if (displacedToken == null)
                return false;

            if (Instruction.IsCompilerMemory()) {
                if (displacedToken.Instruction.Reference != null &&
                    m_tree.CurrentTabOperand == displacedToken.Instruction.Reference.Operand) {
                    return false;
                }
            }

            // For T or NOP_0, a matching operator sets found and returns false.
            if (AwlOperator.T == aCode || AwlOperator.NOP_0 == aCode)
                if (displacedToken.Instruction.Operation == aCode) {
                    found = true;
                    return false;
                }

            // For other operators, found is set only when the operator matches, the operands agree
            // by RefId (or the displaced node has no reference), the operand ranges are equal, and
            // the indices are more than one apart. For example, 4 and 7 match, but 4 and 5 do not.
            // Every path from here returns true.
            if (displacedToken.Instruction.Operation == aCode) {
                if (displacedToken.Node.TreeReference == null ||
                    Instruction.Node.TreeReference.Operand.RefId == displacedToken.Node.TreeReference.Operand.RefId) {
                    if (Instruction.OperandRange == displacedToken.Instruction.OperandRange) {
                        if (Math.Abs(displacedToken.InstructionIndex - InstructionIndex) > 1) {
                            found = true;
                            return true;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Shared by all tokens and filled once by InitAwlOpToOpRange; it stays null until that
        /// call.
        /// </summary>
        private static Dictionary<AwlOperator, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange> 
            s_awlOpToOpRange = null;
        public static void InitAwlOpToOpRange()
        {
            if (s_awlOpToOpRange == null) {
                s_awlOpToOpRange = new Dictionary<AwlOperator, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange>();
                s_awlOpToOpRange.Add(AwlOperator.CmpLED, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.T_BOOL);
                s_awlOpToOpRange.Add(AwlOperator.CmpNED, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.T_BYTE);
                s_awlOpToOpRange.Add(AwlOperator.CmpGED, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.T_WORD);
                s_awlOpToOpRange.Add(AwlOperator.CmpLTD, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.T_DWORD);
                s_awlOpToOpRange.Add(AwlOperator.CmpGTD, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.T_CHAR);
                s_awlOpToOpRange.Add(AwlOperator.CmpEQD, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.T_TIME_OF_DAY);
                s_awlOpToOpRange.Add(AwlOperator.CmpLEI, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.T_BOOL);
                s_awlOpToOpRange.Add(AwlOperator.CmpNEI, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.T_BYTE);
                s_awlOpToOpRange.Add(AwlOperator.CmpGEI, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.T_WORD);
                s_awlOpToOpRange.Add(AwlOperator.CmpLTI, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.T_DWORD);
                s_awlOpToOpRange.Add(AwlOperator.CmpGTI, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.T_CHAR);
                s_awlOpToOpRange.Add(AwlOperator.CmpEQI, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.T_TIME_OF_DAY);
                s_awlOpToOpRange.Add(AwlOperator.CmpLER, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.T_BOOL);
                s_awlOpToOpRange.Add(AwlOperator.CmpNER, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.T_BYTE);
                s_awlOpToOpRange.Add(AwlOperator.CmpGER, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.T_WORD);
                s_awlOpToOpRange.Add(AwlOperator.CmpLTR, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.T_DWORD);
                s_awlOpToOpRange.Add(AwlOperator.CmpGTR, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.T_CHAR);
                s_awlOpToOpRange.Add(AwlOperator.CmpEQR, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.T_TIME_OF_DAY);
            }
        }

        /// <summary>
        /// Each advance fetches the next instruction and builds a new node for it, so every move
        /// replaces the node on the instruction it lands on; the tree's DumpToken runs after each
        /// step. Moving past the end leaves Instruction null.
        /// </summary>
        public void MoveToNextInstruction()
        {
            m_instructionIndex++;
            SetInstruction(m_instructionIndex);
            m_tree.DumpToken();
        }
               
        /// <summary>
        /// Builds a node whose operation is mapped from this token's current m_Type and whose
        /// operator is this token's instruction's. The node is attached to the given token's
        /// instruction, with part and wire keys set to 0. This token's Instruction must be
        /// non-null, and SetInstruction calls this only in that case.
        /// </summary>
        public AwlNode NewNode(AwlToken token)
        {
            if (token == null)
                throw new System.ArgumentNullException("token");
            AwlNode Node = new AwlNode(m_tree, m_tree.AwlTokenTypeToTreeOpMap[m_Type], Instruction.Operation);

            if (Node != null && token != null) {
                token.Instruction.SetNode(Node);                
                Node.PartKey = 0;
                Node.WireKey = 0;
            }
            return Node;
        }
       

        /// <summary>
        /// Method determines if a TABOperand was ever seen as any operand on a compiler memory bit.
        /// </summary>
        /// <param name="tabOperand">IIdent object.</param>
        /// <returns></returns>
        /// <remarks>
        /// Scans forward from this token: an U, O or X on the TABOperand finds it,
        /// an assignment to the TABOperand ends the search without finding it.
        /// </remarks>
        public bool FindTABOperand(IIdent tabOperand)
        {
            // Returns false at once when the operand was never seen as a tab operand. Otherwise it
            // scans from this token's own instruction onward, stepping over UN, ON, unlisted
            // operators and U, O or X without an operand or on another ident. It ends with false
            // when GetInstruction yields null.
            bool success = false;

            // A null operand throws ArgumentNullException before any tree lookup.
            if (tabOperand == null)
                throw new System.ArgumentNullException("tabOperand");

            if (tabOperand != null && m_tree.TabOperandHasBeenSeen(tabOperand)) {

                int workingIndex = this.m_instructionIndex;
                while (true) {
                    AwlInstruction instruction = m_tree.GetInstruction(workingIndex++);
                    if (instruction == null)
                        break;
                    else {
                        switch (instruction.Statement.Operation) {
                            case AwlOperator.U:
                            case AwlOperator.O:
                            case AwlOperator.X:
                                if (!(instruction.HasOperand))
                                    continue;
                                // A U, O or X whose ident RefId matches the operand ends the scan
                                // with true.
                                if (instruction.Reference.Ident.RefId != tabOperand.RefId)
                                    continue;
                                else
                                    return true;
                            case AwlOperator.UN:
                            case AwlOperator.ON:
                                continue;
                            case AwlOperator.Assign:
                                // An assignment to the same ident ends the scan with false, since
                                // success is never changed from its initial value.
                                if (instruction.Reference.Ident.RefId == tabOperand.RefId)
                                    return success;
                                break;
                            default:
                                break;
                        }                            
                    }
                }
            }
            return false;
        }

    } // class AwlToken
}
