/*
 * Generates statements for function-diagram parts that increment or decrement an operand, jump to
 * a label, branch through a jump list, combine bit logic, and report a string's maximum length.
 * Each method receives a part connection and a code fragment, and returns early when either is
 * null. It then checks that the connection is the expected pin, emits statements through the
 * fragment, and attaches debug operands so status display can show the values read and written.
 * Most methods then compute the part's RLO with the fragment's status calculator when the part
 * asks for it, and store status and RLO on the part. LogicIn and LogicOut share state on the part:
 * a first-logic-input flag, and a contact-generated identifier that decides whether the output is
 * written normally or redirected.
 */
using System;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using GateInterface = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Condition = Siemens.Welrator.PlcLanguages.PLInterface.Condition;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
internal static partial class PlusGenerator
{
    /// <summary>
    /// Emits a single in-place increment or decrement on the in-out operand, with a constant 1 as
    /// the second operand. The operator comes from the connection's command for the fragment type,
    /// so the same method serves both INC and DEC.
    /// </summary>
    public static void IncOperandOnly(IFLDPartConnection con, Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPlusFragment frag)
    {
        if (con == null)
            return;

        if (frag == null)
            return;

        // Only the in-out pin carries the operand being changed, so any other pin is rejected.
        if (con.UId.Name != PinNames.Inout1)
        {
            throw new PlusGeneratorException("The parameter con is not the in pin. In method: ReturnOpOnly");
        }
        PlusOperator operator2 = (PlusOperator)con.Command(frag.Type);
        Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass type = con.Part.DestType;
        // The step of 1 is created as a constant of the part's destination type, so the statement
        // works on one type throughout.
        Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent operand1 = frag.CreateConstantRef(type, con.Net.Dependency.IdentManager, 1L, "");

        IFLDReference reference;
        con.Part.AccessHelper.TryGetReference(PinNames.Inout1, out reference);

        // This read captures the source value before the statement; the second read of the same
        // identifier after generation captures the destination value.
        DebugInfo.IDebugOperand inOperand = frag.DebugInfo.ReadOperand(reference.Ident, type).Attach(con.Wire, UIdMeaning.STA_REG_SRC_VAL);

        // The same reference is passed twice because the operand is both read and written.
        IPlusStatement statement = frag.GeneratesWithType(type, operator2, con, reference, reference, operand1);
        // The constant's lifetime ends at this statement, since it has no other use.
        statement.AddEndLifetime(operand1);
        CheckEnEno(con, statement, frag);
        DebugInfo.IRealStatement result = statement.ToRealStatement();
        if (inOperand != null)
        {
            inOperand.LinkInputOperandToRealStatement(result);
        }
        frag.DebugInfo.ReadOperand(reference.Ident, type).Attach(con.Wire, UIdMeaning.STA_REG_DEST_VAL)
            .LinkOutputOperandToRealStatement(result);

        DebugInfo.IDebugOperand rlo = null;
        if (con.Part.ShouldRloBeCalculated())
        {
            // Any operator other than INC is treated as a decrement when computing status.
            if (operator2 == PlusOperator.INC)
            {
                rlo = frag.PartStatusCalculator.CalculateInc(type, inOperand);
            }
            else
            {
                rlo = frag.PartStatusCalculator.CalculateDec(type, inOperand);
            }
        }
        // rlo stays null when the part does not need its RLO computed.
        con.Part.SetStatusAndRlo(rlo, frag);
    }

    /// <summary>
    /// True only for the two floating-point type classes, Real and LReal.
    /// </summary>
    public static bool IsAnyReal(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass ot)
    {
        return ot == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.@Real || ot == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.@LReal;
    }

    /// <summary>
    /// Reports the negation flag of the part's in-out connection, not of con itself, and returns
    /// false when the part has no in-out connection.
    /// </summary>
    public static bool IsOperandNegated(IFLDPartConnection con)
    {
        if (con == null)
        {
            throw new ArgumentNullException(nameof(con));
        }

        bool negated = false;
        IFLDPartConnection inoutCon;

        if (con.Part.AccessHelper.TryGetConnection(PinNames.Inout1, out inoutCon))
        {
            negated = inoutCon.Negated;
        }
        return negated;
    }

