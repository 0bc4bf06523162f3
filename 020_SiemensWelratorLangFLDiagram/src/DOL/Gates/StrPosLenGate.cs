/*
 * Customizes the three-input gate base for an operation whose B and C operands sit at operand
 * indices 3 and 2 and accept any type class. When the statement is generated, the fragment gets
 * the operands in the order output, A, C, B, and the fixed type is written into the statement's
 * second type slot. Before that, ConvertBCifNeeded hands the B and C connections to the static
 * ConvertLPIfNeeded. That method asks the compiler utility for a common operation type and
 * converts each operand to it, unless both already share the same non-real type class.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.Compiler;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Gates;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using FLD = Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates
{
    internal class StrPosLenGate : ABCOutGate
    {
        public StrPosLenGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type)
        {
        }

        /// <summary>
        /// B is read from operand index 3 and C from index 2, so C comes before B in the operand
        /// list.
        /// </summary>
        protected override int OpIndexB()
        {
            return 3;
        }

        protected override int OpIndexC()
        {
            return 2;
        }

        /// <summary>
        /// B and C both accept any type class here, and the operation type is settled later by
        /// ConvertBCifNeeded.
        /// </summary>
        protected override TypeClass BType(IFLDPart part)
        {
            return TypeClass.ANY;
        }

        protected override TypeClass CType(IFLDPart part)
        {
            return TypeClass.ANY;
        }

        protected override IPlusStatement GenABCStatement(IFLDPartConnection cCon, IFLDPlusFragment frag,
                            TypeClass dTyp, TypeClass sTyp, PlusOperator op, IReference aIdent, IReference bIdent, IReference cIdent, 
                            IReference outIdent, TypeClass fixedType)
        {
            // C is passed before B, in the same order as OpIndexC (2) before OpIndexB (3); the
            // second type slot is then overwritten with fixedType.
            IPlusStatement st = frag.GeneratesWithType(sTyp, op, cCon, outIdent, aIdent, cIdent, bIdent);
            st.Types[1] = fixedType;

            return st;
        }

        // The TypeClass returned from this method will be used to generate the operator
        // Compare to ConvertLPIfNeeded()
        protected override TypeClass ConvertBCifNeeded(IFLDPart part,
                IFLDPartConnection bCon, IFLDPartConnection cCon, ref IIdent bIdent, ref IIdent cIdent,
                ref bool reuseTempSlots, IImplicitConvertHelper cvtr, ref IPlusStatement stc,
                AfterConvertCallback bAfterConvertCallback, AfterConvertCallback cfterConvertCallback)
        {
            // A null converter is rejected here, before any wire type is read.
            if (cvtr == null)
            {
                throw new ArgumentNullException("cvtr");
            }
            return ConvertLPIfNeeded(bCon, cCon, ref bIdent, ref cIdent,
                                     ref reuseTempSlots, cvtr, ref stc,
                                     bAfterConvertCallback, cfterConvertCallback);
        }

        // Compare to ConvertBCifNeeded()
        internal static TypeClass ConvertLPIfNeeded(IFLDPartConnection lCon, IFLDPartConnection pCon, ref IIdent lIdent, ref IIdent pIdent,
                              ref bool reuseTempSlots, IImplicitConvertHelper cvtr, ref IPlusStatement stc,
                              AfterConvertCallback lAfterConvertCallback, AfterConvertCallback pAfterConvertCallback)
        {
            TypeClass lType = lCon.Wire.PlusGeneratorWireData().Reference.Operand.Type.TypeClass;
            TypeClass pType = pCon.Wire.PlusGeneratorWireData().Reference.Operand.Type.TypeClass;

            IIdentInfo info = lCon.Net.Dependency.IdentInfo;
            TypeClass opType = lCon.Net.Dependency.CompilerUtility.GetFlgStringLengthPositionType(lType, pType, (IIdentFactory)lCon.Net.Dependency.IdentManager.IdentFactory);

            // This is an early exit: when both operands have the same type class and neither is a
            // real type, for example two operands of one integer class, opType is returned with no
            // conversion. A real type on either side, or two different classes, sends both
            // operands through the converter.
            if (!info.IsAnyReal(lType) && !info.IsAnyReal(pType) && pType == lType)
            {
                return opType;
            }

            stc = cvtr.ConvertIfNeeded(
                    lCon, lIdent,
                    opType, BlockLogicError.FLD_ADD_CONVERT_TOPO_OP1, out lIdent,
                    reuseTempSlots, lAfterConvertCallback, true);
            // If converting L produced a statement, temp-slot reuse is switched off for P and
            // reported back to the caller through the ref flag.
            reuseTempSlots = reuseTempSlots && stc == null;

            stc = cvtr.ConvertIfNeeded(
                    pCon, pIdent,
                    opType, BlockLogicError.FLD_ADD_CONVERT_TOPO_OP2, out pIdent,
                    reuseTempSlots, pAfterConvertCallback, true);
            return opType;
        }
    }
}
