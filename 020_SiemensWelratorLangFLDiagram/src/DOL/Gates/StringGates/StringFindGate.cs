/*
 * Generates the FIND string operation, which returns a signed integer position instead of a
 * string. GenBinary is fully overridden: the conversion helper is keyed on the output type, and
 * both inputs are converted to the first source type. The status calculation uses only the two
 * inputs. GetPartType reports, for each type slot of a generated statement, which type the part
 * shows.
 */
using Siemens.Welrator.Lang.Model;
using System;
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
    internal class StringFindGate : StringBinaryGate
    {
        public StringFindGate(IFLDFamily family, GateTypeInternal type) : base(family, type) { }

        /// <summary>
        /// Follows the same step order as the base method. It differs in the helper's key type, the
        /// explicit input conversion types and the arguments given to CalculateRlo.
        /// </summary>
        public override IPlusStatement GenBinary(IFLDPartConnection con, IFLDPlusFragment frag, PlusOperator op, IIdent in1, IIdent in2, TypeClass srcTyp1, TypeClass srcTyp2, IFLDPartConnection input1Con, IFLDPartConnection input2Con, out IImplicitConvertHelper compilerConvertHelper, Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo.IConvertibleOperand in1ConvertOperand, Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo.IConvertibleOperand in2ConvertOperand)
        {
            if (input1Con == null) { throw new System.ArgumentNullException("input1Con"); }
            if (input2Con == null) { throw new System.ArgumentNullException("input2Con"); }

            IFLDPartConnection outCon;
            IIdent outIdent;
            IOperand out_operand;

            outCon = con.Part.AccessHelper.GetConnection(PinNames.OUT);
            outIdent = outCon.Wire.PlusGeneratorWireData().Reference.Ident;
            out_operand = outIdent as IOperand;

            // The output type is the signed type of the wired output identifier. If the wired
            // output is a real type, DINT is used instead. For example, a REAL output gives
            // outType DINT, so the helper converts the integer result into the real wire.
            TypeClass identType = out_operand.Type.TypeClass;
            TypeClass outType = frag.IdentInfo.SignedTypeFromIdent(outIdent);
            if (frag.IdentInfo.IsAnyReal(identType))
            {
                outType = Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.T_DINT;
            }

            // Keyed on the output type, unlike the base gate, which keys on the source type.
            compilerConvertHelper = con.GetNewImplicitConvertHelper(frag, outType);

            compilerConvertHelper.SetUpStorage(con.Part, out_operand, out outIdent, BlockLogicError.UnsupportedConvert, true);

            //comment: both input connectors get the same tagged in Qualifier class (see SType LIB/LIBIBase/statbase/CodeGen.cs), therefore and error is triggered if an operand shall be converted to its own qualifier
            compilerConvertHelper.ConvertIfNeeded(input1Con, in1, srcTyp1, BlockLogicError.UnsupportedConvert, out in1, false, in1ConvertOperand.AfterConvertCallback, true);
            // Both inputs, including the searched-for value, are converted to srcTyp1, so the two
            // operands share one source type.
            compilerConvertHelper.ConvertIfNeeded(input2Con, in2, srcTyp1, BlockLogicError.UnsupportedConvert, out in2, false, in2ConvertOperand.AfterConvertCallback, true); //source type 1 is used on purpose

            in1ConvertOperand.FinalizeConvertAndAttachRlo();
            in2ConvertOperand.FinalizeConvertAndAttachRlo();

            // FIND has output of type DINT and takes opcode, sourcetype as input1, STRING as input2 and DINT as output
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
                // Uses the signed type of outIdent after SetUpStorage, which may be a conversion
                // temporary rather than the wired output.
                result.Types[1] = frag.IdentInfo.SignedTypeFromIdent(outIdent);
            }

            Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo.IConvertibleOperand outCV = frag.DebugInfo.ReadOutConvertibleOperand(outCon.Wire, outIdent);
            compilerConvertHelper.AfterFunction(outCon, outCV.AfterConvertCallback);
            outCV.FinalizeConvertAndAttachRlo();
            outCV.DestOperand.Attach(outCon.Wire, null);

            con.Part.GateFacade.ConvertOperandTypes(result);

            Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo.IDebugOperand rloCalc = null;
            // FIND passes T_UNASSIGNED and a null output operand, which CalculateRlo below ignores
            // anyway.
            if (con.Part.ShouldRloBeCalculated())
                rloCalc = CalculateRlo(op, srcTyp1, TypeClass.T_UNASSIGNED, in1ConvertOperand, in2ConvertOperand, null, frag.PartStatusCalculator);

            con.Part.SetStatusAndRlo(rloCalc, frag, result.Eno);

            return result;
        }

        protected override Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo.IDebugOperand CalculateRlo(PlusOperator operation, TypeClass stringType, TypeClass lenType, Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo.IConvertibleOperand in1Value, Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo.IConvertibleOperand in2Value, Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo.IConvertibleOperand outValue, Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo.IPartStatusCalculator statusCalculator)
        {
            return statusCalculator.CalculateStrFind(stringType, in1Value, in2Value);
        }

        /// <summary>
        /// Index 0 is the source type, taken from the statement's first operand: a real type is
        /// returned unchanged, and any other type becomes its signed type. Index 1 is the part's
        /// declared source type. Every other index gives T_UNASSIGNED.
        /// </summary>
        public override TypeClass GetPartType(IFLDPart part, int index, int totalTypes, IPlusStatement st)
        {

            switch (index)
            {
                case 0: // source type
                    TypeClass monitectType = (st.Operands[0].Operand as IOperand).Type.TypeClass;
                    if (part.Net.Dependency.IdentInfo.IsAnyReal(monitectType))
                    {
                        return monitectType;
                    }
                    return part.Net.Dependency.IdentInfo.SignedTypeFromIdent(st.Operands[0].Operand);
                case 1: // STRING
                    return part.SrcType;
                default:
                    return TypeClass.T_UNASSIGNED;
            }
        }
    }
}
