/*
 * Checks where jump and conditional or virtual call-box nodes may sit in an FLD tree. Such a node
 * may appear only along the chain of last sons that starts at the root. Its parent must be absent,
 * a Tab or a MultiRungRoot, and no node of these families may lie below it. CheckLastSon walks the
 * last-son chain, and CheckNotLastSon checks every other subtree. On failure the offending node's
 * PartKey comes back through partUId. ContainsJump offers a cheap check on the net's parts
 * beforehand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check
{
  internal class CheckJumpInTree
  {
    public bool CheckIsJumpInTreeValid(IFLDTree tree)
    {
      int partUId = 0;
      return this.CheckIsJumpInTreeValid(tree, out partUId);
    }

    public bool CheckIsJumpInTreeValid(IFLDTree tree, out int partUId)
    {
      partUId = 0;
      // A null tree or a tree without a root counts as valid, with partUId left at 0.
      if (tree == null)
        return true;
      return tree.Root == null || this.CheckLastSon(tree.Root, out partUId);
    }

    /// <summary>
    /// Throws on a null net. It returns true as soon as any part belongs to a checked family.
    /// </summary>
    public bool ContainsJump(IFLDNet net) => net != null ? Enumerable.Any<IFLDPart>((IEnumerable<IFLDPart>) net.Parts.Values, (Func<IFLDPart, bool>) (part => this.IsFamilyToCheck(part))) : throw new ArgumentNullException(nameof (net));

    /// <summary>
    /// When any link in the chain is null, the family falls back to Undef, which is not checked.
    /// </summary>
    private bool IsFamilyToCheck(IFLDPart part) => this.IsFamilyToCheck(part?.GateFacade?.FamilyFacade?.FamilyType ?? FamilyType.Undef);

    private bool IsFamilyToCheck(IFLDNode node) => this.IsFamilyToCheck(node?.Gate?.Family?.Type ?? FamilyType.Undef);

    private bool IsFamilyToCheck(FamilyType family)
    {
      switch (family)
      {
        case FamilyType.MCOJump:
        case FamilyType.LabeledJump:
        case FamilyType.FBJMP:
        case FamilyType.PubJMP:
        case FamilyType.VFCallBox:
        case FamilyType.FCConditionalCallBox:
          return true;
        default:
          return false;
      }
    }

    private bool CheckLastSon(IFLDNode node, out int partUId)
    {
      partUId = 0;
      if (node == null)
        return true;
      if (this.IsFamilyToCheck(node))
      {
        // A checked node is allowed only when it has no parent or sits directly under a Tab or
        // MultiRungRoot. For example, a jump that is the last son of a Tab passes this test, but
        // one under an ordinary gate fails.
        if (node.Parent != null && node.Parent.GateType != GateTypeInternal.Tab && node.Parent.GateType != GateTypeInternal.MultiRungRoot)
        {
          partUId = node.PartKey;
          return false;
        }
        foreach (IFLDNode sonNode in FLDNodeExtension.GetSonNodes(node))
        {
          if (!this.CheckNotLastSon(sonNode, out partUId))
            return false;
        }
      }
      else
      {
        IEnumerable<IFLDNode> sonNodes = FLDNodeExtension.GetSonNodes(node);
        foreach (IFLDNode sonNode in sonNodes)
        {
          // Only the last son may keep the relaxed rules. Every earlier sibling's subtree must
          // contain no checked node at all, so Tab sons [A, J] with a jump J pass, while [J, A]
          // fail.
          if (sonNode == node.Last)
          {
            if (!this.CheckLastSon(sonNode, out partUId))
              return false;
          }
          else if (!this.CheckNotLastSon(sonNode, out partUId))
            return false;
        }
      }
      return true;
    }

    private bool CheckNotLastSon(IFLDNode node, out int partUId)
    {
      partUId = 0;
      if (node == null)
        return true;
      if (this.IsFamilyToCheck(node))
      {
        partUId = node.PartKey;
        return false;
      }
      foreach (IFLDNode sonNode in FLDNodeExtension.GetSonNodes(node))
      {
        if (!this.CheckNotLastSon(sonNode, out partUId))
          return false;
      }
      return true;
    }
  }
}
