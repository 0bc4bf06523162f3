/*
 * Models one node of a tree built from AWL instructions, together with the queries and edits the
 * tree builder runs on it. Each node holds a TreeOp operation and a logic gate (A, O, X or Undef)
 * taken from the AWL operator. It also holds a statement index into the owning IFLDAwlToTree and a
 * lazily created store of tagged statements: Part, Part2, Jump, Operand and Negation. The owning
 * tree is shared state for every node: it supplies statements, instruction indexes, the current
 * token and the lookup maps. Those maps must be filled before a node is built, because the
 * constructors and the Operation setter index TreeOpToGateMap. Nodes are loaded from tokens with
 * TokenToNode and linked through Father, Sons and the sibling properties. RemoveUnnecessaryNodes
 * then prunes the finished tree bottom-up.
 */
using System;
using System.Text;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.AwlToTree
{
  internal class AwlNode : Node, IFLDAwlNode
  {
    /// <summary>
    /// The tree operation; changing it through Operation also recomputes the base GateType from the
    /// tree's map.
    /// </summary>
    private TreeOp m_op;
    /// <summary>
    /// Gate kind taken from the AWL operator by SetLogicGate. It can differ from the base GateType,
    /// which comes from m_op; the IsTreeLogic* properties read this field, while IsTreeAnd,
    /// IsTreeOr and IsTreeXor read GateType.
    /// </summary>
    private GateTypeInternal m_logicGate = GateTypeInternal.Undef;
    /// <summary>
    /// -1 means no negation index; RemoveUnnecessaryNodes writes -1 back after handing its negation
    /// to the son.
    /// </summary>
    private int m_negationIndex = -1;
    private int m_jumpIndex = -1;
    /// <summary>
    /// Index into the tree's statements, not an instruction index; InstructionIndex converts it. It
    /// stays -1 unless a constructor or the setter assigns it.
    /// </summary>
    private int m_statementIndex = -1;
    /// <summary>
    /// Set together with Parent by the Father setter and kept afterwards, so it still holds the
    /// last assigned father after Parent is changed through other paths.
    /// </summary>
    private IFLDAwlNode m_lastFather;
    private bool m_diCopyParent;
    private bool m_diCopyLast;
    private AwlTokenType m_tokenType = AwlTokenType.Undef;
    private IFLDAwlToTree m_tree;
    /// <summary>
    /// Created on first access by AwlStatements, so nodes that never tag a statement allocate no
    /// store.
    /// </summary>
    private ImportantAwlStatements m_ImportantAwlStatements = null;

    /// <summary>
    /// Builds one character per son in sibling order, for debugging. For example, sons And,
    /// Contact, Coil give "AcC"; any operation without a letter gives "?".
    /// </summary>
    public string DebugSonString
    {
      get
      {
        StringBuilder sb = new StringBuilder();
        for (IFLDAwlNode son = this.First; son != null; son = son.Right)
        {
          switch (son.Operation)
          {
            case TreeOp.And: sb.Append("A"); break;
            case TreeOp.Or: sb.Append("O"); break;
            case TreeOp.Xor: sb.Append("X"); break;
            case TreeOp.Contact: sb.Append("c"); break;
            case TreeOp.Coil: sb.Append("C"); break;
            case TreeOp.TabOperand: sb.Append("t"); break;
            case TreeOp.Tab: sb.Append("T"); break;
            default: sb.Append("?"); break;
          }
        }
        return sb.ToString();
      }
    }
    /// <summary>
    /// Tests the base GateType, which is derived from the tree operation, not the AWL operator's
    /// gate in m_logicGate.
    /// </summary>
    public bool IsTreeAnd
    {
      get
      {
        return (GateType == GateTypeInternal.A);
      }
    }
    /// <summary>
    /// Counts as And-like when the node is a tab, coil, trigger box or flip-flop, when its AWL gate
    /// is And, or when it is a tab operand with an And gate; LogicMatches uses this to compare
    /// nodes whose gates differ.
    /// </summary>
    public bool IsTreeAndish
    {
      get
      {
        return IsTreeTab || IsTreeCoil || IsTreeLogicAnd || IsTreeTriggerBox || IsTreeFlipFlop ||
          (IsTreeTabOperand && LogicGate == GateTypeInternal.A);
      }
    }
    public bool IsTreeLogicAnd
    {
      get { return m_logicGate == GateTypeInternal.A; }
    }
    public bool IsTreeLogicOr
    {
      get { return m_logicGate == GateTypeInternal.O; }
    }
    public bool IsTreeLogicTAB
    {
      get { return Gate.Type == GateTypeInternal.Tab; }
    }
    public bool IsTreeLogicXor
    {
      get { return m_logicGate == GateTypeInternal.X; }
    }
    public bool IsTreeNode
    {
      get { return !IsTreeLeaf; }
    }
    public bool IsTreeOr
    {
      get { return GateType == GateTypeInternal.O; }
    }
    /// <summary>
    /// True only for nodes whose token type is Osolo, as set through TokenType.
    /// </summary>
    public bool IsTreeOSolo
    {
      get
      {
        return m_tokenType == AwlTokenType.Osolo;
      }
    }
    public bool IsTreeXO
    {
      get
      {
        return (m_logicGate == GateTypeInternal.O) || (m_logicGate == GateTypeInternal.X);
      }
    }
    public bool IsTreeXor
    {
      get
      {
        return GateType == GateTypeInternal.X;
      }
    }

    /// <summary>
    /// For an opening bracket the node itself is appended to the tree. Otherwise a fresh And, Or or
    /// Xor node is appended to match the AWL gate, and nothing is appended when the gate is Undef.
    /// </summary>
    public void AppendLogicParent()
    {
      if (IsTreeOpenBracket)
        m_tree.AppendNode(this);
      else
      {
        switch (m_logicGate)
        {
          case GateTypeInternal.A: m_tree.AppendAndNode(); break;
          case GateTypeInternal.O: m_tree.AppendOrNode(); break;
          case GateTypeInternal.X: m_tree.AppendXorNode(); break;
          default: break;
        }
      }
    }

    /// <summary>
    /// Also true when there are no sons, so an empty node passes the same check as one whose first
    /// son is a tab operand.
    /// </summary>
    public bool FirstSonIsTabOperand()
    {
      IFLDAwlNode firstSon = First;
      return (firstSon == null || firstSon.IsTreeTabOperand);
    }

    /// <summary>
    /// Looks at the instruction just before this node's own instruction and reports whether it
    /// closes a nested bracket.
    /// </summary>
    public bool FollowsCloseBracket()
    {
      IAwlStatement prevS = m_tree.GetInstructionStatement(InstructionIndex - 1);
      return (prevS != null && prevS.Operation == AwlOperator.CloseNested);
    }

    /// <summary>
    /// Builds a new, unlinked node whose TreeOp and AWL operator match this node's gate. The new
    /// node takes its statement index from the tree's current token. Returns null when the gate is
    /// Undef.
    /// </summary>
    public AwlNode GetLogicParent()
    {
      switch (m_logicGate)
      {
        case GateTypeInternal.A: return new AwlNode(m_tree, TreeOp.And, AwlOperator.A);
        case GateTypeInternal.O: return new AwlNode(m_tree, TreeOp.Or, AwlOperator.O);
        case GateTypeInternal.X: return new AwlNode(m_tree, TreeOp.Xor, AwlOperator.X);
      }
      return null;
    }

    /// <summary>
    /// The Has*Son checks return false for a node with no sons.
    /// </summary>
    public bool HasAndLogicSon()
    {
      foreach (IFLDAwlNode son in this.GetSonNodes())
      {
        if(son.IsTreeLogicAnd)
          return true;
      }
      return false;
    }

    public bool HasLogicSon()
    {
      foreach (IFLDAwlNode son in this.GetSonNodes())
      {
        if(son.IsSetLogic())
          return true;
      }
      return false;
    }

    /// <summary>
    /// Scans all left siblings and then all right siblings, skipping the node itself. A node with
    /// no siblings returns false.
    /// </summary>
    public bool HasNonLeafBrothers()
    {
      IFLDAwlNode brother = this.Left;
      while(brother != null)
      {
        if(!brother.IsTreeLeaf)
          return true;
        brother = brother.Left;
      }
      brother = this.Right;
      while(brother != null)
      {
        if(!brother.IsTreeLeaf)
          return true;
        brother = brother.Right;
      }
      return false;

    }

    /// <summary>
    /// Xor sons count as Or here, as they do in SonsAllOrs and IsTreeXO.
    /// </summary>
    public bool HasOrLogicSon()
    {
      foreach (IFLDAwlNode son in this.GetSonNodes())
      {
        if (son.IsTreeLogicOr || son.IsTreeLogicXor)
          return true;
      }
      return false;
    }

    public bool HasTabOperandSon()
    {
      foreach (IFLDAwlNode son in this.GetSonNodes())
      {
        if (son.IsTreeTabOperand)
          return true;
      }
      return false;
    }

    /// <summary>
    /// Only inserts when GetLogicParent yields a node, so an Undef gate leaves the tree unchanged
    /// and returns null.
    /// </summary>
    public IFLDAwlNode InsertLogicParent()
    {
      IFLDAwlNode newNode = GetLogicParent();
      if (newNode != null)
        m_tree.InsertNodeAsParent(newNode);
      return newNode;
    }

    /// <summary>
    /// When the tree's append point and the other node differ in negation, a match is still allowed
    /// only if the other node is a leaf and the previous token is not a NOT; then the gate test of
    /// LogicMatches decides.
    /// </summary>
    public bool LogicAndNegationMatches(IFLDAwlNode otherNode)
    {
      if(otherNode == null)
        return false;
      if(m_tree.AppendPoint.Negated != otherNode.Negated)
      {
        if(!otherNode.IsTreeLeaf)
          return false;
        if(m_tree.PrevToken != null && m_tree.PrevToken.IsNOT)
          return false;
      }
      return LogicMatches(otherNode);
    }

    /// <summary>
    /// Matches on equal AWL gates. Otherwise both sides must agree on IsTreeAndish. For example, a
    /// coil with an Undef gate matches a node with gate A, since both are And-like.
    /// </summary>
    public bool LogicMatches(IFLDAwlNode otherNode)
    {
      bool logicMatch = false;
      if(otherNode == null)
        return false;
      if(otherNode.LogicGate == LogicGate)
        logicMatch = true;
      else 
        logicMatch = (this.IsTreeAndish == otherNode.IsTreeAndish);
      return logicMatch;
    }

    /// <summary>
    /// The SonsAll* checks are vacuously true for a node with no sons, so they should be combined
    /// with HasSons when at least one son is required.
    /// </summary>
    public bool SonsAllAnds()
    {
      foreach (IFLDAwlNode son in this.GetSonNodes())
      {
        if (!son.IsTreeLogicAnd)
          return false;
      }
      return true;
    }

    public bool SonsAllLogic()
    {
      foreach (IFLDAwlNode son in this.GetSonNodes())
      {
        if (!son.IsSetLogic())
          return false;
      }
      return true;
    }

    public bool SonsAllLeafs()
    {
      foreach (IFLDAwlNode son in this.GetSonNodes())
      {
        if (!son.IsSetLeaf())
          return false;
      }
      return true;
    }

    public bool SonsAllNonLogic()
    {
      foreach (IFLDAwlNode son in this.GetSonNodes())
      {
        if (son.IsSetLogic())
          return false;
      }
      return true;
    }

    public bool SonsAllOrs()
    {
      foreach (IFLDAwlNode son in this.GetSonNodes())
      {
        if (!son.IsTreeLogicOr && !son.IsTreeLogicXor)
          return false;
      }
      return true;
    }
    /// <summary>
    /// The SonsEndIn* checks look only at the last son and are false when there are no sons;
    /// SonsEndInAnd and SonsEndInOr compare the tree operation, not the AWL gate.
    /// </summary>
    public bool SonsEndInAnd()
    {
      return (Last != null && Last.Operation == TreeOp.And);
    }

    public bool SonsEndInLogic()
    {
      return (Last != null && Last.IsSetLogic());
    }

    public bool SonsEndInLeaf()
    {
      return (Last != null && Last.IsSetLeaf());
    }

    public bool SonsEndInNonLogic()
    {
      return (Last != null && !Last.IsSetLogic());
    }

    public bool SonsEndInCoil()
    {
      return (Last != null && Last.IsSetCoil());
    }

    public bool SonsEndInBox()
    {
      return (null !=  Last && Last.IsSetBox());
    }
    public bool SonsEndInOr()
    {
      return (Last != null && Last.Operation == TreeOp.Or);
    }

    public bool SonsEndInXor()
    {
      return (Last != null && Last.Operation == TreeOp.Xor);
    }

    /// <summary>
    /// Adds the son letters and the instruction index of the Part statement (-1 when untagged) to
    /// the base text.
    /// </summary>
    public override string ToString()
    {
      return base.ToString() + ", Sons:" + DebugSonString + ",  DI Part:" + DIPartIndex.ToString() + "  ";
    }

    /// <summary>
    /// Groups every tree operation into one node category used by NodeType; any operation not
    /// listed yields None.
    /// </summary>
    public AwlNodeTypes TreeOpToNodeType(TreeOp op)
    {
      switch(op)
      {
        case TreeOp.Root :
          return AwlNodeTypes.Root;
        case TreeOp.Uroot :
          return AwlNodeTypes.URoot;
        case TreeOp.Or :
        case TreeOp.And :
        case TreeOp.Xor :
        case TreeOp.RloPos :
        case TreeOp.RloNeg :
        case TreeOp.Nop :
        case TreeOp.Connector :
          return AwlNodeTypes.Node;
        case TreeOp.Sr :
        case TreeOp.Rs :
        case TreeOp.Si :
        case TreeOp.Sv :
        case TreeOp.Se :
        case TreeOp.Ss :
        case TreeOp.Sa :
        case TreeOp.Cud :
        case TreeOp.Cu :
        case TreeOp.Cd :
        case TreeOp.Mov :
        case TreeOp.AddInt :
        case TreeOp.AddDint :
        case TreeOp.AddReal :
        case TreeOp.SubInt :
        case TreeOp.SubDint :
        case TreeOp.SubReal :
        case TreeOp.MultInt :
        case TreeOp.MultDint :
        case TreeOp.MultReal :
        case TreeOp.DivInt :
        case TreeOp.DivDint :
        case TreeOp.DivReal :
        case TreeOp.ModDint :
        case TreeOp.ShlWord :
        case TreeOp.ShlDword :
        case TreeOp.ShrWord :
        case TreeOp.ShrDword :
        case TreeOp.ShrsWord :
        case TreeOp.ShrsDword :
        case TreeOp.RolDword :
        case TreeOp.RorDword :
        case TreeOp.WandWord :
        case TreeOp.WandDword :
        case TreeOp.WorWord :
        case TreeOp.WorDword :
        case TreeOp.WxorWord :
        case TreeOp.WxorDword :
        case TreeOp.Sin :
        case TreeOp.Cos :
        case TreeOp.Tan :
        case TreeOp.Asin :
        case TreeOp.Acos :
        case TreeOp.Atan :
        case TreeOp.AbsReal :
        case TreeOp.Sqr :
        case TreeOp.Sqrt :
        case TreeOp.Ln :
        case TreeOp.Log :
        case TreeOp.Exp :
        case TreeOp.InvInt :
        case TreeOp.InvDint :
        case TreeOp.NegInt :
        case TreeOp.NegDint :
        case TreeOp.NegReal :
        case TreeOp.BcdToInt :
        case TreeOp.BcdToDint :
        case TreeOp.IntToBcd :
        case TreeOp.DintToBcd :
        case TreeOp.DintToReal :
        case TreeOp.IntToDint :
        case TreeOp.Round :
        case TreeOp.Trunc :
        case TreeOp.Ceil :
        case TreeOp.Floor :
        // MC7+ box statement operation (used by statement scan)
        case TreeOp.BoxCallFb:
        case TreeOp.BoxCallFc:
        case TreeOp.BoxCallSfb:
        case TreeOp.BoxCallSfc:
          return AwlNodeTypes.Box;
        case TreeOp.GtInt :
        case TreeOp.LtInt :
        case TreeOp.NeInt :
        case TreeOp.EqInt :
        case TreeOp.GeInt :
        case TreeOp.LeInt :
        case TreeOp.GtReal :
        case TreeOp.LtReal :
        case TreeOp.NeReal :
        case TreeOp.EqReal :
        case TreeOp.GeReal :
        case TreeOp.LeReal :
        case TreeOp.GtDint :
        case TreeOp.LtDint :
        case TreeOp.NeDint :
        case TreeOp.EqDint :
        case TreeOp.GeDint :
        case TreeOp.LeDint :
        case TreeOp.TrigPos :
        case TreeOp.TrigNeg :
          return AwlNodeTypes.SLeaf;
        case TreeOp.CoilSc:
        case TreeOp.CoilSi:
        case TreeOp.CoilSv:
        case TreeOp.CoilSe:
        case TreeOp.CoilSs:
        case TreeOp.CoilSa:
          return AwlNodeTypes.Scoil;
        case TreeOp.Contact :
        case TreeOp.Eq :
        case TreeOp.Ge :
        case TreeOp.Le :
        case TreeOp.Gt :
        case TreeOp.Lt :
        case TreeOp.Ne :
        case TreeOp.Ovl :
        case TreeOp.Ovs :
        case TreeOp.Uo :
        case TreeOp.Bie :
        case TreeOp.TabOperand :
          return AwlNodeTypes.Leaf;
        case TreeOp.Tab :
        case TreeOp.Coil :
        case TreeOp.CoilS :
        case TreeOp.CoilR :
        case TreeOp.CoilCu :
        case TreeOp.CoilCd :
        case TreeOp.CoilJmp :
        case TreeOp.CoilJmpn :
        case TreeOp.CoilCall :
        case TreeOp.CoilRet :
        case TreeOp.CoilMcron :
        case TreeOp.CoilMcroff :
        case TreeOp.CoilMcractivate :
        case TreeOp.CoilMcrdeactivate :
        case TreeOp.CoilSave :
        case TreeOp.OpenDB :
        case TreeOp.OpenDI :
          return AwlNodeTypes.Coil;
        default :
          return AwlNodeTypes.None;
      }
    }

    /// <summary>
    /// Reads the instruction index of the tagged Part statement, or -1 when none is tagged. Setting
    /// a negative value removes the tag. Setting an index with no statement keeps the previous tag.
    /// </summary>
    public int DIPartIndex
    {
      get
      {
        int index = -1;

        IAwlStatement part = AwlStatements.GetAwlStatement(StatementsVectorType.Part);
        if (part != null)
          index = m_tree.GetStatementInstructionIndex(part);

        return index;
      }

      set
      {
        if (value < 0)
          AwlStatements.RemoveTag(StatementsVectorType.Part);
        else
        {
          IAwlStatement part = m_tree.GetInstructionStatement(value);
          if (part != null)
            AwlStatements.AddAwlStatement(StatementsVectorType.Part, part);
        }
      }
    }
    /// <summary>
    /// Same scheme as DIPartIndex, for the Part2 tag.
    /// </summary>
    public int DIPart2Index
    {
      get
      {
        int index = -1;

        IAwlStatement part2 = AwlStatements.GetAwlStatement(StatementsVectorType.Part2);
        if (part2 != null)
          index = m_tree.GetStatementInstructionIndex(part2);

        return index;
      }

      set
      {
        if (value < 0)
          AwlStatements.RemoveTag(StatementsVectorType.Part2);
        else
        {
          IAwlStatement part2 = m_tree.GetInstructionStatement(value);
          if (part2 != null)
            AwlStatements.AddAwlStatement(StatementsVectorType.Part2, part2);
        }
      }
    }
    /// <summary>
    /// Same scheme as DIPartIndex, for the Jump tag.
    /// </summary>
    public int DIJumpIndex
    {
      get
      {
        int index = -1;
        IAwlStatement jump = AwlStatements.GetAwlStatement(StatementsVectorType.Jump);
        if (jump != null)
          index = m_tree.GetStatementInstructionIndex(jump);
        return index;
      }
      set
      {
        if (value < 0)
          AwlStatements.RemoveTag(StatementsVectorType.Jump);
        else
        {
          IAwlStatement jump = m_tree.GetInstructionStatement(value);
          if (jump != null)
            AwlStatements.AddAwlStatement(StatementsVectorType.Jump, jump);
        }
      }
    }
    /// <summary>
    /// Same scheme as DIPartIndex, for the Operand tag.
    /// </summary>
    public int DIOperandIndex
    {
      get
      {
        int index = -1;
        IAwlStatement operand = AwlStatements.GetAwlStatement(StatementsVectorType.Operand);
        if (operand != null)
          index = m_tree.GetStatementInstructionIndex(operand);
        return index;
      }
      set
      {
        if (value < 0)
          AwlStatements.RemoveTag(StatementsVectorType.Operand);
        else
        {
          IAwlStatement operand = m_tree.GetInstructionStatement(value);
          if (operand != null)
            AwlStatements.AddAwlStatement(StatementsVectorType.Operand, operand);
        }
      }
    }
    /// <summary>
    /// Same scheme as DIPartIndex, for the Negation tag; this is separate from the plain
    /// NegationIndex field.
    /// </summary>
    public int DINegationIndex
    {
      get
      {
        int index = -1;
        IAwlStatement negation = AwlStatements.GetAwlStatement(StatementsVectorType.Negation);
        if (negation != null)
          index = m_tree.GetStatementInstructionIndex(negation);
        return index;
      }
      set
      {
        if (value < 0)
          AwlStatements.RemoveTag(StatementsVectorType.Negation);
        else
        {
          IAwlStatement negation = m_tree.GetInstructionStatement(value);
          if (negation != null)
            AwlStatements.AddAwlStatement(StatementsVectorType.Negation, negation);
        }
      }
    }
    public bool DICopyParent
    {
        get
        {
            return m_diCopyParent;
        }
        set
        {
            m_diCopyParent = value;
        }
    }
    public bool DICopyLast
    {
        get
        {
            return m_diCopyLast;
        }
        set
        {
            m_diCopyLast = value;
        }
    }
    /// <summary>
    /// Reading through the indexer goes through AwlStatements, so it creates the statement store if
    /// it is still missing.
    /// </summary>
    internal IAwlStatement this[StatementsVectorType tag]
    {
      get { return AwlStatements.GetAwlStatement(tag); }
    }
    public ImportantAwlStatements AwlStatements
    {
      get
      {
        if (m_ImportantAwlStatements == null)
        {
          m_ImportantAwlStatements = new ImportantAwlStatements();
        }
        return m_ImportantAwlStatements;
      }
    }
    public IFLDAwlToTree Tree
    {
      get
      {
        return m_tree;
      }
    }
    public int JumpIndex
    {
      get
      {
        return m_jumpIndex;
      }
      set
      {
        m_jumpIndex = value;
      }
    }
    public int NegationIndex
    {
      get
      {
        return m_negationIndex;
      }
      set
      {
        m_negationIndex = value;
      }
    }
    void IFLDAwlNode.SaveDebugTreeBeforRemoveUnnecessaryNodes()
    {
    }

    [System.Diagnostics.Conditional("DEBUG")]
    internal void SaveDebugTreeBeforRemoveUnnecessaryNodes()
    {
    }

    void IFLDAwlNode.SaveDebugTreeAfterRemoveUnnecessaryNodes()
    {
      SaveDebugTreeAfterRemoveUnnecessaryNodes();
    }
    internal void SaveDebugTreeAfterRemoveUnnecessaryNodes()
    {
    }

    public AwlTokenType TokenType
    {
      get
      {
        return m_tokenType;
      }
      set
      {
        m_tokenType = value;
      }
    }

    /// <summary>
    /// Uses reference equality with the tree's current append point limit top.
    /// </summary>
    public bool IsAppendPointLimit
    {
      get
      {
        IFLDAwlNode appendPointLimitTop = m_tree.AppendPointLimitTop;
        return (this == appendPointLimitTop);
      }
    }

    public IFLDAwlToTree awlToTree
    {
      get
      {
        return m_tree;
      }
    }
    /// <summary>
    /// Computed on every read from the current operation, so it follows later changes to Operation.
    /// </summary>
    public AwlNodeTypes NodeType
    {
      get
      {
        return TreeOpToNodeType(m_op);
      }
    }
    public bool HasBrothers
    {
      get { return Right != null || Left != null; }
    }
    public bool HasSons
    {
      get { return First != null; }
    }
    public IFLDAwlNode Father
    {
      get { return Parent as IFLDAwlNode; }
      // Also records the value in m_lastFather, which LastFather keeps even after Parent is
      // changed elsewhere.
      set { Parent = value; m_lastFather = value; }
    }
    public IFLDAwlNode Brother
    {
      get { return Right as IFLDAwlNode; }
      set { Right = value; }
    }
    public IFLDAwlNode Sons
    {
      get { return First as IFLDAwlNode; }
      // Sets First and then walks the Brother chain to restore Last. For example, sons a→b→c leave
      // Last = c, and assigning null clears both First and Last.
      set
      {
        First = value;
        IFLDAwlNode last = value; // seek end of list
        while (last != null && last.Brother != null)
          last = last.Brother;
        Last = last;
      }
    }

    public bool HasFather
    {
      get { return Parent != null; }
    }

    public IFLDAwlNode Right
    {
      get { return base.Right as IFLDAwlNode; }
      set { base.Right = value; }
    }

    public IFLDAwlNode Left
    {
      get { return base.Left as IFLDAwlNode; }
      set { base.Left = value; }
    }

    public IFLDAwlNode First
    {
      get { return base.First as IFLDAwlNode; }
      set { base.First = value; }
    }

    public IFLDAwlNode Last
    {
      get { return base.Last as IFLDAwlNode; }
      set { base.Last = value; }
    }
    public IFLDAwlNode LastFather
    {
      get { return m_lastFather; }
      set { m_lastFather = value; }
    }

    /// <summary>
    /// Clears references for this node, its right brothers, and the sons of each of them. Each
    /// node's sons are cleared once through ZeroRefId.
    /// </summary>
    public void ZeroRefKeys()
    {
      for (IFLDAwlNode node = this; node != null; node = node.Right)
      {
        node.TreeReference = null;
        foreach (IFLDAwlNode son in node.GetSonNodes())
        {
          son.ZeroRefId();
        }
      }
    }

    /// <summary>
    /// Maps the plain, negated and nested forms of A, O and X to the same gate, so negation and
    /// bracketing are not kept here. Any other operator gives Undef.
    /// </summary>
    private void SetLogicGate(AwlOperator opr)
    {
      switch (opr)
      {
        case AwlOperator.A:
        case AwlOperator.AN:
        case AwlOperator.ANested:
        case AwlOperator.ANNested:
          m_logicGate = GateTypeInternal.A;
          break;
        case AwlOperator.O:
        case AwlOperator.ON:
        case AwlOperator.ONested:
        case AwlOperator.ONNested:
          m_logicGate = GateTypeInternal.O;
          break;
        case AwlOperator.X:
        case AwlOperator.XN:
        case AwlOperator.XNested:
        case AwlOperator.XNNested:
          m_logicGate = GateTypeInternal.X;
          break;
        default:
          m_logicGate = GateTypeInternal.Undef;
          break;
      }
    }

    public GateTypeInternal LogicGate
    {
      get { return m_logicGate; }
    }

    public TreeOp Operation
    {
      get
      {
        return m_op;
      }
      // Setting the operation also refreshes GateType from the tree's map, which keeps the
      // gate-based properties consistent with m_op.
      set
      {
        m_op = value;
        GateType = m_tree.TreeOpToGateMap[m_op];
      }
    }

    public int StatementIndex
    {
      get
      {
        return m_statementIndex;
      }
      set
      {
        m_statementIndex = value;
      }
    }

    internal IAwlStatement Statement
    {
      get { return m_tree.GetStatement(m_statementIndex); }
    }

    /// <summary>
    /// Converts the statement index into an instruction index through the owning tree, giving -1
    /// when there is no statement at the stored index.
    /// </summary>
    public int InstructionIndex
    {
      get
      {
        int index = -1;
        IAwlStatement statement = m_tree.GetStatement(m_statementIndex);
        if (statement != null)
          index = m_tree.GetStatementInstructionIndex(statement);
        return index;
      }
    }

    /// <summary>
    /// A node counts as a leaf by its gate or family, not by whether it has sons.
    /// </summary>
    public bool IsTreeLeaf
    {
      get
      {
        GateTypeInternal gateType = GateType;
        return FamilyType == FamilyType.Flag || gateType == GateTypeInternal.Contact ||
          gateType == GateTypeInternal.TabOperand || gateType == GateTypeInternal.Nop;
      }
    }
    /// <summary>
    /// An And gate with exactly one son.
    /// </summary>
    public bool IsTreeOAB
    {
      get { return GateType == GateTypeInternal.A && this.CountSons() == 1; }
    }
    public bool IsTreeNOP
    {
      get { return GateType == GateTypeInternal.Nop; }
    }
    /// <summary>
    /// Timer, counter and flip-flop families; IsTreeEnoBox further requires a box gate.
    /// </summary>
    public bool IsTreeQBox
    {
      get
      {
        return FamilyType == FamilyType.Timer || FamilyType == FamilyType.Counter || FamilyType == FamilyType.FlipFlop;
      }
    }
    public bool IsTreeEnoBox
    {
      get { return IsTreeBox && IsTreeQBox; }
    }
    public bool IsTreeBigLogic
    {
      get { return FamilyType == FamilyType.Logic; }
    }
    public bool IsTreeContact
    {
      get { return FamilyType == FamilyType.Contact; }
    }
    public bool IsTreeFlipFlop
    {
      get { return FamilyType == FamilyType.FlipFlop; }
    }
    public bool IsTreeTriggerBox
    {
      get { return FamilyType == FamilyType.TriggerBox; }
    }
    public bool IsTreeCoil
    {
      get { return FamilyType == FamilyType.Coil; }
    }
    public bool IsTreeCompare
    {
      get { return FamilyType == FamilyType.Compare; }
    }
    public bool IsTreeTimer
    {
      get { return FamilyType == FamilyType.Timer; }
    }
    public bool IsTreeCounter
    {
      get { return FamilyType == FamilyType.Counter; }
    }
    public bool IsTreeMidlineCoil
    {
      get { return m_tokenType == AwlTokenType.ASGN_U; }
    }
    public bool IsTreeTab
    {
      get { return Gate.Type == GateTypeInternal.Tab; }
    }
    /// <summary>
    /// Decided by the operator of this node's own statement: any nested A, AN, O, ON, X or XN form
    /// opens a bracket.
    /// </summary>
    public bool IsTreeOpenBracket
    {
      get
      {
        IAwlStatement statement = Statement;
        if (statement != null)
        {
          switch (statement.Operation)
          {
            case AwlOperator.ANested:
            case AwlOperator.ANNested:
            case AwlOperator.ONested:
            case AwlOperator.ONNested:
            case AwlOperator.XNested:
            case AwlOperator.XNNested:
              return true;
          }
        }
        return false;
      }
    }
    public bool IsTreeBox
    {
      get { return Gate is IFLDBoxGate; }
    }
    public bool IsTreeTabOperand
    {
      get { return Gate.Type == GateTypeInternal.TabOperand; }
    }
    public bool IsTreeLogic
    {
      get
      {
        return m_logicGate == GateTypeInternal.A || m_logicGate == GateTypeInternal.O || m_logicGate == GateTypeInternal.X;
      }
    }
    public bool IsLastSon
    {
      get { return Parent != null && Parent.Last == this; }
    }
    public bool IsFirstSon
    {
      get { return Parent != null && Parent.First == this; }
    }

    /// <summary>
    /// MemberwiseClone makes a shallow copy, so the clone shares the tree, the statement store and
    /// the sibling and parent references with this node.
    /// </summary>
    public IFLDAwlNode Clone()
    {
      return (IFLDAwlNode) this.MemberwiseClone();
    }

    /// <summary>
    /// Both parameterless-style constructors throw, so a node can only be built through the public
    /// constructors that take a tree.
    /// </summary>
    private AwlNode(IFLDAwlToTree tree) : base(tree)
    {
      throw new NetException("Someone called the forbidden constructor!");
    }

    private AwlNode() : base(null)
    {
      throw new NetException("Someone called the forbidden constructor!");
    }
    /// <summary>
    /// Builds a tab-operand node with an And gate under the given parent. The statement index stays
    /// at its default, and the Part tag is then taken from that index if it resolves.
    /// </summary>
    public AwlNode(IFLDAwlToTree tree, IFLDAwlNode parent) : base(tree)
    {
      if (tree == null)
        throw new ArgumentNullException("tree");
      m_op = TreeOp.TabOperand;
      this.SetLogicGate(AwlOperator.A);
      m_tree = tree;
      GateType = m_tree.TreeOpToGateMap[m_op];
      Parent = parent;
      AddDIToNode();
    }
    /// <summary>
    /// The statement index comes from the tree's current token, or 0 when there is none. After
    /// GateType is set from the map, the node's own instruction is tagged as its Part statement.
    /// </summary>
    public AwlNode(IFLDAwlToTree tree, TreeOp newTreeOp, AwlOperator op) : base(tree)
    {
      this.SetLogicGate(op);
      if (tree == null)
        throw new ArgumentNullException("tree");
      m_tree = tree;
      // The statement index must be set before AddDIToNode, because that call resolves the
      // instruction through it.
      if(m_tree.CurrentToken != null)
        m_statementIndex = m_tree.CurrentToken.StatementIndex;
      else
        m_statementIndex = 0;
      m_op = newTreeOp;
      GateType = m_tree.TreeOpToGateMap[newTreeOp];
      Parent = m_lastFather;
      AddDIToNode();
    }

    public void SetPartStatement(IAwlStatement statement)
    {
      AwlStatements.AddAwlStatement(StatementsVectorType.Part, statement);
    }
    public void SetPart2Statement(IAwlStatement statement)
    {
      AwlStatements.AddAwlStatement(StatementsVectorType.Part2, statement);
    }

    internal void SetJumpStatement(IAwlStatement statement)
    {
      AwlStatements.AddAwlStatement(StatementsVectorType.Jump, statement);
    }
    internal void SetNegationStatement(IAwlStatement statement)
    {
      AwlStatements.AddAwlStatement(StatementsVectorType.Negation, statement);
    }
    internal void SetOperandStatement(IAwlStatement statement)
    {
      AwlStatements.AddAwlStatement(StatementsVectorType.Operand, statement);
    }

    /// <summary>
    /// The Move* methods tag the statement at an offset from this node's instruction. For example,
    /// instruction 5 with indexRelative -1 tags the statement of instruction 4.
    /// </summary>
    public void MovePartStatement(int indexRelative)
    {
      MoveStatement(StatementsVectorType.Part, indexRelative);
    }
    public void MovePart2Statement(int indexRelative)
    {
      MoveStatement(StatementsVectorType.Part2, indexRelative);
    }
    public void MoveNegationStatement(int indexRelative)
    {
      MoveStatement(StatementsVectorType.Negation, indexRelative);
    }
    public void MoveJumpStatement(int indexRelative)
    {
      MoveStatement(StatementsVectorType.Jump, indexRelative);
    }
    public void MoveOperandStatement(int indexRelative)
    {
      MoveStatement(StatementsVectorType.Operand, indexRelative);
    }
    internal void MoveStatement(StatementsVectorType tag, int indexRelative)
    {
      AwlStatements.AddAwlStatement(tag, m_tree.GetInstructionStatement(InstructionIndex + indexRelative));
    }

    /// <summary>
    /// The Set*(int) methods take an absolute instruction index, unlike the relative Move* methods.
    /// </summary>
    public void SetPartStatement(int index)
    {
      SetStatement(StatementsVectorType.Part, index);
    }
     
    public void SetPart2Statement( int index)
    {
      SetStatement(StatementsVectorType.Part2, index);
    }
    public void SetNegationStatement(int index)
    {
      SetStatement(StatementsVectorType.Negation, index);
    }
    public void SetJumpStatement(int index)
    {
      SetStatement(StatementsVectorType.Jump, index);
    }
    public void SetOperandStatement(int index)
    {
      SetStatement(StatementsVectorType.Operand, index);
    }

    internal void SetStatement(StatementsVectorType tag, int index)
    {
      AwlStatements.AddAwlStatement(tag, m_tree.GetInstructionStatement(index));
    }
    
    /// <summary>
    /// Clears the reference on this node and, recursively, on its whole subtree, but not on its
    /// siblings.
    /// </summary>
    public void ZeroRefId()
    {
      TreeReference = null;
      foreach (IFLDAwlNode son in this.GetSonNodes())
      {
        son.ZeroRefId();
      }
    }

    /// <summary>
    /// Loads the node from the tree's current token; returns false without changes when there is no
    /// current token.
    /// </summary>
    public bool TokenToNode()
    {
      return TokenToNode(m_tree.CurrentToken);
    }

    /// <summary>
    /// Reverse of the mapping in GetLogicParent: only And, Or and Xor operations give an operator,
    /// all others give Unknown.
    /// </summary>
    public AwlOperator AwlOperatorFromTreeOp()
    {
      switch (m_op)
      {
        case TreeOp.Or:
          return AwlOperator.O;
        case TreeOp.And:
          return AwlOperator.A;
        case TreeOp.Xor:
          return AwlOperator.X;
        default:
          return AwlOperator.Unknown;
      }
    }

    /// <summary>
    /// Returns the last son whose AWL gate is And, or null when no son has one.
    /// </summary>
    public IFLDAwlNode GetLastAndSon()
    {
      IFLDAwlNode lastAndSon = null;

      foreach (IFLDAwlNode son in this.GetSonNodes())
      {
        if (son == null)
          break;

        if (son.IsTreeLogicAnd)
          lastAndSon = son;
      }

      return lastAndSon;
    }

    /// <summary>
    /// Order matters: the gate comes from the instruction's operator, then the Operation setter
    /// updates both m_op and GateType, then the instruction's reference is stored.
    /// </summary>
    public bool TokenToNode(AwlToken token)
    {
      if (token != null)
      {
        this.SetLogicGate(token.Instruction.Operation);
        Operation = m_tree.AwlTokenTypeToTreeOpMap[token.Type];
        TreeReference = token.Instruction.Reference;
        return true;
      }
      return false;
    }

    /// <summary>
    /// Copies the tagged statement only when the source node has one, so an absent tag never clears
    /// this node's entry.
    /// </summary>
    public void CopyFromNode(StatementsVectorType tag, IFLDAwlNode copyFromNode)
    {
      IAwlStatement stm = copyFromNode.AwlStatements.GetAwlStatement(tag);

      if (stm != null)
      {
        AwlStatements.AddAwlStatement(tag, stm);
      }
    }

    /// <summary>
    /// Tags this node's own instruction as its Part statement. Returns false when the instruction
    /// index is outside 0..InstructionCount-1 or has no statement; otherwise returns the store's
    /// result.
    /// </summary>
    internal bool AddDIToNode()
    {
      int index = InstructionIndex;
      if (index >= 0 && index < m_tree.InstructionCount)
      {
        IAwlStatement statement = m_tree.GetInstructionStatement(index);
        if (statement == null)
          return false;
        return AwlStatements.AddAwlStatement(StatementsVectorType.Part, statement);
      }
      return false;
    }

    /// <summary>
    /// Prunes the tree bottom-up, with sons first. An And node is purged once its negation, if any,
    /// has been moved to its single son. An empty And node is purged when it is the first or second
    /// son of a compare box. Every path returns true.
    /// </summary>
    public bool RemoveUnnecessaryNodes()
    {
      bool result = true;
      IFLDAwlNode son = First;
      while (son != null)
      {
        // The next sibling is saved before the recursive call, because that call may purge the son
        // and unlink it from the list.
        IFLDAwlNode nextSon = son.Right;
        son.RemoveUnnecessaryNodes();
        son = nextSon;
      }
      ((IFLDNode)this).TestTreeStruckture();

      switch (GateType)
      {
        case GateTypeInternal.A:
          // An And node without a parent, such as a top node, is never purged.
          if (Parent == null)
            break;
          if (First != null)
          {
            // Each early return in this branch keeps the And node: it has several sons, or its
            // negation cannot be handed to the son without changing meaning or layout.
            if (!this.HasSingleSon())
              return true;
            if (First.IsMidlineCoil() && Negated)
              return true;
            if (First.IsSetLeaf() && Parent.IsSetTab())
              return true;
            if (Negated)
            {
              if (First.IsSetLeaf() || First.IsSetCoil())
              {
                if (Tree.Net.ConvertToLanguage.IsAnyLAD())
                  return true;
                if (First.IsTabOperand())
                  return true;
                if (Parent.HasSingleSon() && ((IFLDAwlNode)Parent).IsTreeBigLogic)
                  return true;
                if (((IFLDAwlNode)Parent).IsTreeLogicAnd)
                  return true;
              }
              if (First.Negated)
                return true;
              // The son takes over this node's Part statement, except for call boxes, and its
              // negation index; the And node's negation is then cleared before it is purged.
              if (First.GateType != GateTypeInternal.CallBox)
                First.CopyFromNode(StatementsVectorType.Part, this);
              First.NegationIndex = NegationIndex;
              Negated = false;
              NegationIndex = -1;
              First.Negated = true;
            }
          }
          else if (Parent.Gate.Family.Type == FamilyType.Compare)
          {
            if (First == null && Last == null)
            {
              // Counts up from the parent's first son and stops after two steps. As the first son
              // it stops at once; as the second son it stops with position 2; as the third son it
              // stops on the second and is kept.
              IFLDNode brother = Parent.First;
              int position = 1;
              while (brother != null && position < 2 && brother != this)
              {
                brother = brother.Right;
                position++;
              }
              if (brother != this)
                return true;
            }
            else
              return true;
          }
          else
            return true;
          // Reached when the node is a single-son And whose negation, if any, has moved to the
          // son, or when it is an empty And in the first two places under a compare box.
          this.Purge();
          break;
        case GateTypeInternal.O:
        case GateTypeInternal.X:
          // A single-son Or or Xor is never purged. A negation on it is moved onto the son, and
          // this node's own Negated flag is cleared.
          if (First != null && First == Last && Parent != null)
          {
            // When the son is already negated the move is skipped, so the two negations are not
            // combined here.
            if (Negated)
            {
              if (First.Negated)
                return true;
              Negated = false;
              First.Negated = true;
            }
            return true;
          }
          break;
      }
      return result;
    }

    /// <summary>
    /// Lists tree operations in a fixed order; each entry's trailing text names the token kind at
    /// that position.
    /// </summary>
    private static readonly TreeOp[] TokenTypeToTreeOp =
    {
    TreeOp.AbsReal    , //          AbsReal,
    TreeOp.Acos       , //               Acos,
    TreeOp.WandDword  , //        AccuTwoAndDWord,
    TreeOp.AddDint    , //      AddDInt,
    TreeOp.AddInt     , //      AddInt,
    TreeOp.AddReal    , //      AddReal,
    TreeOp.Coil       , // A               Assign,
    TreeOp.Connector  , // BE               BlockEnd,
    TreeOp.Nop        , // BEA               BlockEndAlarm,
    TreeOp.NoOp       , //              BlockStart,
    TreeOp.Asin       , //               Asin,
    TreeOp.Atan       , //               Atan,
    TreeOp.OpenDB     , //      CallDBXFB,
    TreeOp.OpenDI     , //      CallDIXFB,
    TreeOp.WandWord   , //        AccuOneAndWord,
    TreeOp.NoOp       , //              Caw,
    TreeOp.NoOp       , //              Cawn,
    TreeOp.CoilCall   , //          CallFX,
    TreeOp.Ceil       , //               Ceil,
    TreeOp.CoilClear  , // C          Clear,
    TreeOp.Cos        , //               Cos,
    TreeOp.BcdToDint  , //      ConvBCDToInt32,
    TreeOp.BcdToInt   , //      ConvBCDToInt16,
    TreeOp.DivDint    , //      DivInt32,
    TreeOp.DivInt     , //      DivInt16,
    TreeOp.DivReal    , //      DivReal,
    TreeOp.DintToBcd  , //      ConvInt32ToBCD,
    TreeOp.IntToBcd   , //      ConvInt16ToBCD,
    TreeOp.EqDint     , //      EqualInt32,
    TreeOp.EqInt      , //      EqualInt16,
    TreeOp.EqReal     , //      EqualReal,
    TreeOp.Exp        , //               Exp,
    TreeOp.IntToDint  , //      ConvInt16ToInt32,
    TreeOp.DintToReal , //      ConvInt32ToReal,
    TreeOp.Floor      , //               Floor,
    TreeOp.RloNeg     , // FN               FollowingNegationEdge,
    TreeOp.RloPos     , // FP               FollowingPositiveEdge,
    TreeOp.GeDint     , //      GreaterEqualInt32,
    TreeOp.GeInt      , //      GreaterEqualInt16,
    TreeOp.GeReal     , //      GreaterEqualReal,
    TreeOp.GtDint     , //      GreaterInt32,
    TreeOp.GtInt      , //      GreaterInt16,
    TreeOp.GtReal     , //      GreaterReal,
    TreeOp.InvDint    , //      InvertInt32,
    TreeOp.InvInt     , //      InvertInt16,
    TreeOp.NoOp       , //              InvertWord,
    TreeOp.NoOp       , //              InvertDWord,
    TreeOp.NoOp       , //              InvertNumber,
    TreeOp.CoilSc     , // SPB             JumpIfBinOne,
    TreeOp.Sa         , // SAB             JumpIfBinZero,
    TreeOp.CoilSa     , // SPZ             JumpIfBinZero,
    TreeOp.Se         , // SED             JumpIfResultFalse,
    TreeOp.CoilSe     , // SPB             JumpIfResultFalse,
    TreeOp.Si         , //               JumpIfBinaryZero,
    TreeOp.CoilSi     , // SPN             JumpIfBinaryZero,
    TreeOp.Ss         , // SSB             JumpIfIfBinaryOne,
    TreeOp.CoilSs     , // SPP             JumpIfIfBinaryOne,
    TreeOp.Sv         , // SOV             JumpIfOverflow,
    TreeOp.CoilSv     , // SPO             JumpIfOverflow,
    TreeOp.NoOp       , // SVA             JumpAlarmFailure,
    TreeOp.LeDint     , //      LessEqualInt32,
    TreeOp.LeInt      , //      LessEqualInt16,
    TreeOp.LeReal     , //      LessEqualReal,
    TreeOp.Ln         , //               Ln,
    TreeOp.LtDint     , //      LessInt32,
    TreeOp.LtInt      , //      LessInt16,
    TreeOp.LtReal     , //      LessReal,
    TreeOp.CoilMcractivate , //    MasterControlRelayActivate,
    TreeOp.CoilMcrdeactivate , //  MasterControlRelayDeactivate,
    TreeOp.CoilMcroff , // MCRF            MasterControlRelayOff,
    TreeOp.CoilMcron  , // MCR(            MasterControlRelayOn,
    TreeOp.ModDint    , //      ModInt32,
    TreeOp.MultDint   , //      MultInt32,
    TreeOp.MultInt    , //      MultInt16,
    TreeOp.MultReal   , //      MultReal,
    TreeOp.NeDint     , //      UnequalInt32,
    TreeOp.NegDint    , //      NegInt32,
    TreeOp.NegInt     , //      NegInt16,
    TreeOp.NegReal    , //      NegReal,
    TreeOp.NeInt      , //      UnequalInt16,
    TreeOp.NeReal     , //      UnequalReal,
    TreeOp.Nop        , // NOP             NOP0 Instruction,
    TreeOp.NoOp       , // NOP             NOP1 Instruction,
    TreeOp.Or         , //               OrAccuOneAndNumber,
    TreeOp.WorDword   , //        AccuTwoOrDWord,
    TreeOp.Or         , //               OrAwB,
    TreeOp.Or         , //               OrResultAndNumber,
    TreeOp.Or         , //               OrVkc,
    TreeOp.WorWord    , //        AccuOneOrWord,
    TreeOp.Or         , //               OrOperandBits,
    TreeOp.NoOp       , //              ParenClose,
    TreeOp.Rs         , // R               Reset,
    TreeOp.CoilR      , //  R               ResetBinaryOperandCoil,
    TreeOp.RolDword   , //        AccuTwoRotateLeft,
    TreeOp.Round      , //               Round,
    TreeOp.RorDword   , //        AccuTwoRotateRight,
    TreeOp.Sr         , // SR              SetReset,
    TreeOp.CoilS      , // S               Set,
    TreeOp.CoilSave   , // SAVE            StackRlo,
    TreeOp.NoOp       , //              Save4Timer,
    TreeOp.CoilRet    , // RET             Ret,
    TreeOp.CoilSet    , // SET             ResultToOne,
    TreeOp.Sin        , //               Sin,
    TreeOp.ShlDword   , //        AccuTwoLeftShift,
    TreeOp.ShlWord    , //        AccuOnelLeftShift,
    TreeOp.CoilJmp    , // JC              JumpAlways,
    TreeOp.CoilJmp    , // JCN             JumpNotAlways,
    TreeOp.CoilJmpn   , // JMZ             JumpIfZero,
    TreeOp.NoOp       , //              ParenOpen,
    TreeOp.Sqr        , //               Square,
    TreeOp.Sqrt       , //               Sqrt,
    TreeOp.ShrDword   , //        AccuTwoRightShiftUnsigned,
    TreeOp.ShrWord    , //        AccuOnelRightShiftUnsigned,
    TreeOp.ShrsDword  , //        AccuTwoRightShiftSigned,
    TreeOp.ShrsWord   , //        AccuOnelRightShiftSigned,
    TreeOp.SubDint    , //      SubInt32,
    TreeOp.SubInt     , //      SubInt16,
    TreeOp.SubReal    , //      SubReal,
    TreeOp.NoOp       , // ST              ST :Status Bit Instruction,
    TreeOp.Tan        , //               Tan,
    TreeOp.Trunc      , //        Trunc,
    TreeOp.Contact    , // A               Test,
    TreeOp.NoOp       , // AN              TestNot Instruction,
    TreeOp.NoOp       , // T               Transfer BIE Instruction,
    TreeOp.CoilCall   , //          Ucall tExtFB or tExtFC,
    TreeOp.Contact    , // AN              UtaOpNot Instruction,
    TreeOp.NoOp       , // BLD             VglDeviceInfo,
    TreeOp.NoOp       , // ONA             Vkc,
    TreeOp.Xor        , //               Xor,
    TreeOp.Xor        , //               XorAccuMemory,
    TreeOp.WxorDword  , //        AccuTwoXorDWord,
    TreeOp.WxorWord   , //        AccuOneXorWord,
    TreeOp.Xor        , //               XorResultAndNumber,
    TreeOp.Xor        , //               XorVkc,
    TreeOp.NoOp       , // __UNDEF_UNKNOWN   /* used if q-branch is taken */,
    TreeOp.Cd         , // UNDF_CD   /* only for scan, ends counter-down */,
    TreeOp.CoilCd     , //  CD        counter-down);,
    TreeOp.Cu         , // UNDF_CU   /* only for scan, ends counter-up */,
    TreeOp.CoilCu     , //  CU        counter-up);
    TreeOp.NoOp       , // UNDF_C    /* only for import */,
    TreeOp.NoOp       , // UNDF_SC   /* only for scan, ends starang */
    };

  }
}
