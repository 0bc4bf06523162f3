/*
 * Generates statements for function-diagram parts: a multiplexer or selector driven by K, a
 * negation, OK and NOT_OK checks, in-range and out-of-range comparisons, and return assignments.
 * Each public entry point does nothing when the connection or fragment is null and casts the
 * fragment to IFLDPlusFragment. It then reads identifiers from the wires' plus-generator data,
 * runs implicit conversions where types differ, and emits a statement through the fragment. Next
 * it links the debug operands to the resulting real statement so that part status and RLO can be
 * calculated. MuxK and RangeOut each create a conversion helper per call and release it with
 * FreeUsedNatives as their last step.
 */
using Siemens.Automation.ObjectFrame.Service;
using Siemens.Automation.Utilities;
using Siemens.Automation.Utilities.Diagnostics;
using Siemens.Welrator.Lang.BlockHandling.Interfaces;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Compiler.BlockCompiler.BlockLogic;
using Siemens.Welrator.Lang.Dependency.DOLExternal;
using Siemens.Welrator.Lang.DI.DOLExternal;
using Siemens.Welrator.Lang.DiagnosticsInfosAndTrace.Diagnostics.SystemVariables.Interfaces;
using Siemens.Welrator.Lang.FLD.TextLad.Internal.Parser.Gates;
using Siemens.Welrator.Lang.FLDiagram.Compiler.Function;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.TypeConversions;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.StatusCalculator;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Instructions;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.LAD.Internal;
using Siemens.Welrator.Lang.Names.Interfaces;
using Siemens.Welrator.Lang.Platform.Interfaces.Symbols;
using Siemens.Welrator.Lang.PLInterface.PLDebug;
using Siemens.Welrator.Lang.ResourceHandling.DOLExternal;
using Siemens.Welrator.Lang.SwTarget.ClientHelper;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagramBlockLogicToken;
using Siemens.Welrator.PlcLanguages.FwResources.Timer;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator
{
    /// <summary>
    /// Contains basic instruction generation methods
    /// </summary>
    internal static partial class PlusGenerator
    {
        /// <summary>
        /// Generates a multiplexer instruction.
        /// The value of K selects which of the IN inputs is copied to the output.
        /// </summary>
        /// <param name="kCon">the connection of the K pin</param>
        public static void MuxK(IFLDPartConnection kCon, IFLDCodeFragment fragment)
        {
            // A null connection or fragment makes the method return without generating anything
            // and without raising an error.
            if (kCon == null || 
                fragment == null)
            {
                return;
            }

            // Only the K connection is accepted here; passing any other pin of the part throws
            // instead of generating code.
            if (kCon.UId.CompareTo(PinID.Get(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.K)) != 0)
            {
                throw new PlusGeneratorException("The kCon parameter does not contain the k pin.");
            }

            // A direct cast, so a fragment that is not an IFLDPlusFragment throws
            // InvalidCastException.
            IFLDPlusFragment plusFragment = (IFLDPlusFragment)fragment;
            IFLDPart part = kCon.Part;

            // When instruction-compiler mode is on and the part qualifies, the whole part is
            // compiled from all its connections and none of the steps below run.
            if (TryIc && 
                ICCompileHelper.IsReadyForIC(part))
            {
                //compile with instruction compiler
                CompileWithInstructionCompiler(plusFragment, part, part.Connections.Values);
                return;
            }

            // In0 and In1 are used only to set up the output storage below; the actual inputs are
            // read by index from the IN pin.
            IFLDPartConnection in0con = part.AccessHelper.GetConnection(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.In0);
            IFLDPartConnection in1con = part.AccessHelper.GetConnection(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.In1);
            // ELSE may be missing or unconnected; the null checks further down decide between SEL
            // and MUX from it.
            IFLDPartConnection elseCon = part.AccessHelper.GetConnection(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.ELSE);
            IFLDPartConnection pinOutCon = part.AccessHelper.GetConnection(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.OUT);

            // The cardinality of the first IN connection gives the number of inputs, e.g.
            // cardinality 3 means IN[0], IN[1] and IN[2] are read.
            IFLDPartConnection inCon = part.AccessHelper.GetConnection(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.IN, 0);

            // The output pin's type is the conversion target for all data inputs and is used for
            // the unordered type of the statement.
            TypeClass inTyp = pinOutCon.Type.TypeClass;
            ushort inCardinality = (ushort)inCon.Cardinality;

            // One converter serves K, ELSE, all IN inputs and the output, so it must stay alive
            // until FreeUsedNatives at the end.
            IImplicitConvertHelper implicitConverter = kCon.GetNewImplicitConvertHelper(plusFragment, inTyp);

            IIdent pinOutIdent = pinOutCon.Wire.PlusGeneratorWireData().Reference.Ident;
            // SetUpStorage can hand back a different output identifier through the out parameter,
            // and that replacement is what the instruction writes to.
            implicitConverter.SetUpStorage(in0con, in1con, pinOutIdent as IOperand, out pinOutIdent, Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.SwTargetTypeNotAllowed, part, true);

            IPlusStatement selStatement = null;
            // The first flag is passed to each conversion and is cleared once a conversion has
            // produced a statement, so later conversions know they are not the first.
            bool first = true;

            IConvertibleOperand kConWire = plusFragment.DebugInfo.ReadInConvertibleOperand(kCon.Wire);
            kConWire.SrcOperand.Attach(kCon.Wire, null);

            //K
            IIdent kIdent = kCon.Wire.PlusGeneratorWireData().Reference.Ident;

            // K is always converted to INT whatever its wire type, matching the INT selector type
            // used for status calculation.
            IPlusStatement tmpStatement = implicitConverter.ConvertIfNeeded(kCon, kIdent, TypeClass.INT, Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.SwTargetTypeNotAllowed, out kIdent, first, kConWire.AfterConvertCallback, true);
            // Finalizing right after conversion attaches the RLO to the converted K operand before
            // the next operand is processed.
            kConWire.FinalizeConvertAndAttachRlo();
            if (tmpStatement != null)
            {
                first = false;
            }

            IIdent pinInIdent = null;
            IConvertibleOperand inConWire = null;

            // The operator comes from the K connection for this fragment type and is only kept if
            // a usable ELSE identifier is found.
            PlusOperator op = (PlusOperator)kCon.Command(plusFragment.Type);

            // ELSE is processed only when it is wired and its wire carries a reference; otherwise
            // pinInIdent stays null.
            if (elseCon != null && elseCon.Wire != null && elseCon.Wire.PlusGeneratorWireData().Reference != null)
            {
                pinInIdent = elseCon.Wire.PlusGeneratorWireData().Reference.Ident;

                if (pinInIdent != null)
                {
                    inConWire = plusFragment.DebugInfo.ReadInConvertibleOperand(elseCon.Wire);
                    inConWire.SrcOperand.Attach(elseCon.Wire, null);

                    selStatement = implicitConverter.ConvertIfNeeded(elseCon, pinInIdent, Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.SwTargetTypeNotAllowed, out pinInIdent, first, inConWire.AfterConvertCallback, true);
                    inConWire.FinalizeConvertAndAttachRlo();

                    if (selStatement != null)
                    {
                        first = false;
                    }
                }
            }

            // Without an ELSE identifier the operator is forced to MUX, so the ELSE operand is
            // later added only in the SEL case.
            if (pinInIdent == null)
            {
                op = PlusOperator.MUX;
            }

            // Both lists are filled in input order so selIns[i] and inWires[i] belong to the same
            // IN pin.
            List<IReference> selIns = new List<IReference>(inCardinality);
            List<IConvertibleOperand> inWires = new List<IConvertibleOperand>(inCardinality);
            // Each IN wire must carry a reference; a wire without one throws on the Ident access.
            for (int i = 0; i < inCardinality; i++)
            {
                IFLDPartConnection inConnection = part.AccessHelper.GetConnection(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.IN, i);
                IFLDWire inWire = inConnection.Wire;
                IIdent inputIdent = inWire.PlusGeneratorWireData().Reference.Ident;

                IConvertibleOperand kWire = plusFragment.DebugInfo.ReadInConvertibleOperand(inWire);
                kWire.SrcOperand.Attach(inWire, null);

                // The check looks at the statement left by the previous conversion (ELSE or the
                // prior input) before it is overwritten below.
                if (selStatement != null)
                {
                    first = false;
                }
                selStatement = implicitConverter.ConvertIfNeeded(inConnection, inputIdent, Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.SwTargetTypeNotAllowed, out inputIdent, first, kWire.AfterConvertCallback, true);
                kWire.FinalizeConvertAndAttachRlo();

                // The converted identifier is stored as a reference so it can be placed as an
                // operand after the instruction exists.
                selIns.Add(inputIdent.ToReference(inWire.GetReverseLookupUId()));
                inWires.Add(kWire);
            }

            // Operands 0 and 1 are K and OUT, taken by Generates, so extra operands start at index
            // 2.
            int operandIndex = 2;

            // create instruction
            selStatement = plusFragment.Generates(op, kCon, kIdent.ToReference(kCon.GetLanguageElementId()), pinOutIdent.ToReference(pinOutCon.GetLanguageElementId()));

            // The output operand is read with the possibly replaced identifier, and AfterFunction
            // registers the conversion back to the wire's type after the instruction.
            IConvertibleOperand convertedPinOutIdent = plusFragment.DebugInfo.ReadOutConvertibleOperand(pinOutCon.Wire, pinOutIdent);
            implicitConverter.AfterFunction(pinOutCon, convertedPinOutIdent.AfterConvertCallback);
            IRealStatement kConvertibleFunctionStatement = selStatement.ToRealStatement();
            convertedPinOutIdent.FinalizeConvertAndAttachRlo();
            convertedPinOutIdent.LinkOperandToRealStatement(kConvertibleFunctionStatement);

            // EN/ENO handling is applied to the new instruction before the output operand is
            // attached to its wire.
            CheckEnEno(kCon, selStatement, plusFragment);

            convertedPinOutIdent.DestOperand.Attach(pinOutCon.Wire);

            // Operand layout example with 3 inputs: SEL uses 2=ELSE, 3=constant 3, 4..6=IN; MUX
            // uses 2=constant 3, 3..5=IN.
            if (op == PlusOperator.SEL)
            {
                plusFragment.AddOperands(selStatement, elseCon, operandIndex++, pinInIdent);
            }

            // create constant operand
            plusFragment.GenerateConstantOperand(kCon, selStatement, operandIndex, inCardinality, TypeClass.INT, OperandWidth.TwoBytes);

            // The constant holding the input count ends its lifetime at this instruction, and the
            // post-increment moves the index to the first input slot.
            selStatement.AddEndLifetime(selStatement.Operands[operandIndex++].Operand);

            // generate input operands and begin lifetime
            for (int i = 0; i < inCardinality; i++)
            {
                IReference selIn = selIns[i];

                // An input whose reference has no operand is skipped without consuming an index,
                // so later inputs move down one slot.
                if (selIn.Operand != null)
                {
                    selStatement.SetOperand(operandIndex++, plusFragment.CreateMc7PlusUid(selIn.UId), selIn.Operand);
                }
            }


            // Type 0 is the unsigned type derived from the K operand and type 1 the unordered type
            // derived from the output type.
            selStatement.Types[0] = inCon.Net.Dependency.IdentInfo.UnsignedTypeFromIdent(selStatement.Operands[0].Operand);
            selStatement.Types[1] = inCon.Net.Dependency.IdentInfo.UnorderedTypeFromType(inTyp);

            // All input debug operands, then K and ELSE, are linked to the same real statement so
            // status calculation sees every operand of this instruction.
            foreach (var item in inWires)
            {
                item.LinkOperandToRealStatement(kConvertibleFunctionStatement);
            }

            kConWire.LinkOperandToRealStatement(kConvertibleFunctionStatement);

            if (inConWire != null)
            {
                inConWire.LinkOperandToRealStatement(kConvertibleFunctionStatement);
            }

            IDebugOperand ret = null;
            // Status is calculated only when the part needs an RLO; otherwise a null status is
            // passed on.
            if (part.ShouldRloBeCalculated())
            {
                ret = plusFragment.PartStatusCalculator.CalculateMux(TypeClass.INT, kConWire, inWires, inConWire, convertedPinOutIdent);
            }

            // The part's status and RLO are set against the instruction's ENO.
            part.SetStatusAndRlo(ret,
                                 plusFragment,
                                 selStatement.Eno);

            //clear the helper object
            implicitConverter.FreeUsedNatives();
        }

        /// <summary>
        /// Generates a Negation instruction. (not)
        /// </summary>
        public static void NegationIn(IFLDPartConnection con, IFLDCodeFragment fragment)
        {
            // A null connection or fragment makes the method return without generating anything.
            if (con == null || 
                fragment == null)
            {
                return;
            }

            IFLDPlusFragment plusFragment = (IFLDPlusFragment)fragment;
            // The input statement is generated first so that Not acts on the RLO it produces.
            GenerateInputStatement(con, plusFragment);
            plusFragment.Not(con);
        }

        /// <summary>
        /// Generates an OK or NOT_OK instruction that checks the operand
        /// and assigns the result to the output.
        /// </summary>
        public static void OKOut(IFLDPartConnection con, IFLDCodeFragment fragment)
        {
            // A null connection or fragment makes the method return without generating anything.
            if (con == null || fragment == null)
            {
                return;
            }

            IFLDPlusFragment plusFragment = (IFLDPlusFragment)fragment;

            // The toggle flag starts false and is handed by reference to GetPreGateOperator
            // together with the OUT connection to choose the operator.
            bool toggle = false;
            IFLDPartConnection statusCon = con.Part.AccessHelper.GetConnection(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.OUT);
            PlusOperator op = GetPreGateOperator(ref toggle, statusCon);


            // The checked value is the operand of the wire on the Operand pin, not a converted
            // identifier.
            IFLDWire inputWire = con.Part.AccessHelper.GetWire(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.Operand);
            IIdent inputIdent = inputWire.PlusGeneratorWireData().Reference.Operand;

            TypeClass inputType = con.Net.Dependency.IdentInfo.TypeFromIdent(inputIdent);
            // CHAR is treated as BYTE and WCHAR as WORD, and the mapped type is used for reading,
            // the statement type and the status calculation.
            if (inputType == TypeClass.CHAR)
            {
                inputType = TypeClass.BYTE;
            }
            if (inputType == TypeClass.WCHAR)
            {
                inputType = TypeClass.WORD;
            }

            IDebugOperand convertableInput = plusFragment.DebugInfo.ReadOperand(inputIdent, inputType).Attach(inputWire, inputType);

            // Types[0] is overwritten with the mapped type so the statement agrees with the debug
            // operand.
            IPlusStatement statement = plusFragment.Generates(op, con, Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.Operand);
            statement.Types[0] = inputType;

            convertableInput.LinkInputOperandToRealStatement(statement.ToRealStatement());

            PartStatusAndRlo result;
            // Only the NOT_OK gate type selects CalculateNOK; every other gate type uses
            // CalculateOK.
            if (con.Part.Gate.Type == GateTypeInternal.NOT_OK)
            {
                result = plusFragment.PartStatusCalculator.CalculateNOK(inputType, convertableInput, statusCon.GetCalculationFlags());
            }
            else
            {
                result = plusFragment.PartStatusCalculator.CalculateOK(inputType, convertableInput, statusCon.GetCalculationFlags());
            }

            // The debug RLO and part status are set from the calculation before Store runs for the
            // OUT connection.
            plusFragment.DebugRlo = result.RloAfterPart;
            result.PartStatusValue.Attach(con.Part);

            Store(statusCon, plusFragment);
        }

        /// <summary>
        /// Generates an in range or out range instruction depending on the gate type <br />
        /// ( [lo] <= input <= [up] ) <br /> OR <br /> ( input < [lo] OR [up] < input )
        /// </summary>
        public static void RangeOut(IFLDPartConnection con, IFLDCodeFragment fragment)
        {
            // A null connection or fragment makes the method return without generating anything.
            if (con == null || fragment == null)
            {
                return;
            }

            IFLDPlusFragment plusFragment = (IFLDPlusFragment)fragment;

            IFLDPart currentPart = con.Part;
            bool toggle = false;

            // For OutRange the toggle starts true, for InRange it stays false, before
            // GetPreGateOperator chooses the operator from it.
            if (currentPart.GateFacade.GateType == GateTypeInternal.OutRange)
            {
                toggle = !toggle;
            }

            IFLDPartConnection statusCon = currentPart.AccessHelper.GetConnection(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.OUT);
            PlusOperator op = GetPreGateOperator(ref toggle, statusCon);

            IFLDPartConnection loCon = currentPart.AccessHelper.GetConnection(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.Lo);
            IFLDPartConnection rloOrOperandCon = currentPart.AccessHelper.GetConnection(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.IN);
            IFLDPartConnection upCon = currentPart.AccessHelper.GetConnection(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.Up);


            // The common conversion type is the base type mapped from the IN pin's hardware type;
            // Lo and Up are converted to it as well.
            TypeClass convType = Lang.Types.DOLInternal.TypeSystem.HWOperandTypeMapping.HWTypeToBaseType(rloOrOperandCon.Type.TypeClass);
            IImplicitConvertHelper convHelper = con.GetNewImplicitConvertHelper(plusFragment, convType);


            // All three wires must carry a reference, otherwise the Ident access throws.
            IIdent loIdent = loCon.Wire.PlusGeneratorWireData().Reference.Ident;
            IIdent firstIdent = rloOrOperandCon.Wire.PlusGeneratorWireData().Reference.Ident;
            IIdent upIdent = upCon.Wire.PlusGeneratorWireData().Reference.Ident;

            // Here the first flag stays false for all three conversions and is never updated.
            bool first = false;

            // The types are taken from the unconverted identifiers and attached to the source
            // operands, so debugging shows the original types.
            TypeClass loType = con.Net.Dependency.IdentInfo.TypeFromIdent(loIdent);
            TypeClass firstType = con.Net.Dependency.IdentInfo.TypeFromIdent(firstIdent);
            TypeClass upType = con.Net.Dependency.IdentInfo.TypeFromIdent(upIdent);
            
            IConvertibleOperand loWire = plusFragment.DebugInfo.ReadInConvertibleOperand(loCon.Wire);
            loWire.SrcOperand.Attach(loCon.Wire, loType);

            IConvertibleOperand wire = plusFragment.DebugInfo.ReadInConvertibleOperand(rloOrOperandCon.Wire);
            wire.SrcOperand.Attach(rloOrOperandCon.Wire, firstType);

            IConvertibleOperand upWire = plusFragment.DebugInfo.ReadInConvertibleOperand(upCon.Wire);
            upWire.SrcOperand.Attach(upCon.Wire, upType);
                        
            // Conversions run in the order Lo, IN, Up, which is also the operand order of the
            // generated statement; their returned statements are not used, only the converted
            // identifiers.
            convHelper.ConvertIfNeeded(loCon, loIdent, Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.BasicInstructionInvalidDataType, out loIdent, first, loWire.AfterConvertCallback, true);
            convHelper.ConvertIfNeeded(rloOrOperandCon, firstIdent, Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.BasicInstructionInvalidDataType, out firstIdent, first, wire.AfterConvertCallback, true);
            convHelper.ConvertIfNeeded(upCon, upIdent, Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.BasicInstructionInvalidDataType, out upIdent, first, upWire.AfterConvertCallback, true);
            
            IPlusStatement statement = plusFragment.GeneratesWithType(convType, op, con,
                loIdent.ToReference(loCon.GetLanguageElementId()),
                firstIdent.ToReference(rloOrOperandCon.GetLanguageElementId()),
                upIdent.ToReference(upCon.GetLanguageElementId())
                );

            // Conversions are finalized only after the statement exists, and without attaching an
            // RLO, unlike MuxK.
            loWire.FinalizeConvert();
            wire.FinalizeConvert();
            upWire.FinalizeConvert();

            IRealStatement realStatement = statement.ToRealStatement();
            loWire.LinkOperandToRealStatement(realStatement);
            wire.LinkOperandToRealStatement(realStatement);
            upWire.LinkOperandToRealStatement(realStatement);

            PartStatusAndRlo result;
            // Status uses the converted destination operands; only OutRange selects
            // CalculateOutRange, any other gate type uses CalculateInRange.
            if (con.Part.Gate.Type == GateTypeInternal.OutRange)
            {
                result = plusFragment.PartStatusCalculator.CalculateOutRange(convType, loWire.DestOperand, wire.DestOperand, upWire.DestOperand, statusCon.GetCalculationFlags());
            }
            else
            {
                result = plusFragment.PartStatusCalculator.CalculateInRange(convType, loWire.DestOperand, wire.DestOperand, upWire.DestOperand, statusCon.GetCalculationFlags());
            }

            // The debug RLO and part status are set before Store handles the OUT connection.
            plusFragment.DebugRlo = result.RloAfterPart;
            result.PartStatusValue.Attach(currentPart);

            Store(statusCon, plusFragment);

            //clear the helper object
            convHelper.FreeUsedNatives();
        }

        /// <summary>
        /// Generates the "Return" output. <br />
        /// Assigns the RLO to the RETURN operand.
        /// </summary>
        public static void ReturnIn(IFLDPartConnection con, IFLDCodeFragment fragment)
        {
            // A null connection or fragment makes the method return without generating anything.
            if (con == null || 
                fragment == null)
            {
                return;
            }

            IFLDPlusFragment plusFragment = (IFLDPlusFragment)fragment;
            // The input statement must be generated before ReturnOpOnly so the RLO to return
            // exists.
            GenerateInputStatement(con, plusFragment);

            ReturnOpOnly(con, plusFragment);
        }

        /// <summary>
        /// generation of a connected Return Operand.
        /// </summary>
        /// <param name="con">the Connection of the operand on the FPlanElement</param>
        public static void ReturnOperand(IFLDPartConnection con, IFLDCodeFragment fragment)
        {
            // A null connection or fragment makes the method return without generating anything.
            if (con == null || 
                fragment == null)
            {
                return;
            }

            IFLDPlusFragment plusFragment = (IFLDPlusFragment)fragment;

            // The input statement is generated from the part's IN connection, not from con, which
            // is the operand pin checked in ReturnOperandOnly.
            GenerateInputStatement(con.Part.AccessHelper.GetConnection(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.IN), plusFragment);

            ReturnOperandOnly(con, plusFragment);
        }

        /// <summary>
        /// generation of a connected Return Operand. no eno handling
        /// </summary>
        /// <param name="con">the Connection of the operand on the FPlanElement</param>
        public static void ReturnOperandOnly(IFLDPartConnection con, IFLDPlusFragment fragment)
        {
            // A null connection or fragment makes the method return without generating anything.
            if (con == null || 
                fragment == null)
            {
                return;
            }

            // The connection must be the Operand pin, checked by name; any other pin throws.
            if (con.UId.Name != Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.Operand)
            {
                throw new PlusGeneratorException("The parameter con is not the operand pin. In method: ReturnOperandOnly");
            }

            IFLDPlusFragment plusFragment = fragment as IFLDPlusFragment;

            // The operator is taken from the operand connection for the fragment's type.
            PlusOperator op = (PlusOperator)con.Command(plusFragment.Type);
            IIdent ident = con.Wire.PlusGeneratorWireData().Reference.Operand;
            // A missing operand on the wire throws below, since a return operand is required.
            if (ident != null)
            {
                IConstant constant = ident as IConstant;
                // A constant operand becomes a BOOL constant from its value for the debug RLO; any
                // other operand is read from the wire as a BOOL.
                if (constant != null)
                {
                    plusFragment.DebugRlo = plusFragment.PartStatusCalculator.GetConstant(TypeClass.BOOL, constant.ConstantValue.BoolValue);
                }
                else
                {
                    plusFragment.DebugRlo = plusFragment.DebugInfo.ReadBoolOperand(con.Wire);
                }
                // The debug RLO is attached to the wire as BOOL and then to the part, so both show
                // the returned value.
                plusFragment.DebugRlo.Attach(con.Wire, TypeClass.BOOL).Attach(con.Part);

                IPlusStatement statement = fragment.Generates(op, con, ident);
                
                // The statement's condition is taken from the part's IN pin.
                SetCondFromPin(con, statement, Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.IN, plusFragment);
            }
            else
            {
                throw new PlusGeneratorException("this method 'ReturnOperandOnly' requires an operand");
            }
        }
    }
}
