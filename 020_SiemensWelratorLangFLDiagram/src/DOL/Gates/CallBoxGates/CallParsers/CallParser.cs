/*
 * Generates the code for a call box part in a network: the EN input logic, the parameters, the
 * call itself and the output. The steps run in a fixed order. EN logic is evaluated first. When
 * some parameter needs its own statements before the call, the EN result is saved to a temporary,
 * the parameters are handled, and the saved result is restored just before the call. The virtual
 * Sons, GetInputNode and FirstFormalParam give the position of the EN input and the parameters
 * among the node's children, so derived parsers change only that layout. Temporaries from the
 * gate's provider are freed after the output is generated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.DOL;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.ExtensionClasses;
using Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CallBoxGates.InvokementParsers;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using static Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.Reference;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CallBoxGates.CallParsers
{
    /// <summary>
    /// Undocumented class CallParser.
    /// </summary>
    internal partial class CallParser : IFLDCallParser
    {
        /// <summary>
        /// Undocumented readonly data member Gate.
        /// </summary>
        protected readonly IFLDCallBoxGate m_Gate;

        /// <summary>
        /// Undocumented method CallParser.CallParser.
        /// </summary>
        /// <param name="gate"></param>
        public CallParser(IFLDCallBoxGate gate)
        {
            // A null gate is rejected at once, so m_Gate is never null in the other methods.
            m_Gate = gate ?? throw new ArgumentNullException("gate");
        }

        /// <summary>
        /// Undocumented method CallParser.Parse.
        /// </summary>
        /// <param name="current"></param>
        /// <param name="frag"></param>
        public void Parse(IFLDNode current, IFLDPlusFragment frag)
        {
            ZIOrderParseCall(current, frag);
        }

        /// <summary>
        /// Undocumented method CallParser.ZIOrderParseCall.
        /// </summary>
        /// <param name="current"></param>
        /// <param name="frag"></param>
        private void ZIOrderParseCall(IFLDNode current, IFLDPlusFragment frag)
        {
            // The provider is asked for the net of the node's tree, and every temporary it hands
            // out is freed against the fragment's last statement at the end of this method.
            var atTemp = Gate.GetNewCompilerTempIdentProvider(current.Tree.Net);

            // In the base layout this is the third child, the node that drives EN.
            var son = GetInputNode(current);
            // conEN is left null when no EN connection is found; the negation check after the
            // parameters uses null-conditional access for that case.
            current.Part.AccessHelper.TryGetConnection(PinNames.EN, out var conEN);
            IIdent atStest = null;
            // conOffset is the index of the first parameter connection: 2 when EN exists, 0
            // otherwise.
            bool bHasEN = CheckIECStarEN(current, out var conOffset);

            // The flag ends up true only when the EN side has been handled and some parameter
            // needs preprocessing; it then controls saving and restoring the EN result around
            // ParseParams.
            bool bParsedENLogic = false;
            IDebugOperand debugRloForOutput;
            if (bHasEN)
            {
                bool? bPades = null;
                // For an EN wire with more than two connections the preprocessing check runs
                // first, and if it is true the EN logic is not parsed here.
                if (conEN.Wire.Connections.Count > 2)
                {
                    bPades = ParameterRequiresPreprocessing(current, son, conOffset);
                    if (bPades.Value)
                    {
                        bParsedENLogic = true;
                    }
                }

                if (!bParsedENLogic)
                {
                    // Example: with an EN wire of two connections bPades stays null; if the EN
                    // logic is parsed, the flag is replaced by the preprocessing result, so it
                    // stays true only when both hold.
                    bParsedENLogic = ParseENLogic(frag, son, conEN);

                    if (bParsedENLogic)
                    {
                        // A result already computed for a wire with more than two connections is
                        // reused; a false one keeps the flag false even though EN logic was
                        // parsed.
                        bParsedENLogic = bPades ?? ParameterRequiresPreprocessing(current, son, conOffset);
                    }
                }
            }

            // The debug RLO after the EN logic is kept because ParseParams overwrites
            // frag.DebugRlo for each BOOL input; it is put back just before the call.
            debugRloForOutput = frag.DebugRlo;

            if (bParsedENLogic)
            {
                // The EN result is stored in atStest so the parameter statements can be generated
                // in between.
                atStest = current.Gate.StoreResultInNF(frag, conEN, atTemp);
            }
                            
            // FirstFormalParam gives the node of the first parameter, and bHasEN and conOffset let
            // ParseParams pair each parameter node with its connection.
            ParseParams(current, frag, FirstFormalParam(current, bHasEN), bHasEN, conOffset);

            if (bParsedENLogic)
            {
                var plusOpUseNF = PlusOperator.POP;
                // Normally the saved result comes back with POP. For a negated EN wire with more
                // than two connections, the gate instead supplies its logic-in operator for an OR
                // input, negated and typed BOOL.
                if (conEN?.Wire?.Connections != null && conEN.Wire.Connections.Count > 2 && conEN.Negated) {
                    plusOpUseNF = conEN.Part.Gate.GetPlusLogicInOperator(true/*from OR*/,
                        conEN.Negated, TypeClass.BOOL/*BOOL for IECStarCall only*/);
                }
                // This restore follows all parameter statements and precedes the call.
                frag.Generates(plusOpUseNF, conEN, atStest);
            }            

            frag.DebugRlo = debugRloForOutput;
            GenerateCall(frag, conEN, current.Part.AsCallPart);

            if (current.Part.ShouldGenerateEno(PinNames.ENO))
            {
                // When ENO is generated, the debug RLO is read again after the call instead of
                // keeping the EN value.
                frag.DebugRlo = frag.DebugInfo.ReadRlo();
            }

            if (bHasEN)
            {
                // The output pin is parsed only when the part has EN.
                m_Gate.ParseOutputPin(current, frag, m_Gate.PlusCompileOutPin());
            }

            // Freeing after the last statement keeps the temporaries in use through the call and
            // the output code.
            atTemp.FreeUsedNatives(frag.LastStatement);
        }

        /// <summary>
        /// Returns true as soon as a non-output parameter is not a set leaf, is negated, or is a
        /// BOOL pin whose wire refers to a BOOL64 or DATE_AND_TIME operand; parameters are scanned
        /// from the node after son.
        /// </summary>
        private bool ParameterRequiresPreprocessing(IFLDNode current, IFLDNode son, int conOffset)
        {
            // A part with exactly three connections, or whose third connection is an output pin,
            // needs no check.
            if (current.Part.AccessHelper.ConnectionsCount==3)
                return false;
            if (current.Part.Connections.Values[2].Pin.Dir == PinDirection.OUT)
                return false;

            var bRes = false;
            // Parameter i pairs the i-th node after son with connection conOffset + i; for
            // example, with EN and three parameters, connections 2, 3 and 4 are checked.
            var iNSons = Sons(current);

            var sonparam = son.Right;
            for (int i = 0; i < iNSons; i++)
            {
                var conSonParam = current.Part.Connections.Values[conOffset + i];
                if (conSonParam.Pin.Dir != PinDirection.OUT)
                {
                    if (!sonparam.IsSetLeaf() || conSonParam.Negated )
                    {
                        bRes = true;
                        break;
                    }
                    else
                    {
                        //-|[]----       P: PROOF IF NECESSARY
                        //-|[]---S       SET S bis P
                        //-|[]--RS       RESET S bis P
                        //  S     RESET HAS TO BE DONE FIRST
                        //When a reset uses a wire for source and destination where R is in an inline line and S need no preprocessing
                        //The wire is destination for R and source for S, RESET HAS TO BE DONE FIRST
                        //If R and S are swapped then an extra wire preprocesses the parameter
                        current.Part.AccessHelper.TryGetWire(conSonParam.UId, out IFLDWire conSonParamWire);
                        if (conSonParam.Pin.Type == TypeClass.BOOL && conSonParamWire != null
                            && conSonParamWire.PlusGeneratorWireData().Reference!=null
                            && conSonParamWire.PlusGeneratorWireData().Reference.Operand!=null
                            )
                        {
                            if (conSonParamWire.PlusGeneratorWireData().Reference.Operand.Type.TypeClass ==
                                TypeClass.BOOL64
                                || conSonParamWire.PlusGeneratorWireData().Reference.Operand.Type.TypeClass ==
                                TypeClass.DATE_AND_TIME)//implies to use scratch area x
                            {
                                bRes = true;
                                break;
                            }
                        }

                    }

                }

                // The node advances on every pass, output pins included, so nodes and connections
                // stay paired.
                sonparam = sonparam.Right;
            }
            return bRes;
        }

        private static bool CheckIECStarEN(IFLDNode current, out int conOffset)
        {
            // A part that is not an instruction part, or a null part, always counts as having EN;
            // an instruction part has EN only when its EN flag is set, and a missing value counts
            // as false.
            var inst = current.Part?.AsInstructionPart;
            var bHasEN = inst == null || inst.EN.GetValueOrDefault();
            conOffset = bHasEN ? 2 : 0;
            return bHasEN;
        }

        private bool ParseENLogic(IFLDPlusFragment frag, IFLDNode son, IFLDPartConnection con)
        {
            var bParsedENLogic = false;
            // A son that is not a set leaf is parsed as a whole subtree. A code-relevant leaf
            // loads its input unless it is the first table operand and its gate declines to
            // generate it. Both count as parsed.
            if (!son.IsSetLeaf())
            {
                son.Gate.Parse(son, frag);
                bParsedENLogic = true;
            }
            else if (son.IsCodeRelevant())
            {
                if ((!son.FirstTabOperandToLoad) || (son.Gate.ShouldGenTabOp(son, frag)))
                {
                    PlusGenerator.PlusGenerator.GenerateInputStatement(con, frag);
                }
                bParsedENLogic = true;
            }
            else if (son.Gate.IsPowerRailWire(con.Wire))
            {
                // A power-rail EN only gets debug info and returns false, as does any other leaf,
                // so no EN result is saved or restored for it.
                frag.CreateDebugInfoForPowerrail();
            }
            return bParsedENLogic;
        }

        private static void GenerateCall(IFLDPlusFragment frag, IFLDPartConnection con, IFLDCallPart callPart)
        {
            PlusGenerator.PlusGenerator.CallBoxCallOnly(con, frag, callPart);
        }
        /// <summary>
        /// Walks the parameter nodes rightwards from son, pairing parameter i with connection i +
        /// conOffset and with the wire on pin IN numbered i + 1; BOOL inputs may get statements
        /// before the call, and without EN one BOOL output gets a temporary bit.
        /// </summary>
        private void ParseParams(IFLDNode current, IFLDPlusFragment frag, IFLDNode son, bool bHasEN, int conOffset)
        {
            var iNSons = Sons(current);
            // A count of zero or less, for example a base-layout node with three children,
            // generates nothing.
            if (0 < iNSons)
            {
                //parse all param
                var atStest = new IIdent[iNSons];

                var sonparent = son.Parent;
                // The connections come from the part of son's parent, looked up in the net by its
                // part key.
                var lucon = sonparent.Tree.Net.Parts[sonparent.PartKey].Connections;

                var iInstPin = 0;
                var fbpart = current.Part.AsCallPart;
                var targetType = CompilerSettingsFLD.GetTargetType(current.Tree.Net);
                // This is the gate's line output pin, or IN when the gate returns none; only a
                // formal BOOL output matching it gets a temporary bit below.
                IFLDPartConnectionInternalUId gateOutputPinUID = current.Gate.GetLineOutPin(targetType, current.PartAttributes)?.UId ?? PinID.Get(PinNames.IN);
                for (; iInstPin < atStest.Length; son = son.Right, iInstPin++)
                {
                    var conFormalParam = lucon.Values[iInstPin + conOffset];
                    var formalPin = conFormalParam.Pin;
                    if (formalPin.Type == TypeClass.BOOL && formalPin.IsInDir)
                    {
                        // Each BOOL input resets the debug RLO to true before its own statements.
                        frag.DebugRlo = frag.PartStatusCalculator.GetTrue();
                        // Parameter wires are numbered from 1, so parameter 0 uses IN1.
                        current.Part.AccessHelper.TryGetWire(PinNames.IN, iInstPin + 1, out IFLDWire conIN);
                        if (conIN != null)
                        {
                            // A code-relevant set box, set node or midline coil is parsed here,
                            // after the wire gets a fresh compiler bit reference if it has none.
                            if (son.IsCodeRelevant() && (son.IsSetBox() || son.IsSetNode() || son.IsMidlineCoil()))
                            {
                                if (conIN.PlusGeneratorWireData().Reference == null)
                                {
                                    conIN.PlusGeneratorWireData().Reference =
                                        current.Tree.Net.TempIdentContainer.NewCompilerBitReference(
                                            current.Tree.Net.TempIdentContainer.NextAvailableCompilerBit());
                                }

                                son.Gate.Parse(son, frag);
                            }
                            else if (conIN.PlusGeneratorWireData().Reference != null &&
                                     conIN.PlusGeneratorWireData().Reference.Operand != null &&
                                     (conIN.PlusGeneratorWireData().Reference.Operand.Type.TypeClass ==
                                      TypeClass.BOOL64))
                            {
                                // A wire that already refers to a BOOL64 operand is read with the
                                // 64-bit input operator (the NOT form for a negated connection),
                                // and then an A_BIE statement targets a new compiler bit.
                                IDebugOperand debugOperand = frag.ReadAndCreateDebugInfoForLeaf(conFormalParam);

                                PlusOperator plusOP =
                                    conFormalParam.Negated ? PlusOperator.PP0_IN_NOT_64 : PlusOperator.PP0_IN_64;
                                    IPlusStatement stat = frag.Generates(
                                    plusOP,
                                    conFormalParam,
                                    conIN.PlusGeneratorWireData().Reference.Operand.ToReference(conIN.GetReverseLookupUId())
                                );
                                debugOperand.LinkInputOperandToRealStatement(stat.ToRealStatement());

                                IIdent atStest2 = current.Tree.Net.TempIdentContainer.NextAvailableCompilerBit();
                                frag.Generates(PlusOperator.A_BIE, conFormalParam, atStest2);

                                // For a negated connection the bit becomes NegatedReference and
                                // the wire keeps its operand; otherwise the wire is redirected to
                                // the bit.
                                if (conFormalParam.Negated)
                                {
                                    conFormalParam.NegatedReference = current.Tree.Net.TempIdentContainer.NewCompilerBitReference(atStest2);
                                }
                                else {
                                    conIN.PlusGeneratorWireData().Reference =
                                        current.Tree.Net.TempIdentContainer.NewCompilerBitReference(atStest2);
                                }
                            }
                            else if (conIN.PlusGeneratorWireData().Reference != null &&
                                     conIN.PlusGeneratorWireData().Reference.Operand != null &&
                                     (conIN.PlusGeneratorWireData().Reference.Operand.Type.TypeClass ==
                                      TypeClass.DATE_AND_TIME))
                            {
                                // A DATE_AND_TIME operand takes the same path with SAVE_N_OP or
                                // SAVE_N_OP_N.
                                IDebugOperand debugOperand = frag.ReadAndCreateDebugInfoForLeaf(conFormalParam);

                                PlusOperator plusOP =
                                    conFormalParam.Negated ? PlusOperator.SAVE_N_OP_N : PlusOperator.SAVE_N_OP;
                                IPlusStatement stat = frag.Generates(
                                    plusOP,
                                    conFormalParam,
                                    conIN.PlusGeneratorWireData().Reference.Operand.ToReference(conIN.GetReverseLookupUId())
                                );
                                debugOperand.LinkInputOperandToRealStatement(stat.ToRealStatement());

                                IIdent atStest2 = current.Tree.Net.TempIdentContainer.NextAvailableCompilerBit();
                                frag.Generates(PlusOperator.A_BIE, conFormalParam, atStest2);

                                if (conFormalParam.Negated)
                                {
                                    conFormalParam.NegatedReference = current.Tree.Net.TempIdentContainer.NewCompilerBitReference(atStest2);
                                }
                                else
                                {
                                    conIN.PlusGeneratorWireData().Reference =
                                        current.Tree.Net.TempIdentContainer.NewCompilerBitReference(atStest2);
                                }
                            }
                            else if (conFormalParam.Negated)
                            {
                                // Other negated inputs get POP_N and a fresh bit as
                                // NegatedReference, except INOUT pins and wires without an
                                // operand, which get nothing here.
                                if (formalPin.Dir != PinDirection.INOUT &&
                                    conIN.PlusGeneratorWireData().Reference != null &&
                                    conIN.PlusGeneratorWireData().Reference.Operand != null)
                                {
                                    IDebugOperand debugOperand = frag.ReadAndCreateDebugInfoForLeaf(conFormalParam);

                                    IPlusStatement stat = frag.Generates(PlusOperator.POP_N,
                                        conFormalParam,
                                        conIN.PlusGeneratorWireData().Reference.Operand.ToReference(
                                            conIN.GetReverseLookupUId())
                                        );
                                    debugOperand.LinkInputOperandToRealStatement(stat.ToRealStatement());

                                    IIdent atStest2 = current.Tree.Net.TempIdentContainer.NextAvailableCompilerBit();
                                    frag.Generates(PlusOperator.A_BIE, conFormalParam, atStest2);
                                    conFormalParam.NegatedReference = current.Tree.Net.TempIdentContainer.NewCompilerBitReference(atStest2);
                                }
                            }
                            else
                            {
                                // Remaining BOOL inputs only get debug info as call parameters.
                                frag.CreateDebugInfoForCallParameter(conFormalParam);
                            }
                        }
                    }
                    else if (((!bHasEN) && formalPin.Type == TypeClass.BOOL && formalPin.Dir == PinDirection.OUT))
                    {
                        // Without EN, a BOOL output is handled only when its pin, IN numbered
                        // iInstPin + 1, is the gate's line output pin.
                        IFLDPartConnectionInternalUId preconOutPinUid =
                            new NumberedPinID(PinNames.IN, iInstPin + 1);
                        if ((gateOutputPinUID != null) && (preconOutPinUid.CompareTo(gateOutputPinUID) == 0))
                        {
                            current.Part.AccessHelper.TryGetWire(preconOutPinUid, out var conOutPinWire);
                            // A missing wire is created and connected to the part, so the
                            // reference below has a wire to live on.
                            if (conOutPinWire == null)
                            {
                                conOutPinWire = current.Tree.Net.NetBuilder.CreateWire();
                                fbpart.SetConnection(preconOutPinUid, conOutPinWire);
                            }

                            // A new bit is taken for TempForFormalQOutput every time, but the
                            // wire's reference is set to it only when the wire has none.
                            fbpart.TempForFormalQOutput = current.Tree.Net.TempIdentContainer.NextAvailableCompilerBit();
                            if (conOutPinWire.PlusGeneratorWireData().Reference == null)
                            {
                                conOutPinWire.PlusGeneratorWireData().Reference =
                                    current.Tree.Net.TempIdentContainer.NewCompilerBitReference(
                                        fbpart.TempForFormalQOutput);
                            }
                        }
                    }
                    else
                    {
                        // All other parameters only get debug info as call parameters.
                        frag.CreateDebugInfoForCallParameter(conFormalParam);
                    }
                }
            }
        }

        /// <summary>
        /// Undocumented method CallParser.Sons.
        /// </summary>
        /// <param name="current"></param>
        /// <returns></returns>
        protected virtual int Sons(IFLDNode current) => current.CountSons() - 3;
        /// <summary>
        /// Undocumented method CallParser.GetInputNode.
        /// </summary>
        /// <param name="current"></param>
        /// <returns></returns>
        protected virtual IFLDNode GetInputNode(IFLDNode current) => current.First.Right.Right;

        /// <summary>
        /// Undocumented method CallParser.FirstFormalParam.
        /// </summary>
        /// <param name="current"></param>
        /// <param name="bHasEN"></param>
        /// <returns></returns>
        protected virtual IFLDNode FirstFormalParam(IFLDNode current, bool bHasEN) => current.First.Right.Right.Right;
    }
}
