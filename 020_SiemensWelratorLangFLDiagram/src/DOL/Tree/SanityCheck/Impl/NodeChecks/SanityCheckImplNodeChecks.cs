/*
 * Checks single nodes of a diagram tree, with one check class per kind of gate. Each class derives
 * from BaseCheck, which keeps the shared dependency (read for PlusTarget) and sends the INodeCheck
 * entry point to the virtual CheckInternal. Most checks first fail a node that is null or lacks a
 * gate or tree, then bound its son count and, for some gates, test the parent's gate type or the
 * kind of a son's operand. A mismatch usually returns false, while the polymorphic call-box checks
 * throw when part attributes, the generic interface or a cardinality cannot be resolved. Those
 * polymorphic checks work out the expected son count from the instruction's library parameters,
 * multiplied out by template cardinalities.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.AwlToTree;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.NodeChecks
{
  #region AGateCheck
  //
  internal class AGateCheck : BaseCheck
  {
    public AGateCheck(ISanityCheckImplDependeny dependency)
      : base(dependency)
    {
    }

    /// <summary>
    /// Fails a node with no sons unless it is negated. A node with one or more sons passes with no
    /// further test, so no upper bound applies here.
    /// </summary>
    protected override bool CheckInternal(IFLDNode node)
    {
      bool result = true;
      if (node == null || node.Gate == null || node.Tree == null)
      {
        result = false;
      }
      else
      {
        int countSons = node.CountSons();
        // A negated node needs no sons; a plain one with zero sons falls through to the failing
        // branch below.
        if ((countSons == 0) && (node.Negated == true))
        {
          result = true;
        }
        else if (countSons == 0)
        {
          string errorText = "Found a " + node.Gate.Family.Type.ToString() +
                              " " + node.Gate.Type.ToString() + " with no sons. That can't be. " +
                              "Aborting node sanity check!";

          result = false;
        }
      }
      return result;
    }
  }

  #endregion

  #region BaseCheck
  //
  internal class BaseCheck : INodeCheck
  {
    /// <summary>
    /// Set once by the constructor and then only read by subclasses through Dependency.
    /// </summary>
    private readonly ISanityCheckImplDependeny m_Dependency;
    //
    public BaseCheck(ISanityCheckImplDependeny dependency)
    {
      // Checking here means no subclass has to test Dependency for null before using it.
      if (dependency == null)
      {
        throw new ArgumentNullException("dependency");
      }
      m_Dependency = dependency;
    }
    //
    protected ISanityCheckImplDependeny Dependency
    {
      get { return m_Dependency; }
    }
    //
    protected virtual bool CheckInternal(IFLDNode node)
    {
      return true;
    }
    //
    bool INodeCheck.SanityCheckForNode(IFLDNode node)
    {
      return CheckInternal(node);
    }
  }
  //
  #endregion

  #region BinaryGateCheck
  //
  internal class BinaryGateCheck : BaseCheck
  {
    public BinaryGateCheck(ISanityCheckImplDependeny dependency)
      : base(dependency)
    {
    }
    //
    protected override bool CheckInternal(IFLDNode node)
    {
      // A binary gate passes with zero to four sons; only a count above four fails.
      bool result = true;
      if (node == null || node.Tree == null || node.Gate == null)
      {
        result = false;
      }
      else
      {
        const int NO_OF_NODES_PER_BINARY_GATE = 4; // at most four sons per binary gate
        int countSons = node.CountSons();
        if (countSons > NO_OF_NODES_PER_BINARY_GATE)
        {
          string errorText = "Found a binary (" + node.GateType.ToString() + ") with more than four (" + countSons.ToString() + ") sons. Aborting node sanity check.";
          result = false;
        }
      }
      return result;
    }
  }
  //
  #endregion

  #region CallBoxGateChecks

  internal class CallBoxGateChecks : BaseCheck
  {
    public CallBoxGateChecks(ISanityCheckImplDependeny dependency)
      : base(dependency)
    {
    }

    protected override bool CheckInternal(IFLDNode node)
    {
      // The checks run as one else-if chain, so the first failing condition decides the result and
      // the later ones are skipped.
      bool result = true;
      if ((node != null && node.Gate != null) && node.Tree != null)
      {
        // At this point result is still true, so in effect only a missing TreeReference fails
        // here.
        if (result && node.TreeReference == null)
        {
          result = false;
        }
        else if (node.First == null || node.First.GateType != GateTypeInternal.Contact)
        {
          // The first son must exist and be a contact gate.
          result = false;
        }
        else if ((((result && node.First != null) && (node.First.GateType == GateTypeInternal.Contact)) && (node.First.HasIdent == true))
          && !(node.First.TreeReference.Ident is IBlockInterfaceInfo))
        {
          // If that first contact carries an ident, the ident must be block interface info. A
          // contact with no ident passes this step.
          result = false;
        }
        else
        {
          // sanity check for the second son of the box

          if (node.PartAttributes.BlockIfIsFbOrSFb())
          {
            // Only FB and SFB blocks have their second son, First.Right, checked as the instance
            // operand. It starts as needed and is cleared when the contact has no operand.
            bool IsSonCheckNecessary = true;
            if (node.First.Right == null || node.First.Right.GateType != GateTypeInternal.Contact)
            {
              result = false;
            }
            else if (node.First.Right.HasOperand == false)
            {
              // no global instance to be checked
              IsSonCheckNecessary = false;
            }
            else
            {
              // Whether the instance operand is checked is decided by
              // BlockIfIsFbOrSFbWithGlobalInstance for this ident.
              IIdent instanceIdent = node.First.Right.TreeReference.Ident;
              IsSonCheckNecessary = node.PartAttributes.BlockIfIsFbOrSFbWithGlobalInstance(instanceIdent);
            }

            // The operand must be a DB block, a global access, or an interface access in the InOut
            // section. For example, an interface access in the Input section fails, while the same
            // access in InOut passes.
            if (result && IsSonCheckNecessary)
            {
              // if the first son is a Contact check if the ident is an FB or SFB
              if ((node.First.Right != null && (node.First.Right.GateType == GateTypeInternal.Contact)) && (node.First.Right.HasOperand == true) &&
                !(node.First.Right.TreeReference.Operand is IDBBlock) &&    // DB
                !(node.First.Right.TreeReference.Operand is IGlobalAccess) &&   // global sign
                (!(node.First.Right.TreeReference.Operand is IInterfaceAccess) ||
                  ((node.First.Right.TreeReference.Operand as IInterfaceAccess).Section != Section.InOut)) // parameter
                )
              {
                // it is none of the above, this is wrong
                result = false;
              }
            }
          }
          else if (!node.PartAttributes.BlockIfIsFcOrSFc())    // if it's a FC or a SFC: check is successful
          {
            // FC and SFC blocks pass without any son check; a block that is neither FB/SFB nor
            // FC/SFC fails.
            result = false;
          }
        }
      }
      else
      {
        // Reached when the node, its gate or its tree is null.
        result = false;
      }
      return result;
    }
  }

  #endregion

  #region CoilGateCheck
  //
  internal class CoilGateCheck : BaseCheck
  {
    public CoilGateCheck(ISanityCheckImplDependeny dependency)
      : base(dependency)
    {
    }
    //
    protected override bool CheckInternal(IFLDNode node)
    {
      // A coil passes with no son or with one son, where First equals Last; two or more sons fail.
      bool result = true;
      if (node == null || node.Gate == null || node.Gate.Family.Type != node.Gate.Family.Type || node.Tree == null)
      {
        result = false;
      }
      else if (node.First != null && node.First != node.Last)
      {
        string errorText = "We found a " + node.Gate.Family.Type.ToString() + " (" + node.Gate.Type.ToString() + ") with more than one (" +
                            node.CountSons().ToString() + ") son. That's not okay! Aborting node sanity check!";
        result = false;
      }
      else
      {
        // Only Coil and NCoil get the parent test, and only when the dependency's PlusTarget is
        // false; every other coil type passes once the son count is fine.
        switch (node.Gate.Type)
        {
          case GateTypeInternal.Coil:
          case GateTypeInternal.NCoil:
            if (this.Dependency.PlusTarget == false)
            {
              // A coil with no parent passes; otherwise the parent must be a Tab, Joker or
              // MultiRungRoot gate.
              if (node.Parent != null)
              {
                if ((node.Parent.GateType != GateTypeInternal.Tab) && (node.Parent.GateType != GateTypeInternal.Joker) && (node.Parent.GateType != GateTypeInternal.MultiRungRoot))
                {
                  string errorText = "We found a " + node.Gate.Family.Type.ToString() + " (" + node.Gate.Type.ToString() + ") with a parent, whos not a Tab or Joker. Parent: " +
                                      node.Parent.GateType.ToString() + ". That's not okay! Aborting node sanity check!";
                  result = false;
                }
              }
            }
            break;
        }
      }
      return result;
    }
  }
  //
  #endregion

  #region CompareGateCheck
  //
  internal class CompareGateCheck : BaseCheck
  {
    public CompareGateCheck(ISanityCheckImplDependeny dependency)
      : base(dependency)
    {
    }
    //
    protected override bool CheckInternal(IFLDNode node)
    {
      // Only a son count above two is rejected, so a compare node with zero or one son passes this
      // check.
      bool result = true;

      if (node == null || node.Gate == null || node.Tree == null)
      {
        result = false;
      }
      else
      {
        const int NO_OF_NODES_PER_COMPARE_GATE = 2; // exactly two sons (A-nodes) per gate
        int countSons = node.CountSons();
        if (countSons > NO_OF_NODES_PER_COMPARE_GATE)
        {
          string errorText = "This compare (Gate: " + node.GateType.ToString() + ") has more than two sons (Count: " +
            countSons.ToString(System.Globalization.CultureInfo.InvariantCulture) + "). " +
                              "That's not okay!" + " Aborting node sanity check.";
          result = false;
        }
      }
      return result;
    }
  }
  //
  #endregion

  #region ConcatGateCheck
  //
  internal class ConcatGateCheck : BaseCheck
  {
    public ConcatGateCheck(ISanityCheckImplDependeny dependency)
      : base(dependency)
    {
    }
    //
    protected override bool CheckInternal(IFLDNode node)
    {
      bool result = true;
      // The last clause fails only when the family is neither Binary nor BinaryNoTemplates and the
      // type is also not Concat. So a Concat gate of any family passes it, and so does any gate of
      // those two families.
      if (node == null || node.Tree == null || node.Gate == null || (node.Gate.Family.Type != FamilyType.Binary && node.Gate.Family.Type != FamilyType.BinaryNoTemplates && node.Gate.Type != GateTypeInternal.Concat))
      {
        result = false;
      }
      else
      {
        const int NO_OF_NODES_PER_CONCATL_GATE = 4; // exactly four sons per Concat block
        // Only more than four sons fails; fewer are accepted.
        int countSons = node.CountSons();
        if (countSons > NO_OF_NODES_PER_CONCATL_GATE)
        {
          string errorText = "Found a binary (" + node.GateType.ToString() + ") with more than four (" + countSons.ToString() + ") sons. Aborting node sanity check.";
          result = false;
        }
      }
      return result;
    }
  }

  //
  #endregion
  #region ContactGateCheck
  //
  internal class ContactGateCheck : BaseCheck
  {
    public ContactGateCheck(ISanityCheckImplDependeny dependency)
      : base(dependency)
    {
    }
    //
    protected override bool CheckInternal(IFLDNode node)
    {
      // Passes with zero or one son; First differing from Last means at least two sons.
      bool result = true;
      if (node == null || node.Gate == null || node.Tree == null)
      {
        result = false;
      }
      else if (node.First != null && node.First != node.Last)
      {
        string errorText = "We found a " + node.Gate.Family.Type.ToString() + " (" + node.GateType.ToString() + ") with more than one son. That's not okay! " +
                            "Aborting node sanity check!";
        result = false;
      }
      return result;
    }
  }
  // 
  #endregion
  #region CounterCoilGateCheck
  //
  internal class CounterCoilGateCheck : BaseCheck
  {
    public CounterCoilGateCheck(ISanityCheckImplDependeny dependency)
      : base(dependency)
    {
    }
    //
    protected override bool CheckInternal(IFLDNode node)
    {
      // Only the null checks apply; any non-null node with a gate and a tree passes.
      bool result = true;
      if (node == null || node.Gate == null || node.Tree == null)
      {
        result = false;
      }
      else
      {
        // Nothing to check on coil level so return true.
      }
      return result;
    }
  }
  //
  #endregion

  #region CounterGateCheck
  //
  internal class CounterGateCheck : BaseCheck
  {
    public CounterGateCheck(ISanityCheckImplDependeny dependency)
      : base(dependency)
    {
    }
    //
    protected override bool CheckInternal(IFLDNode node)
    {
      bool result = true;
      // The gate family must be Counter, and more than seven sons fails before any per-type rule
      // is applied.
      if (node == null || node.Tree == null || node.Gate == null || node.Gate.Family.Type != FamilyType.Counter)
      {
        result = false;
      }
      else
      {
        int countSons = node.CountSons();
        if (countSons > 7)
        {
          result = false;
        }
        else
        {
          switch (node.GateType)
          {
            // For Cu with two or more sons, the second son (First.Right) must be a Nop gate; with
            // fewer sons this rule is skipped.
            case GateTypeInternal.Cu:
              if (countSons >= 2 && node.First.Right.Gate.Type != GateTypeInternal.Nop)
              {
                result = false;
              }
              break;
            // For Cd, the first son, if present, must be a Nop gate. Counter types not listed pass
            // on the count alone.
            case GateTypeInternal.Cd:
              if (node.First != null && node.First.Gate.Type != GateTypeInternal.Nop)
              {
                result = false;
              }
              break;
          }
        }
      }
      return result;
    }
  }
  #endregion

  #region FlipFlopGateCheck
  //
  internal class FlipFlopGateCheck : BaseCheck
  {
    public FlipFlopGateCheck(ISanityCheckImplDependeny dependency)
      : base(dependency)
    {
    }
    //
    protected override bool CheckInternal(IFLDNode node)
    {
      // Only more than two sons fails; zero or one son passes.
      bool result = true;

      if (node == null || node.Gate == null || node.Tree == null)
      {
        result = false;
      }
      else
      {
        const int NO_OF_NODES_PER_FLIP_FLOP_GATE = 2; // exactly two sons per gate
        int countSons = node.CountSons();
        if (countSons > NO_OF_NODES_PER_FLIP_FLOP_GATE)
        {
          string errorText = "Found a FlipFlop (" + node.GateType.ToString() + ") with more than two (" + countSons.ToString() + ") sons. Aborting node sanity check.";
          result = false;
        }
      }
      return result;
    }
  }


  //
  #endregion

  #region IECCounterGateCheck
  //
  internal class IECCounterGateCheck : BaseCheck
  {
    public IECCounterGateCheck(ISanityCheckImplDependeny dependency)
      : base(dependency)
    {
    }
    //
    protected override bool CheckInternal(IFLDNode node)
    {
      bool result = true;

      if (node == null || node.Tree == null || node.Gate == null || node.Gate.Family.Type != FamilyType.IecCounter)
      {
        result = false;
      }
      else
      {
        bool sonsCountOK = true;

        int countSons = node.CountSons();
        // The expected count comes from the gate itself, given the node's part attributes, and
        // must match exactly; for example, an expectation of 5 rejects both 4 and 6 sons.
        int expectedSons = node.Gate.NoOfNodes(node.PartAttributes);

        if (countSons != expectedSons)
        {
          string errorText = "Found a " + node.Gate.Name + " with wrong son count " + countSons.ToString() + ". Aborting node sanity check.";
          sonsCountOK = false;
          result = false;
        }

        if (sonsCountOK)
        {
          // The counter gate may be the node's gate itself or the inner gate of an LREF gate that
          // wraps it.
          IFLDIECCounterGate iecCounterGate = node.Gate as IFLDIECCounterGate;
          if (iecCounterGate == null)
          {
            IFLDLREFGate refiecCounterGate = node.Gate as IFLDLREFGate;
            if (refiecCounterGate != null)
            {
              iecCounterGate = refiecCounterGate.InnerGate as IFLDIECCounterGate;
            }
          }

          // Once the count matches, the final answer comes from the counter gate's own test of its
          // Nop sons.
          result = iecCounterGate.CheckNopNodes(node);
        }
      }
      return result;
    }
  }
  //
  #endregion

  #region JumpGateCheck
  //
  internal class JumpGateCheck : BaseCheck
  {
    public JumpGateCheck(ISanityCheckImplDependeny dependency)
      : base(dependency)
    {
    }
    //
    protected override bool CheckInternal(IFLDNode node)
    {
      bool result = true;
      if (node == null || node.Gate == null || node.Tree == null)
      {
        result = false;
      }
      else
      {
        int countSons = node.CountSons();
        // A jump with no sons fails only when the node is an AwlNode whose Jump statement is a BE
        // operation; any other jump without sons passes.
        if (countSons == 0)
        {
          AwlNode awlNode = node as AwlNode;
          if (awlNode != null)
          {
            IStatement loadFirstStatement = awlNode[StatementsVectorType.Jump];
            if (loadFirstStatement != null)
            {
              if (loadFirstStatement.Operation == AwlOperator.BE)
              {
                return false;
              }
            }
          }
        }
        else if (countSons > 1)
        {
          // More than one son fails.
          string errorText = "Found a jump with more than one son (there are " + countSons.ToString() + " sons)." +
                              " That can't be. Aborting node sanity check.";
          result = false;
        }
        else if ((node.Parent != null) && (node.Parent.GateType != GateTypeInternal.Tab) && (node.Parent.GateType != GateTypeInternal.MultiRungRoot))
        {
          // A jump with exactly one son and a parent must sit under a Tab or MultiRungRoot gate; a
          // jump with no parent passes.
          string errorText = "Found a jump with a parent whos not a TAB or MultiRungRoot, it's a " + node.Parent.GateType.ToString() +
                              ". That can't be. Aborting to Fup().";
          result = false;
        }
      }
      return result;
    }
  }

  //
  #endregion

  #region LogicGateCheck
  //
  internal class LogicGateCheck : BaseCheck
  {
    public LogicGateCheck(ISanityCheckImplDependeny dependency)
      : base(dependency)
    {
    }
    //
    protected override bool CheckInternal(IFLDNode node)
    {
      // A logic gate needs at least one son; there is no upper bound.
      bool result = true;
      if (node == null || node.Gate == null || node.Tree == null)
      {
        result = false;
      }
      else
      {
        int countSons = node.CountSons();
        if (countSons == 0)
        {
          string errorText = "Found a " + node.Gate.Family.Type.ToString() + " " +
                              node.Gate.Type.ToString() + " with no sons. That can't be. " +
                              "Aborting node sanity check!";
          result = false;
        }
      }
      return result;
    }
  }
  //
  #endregion

  #region MidlineSuperCoilGateCheck
  //
  internal class MidlineSuperCoilGateCheck : BaseCheck
  {
    public MidlineSuperCoilGateCheck(ISanityCheckImplDependeny dependency)
      : base(dependency)
    {
    }
    //
    protected override bool CheckInternal(IFLDNode node)
    {
      // Only the null checks apply.
      bool result = true;
      if (node == null || node.Gate == null || node.Tree == null)
      {
        result = false;
      }
      return result;
    }
  }
  //
  #endregion

  #region MoveGateCheck
  //
  internal class MoveGateCheck : BaseCheck
  {
    public MoveGateCheck(ISanityCheckImplDependeny dependency)
      : base(dependency)
    {
    }
    //
    protected override bool CheckInternal(IFLDNode node)
    {
      // The gate family must be Move and there must be at least three sons; unlike most checks,
      // the tree is not required here.
      bool result = true;
      if (node == null || node.Gate == null || node.Gate.Family.Type != FamilyType.Move)
      {
        result = false;
      }
      else if (node.CountSons() < 3)
      {
        result = false;
      }
      return result;
    }
  }
  //
  #endregion

  #region NopGateCheck
  //
  internal class NopGateCheck : BaseCheck
  {
    public NopGateCheck(ISanityCheckImplDependeny dependency)
      : base(dependency)
    {
    }
    //
    protected override bool CheckInternal(IFLDNode node)
    {
      // A node passes unless its parent's gate is also of the Nop family; a node with no parent
      // always passes once its tree is set.
      bool result = true;
      if (node == null || node.Tree == null)
      {
        result = false;
      }
      else if (node.Parent != null && node.Parent.Gate.Family.Type == FamilyType.Nop)
      {
        string errorText = "Found a " + node.Gate.Family.Type.ToString() +
                            " " + node.Gate.Type.ToString() + " with a parent who's a Nop node, too. That can't be. " +
                            "Aborting node sanity check!";
        result = false;
      }
      return result;
    }
  }

  //
  #endregion

  #region OpenbranchGateCheck
  //
  internal class OpenbranchGateCheck : BaseCheck
  {
    public OpenbranchGateCheck(ISanityCheckImplDependeny dependency)
      : base(dependency)
    {
    }
    //
    protected override bool CheckInternal(IFLDNode node)
    {
      bool result = true;
      if (node == null || node.Gate == null || node.Gate.Family.Type != node.Gate.Family.Type || node.Tree == null)
      {
        result = false;
      }
      else if (node != null && node.Parent != null)
      {
        // Wenn das Elternteil ein MultiRungRoot ist, darf der Node weg!!
        if (node.Parent.GateType == GateTypeInternal.MultiRungRoot)
        {
          // Accepted explicitly, even though the parent is not an O gate.
          result = true;
        }
        // Wenn alles IO ist, ist der oberste Node zulässig.
        else if (node.Parent.GateType != GateTypeInternal.O)
        {
          // Any other parent must be an O gate. A node with no parent passes.
          result = false;
        }
      }
      return result;
    }
  }
  //
  #endregion

  #region PolymorphicCallBoxGateCheck
  //
  internal class PolymorphicCallBoxGateCheck : BaseCheck
  {
    public PolymorphicCallBoxGateCheck(ISanityCheckImplDependeny dependency)
      : base(dependency)
    {
    }
    //
    protected override bool CheckInternal(IFLDNode node)
    {
      bool result = true;
      // Throws from the helpers when the node is null or its part attributes or generic interface
      // are missing, so no son count is taken in that case.
      IList<ILibraryParameterInfo> parameterInfo = this.GetCardinalityFilteredLibraryParameterInfo(node);
      // Attention at least the ENO Pin is needed so the cout is 1 minimum.
      int countRequiredSons = (parameterInfo == null) ? 1 : (parameterInfo.Count + 1);
      // The son count must equal the expanded parameter count plus one for ENO exactly; for
      // example, three expanded parameters need four sons, and three or five sons fail.
      int countSons = node.CountSons();
      if (countRequiredSons != countSons)
      {
        return false;
      }
      return result;
    }

    /// <summary>
    /// Builds the parameter list the node should expose. Parameters without a cardinality reference
    /// are kept as they are. For a referenced cardinality, 0 drops the parameter, 1 keeps it, and n
    /// above 1 adds n copies named with suffixes 1 to n; for example, cardinality 3 on "x" gives
    /// x1, x2, x3. A reference to an unknown cardinality throws.
    /// </summary>
    protected IList<ILibraryParameterInfo> GetCardinalityFilteredLibraryParameterInfo(IFLDNode node)
    {
      if (node == null)
        throw new ArgumentNullException("node");

      // Computed first, which also validates the part attributes and the generic interface before
      // they are used below.
      IDictionary<string, int> cardinalities = this.GetCardinalityValues(node);

      IList<ILibraryParameterInfo> generateds = new List<ILibraryParameterInfo>();
      IInstruction instruction = node.PartAttributes.GenericInterface;
      // With no instruction or no library parameter info, the list stays empty, which means no
      // parameters rather than null.
      if (null != instruction && null != instruction.LibraryParameterInfo)
      {
        foreach (ILibraryParameterInfo info in instruction.LibraryParameterInfo)
        {
          if (string.IsNullOrEmpty(info.TemplateReferenceCardinality))
          {
            generateds.Add(info);
          }
          else
          {
            int cardinality;
            if (false == cardinalities.TryGetValue(info.TemplateReferenceCardinality, out cardinality))
            {
              throw new PolymorphicPartException("Unknown cardinality found.");
            }
            if (cardinality > 0)
            {
              if (1 == cardinality)
              {
                generateds.Add(info);
              }
              else if (cardinality > 1)
              {
                //Cardinality needs to have an index appended to logical name. e.g. in_bool1
                for (int i = 1; i <= cardinality; ++i)
                {
                  string newName = info.Name + i.ToString();
                  ILibraryParameterInfo newInfo = ((IInstructionInternal)instruction).CreateNewLibraryParameterInfo(info, newName);
                  generateds.Add(newInfo);
                }
              }
            }
          }
        }
      }

      return generateds;
    }

    // Get Cardinality Values that for the polymorphic part.
    //
    protected IDictionary<string, int> GetCardinalityValues(IFLDNode node)
    {
      // Maps each Cardinality template parameter to the node's own value; -1 means the node has
      // none set and falls back to the library's cardinality for the node's compiler type. Two
      // template parameters with the same name make Dictionary.Add throw.
      Dictionary<string, int> cardinalities = new Dictionary<string, int>();
      //
      if (node == null)
      {
        throw new ArgumentNullException("node");
      }
      //
      if (node.PartAttributes == null)
      {
        throw new PolymorphicPartException("This node does not have PolymorphicPartAttributes for a PolymorphicCallBoxGate.");
      }
      //
      IFLDPartAttributes pa = node.PartAttributes;
      if (pa.GenericInterface == null)
      {
        throw new PolymorphicPartException("This PolymorphicPartAttributes does not know a IInstruction ident for a PolymorphicCallBoxGate.");
      }
      //
      IInstruction instruction = pa.GenericInterface;
      if (null != instruction.TemplateParameterInfo)
      {
        string compilerType = pa.GetCompilerTypeOrDefault();
        foreach (TemplateParameter parameterInfo in instruction.TemplateParameterInfo)
        {
          if (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.TemplateType.Cardinality == parameterInfo.Type)
          {
            int maxCardinality = instruction.LibraryElementServices.GetTemplateCardinality(parameterInfo.Name, compilerType);
            int nodeCardinality = pa.GetCardinality(parameterInfo.Name);
            if (-1 == nodeCardinality)
            {
              nodeCardinality = maxCardinality;
            }
            cardinalities.Add(parameterInfo.Name, nodeCardinality);
          }
        }
      }
      return cardinalities;
    }
  }
  //
  #endregion

  internal class PolymorphicNoENOCallBoxGate : PolymorphicCallBoxGateCheck
  {
    public PolymorphicNoENOCallBoxGate(ISanityCheckImplDependeny dependency)
      : base(dependency)
    {
    }
    //
    protected override bool CheckInternal(IFLDNode node)
    {
      // NOTE This structure is needed for polymorphic fbs.
      // When using polymorphic fbs the connection number is not clear in this strange way
      IList<ILibraryParameterInfo> parameterInfo = this.GetCardinalityFilteredLibraryParameterInfo(node);
      // Same count rule without the ENO pin; for example, three expanded parameters need exactly
      // three sons.
      int countRequiredSons = (parameterInfo == null) ? 0 : parameterInfo.Count;
      int countSons = node.CountSons();
      if (countRequiredSons != countSons)
      {
        return false;
      }

      return true;
    }
  }
}
