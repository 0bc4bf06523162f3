using System;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates
{
    /// <summary>
    /// Signal 2 is shifted to the right or left depending on the selected instruction.
    /// IN (Signal 1) = value to be shifted, SHIFT_CNT (Signal 2) = position by which Signal 1 is to be
    /// shifted. Only unsigned values are permitted for D. Unsigned data types are deduced by opcode.
    /// </summary>
    internal class ShiftRotateGate : BinaryGate
    {
        /// <summary>
        /// Initializes a new instance of the ShiftRotateGate class.
        /// </summary>
        public ShiftRotateGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type) {}

        /// <summary>
        /// Method for creation a PartAttributes object.
        /// NoOfConnections can't handled here, because shiftcount and inout are identical in docu
        /// and in some cases the shiftcount-input couldn't be used.
        /// </summary>
        /// <param name="net">Parent net</param>
        /// <param name="partUID">UID of the Part</param>
        /// <returns>The freshly created PartAttributes Object</returns>
        public override IFLDPartAttributes NewPartAttributes(IFLDNet net, int partUID)
        {
            // partUID is ignored. Attributes come from the generic template of the net, so the
            // shift count and in/out pins are not counted here.
            return GetNewGenericTemplatedPartAttributes(net);
        }

        /// <summary>
        /// Called if one of the inputs is void (not connected).
        /// Since shiftgate can have only two inputs the specified input pinnumber is not
        /// checked anymore.
        /// </summary>
        /// <param name="part">
        /// The source synamics part.
        /// </param>
        /// <param name="plusStatement">
        /// The plus statement.
        /// </param>
        /// <returns>
        /// TypeClass of voidOperand according to partType
        /// </returns>
        public override TypeClass ConvertVoidOperandType(IFLDPart part, IPlusStatement plusStatement)
		{
            // The void input's type always comes from operand 2, whichever pin is void. This keeps
            // it consistent with GetPartType index 1.
            return part.Net.Dependency.IdentInfo.UnsignedTypeFromIdent(plusStatement.Operands[2].Operand);
       }

        /// <summary>
        /// For a given FLDPart part and a connection to a FLDWire wire, bot of a family, the TypeClass of this 
        /// wire regarding the specified part connection is calculated. 
        /// The implementation of this member depends on the specified PlusOperator op, that is created
        /// for this wire and part connection.
        /// Therefor the result may differ for the same part but another PlusOperator.
        /// </summary>
        /// <param name="index">The index of the family in the statement</param>
        /// <param name="part">The FLDPart</param>
        /// <param name="totalTypes">Total families</param>
        /// <param name="st">The IPlusStatement</param>
        /// <returns>The found TypeClass</returns>
        public override TypeClass GetPartType(IFLDPart part, int index, int totalTypes, IPlusStatement st)
        {
            // Index 0 is the part's source type, and index 1 is the unsigned type of operand 2.
            // Any other index yields BadType.
            switch (index)
            {
                case 0:
                    return part.SrcType;
                case 1: // E_a_Shift
                    return part.Net.Dependency.IdentInfo.UnsignedTypeFromIdent(st.Operands[2].Operand);
            }

            return TypeClass.BadType;
        }

        /// <summary>
        /// Generates an binary statement from a connection between part and FLDPlusFragment for types with type D size of TypeClass dTyp,
        /// type S size of TypeClass sTyp and PlusOperator op as operand.
        /// </summary>
        /// <param name="input1Con">The connection of the parts input</param>
        /// <param name="input2Con">The second connection of the binary</param>
        /// <param name="frag">The FLDPlusFragment</param>
        /// <param name="op">The PlusOperator</param>
        /// <param name="in1">The IIdent as first operand</param>
        /// <param name="in2">The IIdent as second operand</param>
        /// <param name="srcTyp1">The TypeClass of the first Ident</param>
        /// <param name="srcTyp2">The TypeClass of the second Ident</param>
        /// <param name="con">The connection of the part</param>
        /// <param name="compilerConvertHelper">Will be set to a valid instance.</param>
        /// <param name="in1ConvertOperand">Will be set to a non-null value.</param>
        /// <param name="in2ConvertOperand">Will be set to a non-null value.</param>
        /// <returns>The new statement over the binary is than added to the fragment</returns>
        public override IPlusStatement GenBinary(IFLDPartConnection con, IFLDPlusFragment frag, PlusOperator op,
                                                 IIdent in1, IIdent in2, TypeClass srcTyp1, TypeClass srcTyp2, IFLDPartConnection input1Con, IFLDPartConnection input2Con,
                                                 out IImplicitConvertHelper compilerConvertHelper, IConvertibleOperand in1ConvertOperand, IConvertibleOperand in2ConvertOperand)
        {
            // Both input connections are dereferenced for their wires when the statement is built,
            // so null is rejected before any storage or conversion work starts.
            if (input1Con == null)
            {
                throw new ArgumentNullException("input1Con");
            }
            if (input2Con == null)
            {
                throw new ArgumentNullException("input2Con");
            }

            IFLDPart part = con.Part;
            // The Out pin must be connected to a wire, because outCon.Wire is read without a
            // check.
            IFLDPartConnection outCon = part.AccessHelper.GetConnection(PinNames.Out);

            // The helper is keyed to srcTyp1, so input 1 and the output are converted toward the
            // first input's type. The count goes through ConvertCount instead.
            compilerConvertHelper = con.GetNewImplicitConvertHelper(frag, srcTyp1);
            IIdent outIdentTrue;
            // Output storage is set up before any input conversion. The statement writes to
            // outIdentTrue, which may differ from the wire's own reference.
            compilerConvertHelper.SetUpStorage(part, outCon.Wire.PlusGeneratorWireData().Reference.Operand,
                                               out outIdentTrue, BlockLogicError.NOT_EXPECTED_ERROR, true);
            // in1, in2 are first converted (recursion!), so that the converted in2 can also be converted afterwards (this is not true for shiftcount!)
            compilerConvertHelper.ConvertIfNeeded(input1Con, in1, BlockLogicError.NOT_EXPECTED_ERROR, out in1, true,
                                                  in1ConvertOperand.AfterConvertCallback, true);
            // ConvertCount reports the count's final type here. That type is written into
            // statement slot 1 further down.
            TypeClass adaptedShiftCountType;
                // The countOperand for shift-ops = MC7+in3 = columnh => all index types, dint, real and all countConst-types
            IIdent inCount = this.ConvertCount(input2Con, in2, compilerConvertHelper, in2ConvertOperand.AfterConvertCallback, out adaptedShiftCountType);
            // Both inputs are finalized only after both conversions have run, so each debug
            // operand sees its completed convert.
            in1ConvertOperand.FinalizeConvertAndAttachRlo();
            in2ConvertOperand.FinalizeConvertAndAttachRlo();
            // The statement is typed by srcTyp1 alone, with operands in the order output, input 1,
            // count. Reverse lookup ids tie each operand back to its input wire.
            IPlusStatement st = frag.GeneratesWithType(srcTyp1, op, con, outIdentTrue.ToReference(outCon.GetLanguageElementId()),
                                                       in1.ToReference(input1Con.Wire.GetReverseLookupUId()), inCount.ToReference(input2Con.Wire.GetReverseLookupUId()));			
            // The non-interruptible flag is taken from the gate facade for each part.
            st.NoInterrupt = con.Part.GateFacade.NonInteruptable();
            // EN/ENO handling needs the finished statement, so it cannot move above the generation
            // step.
            con.CheckEnEno(st, frag);
            // DebugOperands must be created after conversion, because the callbacks of convertHelper considers the convert!
            IConvertibleOperand outIDef = frag.DebugInfo.ReadOutConvertibleOperand(outCon.Wire, outIdentTrue);
            // Connections are changed by converts, when the converting statement keeps in LIFOCatcher
            // => attach conversions to the original Connections not to input1Con and input2Con in order to avoid
            // that in1ConvertOperand and in2ConvertOperand issue AfterConvertCallbacks to the converted connections!
            compilerConvertHelper.AfterFunction(outCon, outIDef.AfterConvertCallback);
            // The output operand is finalized after its AfterFunction callback is registered. It
            // is then attached to the Out wire.
            outIDef.FinalizeConvertAndAttachRlo();
            outIDef.DestOperand.Attach(outCon.Wire);
            // rlo stays null when the part needs no RLO. SetStatusAndRlo is still called in that
            // case.
            IDebugOperand rlo = null;
            if (part.ShouldRloBeCalculated())
            {
                rlo = frag.PartStatusCalculator.CalculateByConverts(new IConvertibleOperand[] { in1ConvertOperand, in2ConvertOperand, outIDef });
            }
            part.SetStatusAndRlo(rlo, frag);
            // The statement was generated with srcTyp1 only. Slot 1 must be corrected to the
            // count's adapted type before operand types are converted.
            st.Types[1] = adaptedShiftCountType;
            // This must follow the slot 1 assignment, so the count operand is converted with its
            // adapted type.
            con.Part.GateFacade.ConvertOperandTypes(st);
            // Natives are released last, after every use of the helper, including AfterFunction.
            compilerConvertHelper.FreeUsedNatives();
            return st;
        }
    }
}