    /// <summary>
    /// Generates the master input's coil logic first, so the RLO the jump tests is in place, then
    /// emits the jump itself.
    /// </summary>
    public static void JumpLabel(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
        if (con == null)
            return;

        if (fragment == null)
            return;

        IFLDPlusFragment frag = (IFLDPlusFragment)fragment;
        CoilInOnly(con.Part.AccessHelper.GetConnection(PinNames.SIMATIC__FBD__CONNECTION__MASTER1), frag);
        JumpLabelOnly(con, frag);
    }
    /// <summary>
    /// The jump target is the identifier carried by the label wire. JumpNot parts get a negated
    /// jump and show the negated debug RLO as status, while other gates show the RLO unchanged.
    /// </summary>
    public static void JumpLabelOnly(IFLDPartConnection con, IFLDPlusFragment frag)
    {
        if (con == null)
            return;

        if (frag == null)
            return;

        if (con.UId.Name != PinNames.label1)
        {
            throw new PlusGeneratorException("The parameter con is not the label pin. In method: JumpLabelOnly");
        }

        IPlusStatement op = frag.Generates(PlusOperator.JMP, con, con.Wire.PlusGeneratorWireData().Reference.Ident.ToReference(Extension.PlusGeneratorConnectionExtension.GetLanguageElementId(con)));
        if (con.Part.Gate.Type == GateInterface.GateTypeInternal.JumpNot)
        {
            op.Negated = true;
            frag.PartStatusCalculator.Negate(frag.DebugRlo).Attach(con.Part);
        }
        else
        {
            op.Negated = false;
            frag.DebugRlo.Attach(con.Part);
        }
        // A power-rail master input makes the RLO constantly true, so the jump is emitted
        // unconditional (Cond false); otherwise the jump depends on the RLO.
        bool isbRlo = IsPowerRailConnection(con.Part.AccessHelper.GetConnection(PinNames.SIMATIC__FBD__CONNECTION__MASTER1), frag);
        op.Cond = !isbRlo;
    }
    
    

    /// <summary>
    /// Emits a jump-list statement that picks one of the LBL targets by the k input's value
    /// converted to INT. The statement holds the selector, then the label count, then one operand
    /// per label target.
    /// </summary>
    public static void JumpListK(IFLDPartConnection kCon, IFLDCodeFragment fragment)
    {
        if (kCon == null)
            return;

        if (fragment == null)
            return;

        if (kCon.UId.CompareTo(PinID.Get(PinNames.k)) != 0)
        {
            throw new PlusGeneratorException("The kCon parameter does not contain the k pin.");
        }

        var frag = (IFLDPlusFragment)fragment;
        var part = kCon.Part;
        var op = (PlusOperator)kCon.Command(frag.Type);
        // The cardinality of the first LBL connection gives the number of labels in the list.
        int labelNumber = kCon.Part.AccessHelper.GetConnection(PinNames.LBL, 0).Cardinality;
        var oper = kCon.Wire.PlusGeneratorWireData().Reference.Ident;
        var inVal = frag.DebugInfo.ReadInConvertibleOperand(kCon.Wire);
        inVal.SrcOperand.Attach(kCon.Wire);

        //if we have an enable input, generate a conditional jump around the jump list.
        JumpHelper jmpHlp = null;
        IFLDPartConnection konEna;
        part.AccessHelper.TryGetConnection(PinNames.en, out konEna);

        // A power-rail enable is constantly true, so no guard jump is needed in that case.
        if (konEna != null && !IsPowerRailConnection(konEna, frag))
        {
            jmpHlp = new JumpHelper(kCon.Net.Dependency.IdentManager, frag, kCon.GetLanguageElementId());
            // The guard jump opens here and its label is placed at the end of the method, so the
            // whole list is skipped when enable is false.
            jmpHlp.GenerateJump(true, true, true);
        }

        var convertHelper = kCon.GetNewImplicitConvertHelper(frag, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.@INT);
        // The selector is converted to INT before use, reusing an existing conversion target where
        // possible.
        convertHelper.ConvertIfNeeded(kCon, oper, BlockLogicError.DataTypeError, out oper, reuseExisting: true, inVal.AfterConvertCallback, true);

        var labelCount = frag.CreateConstantRef(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.@INT, kCon.Net.Dependency.IdentManager, labelNumber, "LabelCount");
        IPlusStatement statement = frag.GeneratesWithType(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.@INT, op, kCon, oper.ToReference(kCon.GetLanguageElementId()), labelCount.ToReference(kCon.GetLanguageElementId()));
        statement.AddEndLifetime(labelCount);

        inVal.FinalizeConvert();
        inVal.LinkOperandToRealStatement(statement.ToRealStatement());

        // The label count as a status constant, for comparing with the converted selector.
        var addOperand = frag.PartStatusCalculator.GetConstant<ushort>(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.@INT, (ushort)labelNumber);
        // Status shows the jump taken only when the selector is less than the label count, combined
        // with the incoming RLO.
        var calc = frag.PartStatusCalculator.CalculateCompare(Condition.LessThan, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.@INT, inVal.DestOperand, addOperand).PartStatusValue;
        frag.PartStatusCalculator.And(frag.DebugRlo, calc).Attach(part);

        for (int i = 0; i < labelNumber; i++)
        {
            part.AccessHelper.TryGetConnection(new NumberedPinID(PinNames.LBL, i), out var mn2);
            var oper2 = mn2.Wire.PlusGeneratorWireData().Reference.Ident;
            // Label i goes to operand position i + 2, after the selector and label count; with
            // three labels, LBL0 to LBL2 take positions 2, 3 and 4.
            statement.SetOperand(i + 1 + 1, frag.CreateMc7PlusUid(kCon), oper2);
        }

        // Conversion temporaries are released only after every label operand has been set.
        convertHelper.FreeUsedNatives();

        if (jmpHlp != null)
        {
            // Closes the enable guard opened before the conversion.
            jmpHlp.GenerateLabel();
        }
    }

