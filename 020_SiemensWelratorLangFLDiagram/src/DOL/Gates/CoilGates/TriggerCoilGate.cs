/*
 * Handles a trigger coil element. ParseBody takes the part connection at the compile pin and
 * records a bool debug read of the CLK wire. It then has the plus generator emit only the coil's
 * operand and records a bool debug read of the M wire, which is also attached to the element's
 * part.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.Iterate;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using PLDebug = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CoilGates
{
  class TriggerCoilGate : CoilBaseGate
  {
    public TriggerCoilGate(IFLDFamily family, GateTypeInternal type)
      : base(family, type)
    {
      WireSelector = new WireSelectorPartAndReferenceWire(family.Type);
    }

    protected override void ParseBody(IFLDNode current, IFLDPlusFragment frag)
    {
      IFLDPartConnection pc;
      current.Part.AccessHelper.TryGetConnection(PlusCompilePin(), out pc);
      IFLDWire wireCLK = PlusFragment.GetWireFromPinID(pc, PinID.Get(PinNames.CLK));
      // The CLK read is recorded before the operand is generated.
      frag.DebugInfo.ReadBoolOperand(wireCLK).Attach(wireCLK, TypeClass.Bool);
      PlusGenerator.PlusGenerator.TriggerCoilOperandOnly(pc, frag);
      // The cast throws InvalidCastException if the M pin's wire is not a Wire.
      Wire wireM = (Wire)PlusFragment.GetWireFromPinID(pc, PinID.Get(PinNames.M));
      frag.DebugInfo.ReadBoolOperand(wireM).Attach(wireM, TypeClass.Bool).Attach(current.Part);
    }
  }
}
