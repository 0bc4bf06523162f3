/*
 * Generates code and debug-RLO bookkeeping for a logic gate node (A, O or X) in the diagram tree.
 * Parse either drives TraverjalnoNia for a node that has a part, or hands off to a lone son.
 * TraverjalnoNia walks the sons in pin order, emitting each son's load or nested code into the
 * fragment. Alongside the code, it folds each son's RLO into an ILogicOperation built by
 * CreateDebugLogicOperation, then produces the gate's output. The walk shares state through
 * frag.DebugRlo, frag.LogicDebugOperand, the part's FirstLogicInGenerated flag and the node's NF
 * compiler bit, so the order of steps inside each branch matters.
 */
using System;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector;
using Siemens.Welrator.Lang.FLDiagram.DOL.Gates.ExtensibleGates;
using Siemens.Welrator.Lang.FLDiagram.DOL.Gates.VariantGates;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using static Siemens.Welrator.Lang.FLDiagram.DOL.Tree.Node;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.LogicGates
{
    internal class LogicGate : ExtensibleGate, IFLDLogicGate, IFLDGate
    {
        public LogicGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type)
        {
            // Both selectors below read family.Type, so a null family is rejected here.
            if (family == null)
            {
                throw new ArgumentNullException("family");
            }

            WireSelector = new WireSelectorWireAndNotWire(family.Type);
            PartSelector = new PartSelectorPartAndNotPart(family.Type);           
        }

        public override IFLDPartAttributes NewPartAttributes(IFLDNet net, int partUID)
        {
            return GetNewGenericTemplatedPartAttributes(net);
        }

        /// <summary>
        /// Negative son numbers denote output pins; zero and positive numbers are inputs.
        /// </summary>
        public override bool IsOutPin(int sonNumber, TargetType targetType)
        {
            return sonNumber < 0;
        }

        public override bool CanHaveNegatedOutput(IFLDPart part)
        {
            return true;
        }

        /// <summary>
        /// With a part, the node generates itself and its sons. Without a part, a first son that
        /// has no right sibling is the only son, and parsing passes straight to it. A part-less
        /// node with several sons generates nothing here.
        /// </summary>
        public override void Parse(IFLDNode current, IFLDPlusFragment frag)
        {
            bool isFirstConnectionLeaf = current.First.Right == null;
            IFLDPart part = current.Part;

            if (part != null)
            {
                IsLastCoilInRung(current.Parent);
                TraverjalnoNia(current, frag, part, true);
            }
            else if (isFirstConnectionLeaf)
            {
                IFLDNode n = current.First;
                n.Gate.Parse(n, frag);
            }
        }

        public override INodeCheck GetSanityCheckForNode(ICheckImplFactory factory)
        {
            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }

            return factory.GetLogicGateChecks();
        }

        private void TraverjalnoNia(IFLDNode current, IFLDPlusFragment frag, IFLDPart part, bool bGenerateSelf)
        {           
            int pinIndex = 0;
            // The operation type follows this gate's Type, and nesting follows whether the parent
            // is an O gate; see CreateDebugLogicOperation.
            ILogicOperation logicOperation = CreateDebugLogicOperation(frag.DebugLogic, IsOr(current.Parent));

            foreach (IFLDNode sonNode in current.GetSonNodes())
            {
                IFLDPartConnection sonConnection;
                // The pin index follows the son's position; pinIndex must advance once per son,
                // including sons that match no branch.
                part.AccessHelper.TryGetConnection(current.PinId(pinIndex), out sonConnection);

                if (sonNode.IsSetLeaf())
                {
                    // Debug info is recorded before the connection generates, so
                    // frag.LogicDebugOperand holds this leaf's operand during generation; it is
                    // cleared again after the branch.
                    GenerateLeafDebugInfo(frag, logicOperation, sonConnection);

                    // FirstLogicInGenerated is set even when ShouldGenTabOp suppresses the load.
                    if (sonNode.FirstTabOperandToLoad)
                    {
                        if (ShouldGenTabOp(sonNode, frag))
                        {
                            sonConnection.Generate(frag);
                        }

                        part.FirstLogicInGenerated = true;
                    }
                    else if (sonNode.IsTabOperand() && ShouldGenTabOp(sonNode, frag))
                    {
                        if (sonNode.LastTabOperandToLoad)
                        {
                            // When an NF is still needed, only pins after the first emit a normal
                            // load. At pin 0 just a negated connection emits A_O followed by NOT
                            // on the tab's ident, and the part is marked as having its first logic
                            // input generated.
                            if (NeedsNF(sonNode) && current.NF == null)
                            {
                                if (pinIndex > 0)
                                {                                    
                                    sonConnection.Generate(frag);
                                }
                                else if (current.Part != null)
                                {
                                    if (sonConnection.Negated)
                                    {
                                        IIdent ident = sonNode.TreeReference.Ident;
                                        frag.Generates(PlusOperator.A_O, sonConnection, ident);
                                        frag.Generates(PlusOperator.NOT, sonConnection, ident);
                                    }
                                    current.Part.FirstLogicInGenerated = true;
                                }
                            }
                            else
                            {                                
                                sonConnection.Generate(frag);
                                // The compiler bit backing the tab is handed back after its last
                                // load so the container can reuse it.
                                sonNode.Tree.Net.TempIdentContainer.ReturnCompilerBit(sonNode.TreeReference.Ident);
                            }
                        }
                        else
                        {                            
                            sonConnection.Generate(frag);
                        }
                    }
                    else
                    {
                        IFLDWire w = sonConnection.Wire;
                        // The wire's reference is filled from the tree only when it has none, so
                        // an existing reference is never overwritten.
                        if (w.PlusGeneratorWireData().Reference == null && sonNode.TreeReference != null)
                        {
                            w.PlusGeneratorWireData().Reference = sonNode.TreeReference.FLDRef;
                        }                        
                        sonConnection.Generate(frag);
                    }
                    frag.LogicDebugOperand = null;
                    // Runs for every leaf son, whichever branch generated it, so the next pin sees
                    // the current NF state.
                    current.StoreNFForNextPin(sonNode, sonConnection, frag, false, pinIndex);
                }
                else if (sonNode.IsSetBox() || sonNode.IsSetNode() || sonNode.IsMidlineCoil())
                {
                    IFLDPreGate preGate = sonNode.Gate as IFLDPreGate;
                    // A pre-gate that overwrites the RLO invalidates any first logic load already
                    // made, so FirstLogicInGenerated is reset before the son parses.
                    bool overwritesRLO = preGate != null && preGate.GenerationOverwritesRLO(sonNode);
                    if (overwritesRLO)
                    {
                        part.FirstLogicInGenerated = false;
                    }
                    bool isPreGateOrContact = preGate != null || sonNode.Gate is VariantContactBaseGate;
                    // Sons that are neither set logic nor pre-gates/contacts get a debug RLO
                    // seeded with true before parsing. At pin 0 the operation's RLO is then taken
                    // from whatever the son's parse left in frag.DebugRlo.
                    bool needsExplicitDebugRlo = !sonNode.IsSetLogic() && !isPreGateOrContact;
                    if (needsExplicitDebugRlo)
                    {
                        frag.DebugRlo = frag.PartStatusCalculator.GetTrue();
                    }
                    sonNode.Gate.Parse(sonNode, frag);
                    if (pinIndex == 0 && needsExplicitDebugRlo)
                    {
                        logicOperation.SetRlo(frag.DebugRlo);
                    }

                    // Both paths fold frag.DebugRlo into the operation, honouring the connection's
                    // negation; the pre-gate path also records the pre-gate's output debug info.
                    if (isPreGateOrContact)
                    {
                        GeneratePreGateDebugInfo(frag, logicOperation, sonNode.Part, sonConnection, frag.DebugRlo);
                    }
                    else
                    {
                        GenerateNonLeafDebugInfo(frag, logicOperation, sonConnection, frag.DebugRlo);
                    }

                    if (current.NFPending)
                    {
                        // With an NF pending, the NF bit is loaded explicitly only when the son
                        // overwrote the RLO or has no logical operators. The operator is the Bool
                        // variant chosen by pin position, so for an AGate pin 0 gives A_O and
                        // later pins give __A_O.
                        if (overwritesRLO || !sonNode.Gate.HasLogicalOperators(sonNode.Part))
                        {
                            PlusOperator operatorCode = GetPlusLogicInOperator(pinIndex == 0, false, TypeClass.Bool);
                            frag.Generates(operatorCode, sonConnection, current.NF);
                        }
                    }
                    else if (pinIndex == 0)
                    {
                        part.FirstLogicInGenerated = true;
                    }

                    // Same bookkeeping as for leaf sons, applied after the nested son has been
                    // parsed.
                    current.StoreNFForNextPin(sonNode, sonConnection, frag, false, pinIndex);
                }

                pinIndex++;
            }

            // The NF bit is returned only after all sons have been processed, since any pin may
            // still load it.
            current.Tree.Net.TempIdentContainer.ReturnCompilerBit(current.NF);

            if (bGenerateSelf)
            {
                // If the fragment holds a read-from-PLC request for this part, the RLO is read
                // from the PLC; otherwise it is computed from the collected operands. The result
                // is attached to the part before the output pin generates, so the output's debug
                // info sees it.
                bool readRloFromPlc = frag.ConsumeReadLogicDebugResultFromPlc(current.Part.UId);                
                frag.DebugRlo = readRloFromPlc ? frag.DebugInfo.ReadRlo() : logicOperation.CalculateResult();               
                frag.DebugRlo.Attach(current.Part);
                IFLDPartConnection output = part.AccessHelper.GetConnection(PinNames.Out);
                output.Generate(frag);
                frag.CreateDebugInfoForConnectedLineOut(output);
            }
        }

        /// <summary>
        /// Only an O parent counts; an X parent leads to a plain, non-nested operation.
        /// </summary>
        private static bool IsOr(IFLDNode node)
        {
            return node.GateType == GateTypeInternal.O;
        }

        /// <summary>
        /// Negation is passed to the operation as a calculation flag instead of negating the
        /// operand itself.
        /// </summary>
        private static void GenerateNonLeafDebugInfo(IFLDPlusFragment frag, ILogicOperation logicOperation,
            IFLDPartConnection input, IDebugOperand rloAfterNonLeaf)
        {
            frag.DebugRlo = logicOperation.AddOperand(rloAfterNonLeaf,
                                                      input.Negated ? CalculationFlags.Negated : CalculationFlags.None);
        }

        private static void GeneratePreGateDebugInfo(IFLDPlusFragment frag, ILogicOperation logicOperation,
            IFLDPart preGate, IFLDPartConnection input, IDebugOperand preGateRlo)
        {
            GenerateNonLeafDebugInfo(frag, logicOperation, input, preGateRlo);
            frag.CreateDebugInfoForPreGateOut(preGate, preGateRlo, frag.DebugRlo);
        }

        private static void GenerateLeafDebugInfo(IFLDPlusFragment frag, ILogicOperation logicOperation,
            IFLDPartConnection input)
        {
            // Tab wires take their RLO from the debug logic by wire UId; other wires read a Bool
            // operand.
            IDebugOperand leafRlo = input.Wire.IsTab()
                                        ? frag.DebugLogic.GetRloAtTab(input.Wire.UId)
                                        : frag.DebugInfo.ReadBoolOperand(input.Wire);
            // Unlike the non-leaf case, negation is applied to the operand value. The operation
            // gets CalculationFlags.None, while LogicDebugOperand and the leaf's debug info keep
            // the unnegated value.
            IDebugOperand operandRlo = leafRlo;

            if (input.Negated)
            {
                operandRlo = frag.PartStatusCalculator.Negate(leafRlo);
            }

            frag.LogicDebugOperand = leafRlo;
            frag.DebugRlo = logicOperation.AddOperand(operandRlo, CalculationFlags.None);
            frag.CreateDebugInfoForLeaf(input, leafRlo);
        }

        /// <summary>
        /// A and O choose nested variants under an O parent; X always uses Xor. Any other gate type
        /// throws ArgumentException naming logicCalculator.
        /// </summary>
        private ILogicOperation CreateDebugLogicOperation(ILogicCalculator logicCalculator, bool parentIsOr)
        {
            switch (Type)
            {
            case GateTypeInternal.A:
                return parentIsOr ? logicCalculator.NestedAnd() : logicCalculator.And();
            case GateTypeInternal.O:
                return parentIsOr ? logicCalculator.NestedOr() : logicCalculator.Or();
            case GateTypeInternal.X:
                return logicCalculator.Xor();
            default:
                throw new ArgumentException(
                    string.Format("Unsupported logic gate type for RLO calculation {0}", Type),
                    "logicCalculator");
            }
        }
    }
}
