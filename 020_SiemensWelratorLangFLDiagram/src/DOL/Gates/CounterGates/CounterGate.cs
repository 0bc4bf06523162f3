  /*
   * Implements a counter gate in the diagram logic. Its debug path reads the operand on the
   * LINE_OUT wire, attaches it as a Bool, links it to a real statement when one is given, and
   * stores the counter state calculated from it as the fragment's DebugRlo on the part. The
   * unconnected-line-out override reuses that path without a statement. The gate also reports a
   * fixed node count and takes its sanity check from the given factory.
   */
  using System;

  using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
  using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Types;
  using Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector;
  using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
  using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
  using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl;
  using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CounterGates
{
    /// <summary>   Counter gate. </summary>

    internal class CounterGate : MultiPinCompileBoxGate, IFLDCounterGate
    {
        public CounterGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type)
        {
            // we need to check for time connections but there may be more than one reference in a counter
            WireSelector = new WireSelectorPartAndReferenceWire(family.Type);
        }
        public void CreateDebugInfoForLineOutPin(IRealStatement realStatement, IFLDPart part, IFLDPlusFragment frag)
        {
            IFLDWire             lineOutWire     = part.AccessHelper.GetWire(PlcLanguages.BlockLogic.FLDiagram.PinNames.LINE_OUT);
            IDebugOperand        multiCoilRlo    = frag.DebugInfo.ReadOperand(lineOutWire);

            multiCoilRlo.Attach(lineOutWire, TypeClass.Bool);
            // With a null statement, as passed by the unconnected-line-out override, the operand
            // stays unlinked.
            if (realStatement != null)
            {
                multiCoilRlo.LinkOutputOperandToRealStatement(realStatement);
            }
            IDebugOperand        coilRlo         = frag.PartStatusCalculator.CalculateCounterState(multiCoilRlo);

            // The fragment's DebugRlo becomes the calculated counter state, not the raw line-out
            // operand read above.
            frag.DebugRlo = coilRlo;
            frag.DebugRlo.Attach(part);
        }


        protected override void CreateDebugInfoForUnconnectedLineOut(IFLDPartConnection lineOutConnection, IFLDPlusFragment frag)
        {
            CreateDebugInfoForLineOutPin(null, lineOutConnection.Part, frag);
        }

        public override int NoOfNodes(IFLDPartAttributes partAttributes)
        {
            // Returns 7 whatever partAttributes holds.
            return 7;
        }
        public override INodeCheck GetSanityCheckForNode(ICheckImplFactory factory)
        {
            // A null factory raises ArgumentNullException instead of returning no check.
            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }

            return factory.GetCounterGateCheck();
        }

    }

}
