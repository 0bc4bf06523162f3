/*
 * Generates the code statement for a string operation with two inputs and one output, and records
 * conversion and status data for it. GenBinary reads the identifier on the OUT pin's wire and
 * creates a conversion helper keyed on the first source type. It converts both inputs, emits the
 * statement through the fragment, then converts the output back onto its wire and releases helper
 * temporaries. Subclasses change only how the inputs are converted, through ImplicitConvertInputs,
 * and must supply CalculateRlo. The helper's calls run in a fixed order: storage setup, input
 * conversion, AfterFunction, FreeUsedNatives.
 */
using System;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.StringGates
{
    internal abstract class StringBinaryGate : BinaryGate
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="family"> IFLDFamily of part </param>
        /// <param name="type"> internal gate type </param>
        public StringBinaryGate(IFLDFamily family, GateTypeInternal type) : base(family, type)
        {
        }

        /// <summary>
        /// Both input connections must be non-null, because their wires supply the reverse-lookup
        /// ids of the emitted operands. in1 and in2 may be replaced by converted identifiers before
        /// they are used.
        /// </summary>
        public override IPlusStatement GenBinary(IFLDPartConnection con, IFLDPlusFragment frag, PlusOperator op, IIdent in1, IIdent in2, TypeClass srcTyp1, TypeClass srcTyp2, IFLDPartConnection input1Con, IFLDPartConnection input2Con, out IImplicitConvertHelper compilerConvertHelper, Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo.IConvertibleOperand in1ConvertOperand, Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo.IConvertibleOperand in2ConvertOperand)
        {
            if (input1Con == null) { throw new System.ArgumentNullException("input1Con"); }
            if (input2Con == null) { throw new System.ArgumentNullException("input2Con"); }

            IFLDPartConnection outCon;
            IIdent outIdent;
            IOperand out_operand;

            // The output identifier comes from the wire attached to the part's OUT pin, not from
            // any parameter.
            outCon = con.Part.AccessHelper.GetConnection(PinNames.OUT);
            outIdent = outCon.Wire.PlusGeneratorWireData().Reference.Ident;
            out_operand = outIdent as IOperand;

            // The helper is keyed on srcTyp1, so the string source type sets the type that
            // conversions are measured against.
            compilerConvertHelper = con.GetNewImplicitConvertHelper(frag, srcTyp1);

            // SetUpStorage can hand back a different outIdent through its out parameter, for
            // example a temporary when the wired output needs conversion. out_operand still refers
            // to the original wire identifier.
            compilerConvertHelper.SetUpStorage(con.Part, out_operand, out outIdent, BlockLogicError.UnsupportedConvert, true);

            //comment: both input connectors get the same tagged in Qualifier class (see SType LIB/LIBIBase/statbase/CodeGen.cs), therefore and error is triggered if an operand shall be converted to its own qualifier
            ImplicitConvertInputs(input1Con, input2Con, ref in1, ref in2, compilerConvertHelper, in1ConvertOperand.AfterConvertCallback, in2ConvertOperand.AfterConvertCallback);

            // Both input conversions are finalized before the statement is generated, so their
            // debug operands already carry RLO data.
            in1ConvertOperand.FinalizeConvertAndAttachRlo();
            in2ConvertOperand.FinalizeConvertAndAttachRlo();

            // Read once here and used only after the output has been converted.
            bool calculateRlo = con.Part.ShouldRloBeCalculated();

            // By default the read-back type is the type of the second input after conversion,
            // because ImplicitConvertInputs may already have replaced in2.
            TypeClass monitoredReadBackType = ((IOperand)in2).Type.TypeClass;

            // The operand order is output, input 1, input 2. Each operand is tagged with the id of
            // its pin or wire so that it can be found again later.
            IPlusStatement result = frag.GeneratesWithType(
                srcTyp1, op, con,
                outIdent.ToReference(outCon.GetLanguageElementId()),
                in1.ToReference(input1Con.Wire.GetReverseLookupUId()),
                in2.ToReference(input2Con.Wire.GetReverseLookupUId())
            );

            result.NoInterrupt = con.Part.GateFacade.NonInteruptable();

            PlusGenerator.PlusGenerator.CheckEnEno(con, result, frag);

            // FIND has output of type DINT and takes opcode, sourcetype as input1, STRING as input2 and DINT as output
            if (result.Types.Length > 1)
            {
                // When the statement carries two or more types, the second slot is forced to the
                // signed type of the third operand. The same type then replaces the read-back type
                // passed to CalculateRlo. With one type, both stay as they were.
                TypeClass outType = frag.IdentInfo.SignedTypeFromIdent(result.Operands[2].Operand);
                result.Types[1] = outType;
                monitoredReadBackType = outType;
            }

            // convert out
            Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo.IConvertibleOperand outCV = frag.DebugInfo.ReadOutConvertibleOperand(outCon.Wire, outIdent);
            // Output conversion has to follow generation, because AfterFunction adds the code that
            // moves the result from helper storage into the wired output.
            compilerConvertHelper.AfterFunction(outCon, outCV.AfterConvertCallback);
            outCV.FinalizeConvertAndAttachRlo();
            outCV.DestOperand.Attach(outCon.Wire, null);

            // Temporaries are released only after the output conversion has used them.
            compilerConvertHelper.FreeUsedNatives();

            con.Part.GateFacade.ConvertOperandTypes(result);

            Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo.IDebugOperand rloCalc = null;
            // rloCalc stays null when the part needs no RLO, and SetStatusAndRlo receives that
            // null.
            if (calculateRlo)
                rloCalc = CalculateRlo(op, srcTyp1, monitoredReadBackType, in1ConvertOperand, in2ConvertOperand, outCV, frag.PartStatusCalculator);

            con.Part.SetStatusAndRlo(rloCalc, frag, result.Eno);

            return result;
        }

        /// <summary>
        /// Overwrite this in child classes to handle types differently
        /// </summary>
        /// <param name="input1Con">input 1</param>
        /// <param name="input2Con">input 2</param>
        /// <param name="in1">output of IIdent</param>
        /// <param name="in2">output of IIdent</param>
        /// <param name="compilerConvertHelper">ConvertHelper</param>
        /// <param name="in1ConvertOperand">IDebugOperand in1</param>
        /// <param name="in2ConvertOperand">IDebugOperand in2</param>
        protected virtual void ImplicitConvertInputs(IFLDPartConnection input1Con, IFLDPartConnection input2Con, ref IIdent in1, ref IIdent in2, IImplicitConvertHelper compilerConvertHelper, Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface.AfterConvertCallback in1ConvertOperand, Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface.AfterConvertCallback in2ConvertOperand)
        {
            // In this default version each input is converted to whatever type its own connection
            // requires, with no explicit target type.
            compilerConvertHelper.ConvertIfNeeded(input1Con, in1, BlockLogicError.UnsupportedConvert, out in1, false, in1ConvertOperand, true);
            compilerConvertHelper.ConvertIfNeeded(input2Con, in2, BlockLogicError.UnsupportedConvert, out in2, false, in2ConvertOperand, true);
        }

        /// <summary>
        /// Calculates the final return RLO.
        /// </summary>
        /// <param name="operation">operation</param>
        /// <param name="stringType">stringType</param>
        /// <param name="lenType">lenType</param>
        /// <param name="in1Value">in1 operand</param>
        /// <param name="in2Value">in2 operand</param>
        /// <param name="outValue">out operand</param>
        /// <param name="statusCalculator">status calculator</param>
        /// <returns>operand</returns>
        protected abstract Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo.IDebugOperand CalculateRlo(PlusOperator operation, TypeClass stringType, TypeClass lenType, Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo.IConvertibleOperand in1Value, Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo.IConvertibleOperand in2Value, Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo.IConvertibleOperand outValue, Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo.IPartStatusCalculator statusCalculator);
    }
}
