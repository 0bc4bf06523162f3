/*
 * Generates plus statements for contact and coil operand pins and for single-input gates of a
 * diagram net. TriggerCoilOperandOnly emits one statement for an operand pin together with its
 * enable pin. TriggerContactOut reads the contact operand with the operator of the preceding logic
 * gate, links operand and enable debug info to that statement, computes the edge RLO, then stores
 * the result and frees temporaries. UnaryIn either hands the whole part to the instruction
 * compiler or, by gate type, sets up conversions, emits the statement, fixes its operand type
 * slots and links debug operands before the shared En/ENO, status and RLO handling.
 * GetPreGateOperator supplies the operator of a pre-gate and is used by TriggerContactOut; each
 * generator returns silently on null arguments and throws when handed a connection of another pin.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.InternalInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.InternalInterface.IdentManager;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.InternalInterface.IdentManager.Ident;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.InternalInterface.IdentManager.IdentFacade;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.InternalInterface.IdentManager.IdentFacade.Statement;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.InternalInterface.IdentManager.TempIdent;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetType;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Containers;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.PairConverters;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using ParentSpecificStatement=Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ParentSpecificStatement;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.InternalInterface.IdentManager.TempIdent.Native;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface.RealConverters;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using PlusStatementType = Siemens.Welrator.PlcLanguages.BlockLogic.PlusStatementType;
using IPlusStatement = Siemens.Welrator.PlcLanguages.BlockLogic.IPlusStatement;
using IErrorCode = Siemens.Welrator.PlcLanguages.BlockLogic.IErrorCode;
using IMC7plusStatement = Siemens.Welrator.PlcLanguages.BlockLogic.IMC7plusStatement;
using IReference=Siemens.Welrator.PlcLanguages.BlockLogic.IReference;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.InternalInterface.Block;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using GateExtensions=Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateExtensions;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator
{
    internal static partial class PlusGenerator
    {
        /// <summary>
        /// Builds the operator from the connection's command for the fragment type and generates it
        /// with the operand and En pin ids; no debug info or RLO is produced here.
        /// </summary>
        public static void TriggerCoilOperandOnly(IFLDPartConnection con, IFLDPlusFragment frag)
        {
            if (con == null)
                return;

            if (frag == null)
                return;

            // Any pin other than the operand pin is rejected, so callers must pass the operand
            // connection itself.
            if (con.UId.CompareTo(PinID.Get(PinNames.Operand)) != 0)
                throw new PlusGeneratorException("The con parameter does not contain the operand pin.");

            PlusOperator op = (PlusOperator) con.Command(frag.Type);
            frag.Generates(op,
                con, PinID.Get(PinNames.Operand), PinID.Get(PinNames.En));
        }

        /// <summary>
        /// Generates the read of a contact's operand for its Out pin, combined with the logic type
        /// of the preceding gate, and links operand and enable debug data to that one statement.
        /// </summary>
        public static void TriggerContactOut(IFLDPartConnection con, IFLDCodeFragment fragment)
        {
            if (con == null)
                return;

            if (fragment == null)
                return;

            if (con.UId.CompareTo(PinID.Get(PinNames.Out)) != 0)
                throw new PlusGeneratorException("The con parameter does not contain the out pin.");

            // A fragment of another kind makes this cast throw an InvalidCastException.
            IFLDPlusFragment frag = (IFLDPlusFragment) fragment;


            bool andNot = false;
            // The part's own Out connection serves as the pre-gate connection for choosing the
            // operator and for the final Store and temp release.
            IFLDPartConnection preCon = con.Part.AccessHelper.GetConnection(PinNames.Out);
            // GetPreOperatorType sets andNot through the ref argument; it stays false unless the
            // logic type calls for a negated read.
            OperatorLogicType lType = GetPreOperatorType(preCon, ref andNot);

            // Yields PlusOperator.None when the part's gate is not a pre-gate.
            PlusOperator op = GetPreGateOperator(
                preCon,
                lType);

            IFLDWire opWire = con.Part.AccessHelper.GetWire(PinNames.Operand);
            IOperand opVar = opWire.PlusGeneratorWireData().Reference.Operand;
            IIdent opRefIdent = opVar;
            IFLDWire enWire = con.Part.AccessHelper.GetWire(PinNames.En);

            IFLDReference enRef = enWire.PlusGeneratorWireData().Reference;
            IDebugOperand enDOp = frag.DebugInfo.ReadOperand(enRef.Operand);


            // This reference is built from the operand before timer/counter handling and is used
            // directly only in the ConInit branch below.
            IReference ref1 = opRefIdent.ToReference(opWire.GetReverseLookupUId());


            IPlusStatement ps;
            IDebugOperand dOp;
            if (andNot)
            {
                // A negated read of a storage marked ConInit that is not a pointer is generated as
                // a positive read followed by a separate Not, rather than with the negated
                // operator chosen above.
                if (opVar is ISimaticStorage &&
                    ((ISimaticStorage) opVar).ParentSpecificStatement == ParentSpecificStatement.ConInit &&
                    opVar.Type.TypeClass != TypeClass.POINTER)
                {
                    dOp = frag.DebugInfo.ReadOperand(opVar);
                    // op is replaced here, so the edge RLO below is computed from the positive
                    // operator in this branch.
                    op = (con.Part.Gate as IFLDPreGate).GetPositivePlusOperator(lType);
                    ps = frag.Generates(op, con, PinNames.En, ref1);

                    // The Not comes after the read so it inverts the value just loaded.
                    frag.Not(con);
                }
                else
                {
                    // HandleTimerCounterBools may replace the operand ident through the out
                    // parameter; the reference is rebuilt from the result with the same reverse
                    // lookup UId.
                    HandleTimerCounterBools(ref1, out opRefIdent, frag, con);
                    dOp = frag.DebugInfo.ReadOperand(opRefIdent);
                    ps = frag.Generates(op, con, PinNames.En, opRefIdent.ToReference(opWire.GetReverseLookupUId()));
                }
            }
            else
            {
                HandleTimerCounterBools(ref1, out opRefIdent, frag, con);
                dOp = frag.DebugInfo.ReadOperand(opRefIdent);
                ps = frag.Generates(op, con, PinNames.En, opRefIdent.ToReference(opWire.GetReverseLookupUId()));
            }
            // Operand and enable debug operands are both linked to the same real statement, so
            // debug data for either pin points to this read.
            IRealStatement rs = ps.ToRealStatement();
            dOp.LinkInputOperandToRealStatement(rs);
            enDOp.LinkInputOperandToRealStatement(rs);
            enDOp.Attach(enWire);

            // Edge RLO uses the operator actually emitted together with the operand and enable
            // debug operands.
            frag.DebugRlo = frag.PartStatusCalculator.CalculateEdge(op, dOp, enDOp);
            dOp.Attach(con.Part);
            // Temporaries are freed relative to the fragment's last statement, so they stay alive
            // through everything just emitted, including the Not.
            Store(preCon, frag);
            FreePinTempNativeIdents(preCon, frag.LastStatement);
        }

        /// <summary>
        /// Generates code for a single-input gate from its In connection, writing the result to the
        /// part's Out wire; gate-specific conversions and type slots are chosen by the switch
        /// below.
        /// </summary>
        public static void UnaryIn(IFLDPartConnection inCon, IFLDCodeFragment fragment)
        {
            if (inCon == null)
                return;

            if (fragment == null)
                return;

            if (inCon.UId.CompareTo(PinID.Get(PinNames.In)) != 0)
                throw new PlusGeneratorException("The inCon parameter does not contain the in IFLDPartConnection.");

            IFLDPlusFragment iFragment=(IFLDPlusFragment)fragment;
            PlusOperator op = (PlusOperator) inCon.Command(iFragment.Type);
            // baseType is the In pin's hardware type mapped to its base type and is the statement
            // type in most cases.
            TypeClass baseType = HWOperandTypeMapping.HWTypeToBaseType(inCon.Type.TypeClass);
            IFLDPart part = inCon.Part;
            IPlusStatement ps;

            // Parts that are ready for the instruction compiler, when the gate asks for it or
            // TryIc is set, are compiled there in one call; Scatter and Gather skip debug info,
            // other gates pass null, and the early return skips every step below.
            if ((part.Gate.UseInstructionCompiler() || TryIc) && ICCompileHelper.IsReadyForIC(part))
            {
                bool? skipDebugInfo = null;
                if (part.Gate.Type == GateTypeInternal.Scatter || part.Gate.Type == GateTypeInternal.Gather)
                {
                    skipDebugInfo = true;
                }
                CompileWithInstructionCompiler(iFragment, part, part.Connections.Values, skipDebugInfo);
                return;
            }

            IFLDPartConnection outCon = part.AccessHelper.GetConnection(PinNames.Out);

            // Source and destination idents and UIds come from the In and Out wire references; the
            // UIds are reused when building statement references even after the idents are
            // replaced by converted ones.
            IIdent sIdent = inCon.Wire.PlusGeneratorWireData().Reference.Ident;
            IIdent dIdent = outCon.Wire.PlusGeneratorWireData().Reference.Ident;

            int sUId = inCon.Wire.PlusGeneratorWireData().Reference.UId;
            int dUId = outCon.Wire.PlusGeneratorWireData().Reference.UId;

            // Only the S_Conv path sets this, which enables the UDINT to DWORD ENO rule after the
            // switch.
            bool needsEno = false;

            // Gates wrapped in an LREF gate are unwrapped to the inner gate; the typed gate is
            // used only for the RLO calculation at the end.
            IFLDUnaryTypedGate typedGate;
            if (part.Gate is IFLDLREFGate)
            {
                typedGate =
                    (IFLDUnaryTypedGate)(((IFLDLREFGate) part.Gate).InnerGate);
            }
            else
            {
                typedGate = (IFLDUnaryTypedGate)part.Gate;
            }

            // The source debug operand is read before any conversion so conversion callbacks can
            // record into it.
            IConvertibleOperand sourceOperand = iFragment.DebugInfo.ReadInConvertibleOperand(inCon.Wire);
            sourceOperand.SrcOperand.Attach(inCon.Wire);

            IConvertibleOperand destOperand;

            switch (part.Gate.Type)
            {
                // Enco writes an unsigned INT; a dummy input is requested for storage setup
                // whenever the destination ident's type is not INT.
                case GateTypeInternal.Enco:
                    bool needsDummyInput = !(inCon.Net.Dependency.IdentInfo.TypeFromIdent(dIdent) == TypeClass.INT);

                    IImplicitConvertHelper impCHInCon = inCon.GetNewImplicitConvertHelper(iFragment, TypeClass.INT_UNSIGNED);
                    impCHInCon.
                        SetUpStorage(part, outCon.Wire.PlusGeneratorWireData().Reference.Operand, out dIdent,
                        BlockLogicError.CannotConvertContinueAtNextTypeConvert, needsDummyInput);


                    // This overload converts the source from baseType, and the converted ident
                    // replaces sIdent.
                    impCHInCon.
                        ConvertIfNeeded(inCon, sIdent, baseType, BlockLogicError.CannotConvertContinueAtNextTypeConvert,
                        out sIdent, true, sourceOperand.AfterConvertCallback);
                    sourceOperand.FinalizeConvertAndAttachRlo();

                    ps = iFragment.GeneratesWithType(baseType,
                        op, inCon, dIdent.ToReference(dUId), sIdent.ToReference(sUId));
                    // Slot 0 is forced to INT_UNSIGNED and slot 1 to the input base type, matching
                    // the reference order dest then source.
                    ps.Types[0] = TypeClass.INT_UNSIGNED;
                    ps.Types[1] = baseType;
                    IRealStatement psInRealStatement = ps.ToRealStatement();
                    sourceOperand.LinkOperandToRealStatement(psInRealStatement);

                    destOperand = iFragment.DebugInfo.ReadOutConvertibleOperand(outCon.Wire, dIdent);
                    impCHInCon.AfterFunction(outCon, destOperand.AfterConvertCallback);

                    destOperand.FinalizeConvertAndAttachRlo();
                    destOperand.LinkOperandToRealStatement(psInRealStatement);

                    // Only when the helper emitted an output conversion is its source type slot
                    // set to INT_UNSIGNED.
                    if (impCHInCon.OutputConvertStatement != null)
                        impCHInCon.OutputConvertStatement.Types[1] = TypeClass.INT_UNSIGNED;
                    impCHInCon.FreeUsedNatives();

                    break;
                // Len delegates conversion and debug linking to GenUnaryWithConverts with INT on
                // both sides, then fixes the type slots.
                case GateTypeInternal.Len:
                    ps = GenUnaryWithConverts(inCon, iFragment,
                        baseType, part, outCon, TypeClass.INT, TypeClass.INT, sIdent, true, op, sourceOperand,
                        out destOperand, out impCHInCon);
                    ps.Types[0] = TypeClass.INT;
                    ps.Types[1] = baseType;
                    break;
                // Deco converts toward the part's destination type and uses the en-box gate to
                // convert the count input.
                case GateTypeInternal.Deco:
                    TypeClass inConEnoType = part.DestType;
                    impCHInCon = inCon.GetNewImplicitConvertHelper(iFragment, inConEnoType);
                    impCHInCon.SetUpStorage(
                        part, outCon.Wire.PlusGeneratorWireData().Reference.Operand, out dIdent,
                        BlockLogicError.CannotConvertContinueAtNextTypeConvert, true);
                    IIdent cnt;
                    TypeClass cntType;

                    IFLDEnBoxGate enBoxGate;
                    if (inCon.Part.Gate is IFLDLREFGate)
                    {
                        enBoxGate = (IFLDEnBoxGate)((IFLDLREFGate) inCon.Part.Gate).InnerGate;
                    }
                    else
                    {
                        enBoxGate =
                            (IFLDEnBoxGate)inCon.Part.Gate;
                    }
                    cnt = enBoxGate.ConvertCount(inCon, sIdent, impCHInCon, sourceOperand.AfterConvertCallback, out cntType);
                    sourceOperand.FinalizeConvertAndAttachRlo();

                    // The constant 1 has the destination type; the statement takes it and the
                    // converted count as sources, both referenced with the input UId.
                    IIdent one = iFragment.CreateConstantRef(inConEnoType, inCon.Net.Dependency.IdentManager, 1, "");
                    ps = iFragment.GeneratesWithType(inConEnoType, op, inCon, dIdent.ToReference(dUId),
                        one.ToReference(sUId), cnt.ToReference(sUId));
                    // The constant's lifetime ends with this statement, and slot 1 takes the type
                    // reported for the count.
                    ps.AddEndLifetime(one);
                    ps.Types[1] = cntType;

                    psInRealStatement = ps.ToRealStatement();
                    sourceOperand.LinkOperandToRealStatement(psInRealStatement);

                    destOperand = iFragment.DebugInfo.ReadOutConvertibleOperand(outCon.Wire, dIdent);
                    impCHInCon.AfterFunction(outCon, destOperand.AfterConvertCallback);
                    destOperand.FinalizeConvertAndAttachRlo();
                    destOperand.LinkOperandToRealStatement(psInRealStatement);
                    impCHInCon.FreeUsedNatives();
                    break;

                // S_Conv may copy the source into a temp before the explicit conversion and copy
                // the result back afterwards when the unsigned type forms do not match.
                case GateTypeInternal.S_Conv:
                    TypeClass orgType = HWOperandTypeMapping.HWTypeToBaseType(outCon.Type.TypeClass);
                    TypeClass ct;
                    // A DINT input whose instruction-compiler base type is also DINT is treated as
                    // DINT_UNSIGNED; any other input uses the unsigned type of its ident.
                    if (baseType == TypeClass.DINT && 
                        part.Net.Dependency.CompilerUtility.BaseTypeFromIdentForInstructionCompiler(sIdent) == TypeClass.DINT)
                        ct = TypeClass.DINT_UNSIGNED;
                    else
                        ct = inCon.Net.Dependency.IdentInfo.UnsignedTypeFromIdent(sIdent);

                    // conNeeded is true when the unsigned form of the base type differs from ct;
                    // conBackNeeded compares the unsigned form of the Out type with that of the
                    // destination ident.
                    bool conNeeded = inCon.Net.Dependency.IdentInfo.UnsignedTypeFromType(baseType) != ct;
                    bool conBackNeeded = inCon.Net.Dependency.IdentInfo.UnsignedTypeFromType(orgType) != 
                        inCon.Net.Dependency.IdentInfo.UnsignedTypeFromIdent(dIdent);

                    ICompilerTempIdentProvider tempIdents = inCon.Net.TempIdentContainer.
                        GetNewCompilerTempIdentProvider(UseVirtualNatives.Enabled);
                    if (conNeeded)
                    {
                        IIdent tmpDInt = tempIdents.GetTempIdent(baseType);
                        // The source is copied into a temp of the base type, with both type slots
                        // set to the unsigned forms so the copy only reinterprets the value.
                        IPlusStatement ps0 = iFragment.Generates(PlusOperator.A, inCon, tmpDInt, sIdent);
                        ps0.Types[0] = inCon.Net.Dependency.IdentInfo.UnsignedTypeFromType(baseType);
                        ps0.Types[1] = inCon.Net.Dependency.IdentInfo.UnsignedTypeFromIdent(sIdent);
                        // The callback is told of a conversion that cannot fail, so debug info
                        // follows the value into the temp.
                        if (sourceOperand.AfterConvertCallback != null)
                        {
                            var ctc = new ConvertCannotFailPair(new ConvertiblePairDependency(
                                iFragment.IdentInfo,
                                inCon.Net.Dependency.IdentFactoryExtensions),
                                ps0.Types[1],
                                ps0.Types[0]);
                            sourceOperand.AfterConvertCallback(ConvertCallbackData.ForConvert(ctc, sIdent, tmpDInt, ps0));
                        }

                        sIdent = tmpDInt;
                    }
                    // Without a copy-back the explicit conversion writes straight into the
                    // destination ident.
                    IIdent sIn = dIdent;
                    if (conBackNeeded)
                    {
                        sIn = tempIdents.GetTempIdent(orgType);
                    }
                    needsEno = true;
                    TypeClass inCtype = part.DestType;
                    // The explicit convert helper gets a factory for its own temp providers plus
                    // the En/ENO presence and language element ids of both pins.
                    ps = inCon.Net.Dependency.TypeConverterFactory.GetNewExplicitConvertHelper(
                        iFragment.GetNewConvertHelperBaseDependency(() =>
                        inCon.Net.TempIdentContainer.GetNewCompilerTempIdentProvider(UseVirtualNatives.Enabled),
                                inCon.Net.Dependency.CompilerUtility,
                                inCon.Net.Dependency.InstructionInfoManager),
                        iFragment.Compiler, inCtype).
                            ExplicitConvert(baseType, inCtype, sIdent, sIn, part.AccessHelper.HasEnConnection(),
                                part.AccessHelper.HasEnoConnection(), inCon.GetLanguageElementId(),
                                outCon.GetLanguageElementId(), sourceOperand.AfterConvertCallback);

                    // Here the source is finalized without attaching an RLO, unlike the
                    // implicit-conversion paths.
                    sourceOperand.FinalizeConvert();
                    sourceOperand.LinkOperandToRealStatement(ps.ToRealStatement());

                    // Sign-extension statements get INT_UNSIGNED in the third type slot.
                    if (ps.Operation == PlusOperator.OperandSExtDd)
                        ps.Types[2] = TypeClass.INT_UNSIGNED;

                    if (conBackNeeded)
                    {
                        // Copy-back from the temp to the real destination, typed with the unsigned
                        // forms of the destination ident and the Out type.
                        IPlusStatement ps2 = iFragment.Generates(PlusOperator.A, outCon, dIdent, sIn);
                        ps2.Types[0] = inCon.Net.Dependency.IdentInfo.UnsignedTypeFromIdent(dIdent);
                        ps2.Types[1] = inCon.Net.Dependency.IdentInfo.UnsignedTypeFromType(orgType);
                        destOperand = iFragment.DebugInfo.ReadOutConvertibleOperand(outCon.Wire, dIdent);
                        destOperand.LinkOperandToRealStatement(ps2.ToRealStatement());
                        destOperand.FinalizeConvert();
                    }
                    else
                    {
                        // With no copy-back the destination debug operand is the source's, so the
                        // RLO calculation and the final Attach use the same object.
                        destOperand = sourceOperand;
                    }

                    // Temps from both copies are freed after the last statement, which is the
                    // copy-back when one was emitted.
                    tempIdents.FreeUsedNatives(iFragment.LastStatement);
                    break;
                default:
                    // A gate whose type is not S_Conv but whose name matches "s_conv"
                    // case-insensitively is handled as S_Conv.
                    if (inCon.Part.GateName.Equals("s_conv", StringComparison.InvariantCultureIgnoreCase))
                        goto case GateTypeInternal.S_Conv;

                    // Other gates convert implicitly to and from baseType; Inv uses a dedicated
                    // generator.
                    impCHInCon = inCon.GetNewImplicitConvertHelper(iFragment, baseType);
                    impCHInCon.
                        SetUpStorage(part, outCon.Wire.PlusGeneratorWireData().Reference.Operand, out dIdent,
                        BlockLogicError.CannotConvertContinueAtNextTypeConvert, true);

                    impCHInCon.
                        ConvertIfNeeded(inCon, sIdent, BlockLogicError.CannotConvertContinueAtNextTypeConvert,
                            out sIdent, true, sourceOperand.AfterConvertCallback);
                    sourceOperand.FinalizeConvertAndAttachRlo();

                    if (inCon.Part.Gate.Type == GateTypeInternal.Inv)
                    {
                        ps = iFragment.GeneratesINV(baseType,
                                 op, inCon, dIdent.ToReference(dUId), sIdent.ToReference(sUId));
                    }
                    else
                    {
                        ps = iFragment.GeneratesWithType(baseType,
                            op, inCon, dIdent.ToReference(dUId), sIdent.ToReference(sUId));

                    }

                    psInRealStatement = ps.ToRealStatement();
                    sourceOperand.LinkOperandToRealStatement(psInRealStatement);

                    destOperand = iFragment.DebugInfo.ReadOutConvertibleOperand(outCon.Wire, dIdent);
                    impCHInCon.AfterFunction(outCon, destOperand.AfterConvertCallback);

                    destOperand.FinalizeConvertAndAttachRlo();
                    destOperand.LinkOperandToRealStatement(psInRealStatement);
                    impCHInCon.FreeUsedNatives();

                    break;
            }

            // Runs for every non-instruction-compiler path: operand types are converted by the
            // gate facade before En/ENO is checked.
            part.GateFacade.ConvertOperandTypes(ps);
            CheckEnEno(inCon, ps, iFragment);

            // ENO is forced on only for an S_Conv from UDINT to DWORD that does not already have
            // it and does not disable ENO.
            if (needsEno && !ps.Eno && !part.DisableENO && baseType == TypeClass.UDINT &&
                part.DestType == TypeClass.DWORD)
            {
                ps.Eno = true;
            }

            // rloOperand stays null unless the part needs an RLO and the typed gate can compute
            // one; SetStatusAndRlo receives it either way.
            IDebugOperand rloOperand=null;
            if (part.ShouldRloBeCalculated() && typedGate.CanCalculateRlo())
                rloOperand = typedGate.CalculateRlo(iFragment, baseType, sourceOperand, destOperand);

            destOperand.DestOperand.Attach(outCon.Wire);
            part.SetStatusAndRlo(rloOperand, iFragment, ps.Eno);

            // Pin temporaries are freed relative to the main statement ps.
            FreePinTempNativeIdents(inCon, ps);
        }

        /// <summary>
        /// Returns PlusOperator.None for any gate that is not a pre-gate; otherwise the gate picks
        /// the operator for the logic type and the optional type, which defaults to V.
        /// </summary>
        internal static PlusOperator GetPreGateOperator(IFLDPartConnection outCon, OperatorLogicType olt, TypeClass opt=TypeClass.V)
        {
            PlusOperator op = PlusOperator.None;

            if (outCon.Part.Gate is IFLDPreGate)
            {
                op = ((IFLDPreGate) outCon.Part.Gate).GetPlusOperator(olt, opt);
            }

            return op;
        }
    }
}