    /// <summary>
    /// Emits one logic-input statement per not-yet-compiled wire. The gate picks the operator from
    /// whether this is the part's first logic input, the negation flag and the wire's type.
    /// </summary>
    public static void LogicIn(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
        if (con == null)
            return;

        if (fragment == null)
            return;

        if (con.Wire == null)
            return;

        IFLDPlusFragment plusFrag = (IFLDPlusFragment)fragment;
        if (!con.Part.AlreadyCompiled(con.Wire))
        {
            // Clearing the contact-generated identifier makes LogicOut write the output normally,
            // unless the identifier is set again.
            con.Part.NFGeneratedByContact = null;

            // A wire without an operand is treated as Bool.
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass type = con.Wire.PlusGeneratorWireData().Reference.Operand == null
                ? Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.@Bool
                : con.Wire.PlusGeneratorWireData().Reference.Operand.Type.TypeClass;

            bool firstLogicIn = !con.Part.FirstLogicInGenerated;

            PlusOperator operand = con.Part.GateFacade.GetPlusLogicInOperator(firstLogicIn, con.Negated, type);

            // Generate current statement
            IPlusStatement statement = null;

            // The first input starts the logic chain and later inputs combine with it. The flag is
            // set even when no statement is emitted because the wire has no reference, so the next
            // input always combines.
            if (firstLogicIn)
            {
                if (con.Wire.PlusGeneratorWireData().Reference != null)
                {
                    statement = plusFrag.Generates(operand, con, OperandSource.Wire);
                }

                con.Part.FirstLogicInGenerated = true;
            }
            else
            {
                statement = plusFrag.Generates(operand, con, OperandSource.Wire);
            }

            if (statement != null && plusFrag.LogicDebugOperand != null)
            {
                // Tell the debug operand that statement is the statement for this operand
                if (con.Pin.IsInDir)
                {
                    plusFrag.LogicDebugOperand.LinkInputOperandToRealStatement(statement.ToRealStatement());
                }
                else
                {
                    plusFrag.LogicDebugOperand.LinkOutputOperandToRealStatement(statement.ToRealStatement());
                }
            }
        }
    }

    /// <summary>
    /// Writes the part's result to the output wire. If a contact already produced the result
    /// identifier, the output wire's reserved native identifier is released instead and the
    /// reference is redirected to that identifier, without calling StandardOut.
    /// </summary>
    public static void LogicOut(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
        if (con == null)
            return;

        if (fragment == null)
            return;

        if (con.Wire == null)
            return;

        if (con.Part.NFGeneratedByContact == null)
        {
            StandardOut(con, fragment);
        }
        else
        {
            //set the reserved flag of output operand to false
            IFLDReference reference = con.Wire.PlusGeneratorWireData().Reference;
            if (reference != null && reference.Ident is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent outputNativeOperand)
            {
                outputNativeOperand.Reserved = false;
                reference.Ident = con.Part.NFGeneratedByContact;
            }
        }
    }

