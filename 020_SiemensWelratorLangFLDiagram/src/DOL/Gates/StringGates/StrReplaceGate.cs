/*
 * Generates a four-input string statement from pins IN, L, P and IN2 into OUT. Each input goes
 * through the same sequence: its debug operand is read, attached to its wire, converted if needed
 * and finalized. The statement is then built, and each operand is linked to the resulting real
 * statement. The output gets the same handling through a shared conversion helper. A part status
 * is computed only when ENO is neither disabled nor connected, and EN/ENO handling can replace the
 * statement before its ENO sets the part's status and RLO.
 */
using System;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.StringGates
{
    /// <summary>
    /// Extends the three-input base with a fourth input whose expected type is also WSTRING.
    /// </summary>
    internal class StrReplaceGate : ABCDOutGate
    {
        public StrReplaceGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type)
        {
        }

        protected override TypeClass CType(IFLDPart part)
        {
            return TypeClass.WSTRING;
        }

        protected virtual TypeClass DType(IFLDPart part)
        {
            return TypeClass.WSTRING;
        }

        /// <summary>
        /// Operand positions follow the argument order in GenABCDStatement: out 0, IN 1, L 2, IN2
        /// 3, P 4.
        /// </summary>
        protected override int OpIndexB()
        {
            return 2;
        }

        protected override int OpIndexC()
        {
            return 4;
        }

        protected virtual int OpIndexD()
        {
            return 3;
        }

        /// <summary>
        /// Every step must run in this order: conversions before finalizing, finalizing before
        /// building the statement, and linking only once the real statement exists.
        /// </summary>
        public override void GenerateForPlus(IFLDPartConnection con, IFLDPlusFragment frag)
        {
            IFLDPart p = con.Part;

            TypeClass dTyp = GetDestType(p);
            TypeClass sTyp = GetSrcType(p);
            PlusOperator op = (PlusOperator)con.Command(frag.Type);

            // Pins map to letters as IN to a, L to b, P to c, IN2 to d and OUT to out.
            IFLDPartConnection aCon = p.AccessHelper.GetConnection(PinNames.IN);
            IFLDPartConnection bCon = p.AccessHelper.GetConnection(PinNames.L);
            IFLDPartConnection cCon = p.AccessHelper.GetConnection(PinNames.P);
            IFLDPartConnection dCon = p.AccessHelper.GetConnection(PinNames.IN2);
            IFLDPartConnection outCon = p.AccessHelper.GetConnection(PinNames.OUT);


            IIdent aIdent = aCon.Wire.PlusGeneratorWireData().Reference.Ident;
            IIdent bIdent = bCon.Wire.PlusGeneratorWireData().Reference.Ident;
            IIdent cIdent = cCon.Wire.PlusGeneratorWireData().Reference.Ident;
            IIdent dIdent = dCon.Wire.PlusGeneratorWireData().Reference.Ident;
            IIdent outIdent;

            IConvertibleOperand aOperand = frag.DebugInfo.ReadInConvertibleOperand(aCon.Wire);
            IConvertibleOperand bOperand = frag.DebugInfo.ReadInConvertibleOperand(bCon.Wire);
            IConvertibleOperand cOperand = frag.DebugInfo.ReadInConvertibleOperand(cCon.Wire);
            IConvertibleOperand dOperand = frag.DebugInfo.ReadInConvertibleOperand(dCon.Wire);

            aOperand.SrcOperand.Attach(aCon.Wire);
            bOperand.SrcOperand.Attach(bCon.Wire);
            cOperand.SrcOperand.Attach(cCon.Wire);
            dOperand.SrcOperand.Attach(dCon.Wire);

            // One helper targeting the destination type serves all inputs and the output, so its
            // storage is set up first.
            IImplicitConvertHelper helper = con.GetNewImplicitConvertHelper(frag, dTyp);
            helper.SetUpStorage(p, outCon.Wire.PlusGeneratorWireData().Reference.Operand, out outIdent, BlockLogicError.BLOCKLOGIC_NO_BEST_CONVERTED_TYPE, true);

            IPlusStatement stc = helper.ConvertIfNeeded(aCon, aIdent, AType(p), BlockLogicError.BLOCKLOGIC_NO_BEST_CONVERTED_TYPE, out aIdent, true, aOperand.AfterConvertCallback, true);
            // Stays true only while the IN conversion returned null. It is then passed on as
            // reuseTempSlots for the following inputs.
            bool convertedAny = stc == null;

            stc = ConvertBIfNeeded(bCon, BType(p), ref bIdent, convertedAny, helper, bOperand.AfterConvertCallback);
            // An L conversion statement turns the flag false even if IN needed none.
            convertedAny = convertedAny && stc == null;

            // Converts P and IN2 together, may update both idents and the flag, and returns the
            // type later used as the statement's fixed second type.
            TypeClass cType = ConvertCDifNeeded(cCon, dCon, ref cIdent, ref dIdent, ref convertedAny, helper, ref stc, cOperand.AfterConvertCallback, dOperand.AfterConvertCallback);

            bool disableEno = p.DisableENO;
            bool hasEnoConnection = p.AccessHelper.HasEnoConnection();
            // Example: with DisableENO false and no ENO wire, the status is calculated; otherwise
            // status stays null.
            bool isValidStatus = !disableEno && !hasEnoConnection;

            // Finalized after every conversion, so each operand reflects its final ident.
            aOperand.FinalizeConvertAndAttachRlo();
            bOperand.FinalizeConvertAndAttachRlo();
            cOperand.FinalizeConvertAndAttachRlo();
            dOperand.FinalizeConvertAndAttachRlo();

            // Every ident becomes a reference tagged with its own connection's language element
            // id.
            IPlusStatement plusStatement = GenABCDStatement(cCon, frag, sTyp, op, aIdent.ToReference(aCon.GetLanguageElementId()), bIdent.ToReference(bCon.GetLanguageElementId()), cIdent.ToReference(cCon.GetLanguageElementId()), dIdent.ToReference(dCon.GetLanguageElementId()), outIdent.ToReference(outCon.GetLanguageElementId()), cType);

            IRealStatement realStatement = plusStatement.ToRealStatement();

            aOperand.LinkOperandToRealStatement(realStatement);
            bOperand.LinkOperandToRealStatement(realStatement);
            cOperand.LinkOperandToRealStatement(realStatement);
            dOperand.LinkOperandToRealStatement(realStatement);

            // The output operand is read only after the statement exists, and after-function
            // conversion of the output runs through its callback.
            IConvertibleOperand outConvOperand = frag.DebugInfo.ReadOutConvertibleOperand(outCon.Wire, outIdent);
            helper.AfterFunction(outCon, outConvOperand.AfterConvertCallback);
            outConvOperand.FinalizeConvertAndAttachRlo();
            outConvOperand.DestOperand.Attach(outCon.Wire);
            outConvOperand.LinkOperandToRealStatement(realStatement);

            // Runs only after every operand, including the output, has been handled by the helper.
            helper.FreeUsedNatives();

            IDebugOperand status = null;
            if (isValidStatus)
            {
                // Note that the argument order passes dOperand before cOperand.
                status = frag.PartStatusCalculator.CalculateStrReplace(sTyp, outConvOperand, aOperand,
                bOperand, cType, dOperand, cOperand);
            }

            // CheckEnEno takes the statement by ref and may replace it, so ENO is read from it
            // only afterwards.
            CheckEnEno(con, op, ref plusStatement, frag);

            p.SetStatusAndRlo(status, frag, plusStatement.Eno);
        }

        /// <summary>
        /// Throws on a null helper before delegating, so a missing converter fails here.
        /// </summary>
        private static TypeClass ConvertCDifNeeded(IFLDPartConnection cCon, IFLDPartConnection dCon, ref IIdent cIdent, ref IIdent dIdent, ref bool reuseTempSlots, IImplicitConvertHelper cvtr, ref IPlusStatement stc, AfterConvertCallback cAfterConvertCallback, AfterConvertCallback dAfterConvertCallback)
        {
            if (cvtr == null)
            {
                throw new ArgumentNullException("cvtr");
            }

            return StrPosLenGate.ConvertLPIfNeeded(cCon, dCon, ref cIdent, ref dIdent, ref reuseTempSlots, cvtr, ref stc, cAfterConvertCallback, dAfterConvertCallback);
        }

        private static IPlusStatement GenABCDStatement(IFLDPartConnection cCon, IFLDPlusFragment frag, TypeClass sTyp, PlusOperator op, IReference aIdent, IReference bIdent, IReference cIdent, IReference dIdent, IReference outIdent, TypeClass fixedType)
        {
            // The operands go in as out, a, b, d, c, matching the OpIndex values.
            IPlusStatement stc = frag.GeneratesWithType(sTyp, op, cCon, outIdent, aIdent, bIdent, dIdent, cIdent);
            // Replaces the second type entry with the type returned by the P/IN2 conversion.
            stc.Types[1] = fixedType;
            return stc;
        }
    }
}
