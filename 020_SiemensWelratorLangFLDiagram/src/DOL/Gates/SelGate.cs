/*
 * Generates statements for a selection gate. It parses the logic on the line-in connection and
 * keeps that result in a compiler temporary when possible, then loads the IN0 input from a leaf
 * operand or by parsing its branch and stores it as well. After that the first result is marked as
 * pending RLO, and the body and output pin are parsed. Temporaries come from one provider per call
 * and are freed after the last statement, and the fragment's debug RLO is saved and restored
 * around each input.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GenerateStatements;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.ReductedLoops;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.FLDiagram.DOL.Rlo;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeFactory;
using Siemens.Welrator.Lang.Types.DOLExternal.ValueRetrieval;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.Lang.FLDiagram.DOL.Extensions;
using Siemens.Welrator.Lang.BlockLogic;

using pinname = Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates
{
  /// <summary>
  /// Represents the behavior of a SEL gate besides gate type symbol drawing.
  /// </summary>
  internal class SelGate : PlusOnlyEnGate
  {
    private readonly IFLDPartConnectionInternalUId compilepid = new NumberedPinID(pinname.IN1, 0);

    /// <summary>
    /// Constructs an instance.
    /// </summary>
    /// <param name="family">Gate family.</param>
    public SelGate(IFLDFamily family, GateTypeInternal type) : base(family, type) { }

    /// <summary>
    /// The node count is fixed at five and ignores the part attributes.
    /// </summary>
    public override int NoOfNodes(IFLDPartAttributes partAttributes) => 5;

    public override void Parse(IFLDNode current, IFLDPlusFragment frag)
    {
      var NFs = Gate.GetNewCompilerTempIdentProvider(current.Tree.Net);

      if (current == null) throw new ArgumentNullException("current");
      if (frag == null) throw new ArgumentNullException("frag");

      //First check DisableEN Attribute
      HandleDisableEnoOnPowerline(current, frag);

      // Saved so that the IN0 input is parsed with the debug RLO from before the first input, not
      // the one the first input leaves behind.
      var origRlo = frag.DebugRlo;

      // Ignoring VKE-Debug for this gate as VKE-Debug is loaded here differently
      var conIn0 = current.Part.AccessHelper.GetLineInConnection();
      var result0 = ParseInputLogic(current, frag, conIn0.UId.Name);

      IIdent identNF0 = null;
      // Captured here and put back after IN0 is handled, so the body and output see the first
      // input's debug RLO.
      var inputRlo = frag.DebugRlo;
      frag.DebugRlo = origRlo;

      // Do not store RLO if there are 'special' connections (Leaves / NegBits) at the first input
      var branch = current.First.Right;
      var hasLeaf = branch.IsSetLeaf();
      // If the first input parsed to false or the branch is a leaf, nothing is stored, identNF0
      // stays null and no SetRloPending statement is emitted.
      var storeRlo = result0 && !hasLeaf;
      if (storeRlo)
      {
        identNF0 = StoreResultInNF(frag, conIn0, NFs);
      }

      var conIn1 = current.Part.AccessHelper.GetConnection(pinname.IN0);

      // VKE-Debug
      if (hasLeaf)
      {
        var debugOperand = frag.ReadAndCreateDebugInfoForLeaf(conIn1);

        IPlusStatement initialSt = null;
        // Bool operands are loaded with A or A_NOT and Word operands with WX or WOX. Any other
        // type class generates no load, so the debug operand is handed to the fragment instead.
        if (branch.TreeReference.Operand.Type.TypeClass == TypeClass.Bool)
        {
          var op = branch.Negated ? PlusOperator.A_NOT : PlusOperator.A;
          initialSt = GenBoolLdAndStore(op, frag, NFs, conIn1, branch);
        }
        else if (branch.TreeReference.Operand.Type.TypeClass == TypeClass.Word)
        {
          var op = branch.Negated ? PlusOperator.WOX : PlusOperator.WX;
          initialSt = GenBoolLdAndStore(op, frag, NFs, conIn1, branch);
        }

        if (initialSt != null)
        {
          debugOperand.LinkInputOperandToRealStatement(initialSt.ToRealStatement());
        }
        else
        {
          frag.LogicDebugOperand = debugOperand;
        }
      }
      else
      {
        // A non-leaf branch is parsed through its own gate, and the result is then kept in a
        // temporary.
        branch.Gate.Parse(branch, frag);
        StoreResultInNF(frag, conIn1, NFs);
      }

      frag.DebugRlo = inputRlo;

      if (storeRlo)
      {
        frag.Generates(PlusOperator.SetRloPending, conIn1, identNF0);
      }

      ParseBody(current, frag);
      ParseOutputPin(current, frag, PlusCompileOutPin());
      // This must follow output pin parsing so no temporary is released while it is still
      // referenced.
      NFs.FreeUsedNatives(frag.LastStatement);
    }

    /// <summary>
    /// Emits the load with the node's operand ident, then stores the result. It returns the load
    /// statement rather than the store, so debug info links to the load.
    /// </summary>
    private IPlusStatement GenBoolLdAndStore(PlusOperator op, IFLDPlusFragment frag, ICompilerTempIdentProvider NFs, IFLDPartConnection con, IFLDNode gSon)
    {
      var lastStatement = frag.Generates(op, con, gSon.TreeReference.Ident);

      StoreResultInNF(frag, con, NFs);
      return lastStatement;
    }
  }
}