    /// <summary>
    /// Moves the maximum length of a string to the output
    /// </summary>
    public static void MaxLenIn(IFLDPartConnection inCon, IFLDCodeFragment fragment)
    {
        if (inCon == null)
            return;

        if (fragment == null)
            return;

        // Only the master input connection carries the string operand.
        if (inCon.UId.CompareTo(PinID.Get(PinNames.SIMATIC__FBD__CONNECTION__MASTER1)) != 0)
        {
            throw new PlusGeneratorException("The inCon parameter does not contain the in IFLDPartConnection.");
        }

        var frag = (IFLDPlusFragment)fragment;
        // The input's hardware type class is mapped to its base type, which drives both the gate's
        // output type and the input conversion.
        var actType = inCon.Type.TypeClass.HWTypeToBaseType();
        var part = inCon.Part;

        // When the instruction compiler can handle the part, it compiles all connections and this
        // hand-built path is skipped.
        if (TryIc && ICCompileHelper.IsReadyForIC(part))
        {
            CompileWithInstructionCompiler(frag, part, part.Connections.Values);
            return;
        }

        IFLDPartConnection outCon = part.AccessHelper.GetConnection(PinNames.LEN);
        var inIdent = inCon.Wire.PlusGeneratorWireData().Reference.Ident;

        var readInOperand = frag.DebugInfo.ReadInConvertibleOperand(inCon.Wire);
        readInOperand.SrcOperand.Attach(inCon.Wire);

        DebugInfo.IDebugOperand partLogic = null;
        var gate = part.Gate as GateInterface.IFLDMaxLenGate;

        // The gate chooses the output type from the input type, and the helper converts to it when
        // the LEN wire differs.
        var convertTypeTo = gate.FormalOutputType(actType);
        var convertHelper = inCon.GetNewImplicitConvertHelper(frag, convertTypeTo);

        IIdent convertDestination;
        // Result storage is set up on the LEN wire's operand, which gives the destination of the
        // move.
        convertHelper.SetUpStorage(part, outCon.Wire.PlusGeneratorWireData().Reference.Operand, out convertDestination, BlockLogicError.DataTypeError, true);
        convertHelper.ConvertIfNeeded(inCon, inIdent, actType, BlockLogicError.DataTypeError, out inIdent, reuseExisting: false, readInOperand.AfterConvertCallback, true);
        readInOperand.FinalizeConvertAndAttachRlo();

        var tempIdentProvider = inCon.Net.TempIdentContainer.GetNewCompilerTempIdentProvider(UseVirtualNatives.Enabled);
        IIdent strLenOperand;
        // Builds the length operand that the move reads from, using temporaries that are freed
        // right after the move.
        gate.CreatePointerToStringLen(tempIdentProvider, inCon, frag, actType, inIdent, out strLenOperand);

        IIdent maxLenConvertDest = null;

        // The callback saves the destination of any conversion inside the move for the output
        // debug read, and forwards the data to the input's callback.
        IPlusStatement statement = gate.GenMoveConvert(inCon, frag, actType, strLenOperand, convertDestination.ToReference(outCon.GetLanguageElementId()), (convertData) =>
        {
            maxLenConvertDest = convertData.ConvertDestination;
            readInOperand.AfterConvertCallback?.Invoke(convertData);
        });



        var realStatement = statement.ToRealStatement();
        readInOperand.FinalizeConvert();
        readInOperand.LinkOperandToRealStatement(realStatement);
        tempIdentProvider.FreeUsedNatives(statement);

        // maxLenConvertDest stays null if the move's callback never ran.
        var outReadOperand = frag.DebugInfo.ReadOutConvertibleOperand(outCon.Wire, maxLenConvertDest);
        convertHelper.AfterFunction(outCon, outReadOperand.AfterConvertCallback);
        outReadOperand.FinalizeConvertAndAttachRlo();
        outReadOperand.LinkOperandToRealStatement(realStatement);
        outReadOperand.DestOperand.Attach(outCon.Wire);

        convertHelper.FreeUsedNatives();

        if (part.ShouldRloBeCalculated())
        {
            // Part status is derived from both the input and the output conversion.
            partLogic = frag.PartStatusCalculator.CalculateByConverts(new[] { readInOperand, outReadOperand });
        }
        part.GateFacade.ConvertOperandTypes(statement);
        CheckEnEno(inCon, statement, frag);
        part.SetStatusAndRlo(partLogic, frag, statement.Eno);

        // Pin temporaries are released last, after ENO handling has used the statement.
        FreePinTempNativeIdents(inCon, statement);
    }

    /// <summary>
    /// Forwards to the standard output handling once both arguments are present.
    /// </summary>
    public static void MuxEno(IFLDPartConnection con, IFLDCodeFragment fragment)
    {
        if (con == null)
            return;

        if (fragment == null)
            return;

        StandardOut(con, fragment);
    }
}
