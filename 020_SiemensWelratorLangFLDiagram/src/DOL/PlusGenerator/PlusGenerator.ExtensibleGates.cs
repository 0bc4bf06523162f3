/*
 * Generates code for extensible gates, whose IN or OUT pins are numbered and vary in count, into a
 * plus fragment. ExtensibleInputOut builds the output of OUT = IN1 op IN2 op ... It sends
 * concatenation to BinaryIn1, some parts to the instruction compiler, and calculate boxes to
 * CalcPart. Otherwise it emits one statement for two inputs, or a chain that accumulates in an
 * intermediate storage, then links debug operands and sets status and RLO. ExtensibleOutputIn
 * fills numbered OUT pins: moves go to the instruction compiler or GenMoveExtensible, and other
 * gates compute once into a temporary and transfer it to further outputs.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.Metadata;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator
{
    using PinNames = PlcLanguages.BlockLogic.FLDiagram.PinNames;
    using FLDiagram.DOL.PlusGenerator.DebugInfo;

    static partial class PlusGenerator
    {
        /// <summary>
        /// Produces the result on out side of extensible gates which have an out connection of Name OUT = In1 OP In2 OP ...
        /// With more than two inputs the result is accumulated in an intermediate storage, one instruction per input.
        /// </summary>
        public static void ExtensibleInputOut(IFLDPartConnection outCon, IFLDCodeFragment fragment)
        {
            // A null connection or fragment produces no code and no error.
            if (outCon == null) return;
            if (fragment == null) return;
            IFLDPart part = outCon.Part;

            // OUT = IN1 * IN2 supports * as well as comparison !!
            if (part.GateFacade.GateType == GateTypeInternal.Concat)
            {
              // Concatenation is handled entirely by BinaryIn1, so none of the storage, EN/ENO or
              // RLO logic below runs for it.
              BinaryIn1(outCon, fragment);
              return;
            }

            // The cast requires a plus fragment; any other fragment type throws
            // InvalidCastException here.
            IFLDPlusFragment pFrag = (IFLDPlusFragment)fragment;

            // The instruction compiler is used when the gate asks for it or TryIc is set, but only
            // if IsReadyForIC accepts the part; it then receives every connection of the part.
            if ((part.Gate.UseInstructionCompiler() || TryIc) && ICCompileHelper.IsReadyForIC(part))
            {
                CompileWithInstructionCompiler(pFrag, part, part.Connections.Values, null, false);
            }
            else
            {
                // The operator comes from the output connection for this fragment type, and
                // baseType, derived from the output's hardware type, is the type of every
                // statement generated below.
                PlusOperator op = (PlusOperator)outCon.Command(pFrag.Type);
                TypeClass baseType = HWOperandTypeMapping.HWTypeToBaseType(outCon.Type.TypeClass);

                // The cast yields null for gates that are not extensible binary gates; a null gate
                // disables operationCanFail and the RLO calculation at the end.
                var gate = part.Gate as IFLDExtensibleBinaryGate;
                /// IFLDCalcBoxGate is a subtype of IFLDExtensibleBinaryGate!
                if (gate is IFLDCalcBoxGate)
                {
                    ((CalcPart)outCon.Part).Generate(pFrag);
                    // CalcPart generates the calculate box itself; the cast requires the part to
                    // be a CalcPart.
                    return;
                }
                /// to support CALCULATE in LREF we have to check if the inner gate is an IFLDExtensibleBinaryGate
                var lref = part.Gate as IFLDLREFGate;
                if (lref != null)
                {
                    // For an LREF wrapper the inner gate replaces the outer one; if the inner gate
                    // is not an extensible binary gate, gate becomes null.
                    gate = lref.InnerGate as IFLDExtensibleBinaryGate;
                }

                // IN1, IN2 and OUT are read unconditionally, so their wires must exist before this
                // generator is called.
                IFLDPartConnection in1 = part.AccessHelper.GetConnection(PinNames.IN, 1);
                IFLDWire in1Wire = in1.Wire;
                IFLDPartConnection in2 = part.AccessHelper.GetConnection(PinNames.IN, 2);
                IFLDWire in2Wire = in2.Wire;
                IFLDWire outW = part.AccessHelper.GetWire(PinNames.OUT);

                IImplicitConvertHelper convertHelper = PlusGeneratorConnectionExtension.GetNewImplicitConvertHelper(outCon, pFrag, baseType);
                IIdent tempId;

                // The OUT wire's operand is the final destination that SetUpStorage uses to choose
                // tempId.
                IOperand destIdentOperand = outW.PlusGeneratorWireData().Reference.Operand;
                IFLDPartConnection enCon = part.AccessHelper.GetConnection(PinNames.EN);
                IFLDPartConnection eno = part.AccessHelper.GetConnection(PinNames.ENO);
                IPlusStatement resStatement;
                // The cardinality of IN1 is the number of inputs and chooses the branch: with 4
                // inputs the code emits out1 = IN1 op IN2, out1 = out1 op IN3, then tempId = out1
                // op IN4.
                int cardinality = in1.Cardinality;
                IFLDWire enWire;
                part.AccessHelper.TryGetWire(PinNames.EN, out enWire);
                IFLDWire enoWire;
                part.AccessHelper.TryGetWire(PinNames.ENO, out enoWire);
                // EN counts as able to fail only if its wire exists, has at least two connections
                // and lies on a code layer.
                bool enCanFail = enWire != null && enWire.AccessHelper.ConnectionCount >= 2 && enCon.Wire.Layer.IsLayerCode;
                // ENO uses the same test, and in addition the part must not have ENO disabled.
                bool enoCanFail = !part.DisableENO && enoWire != null && enoWire.AccessHelper.ConnectionCount >= 2 && eno.Wire.Layer.IsLayerCode;

                bool operationCanFail = gate != null && gate.OperationCanFail();

                // Collects the input operands in pin order so CalculateRlo can see every input
                // after code generation.
                List<IConvertibleOperand> operandsForRloCalculation = new List<IConvertibleOperand>(cardinality);
                IConvertibleOperand destOperand;
                // Two inputs need no intermediate storage: one statement writes straight into
                // tempId.
                if (cardinality <= 2)
                {
                    IIdent in1l = in1Wire.PlusGeneratorWireData().Reference.Ident;
                    IIdent in2l = in2Wire.PlusGeneratorWireData().Reference.Ident;

                    convertHelper.SetUpStorage(part, destIdentOperand, out tempId, BlockLogicError.TRY_ELEMENT_ENO, true);

                    IConvertibleOperand in1ConOp = pFrag.DebugInfo.ReadInConvertibleOperand(in1Wire);
                    in1ConOp.SrcOperand.Attach(in1Wire);
                    IConvertibleOperand in2ConOp = pFrag.DebugInfo.ReadInConvertibleOperand(in2Wire);
                    in2ConOp.SrcOperand.Attach(in2Wire);
                    // The value returned for IN1 decides the flag passed when converting IN2,
                    // which is true only if that value is null.
                    var add1RequiresNextStatement = convertHelper.ConvertIfNeeded(in1, in1l, BlockLogicError.ALLOWED, out in1l, true, in1ConOp.AfterConvertCallback, true);
                    convertHelper.ConvertIfNeeded(in2, in2l, BlockLogicError.ALLOWED, out in2l, add1RequiresNextStatement == null, in2ConOp.AfterConvertCallback, true);
                    // Conversions are finalized only after both inputs are converted, in the same
                    // order as they were converted.
                    in1ConOp.FinalizeConvertAndAttachRlo();
                    in2ConOp.FinalizeConvertAndAttachRlo();

                    operandsForRloCalculation.Add(in1ConOp);
                    operandsForRloCalculation.Add(in2ConOp);

                    // now generate the instructions !!
                    resStatement = pFrag.GeneratesWithType(baseType, op, outCon,
                                    tempId.ToReference(outW.GetReverseLookupUId()),
                                    in1l.ToReference(in1Wire.GetReverseLookupUId()),
                                    in2l.ToReference(in2Wire.GetReverseLookupUId())
                                    );

                    {
                        // The real statement is the anchor that each input and the destination
                        // operand link to for debug information.
                        IRealStatement realStatement = resStatement.ToRealStatement();

                        in1ConOp.LinkOperandToRealStatement(realStatement);
                        in2ConOp.LinkOperandToRealStatement(realStatement);

                        // The destination operand is read for tempId only after the statement
                        // exists, so it can be linked to it.
                        destOperand = pFrag.DebugInfo.ReadOutConvertibleOperand(outW, tempId);
                        convertHelper.AfterFunction(outCon, destOperand.AfterConvertCallback);
                        destOperand.FinalizeConvertAndAttachRlo();
                        destOperand.LinkOperandToRealStatement(realStatement);
                    }

                    // Only this two-input path uses CheckEnEno; the chained path below sets the
                    // condition and ENO on each statement itself.
                    CheckEnEno(outCon, resStatement, pFrag);
                }
                else
                {
                    // Both idents stay null unless ENO and the operation can both fail; a null
                    // enoPinId turns off the ENO flag on the intermediate statements.
                    INativeIdent enoId = null, enoPinId = null;

                    if (enoCanFail && operationCanFail)
                    {
                        // The EN state is stored in a temporary boolean unless EN comes from the
                        // power rail.
                        if (!IsPowerRailWire(enWire, pFrag))
                        {
                            enoId = GetPinTempNativeIdent(outCon, TypeClass.BOOL);
                            pFrag.Generates(PlusOperator.Store, outCon, enoId.ToReference(enCon.GetLanguageElementId()));
                        }
                        enoPinId = GetPinTempNativeIdent(outCon, TypeClass.BOOL);
                    }

                    convertHelper.SetUpStorage(enCanFail, enoCanFail, enoId, enoPinId, destIdentOperand, out tempId, BlockLogicError.TRY_ELEMENT_ENO, part);

                    // out1 is the intermediate storage that accumulates the result across the
                    // chained statements.
                    IIdent out1 = convertHelper.GetOutputStorage();
                    IIdent in1LP = in1Wire.PlusGeneratorWireData().Reference.Ident;
                    IIdent firstInLP = in2Wire.PlusGeneratorWireData().Reference.Ident;

                    IConvertibleOperand in1Con = pFrag.DebugInfo.ReadInConvertibleOperand(in1Wire);
                    in1Con.SrcOperand.Attach(in1Wire);
                    IConvertibleOperand inFirstCon = pFrag.DebugInfo.ReadInConvertibleOperand(in2Wire);
                    inFirstCon.SrcOperand.Attach(in2Wire);

                    // Same conversion pairing as the two-input case: the value returned for IN1
                    // decides the flag passed when converting IN2.
                    var addFirstRequiresNextStatement = convertHelper.ConvertIfNeeded(in1, in1LP, BlockLogicError.ALLOWED, out in1LP, true, in1Con.AfterConvertCallback, true);
                    convertHelper.ConvertIfNeeded(in2, firstInLP, BlockLogicError.ALLOWED, out firstInLP, addFirstRequiresNextStatement == null, inFirstCon.AfterConvertCallback, true);
                    in1Con.FinalizeConvertAndAttachRlo();
                    inFirstCon.FinalizeConvertAndAttachRlo();

                    operandsForRloCalculation.Add(in1Con);
                    operandsForRloCalculation.Add(inFirstCon);

                    // now generate the instructions !!
                    resStatement = pFrag.GeneratesWithType(baseType, op, outCon,
                                    out1.ToReference(outCon.GetLanguageElementId()),
                                    in1LP.ToReference(in1Wire.GetReverseLookupUId()),
                                    firstInLP.ToReference(in2Wire.GetReverseLookupUId())
                                    );

                    // Each chained statement is conditioned on the EN wire, and ENO is stored and
                    // EN restored after it.
                    SetCondFromWire(resStatement, enWire, pFrag);
                    resStatement.Eno = enoPinId != null;
                    convertHelper.StoreEnoRestoreEn(true, outCon.GetLanguageElementId());
                    IRealStatement realStatement1 = resStatement.ToRealStatement();

                    in1Con.LinkOperandToRealStatement(realStatement1);
                    inFirstCon.LinkOperandToRealStatement(realStatement1);

                    // now iterate the inputs..
                    IConvertibleOperand operand;
                    // The loop covers inputs 3 to cardinality-1; the last input is handled after
                    // it so that it writes into tempId. With 3 inputs the loop does not run.
                    for (int i = 3; i < cardinality; i++)
                    {
                        in1 = part.AccessHelper.GetConnection(PinNames.IN, i);
                        in1Wire = in1.Wire;
                        in1LP = in1Wire.PlusGeneratorWireData().Reference.Ident;

                        operand = pFrag.DebugInfo.ReadInConvertibleOperand(in1Wire);
                        operand.SrcOperand.Attach(in1Wire);

                        convertHelper.ConvertIfNeeded(in1, in1LP, BlockLogicError.ALLOWED, out in1LP, 1, operand.AfterConvertCallback);

                        operand.FinalizeConvertAndAttachRlo();

                        operandsForRloCalculation.Add(operand);

                        // out1 is both destination and first source, so each input is combined
                        // into the running result.
                        resStatement = pFrag.GeneratesWithType(baseType, op, outCon,
                            out1.ToReference(outCon.GetLanguageElementId()),
                            out1.ToReference(outCon.GetLanguageElementId()),
                            in1LP.ToReference(in1Wire.GetReverseLookupUId())
                            );

                        SetCondFromWire(resStatement, enWire, pFrag);
                        resStatement.Eno = enoPinId != null;
                        convertHelper.StoreEnoRestoreEn(true, outCon.GetLanguageElementId());
                        IRealStatement realStatement = resStatement.ToRealStatement();

                        operand.LinkOperandToRealStatement(realStatement);
                    }

                    // final statement
                    in1 = part.AccessHelper.GetConnection(PinNames.IN, cardinality);
                    in1Wire = in1.Wire;
                    in1LP = in1Wire.PlusGeneratorWireData().Reference.Ident;
                    operand = pFrag.DebugInfo.ReadInConvertibleOperand(in1Wire);
                    operand.SrcOperand.Attach(in1Wire);

                    convertHelper.ConvertIfNeeded(in1, in1LP, BlockLogicError.ALLOWED, out in1LP, 1, operand.AfterConvertCallback);

                    operand.FinalizeConvertAndAttachRlo();
                    operandsForRloCalculation.Add(operand);

                    // The final statement moves the result from out1 into tempId, the destination
                    // chosen by SetUpStorage.
                    resStatement = pFrag.GeneratesWithType(baseType, op, outCon,
                        tempId.ToReference(outW.GetReverseLookupUId()),
                        out1.ToReference(outCon.GetLanguageElementId()),
                        in1LP.ToReference(in1Wire.GetReverseLookupUId())
                        );

                    SetCondFromWire(resStatement, enWire, pFrag);
                    // Unlike the earlier chained statements, ENO here follows enoCanFail directly
                    // and no StoreEnoRestoreEn follows.
                    resStatement.Eno = enoCanFail;
                    IRealStatement realStatement0 = resStatement.ToRealStatement();

                    operand.LinkOperandToRealStatement(realStatement0);

                    destOperand = pFrag.DebugInfo.ReadOutConvertibleOperand(outW, tempId);
                    convertHelper.AfterFunction(outCon, destOperand.AfterConvertCallback);
                    destOperand.FinalizeConvertAndAttachRlo();
                    destOperand.LinkOperandToRealStatement(realStatement0);
                }

                // bring resStatement to the correct type
                resStatement = pFrag.LastStatement;

                // free the used pin native idents
                FreePinTempNativeIdents(outCon, resStatement);
                // Pin temporaries are released first, against the last statement of the fragment,
                // then the helper's own native idents.
                convertHelper.FreeUsedNatives();

                // The destination operand is attached to the output wire whichever branch produced
                // it.
                destOperand.DestOperand.Attach(outCon.Wire);
                {
                    IDebugOperand calculator = null;
                    // The RLO is calculated only when the part requires it and the gate supports
                    // it for this operator; otherwise a null calculator is passed on.
                    if (part.ShouldRloBeCalculated() && gate != null && gate.CanCalculateRlo(op))
                    {
                        calculator = gate.CalculateRlo(pFrag.PartStatusCalculator, op, baseType, destOperand, operandsForRloCalculation);
                    }
                    part.SetStatusAndRlo(calculator, pFrag, enoCanFail);
                }
            }
        }

        /// <summary>
        /// Handles the OUT parameters of extensible gates.
        /// For a MOVE the outputs are generated by the move generation or the instruction compiler,
        /// for other gates one instruction per output is generated depending on the cardinality.
        /// </summary>
        public static void ExtensibleOutputIn(IFLDPartConnection con, IFLDCodeFragment fragment)
        {
            if (con == null) return;
            if (fragment == null) return;
            // The cast requires a plus fragment; any other fragment type throws
            // InvalidCastException.
            IFLDPlusFragment plusFragment = (IFLDPlusFragment)fragment;
            IFLDPart part = con.Part;
            // OUT1 provides both the type and the number of outputs.
            IFLDPartConnection in1 = part.AccessHelper.GetConnection(PinNames.OUT, 1);

            TypeClass baseType = HWOperandTypeMapping.HWTypeToBaseType(in1.Type.TypeClass);
            // If the pin type maps to UNKNOWN, the base type falls back to the type of the wire's
            // ident, but only when the wire has a reference; otherwise it stays UNKNOWN.
            if (baseType == TypeClass.UNKNOWN && con.Wire.PlusGeneratorWireData().Reference != null)
            {
                baseType = con.Net.Dependency.IdentInfo.BaseTypeFromIdent(con.Wire.PlusGeneratorWireData().Reference.Ident);
            }

            IPlusStatement resStatement;
            int cardinality = in1.Cardinality;
            PlusOperator op = (PlusOperator)con.Command(plusFragment.Type);
            // Moves take their own path and skip CheckEnEno at the end.
            if (con.Part.GateFacade.GateType == GateTypeInternal.Move)
            {
                // Take care that we do not erroneously create references to code container's local variables
                if (IsMoveOfReferences(con, in1) ||
                    TryIc && ICCompileHelper.IsReadyForIC(part)
                    )
                {
                    // If ENO is connected and enabled but EN is not connected, an Assign on the EN
                    // connection is generated before compiling.
                    if (!part.AccessHelper.HasEnConnection() && !part.DisableENO && part.AccessHelper.HasEnoConnection())
                    {
                        IFLDPartConnection enPartConnection = part.AccessHelper.GetConnection(PinNames.EN);
                        plusFragment.Generates(PlusOperator.Assign, enPartConnection);
                    }
                    // use IC
                    CompileWithInstructionCompiler(plusFragment, part, part.Connections.Values, false, true);
                    // The debug RLO is attached to the part here because the early return skips
                    // the later handling.
                    plusFragment.DebugRlo.Attach(part);
                    return;
                }

                // Moves that are neither reference moves nor ready for the instruction compiler
                // use GenMoveExtensible.
                resStatement = GenMoveExtensible(con, plusFragment, cardinality, baseType);
            }
            else
            {
                // For several outputs, the operation runs once into a temporary that is then
                // copied out.
                if (1 < cardinality)
                {
                    /* multiple outputs */
                    INativeIdent tmpId = plusFragment.GetNativeIdent(con, baseType);
                    // The result is computed once from IN into tmpId; with 3 outputs the loop then
                    // transfers tmpId to OUT2 and OUT3.
                    resStatement = plusFragment.GeneratesWithType(
                        baseType,
                        op,
                        con,
                        tmpId, PinID.Get(PinNames.IN)
                        );
                    for (int num = 2; num <= cardinality; num++)
                    {
                        IFLDWire in1Wire = con.Part.AccessHelper.GetWire(PinNames.OUT, num);
                        // The target reference uses the wire's reverse-lookup id, with the wire's
                        // ident as operand.
                        IReference outRef = new Reference(in1Wire.GetReverseLookupUId());
                        outRef.Operand = in1Wire.PlusGeneratorWireData().Reference.Ident;

                        resStatement = plusFragment.GeneratesWithType(
                            baseType,
                            PlusOperator.Transfer, // Move_D = :T DWORD
                            con,
                            outRef,
                            tmpId
                            );
                    }
                    // tmpId is released against the last transfer statement, after which it can no
                    // longer be used.
                    plusFragment.ReleaseNativeIdent(tmpId, resStatement);
                }
                else
                {
                    // With one output the operator writes from IN directly into OUT1, with no
                    // temporary.
                    resStatement = plusFragment.GeneratesWithType(
                        baseType,
                        op,
                        con,
                        new NumberedPinID(PinNames.OUT, 1),
                        PinNames.IN
                        );
                }
            }
            if (con.Part.GateFacade.GateType != GateTypeInternal.Move)
            {
                // EN/ENO handling for non-move gates is applied to the last statement that was
                // generated.
                CheckEnEno(con, resStatement, plusFragment);
            }
        }
    }
}
