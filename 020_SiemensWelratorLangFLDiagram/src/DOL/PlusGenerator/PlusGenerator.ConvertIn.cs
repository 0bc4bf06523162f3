/*
 * Generates '+' statements for a gate's connections: out-contacts, convert gates and a
 * DB-any/variant gate. ConvertIn carries most of the logic. It checks the pin and may hand the
 * whole part to the instruction compiler. Otherwise it reads the idents on the input and
 * own-output wires and decides whether the input needs an implicit conversion and the output an
 * explicit one. It then emits the convert statement and links debug operands to the resulting real
 * statements so status and RLO can be set. Natives held by the two implicit-convert helpers are
 * freed last.
 */
using System;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Gates;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator
{
    /// <summary>
    /// Handles '+' statements for DOL-Gates
    /// </summary>
    static partial class PlusGenerator
    {
        #region Contact Handling

        /// <summary>
        /// Handles out-Contact statements
        /// </summary>
        public static void ContactOut(IFLDPartConnection con, IFLDCodeFragment fragment)
        {
            // A null connection or fragment is ignored and nothing is generated.
            if (con == null || fragment == null)
            {
                return;
            }

            // The cast assumes a Plus fragment; any other fragment type throws
            // InvalidCastException.
            var frag = (IFLDPlusFragment)fragment;

            StoreNegated(con, frag);
        }

        #endregion

        #region ConvertBase

        /// <summary>
        /// Handles convert statements
        /// </summary>
        public static void ConvertIn(IFLDPartConnection inCon, IFLDCodeFragment fragment)
        {
            // Null arguments return silently, while a wrong pin (below) throws.
            if (inCon == null)
            {
                return;
            }

            if (fragment == null)
            {
                return;
            }

            // Only the CONVERT_IN pin is accepted; passing any other connection of the part is a
            // caller error.
            if (inCon.UId.CompareTo(PinID.Get(PinNames.CONVERT_IN)) != 0)
            {
                throw new PlusGeneratorException("The parameter inCon does not contain " +
                                        "the in IFLDPartConnection.");
            }


            var frag = (IFLDPlusFragment)fragment;

            IFLDPart part = inCon.Part;

            // On the instruction-compiler path, every connection of the part is compiled there and
            // the method returns, so none of the steps below run.
            if (TryIc && ICCompileHelper.IsReadyForIC(part))
            {
                CompileWithInstructionCompiler(frag, part, part.Connections.Values, null, false);
                return;
            }

            IPlusStatement statement;

            // The OWN_CONVERT_IN connection supplies the source type (convertFromType), and
            // inCon's declared type is the target (convertToType).
            IFLDPartConnection enOrOwnConCon = inCon.Part.AccessHelper.GetConnection(PinNames.OWN_CONVERT_IN);
            // The operator depends on the fragment type and is assumed to be a PlusOperator.
            PlusOperator convertOp = (PlusOperator)inCon.Command(frag.Type);
            TypeClass convertFromType = enOrOwnConCon.Type.TypeClass.HWTypeToBaseType();
            TypeClass convertToType = inCon.Type.TypeClass.HWTypeToBaseType();

            IFLDWire eno;
            part.AccessHelper.TryGetWire(PinNames.ENO, out eno);

            // ENO counts only if the part doesn't disable it and the ENO wire has at least two
            // connections; a wire with one connection or none leaves hasEno false.
            bool hasEno = !part.DisableENO && eno != null && eno.AccessHelper.ConnectionCount >= 2;
            bool hasEn = part.AccessHelper.HasEnConnection();


            IIdent otherIdent;
            IIdent ownIdent;
            //ConverTo
            otherIdent = inCon.Wire.PlusGeneratorWireData().Reference.Ident;
            //ConvertFrom
            ownIdent = enOrOwnConCon.Wire.PlusGeneratorWireData().Reference.Ident;


            //
            // calculate specified convert types
            //

            TypeClass ownType = inCon.Net.Dependency.IdentInfo.TypeFromIdent(ownIdent);
            // otherType is computed the same way as convertToType, so the two are equal.
            TypeClass otherType = inCon.Type.TypeClass.HWTypeToBaseType();
            TypeClass ownSpecType = enOrOwnConCon.Type.TypeClass.HWTypeToBaseType();


            //
            // create convert helpers
            //

            IImplicitConvertHelper gateConvertHelper = inCon.GetNewImplicitConvertHelper(frag, convertToType);
            // Each helper is bound to its own connection and target type, and both release their
            // natives at the end.
            IImplicitConvertHelper ownConvertHelper = enOrOwnConCon.GetNewImplicitConvertHelper(frag, ownSpecType);


            //
            // determine which operation to do
            //

            bool implicitConvertMustBeDone = inCon.Net.Dependency.IdentInfo.TypeFromIdent(otherIdent) != otherType
                && (part.Gate.Type == GateTypeInternal.T_CONV);

            // Both checks compare the declared pin type with the type of the ident actually on the
            // wire, and both apply only to T_CONV gates.
            bool explicitConvertMustBeDone =  ownSpecType != inCon.Net.Dependency.IdentInfo.TypeFromIdent(ownIdent)
                && (part.Gate.Type == GateTypeInternal.T_CONV);

            //
            // determine based on operation conditions what to do
            //

            if (implicitConvertMustBeDone)
            {
                // The input debug operand is attached here, which is why the later branches skip
                // Attach when an implicit conversion was done.
                IDebugOperand inConvOperand = frag.DebugInfo.ReadOperand(inCon.Wire);
                inConvOperand.Attach(inCon.Wire);
                // ConvertIfNeeded replaces otherIdent through its out parameter. When it emits a
                // statement, that statement is conditioned on EN and linked to the input operand.
                if ((statement = gateConvertHelper.ConvertIfNeeded(inCon, otherIdent, BlockLogicError.TYPES_DO_NOT_MATCH_IN_CONVERT, out otherIdent, false, null, true)) != null)
                {
                    SetCondFromPin(inCon, statement, PinNames.EN, frag);
                    inConvOperand.LinkInputOperandToRealStatement(statement.ToRealStatement());
                }
            }

            if (explicitConvertMustBeDone)
            {
                // Without pair info, or with a nop operator, no output conversion is emitted and
                // the result is written straight into ownIdent.
                IConvertInfo convertInfo = ownConvertHelper.GetPairInfo(ownSpecType, inCon.Net.Dependency.IdentInfo.TypeFromIdent(ownIdent));
                if (convertInfo == null || convertInfo.Operator == PlusOperator.nop)
                {
                    explicitConvertMustBeDone = false;
                }
            }


            //
            // create convert operator
            //

            IIdent ownConvertFromIdent = ownIdent;
            if (explicitConvertMustBeDone)
            {
                // The convert result goes into a temp of convertFromType, and ConvertOutput later
                // copies it into ownIdent.
                ownConvertFromIdent = ownConvertHelper.GetTemp(convertFromType, false);
            }

            IExplicitConvertHelper explicitConvertHelper = inCon.Net.Dependency.TypeConverterFactory.GetNewExplicitConvertHelper(
                frag.GetNewConvertHelperBaseDependency(
                    () => inCon.Net.TempIdentContainer.GetNewCompilerTempIdentProvider(UseVirtualNatives.Enabled),
                    inCon.Net.Dependency.CompilerUtility,
                    inCon.Net.Dependency.InstructionInfoManager
                    ), 
                frag.Compiler,
                convertFromType
            );

            IDebugOperand outConvOperand = null;
            IDebugOperand rloOperand = null;
            IRealStatement rs;

            // convert and convert2 go through the explicit convert helper; every other operator is
            // generated directly with GeneratesWithType.
            if (convertOp == PlusOperator.convert2 || convertOp == PlusOperator.convert)
            {
                if (convertOp == PlusOperator.convert)
                {
                    var c = otherIdent as IConstant;
                    // A constant whose bit size differs from the target type is rebuilt with
                    // otherType from its LInt value, for example a 16-bit constant going to a
                    // 32-bit target.
                    if (c != null && c.BitSize != otherType.TypeToBitsize())
                    {
                        otherIdent = frag.CreateConstantRef(otherType,
                                        inCon.Net.Dependency.IdentManager,
                                        c.ConstantValue.LIntVal,
                                        string.Empty);
                    }
                }
                IConvertibleOperand convertOperand = frag.DebugInfo.ReadOutConvertibleOperand(inCon.Wire, otherIdent);
                if (!implicitConvertMustBeDone)
                {
                    convertOperand.SrcOperand.Attach(inCon.Wire);
                }

                statement = explicitConvertHelper.ExplicitConvert(
                    convertToType,
                    convertFromType,
                    otherIdent,
                    ownConvertFromIdent,
                    hasEn,
                    hasEno,
                    inCon.GetLanguageElementId(),
                    enOrOwnConCon.GetLanguageElementId(),
                    convertOperand.ExplicitAfterConvertCallback);
                // The convertible operand is finalized only after ExplicitConvert has run its
                // callback, and before it is linked to the real statement.
                convertOperand.FinalizeConvert();

                rs = statement.ToRealStatement();
                convertOperand.LinkOperandToRealStatement(rs);
                outConvOperand = convertOperand.DestOperand;
                // RLO is taken from the operand after conversion, and only when the part needs it.
                if (part.ShouldRloBeCalculated())
                {
                    rloOperand = convertOperand.RloAfterConvert;
                }
            }
            else
            {
                IDebugOperand realInOperand = frag.DebugInfo.ReadOperand(otherIdent, otherType);
                if (!implicitConvertMustBeDone)
                {
                    realInOperand.Attach(inCon.Wire);
                }

                // The pin list gives OWN_CONVERT_IN first and CONVERT_IN second.
                statement = frag.GeneratesWithType(convertFromType, convertOp, inCon, new object[] { PinID.Get(PinNames.OWN_CONVERT_IN), PinID.Get(PinNames.CONVERT_IN) });

                inCon.Part.GateFacade.ConvertOperandTypes(statement);
                rs = statement.ToRealStatement();
                realInOperand.LinkInputOperandToRealStatement(rs);
                // RLO is computed only for operators accepted by CanCalculateRlo; otherwise
                // rloOperand stays null and the output operand is built below.
                if (part.ShouldRloBeCalculated() && ConvertBaseGate.CanCalculateRlo(convertOp))
                {
                    outConvOperand = frag.DebugInfo.ReadOperand(enOrOwnConCon.Wire);
                    outConvOperand.LinkOutputOperandToRealStatement(rs);
                    rloOperand = ConvertBaseGate.CalculateRlo(frag.PartStatusCalculator, convertOp, convertToType, realInOperand, convertFromType, outConvOperand);
                }
            }



            //
            // create type convert from other to specified type
            //

            IPlusStatement convertOutStatement = null;
            if (explicitConvertMustBeDone)
            {
                // rs is replaced by the output conversion statement, and outConvOperand is
                // cleared, so the output debug operand is rebuilt and linked to this final
                // statement.
                convertOutStatement = ownConvertHelper.ConvertOutput(enOrOwnConCon, ownIdent as IOperand, ownType, ownConvertFromIdent, null);
                SetCondFromPin(enOrOwnConCon, convertOutStatement, PinNames.EN, frag);
                // When ENO is used, the output conversion is also made conditional.
                convertOutStatement.Cond |= hasEno;
                rs = convertOutStatement.ToRealStatement();
                outConvOperand = null;
            }

            // This is reached whenever no branch above produced an output operand, for example a
            // non-convert operator without RLO.
            if (outConvOperand == null)
            {
                outConvOperand = frag.DebugInfo.ReadOperand(enOrOwnConCon.Wire);
                outConvOperand.LinkOutputOperandToRealStatement(rs);
            }
            outConvOperand.Attach(enOrOwnConCon.Wire);

            // EN/ENO handling and status are applied to the main convert statement, not to any
            // output conversion.
            CheckEnEno(inCon, statement, frag);
            part.SetStatusAndRlo(rloOperand, frag, statement.Eno);

            // Natives are freed only after every statement that may use them has been generated.
            gateConvertHelper.FreeUsedNatives();
            ownConvertHelper.FreeUsedNatives();
        }
        #endregion

        #region
        /// <summary>
        /// Passes a DB-any/variant connection to its gate's own Compile with the fragment as a Plus
        /// fragment. A null connection or fragment is ignored.
        /// </summary>
        public static void DbAnyVariantIn1(IFLDPartConnection con, IFLDCodeFragment fragment)
        {
            if (con == null)
            {
                return;
            }

            if (fragment == null)
            {
                return;
            }
            IFLDDbAnyVariantGate gate = con.Part.Gate as IFLDDbAnyVariantGate;

            gate.Compile(con, fragment as IFLDPlusFragment);
        }
        #endregion

    }
}
