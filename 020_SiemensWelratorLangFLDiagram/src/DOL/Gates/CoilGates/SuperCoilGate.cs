/*
 * Handles a super coil element of a function diagram. The constructor installs a
 * part-and-reference wire selector for the family's type. ParseBody finds the part connection at
 * the compile pin and has the plus generator emit only the coil's operand. InWireNode picks the
 * node that carries the incoming wire, and sanity checking uses the factory's super coil check.
 */
using System;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.Iterate;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CoilGates
{
  class SuperCoilGate : CoilBaseGate
  {
    public SuperCoilGate(IFLDFamily family, GateTypeInternal type)
      : base(family, type)
    {
      WireSelector = new WireSelectorPartAndReferenceWire(family.Type);
    }

    protected override void ParseBody(IFLDNode current, IFLDPlusFragment frag)
    {
      IFLDPartConnection pc;
      current.Part.AccessHelper.TryGetConnection(PlusCompilePin(), out pc);
      PlusGenerator.PlusGenerator.SuperCoilOperandOnly(pc, frag);
    }

    /// <summary>
    /// Returns null for a missing node or a node with no first child. A node with a single child
    /// (First equals Last) yields that child; otherwise the child to the right of First, the second
    /// one, is returned.
    /// </summary>
    public override IFLDNode InWireNode(IFLDNode current)
    {
      if (current == null)
      {
        return null;
      }
      if (current.First == null)
      {
        return null;
      }
      if (current.First == current.Last)
      {
        return current.First;
      }
      return current.First.Right;
    }

    public override INodeCheck GetSanityCheckForNode(ICheckImplFactory factory)  
    {
      // A null factory is rejected before any check is requested.
      if (factory == null)
        throw new ArgumentNullException(nameof(factory));

      return factory.GetSuperCoilGateCheck();
    }
  }
}
