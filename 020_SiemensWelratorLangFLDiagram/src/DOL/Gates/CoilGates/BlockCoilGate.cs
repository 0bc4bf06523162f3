using Siemens.Welrator.Lang.FLDiagram.DOL;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using PinNames = Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CoilGates
{
    /// <summary>
    /// Gate representation for block coils
    /// (coils that set/reset timer or counter)
    /// </summary>
    internal class BlockCoilGate : CoilBaseGate
    {
        /// <summary>
        /// Default constructor for block coil gate
        /// </summary>
        /// <param name="family">family which contains the gate</param>
        /// <param name="type">gate type</param>
        public BlockCoilGate(IFLDFamily family, GateTypeInternal type) : base(family, type)
        {
        }
    }


    /// <summary>
    /// Contains GateLogic that can be shared between coil gates.
    /// </summary>
    internal abstract class CoilBaseGate : Gate
    {
        /// <summary>
        /// Default constructor for coil base gate
        /// </summary>
        /// <param name="family">family which contains the gate</param>
        /// <param name="type">gate type</param>
        // Siemens.Automation.WindowsSP1.PG.Family.FlgViewCtrl.FlgViewCtrl
        //   .*Family(FamilyOwner owner, CommonDriver.CFlgModel model, CommonDriver.CanvasName name, IsCoilGate isCoilGate)
        protected CoilBaseGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type)
        {
        }

        /// <summary>
        /// Check that the wire has exactly one connection source
        /// (i.e. checks if the coil is structured like this: &lt;-x-&lt;-)
        /// </summary>
        /// <param name="current">node representing the coil</param>
        /// <returns>error message</returns>
        // Siemens.Automation.WindowsSP1.PG.Family.FlgViewCtrl.FlgViewCtrl.*Family::GenCoil
        public override ErrorMessage CheckNode(IFLDNode current)
        {
            GateTypeInternal coil = current.GateType;
            int sonCount = current.CountSons();
            // Nothing is checked for a coil without sons. It goes straight to the sub-node check.
            if (sonCount > 0)   // negation in netbox
            {
                IFLDNode son = current.First;
                // The error is raised only when the first son is neither a set box node nor a
                // connected leaf. If NOP sons are allowed, a son that is not code relevant also
                // passes. FC coils allow no NOP sons, so for them any other son type is an error.
                if (!son.IsSetBoxNodeOrConnectedLeaf() &&
                   (!AllowedNopSonsForPlus() || son.IsCodeRelevant()))
                {
                    // The error is attached to the coil's wire part. It names the son's gate type
                    // and the coil's gate type as arguments.
                    return new ErrorMessage(current.FldParts.PartSelector(FldPartsVectorType.PartWire).UId,
                                            "BL_UNSET_BINARY_PARAM", 20,
                                            son.GateType.ToString(), coil.ToString());
                }
            }
            // This is reached only when the first-son check found no error, so that error takes
            // precedence over any error from the sub-nodes.
            return current.Gate.CheckSubNodes(current);
        }

        /// <summary>
        /// Return true, if SubNodes are allowed one Nop node type.
        /// </summary>
        /// <returns>default implementation return true</returns>
        public virtual bool AllowedNopSonsForPlus()
        {
            // By default a son that is not code relevant is tolerated by CheckNode.
            return true;
        }

        /// <summary>
        /// Parses coils which work directly with binary operands (BIE, BIEN, BICLR...)
        /// </summary>
        /// <param name="current">node representing the coil</param>
        /// <param name="frag">fragment for plus gennerator</param>
        /// <param name="pn">name of output pin</param>
        /// <returns>True if the node has been recursively processed... false, if not.</returns>
        protected override bool ParseInputLogic(IFLDNode current, IFLDPlusFragment frag, PinNames pn)
        {
            int count = 0;
            IFLDNode son = current.First;
            int nSon = current.CountSons(); // 1 or 2 for normal coils (special axioms)
            // This must run before the leaf test, so a coil with two sons is parsed from its
            // second son rather than the first.
            AdjustFirstSon(nSon, ref son, ref count);
            // A set leaf is turned into code here through ParseLeaf. Any other son is parsed
            // recursively by its own gate.
            if (son.IsSetLeaf())    // NO ##M1 optimization
            {
                ParseLeaf(current, pn, son, frag);
            }
            else
            {
                son.Gate.Parse(son, frag);
            }

            // create debuginfo for negative powerrail
            IFLDPartConnection con = current.Part.AccessHelper.GetConnection(pn);
            if (IsPowerRailWire(con.Wire))
            {
                frag.CreateDebugInfoForPowerrail();
            }

            // This always returns true, so the input is reported as fully processed on every path.
            return true;
        }

        /// <summary>
        /// Coil gate parse Input Leaf. Every coil base gate interpret the Leaf differently.
        /// </summary>
        /// <param name="current">node representing the coil</param>
        /// <param name="pn">name of output pin</param>
        /// <param name="son">node representing the input of the coil</param>
        /// <param name="frag">fragment for plus generator</param>
         // Siemens.Automation.WindowsSP1.PG.Family.FlgViewCtrl.FlgViewCtrl.*Family::GenCoil
        protected override void ParseLeaf(IFLDNode current, PinNames pn, IFLDNode son, IFLDPlusFragment frag)
        {
            // Code for the input is always emitted for non-tab operands. For a tab operand it is
            // emitted only when ShouldGenTabOp allows it.
            if (son.GateType != GateTypeInternal.TabOperand || ShouldGenTabOp(son, frag))
            {
                IFLDPartConnection oPartConnection = current.Part.AccessHelper.GetConnection(pn);
                // The wire reference is set only once. A reference already on the wire is never
                // overwritten, and nothing is set when the wire or the son's tree reference is
                // missing.
                if (oPartConnection.Wire != null && oPartConnection.Wire.PlusGeneratorWireData().Reference == null && son.TreeReference != null)
                {
                    oPartConnection.Wire.PlusGeneratorWireData().Reference = son.TreeReference.FLDRef;
                }
                ParseInputCon(oPartConnection, frag);
            }
            // The compiler bit is handed back to the net's temp ident container only after the
            // last tab operand has been loaded and its code emitted. Returning it earlier would
            // let another load reuse the bit while it is still needed.
            if (son.LastTabOperandToLoad)
            {
                son.Tree.Net.TempIdentContainer.ReturnCompilerBit(son.TreeReference.Ident);
            }

            // This fixes the '... SST_VBR_EDITOR_BUGS.113' 221803
            // to 'test.manc', test10, seg4.
            // Unfortunatelly this bug continues after deletion: 220678
            // We shouldn't attend to the problem, if custom TO is loaded
            // (needed for 221803) because there is no support, once TO is
            // again copied to FO. (VBR Case 221913)
            //
            // The problem is, that debuginfo is ok for FO and TO, but not
            // for RLO, which is used for BIE TO in fact and RLO works with
            // FO, so here we change it to right TO for RLO.
            // (It would be better to change just RLO, but won't work, see
            // r216038).
            if (son.FirstTabOperandToLoad && !ShouldGenTabOp(son, frag))
            {
                // TryGetConnection can leave oCon null, so both the connection and its wire are
                // checked before the RLO debug info is replaced.
                IFLDPartConnection oCon;
                current.Part.AccessHelper.TryGetConnection(pn, out oCon);
                if (oCon != null && oCon.Wire != null)
                {
                    frag.DebugRlo = frag.DebugLogic.GetRloAtTab(oCon.Wire.UId);
                }
            }
        }

        /// <summary>
        /// Similar to the method ParseLeaf. It is supposted to be used to parse connection string.
        /// At the moment the method is usable only in BIE gate.
        /// </summary>
        /// <param name="con">IFLDWire containing FLD logic </param>
        /// <param name="frag">IFLDPlusFragmet with PlusCodeStrem</param>
        protected override void ParseInputCon(IFLDPartConnection con, IFLDPlusFragment frag)
        {
            // Siemens.Automation.WindowsSP1.PG.Family.FlgViewCtrl.FlgViewCtrl.*Family::GenCoil
            PlusGenerator.PlusGenerator.CoilInOnly(con, frag);
        }

        /// <summary>
        /// Coil gate adjust first son. Some gate (e.g. Block coil) mights need to adjust the first
        /// son.
        /// </summary>
        /// <param name="nSon">number of sons</param>
        /// <param name="son">node representing the son of current coil</param>
        /// <param name="iSon">the relation between first and second son</param>
        // Siemens.Automation.WindowsSP1.PG.Family.FlgViewCtrl.FlgViewCtrl.*Family::GenCoil
        protected override void AdjustFirstSon(int nSon, ref IFLDNode son, ref int iSon)
        {
            // With exactly two sons the input is the second (right) son and iSon becomes 1. Any
            // other son count keeps the first son and leaves iSon unchanged.
            if (nSon == 2)
            {
                son = son.Right;
                iSon = 1;
            }
        }

        /// <summary>
        /// The Silverlight counterpart of FlgCoilX::GetChkDiaWireRect().
        /// </summary>
        /// <param name="wire">The wire for which to return OrigFldContentPartsType.</param>
        /// <returns>The OrigFldContentPartsType that corresponds to the given wire.</returns>
        public override OrigFldContentPartsType GetOrigFldPartsType(IFLDWire wire)
        {
            // Change the standart orig FLD type to the wire that starts form the power rail.
            // It is important for consistency check.
            if (wire.AccessHelper.ConnectionCount >= 1 &&
                wire.Connections[0] is IFLDPartConnection &&
                ((IFLDPartConnection)wire.Connections[0]).UId.Name == PinNames.InputPin_1st)
            {
                // Only the first connection is inspected. A wire leaving the first input pin of a
                // Not part is reported as coming out of the negation.
                if (((IFLDPartConnection)wire.Connections[0]).Part.GateFacade.GateType ==
                    GateTypeInternal.Not)
                {
                    return OrigFldContentPartsType.Wire_outOfTheNegation;
                }
                else
                {
                    return OrigFldContentPartsType.Wire_outOfThePart;
                }
            }
            // A wire with no connections, or whose first connection is not on the first input pin
            // of a part, has no original FLD type.
            return OrigFldContentPartsType.None;
        }
    }


    /// <summary>
    /// Coil gate whose son numbers map one-to-one onto family pin numbers.
    /// </summary>
    internal class CoilWithoutOperandBaseGate : CoilBaseGate  
    {
        /// <summary>
        /// Default constructor for coil without operand base gate 
        /// </summary>
        /// <param name="family">family which contains the gate</param>
        /// <param name="type">gate type</param>
        public CoilWithoutOperandBaseGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type)
        {
        }

        /// <summary>
        /// Return number of family pin
        /// </summary>
        /// <param name="sonNumber">son number</param>
        /// <returns>family pin number</returns>
        public override int GetFamilyPinNumber(int sonNumber)
        {
            // Son n maps to family pin n, with no offset.
            return sonNumber;
        }
    }


    /// <summary>
    /// Gate representation for FC coils
    /// ("SETFC" and  "RESETFC" coils)
    /// </summary>
    internal class FcCoilGate : BlockCoilGate
    {
        /// <summary>
        /// Default constructor for SET/RESET FC coil gate
        /// </summary>
        /// <param name="family">family which contains the gate</param>
        /// <param name="type">gate type</param>
        public FcCoilGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type)
        {
        }

        /// <summary>
        /// Return number of sons of FC Coil
        /// </summary>
        /// <param name="size">coil pin size</param>
        /// <param name="partAttributes">part of attributes</param>
        /// <returns>number of sons</returns>
        public override int NumberOfSons(int size, IFLDPartAttributes partAttributes)
        {
            // The son count equals the pin size. The part attributes have no effect on it.
            return size;
        }

        /// <summary>
        /// Return true, if SubNodes are allowed one NOP node type.
        /// </summary>
        /// <returns>Overriden is FC gate, it return false.</returns>
        public override bool AllowedNopSonsForPlus()
        {
            // With false here, CheckNode reports every son of an FC coil that is not a set box
            // node or a connected leaf, including NOP sons.
            return false;
        }
    }


    /// <summary>
    /// Gate representation for GRAPH coils
    /// GraphDrawingLayerCoilGate ("GDL_COIL").
    /// </summary>
    internal class GraphDrawingLayerCoilGate : CoilBaseGate, IFLDGraphDrawingLayerCoilGate
    {
        /// <summary>
        /// Default constructor for graph drawing layer coil gate
        /// </summary>
        /// <param name="family">family which contains the gate</param>
        /// <param name="type">gate type</param>
        public GraphDrawingLayerCoilGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type)
        {
        }

        /// <summary>
        /// Static number of sons
        /// </summary>
        /// <param name="size">pin size</param>
        /// <param name="partAttributes">previously parsed part attributes</param>
        /// <returns>number of sons</returns>
        public override int NumberOfSons(int size, IFLDPartAttributes partAttributes)
        {
            // The son count equals the pin size, whatever the part attributes hold.
            return size;
        }

        /// <summary>
        /// Return number of family pin
        /// </summary>
        /// <param name="sonNumber">son number</param>
        /// <returns>family pin number</returns>
        public override int GetFamilyPinNumber(int sonNumber)
        {
            return sonNumber;
        }

        /// <summary>
        /// Return true, if SubNodes are allowed one NOP node type.
        /// </summary>
        /// <returns>Overriden is GraphDrawingLayerCoilGate gate, it return true.</returns>
        public override bool AllowedNopSonsForPlus()
        {
            // This is the same value as the base default.
            return true;
        }

        /// <summary>
        /// Graph drawing layer coil gate parse body
        /// </summary>
        /// <param name="current">node representing gate</param>
        /// <param name="frag">fragment for plus generation</param>
        protected override void ParseBody(IFLDNode current, IFLDPlusFragment frag)
        {
            // The body is generated for the connection at PlusCompilePin(), not for a pin passed
            // in by the caller.
            PlusGenerator.PlusGenerator.GraphDrawingLayerCoil(
                current.Part.AccessHelper.GetConnection(PlusCompilePin()),
                frag);
        }
    }


    /// <summary>
    /// Graph supervision coil. It keeps all of the graph drawing layer coil's checks and pin
    /// mapping, and only the generated body differs.
    /// </summary>
    internal class GraphSupervisonCoilGate : GraphDrawingLayerCoilGate
    {
        /// <summary>
        /// Default constructor for graph supervision coil gate
        /// </summary>
        /// <param name="family">family which contains the gate</param>
        /// <param name="type">gate type</param>
        public GraphSupervisonCoilGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type)
        {
        }

        /// <summary>
        /// Graph drawing layer coil gate parse body
        /// </summary>
        /// <param name="current">node representing gate</param>
        /// <param name="frag">fragment for plus generation</param>
        protected override void ParseBody(IFLDNode current, IFLDPlusFragment frag)
        {
          // This generates the operand-only supervision coil in place of the drawing layer coil
          // body.
          PlusGenerator.PlusGenerator.GraphSupervisionCoilOpOnly(
            current.Part.AccessHelper.GetConnection(PlusCompilePin()),
            frag);
        }
    }


    /// <summary>
    /// Gate representation for T_COILX coils
    /// ("SETIB" and  "RESETIB" coils)
    /// </summary>
    internal class IecTimerStartCoilGate : MidlineSuperCoilGate, IFLDIecTimerStartCoilGate
    {
        /// <summary>
        /// Default constructor for SET/RESET IB coil gate
        /// </summary>
        /// <param name="family">family which contains the gate</param>
        /// <param name="type">gate type</param>
        public IecTimerStartCoilGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type)
        {
        }

        /// <summary>
        /// UDT type name for the parameter.
        /// </summary>
        public override string SrcTypeName
        {
            // This is a fixed type name shared by every instance of this gate.
            get { return "time_type"; }
        }
        
        /// <summary>
        /// Create a new PartAttribute.
        /// </summary>
        /// <param name="net">The net where the PartAttributes are located.</param>
        /// <param name="partUID">The uid of the coil gate to connect the parameter to.</param>
        public override IFLDPartAttributes NewPartAttributes(IFLDNet net, int partUID)
        {
            // The attributes are built from the net alone. partUID plays no part in them.
            return GetNewGenericTemplatedPartAttributes(net);
        }
    }
}
