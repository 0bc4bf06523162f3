/*
 * Generates PLUS statements for counter pins, an array element count and variant instructions.
 * Each handler receives one part connection and a code fragment, casts the fragment to
 * IFLDPlusFragment, and either emits statements through frag.Generates with a PlusOperator or
 * hands the whole part to CompileWithInstructionCompiler. Counter handlers check the pin name and
 * attach debug info that links the read or written operand to the real statement. Several handlers
 * then call StoreNegated or GenerateInputStatement, so the order in which statements are emitted
 * matters. The only state kept in the class is the static m_TempCompilerNatives list.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Convert;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.OB;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Exceptions;
using Siemens.Welrator.Lang.FLDiagram.DOL.Gate;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;

using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension.Extension;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.PartInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;

using FLDCounterPin = Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames;
using FLDVariantPin = Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames;
using FLDOrPin = Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames;
using FLDNotPin = Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames;
using FLDDestBlockPin = Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames;
using FLDSrcBlockPin = Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames;
using FLDDeBlcInstanceNamePin = Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames;
using FLDDeBlcSymbolNamePin = Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames;
using FLDInstanceNamePin = Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames;
using FLDSymbolNamePin = Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames;
using FLDCoilSetPin = Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames;
using FLDNegStackPin = Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames;
using FLDPosEdgePin = Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames;
using FLDNegEdgePin = Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames;
using FLDTMissingPinOption = Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames;
using FLDLowerPin = Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames;
using FLDGetPin = Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames;

using Siemens.Welrator.Lang.Bli.Statement;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.ArgList;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Types.DOLExternal.VRef.PropReferenceClasses;
using Siemens.Welrator.Lang.Types.DOLExternal.VRef;
using Siemens.Welrator.PlcLanguages.FLDInterface.FLDCounter;
using Siemens.Welrator.PlcLanguages.FLDInterface.GenMan;
using Siemens.Welrator.PlcLanguages.GenMan;
using Siemens.Welrator.PlcLanguages.FLDInterface.GenMan.ElementProviderInterface;
using Siemens.Welrator.PlcLanguages.FLDInterface.GenMan.ElementAttributeInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.PlusOperandListGenerator;
using Siemens.Welrator.Lang.IdentManager.PropReference.ReferenceIdent.VHAccessIdent;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.FLDInterface.FLDCounterAttributes;
using CounterDirections = Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface.CounterDirections;
using Siemens.Welrator.Lang.CodeGenPlus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Tests.DOL;
using Siemens.Welrator.PlcLanguages.BlockLogic.Tests.DOLTypes.OrderedTypes;
using Siemens.Welrator.PlcLanguages.BlockLogic.Tests.DOLTypes.ToAnyType;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.OperandDescription;
using Siemens.Welrator.Lang.FLDiagram.Compiler;
using FLDFbDataPin = Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames;
using FLDParameterName = Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames;
using FLDInOutParamName = Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames;
using FLDRetValName = Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames;
using FLDTimerPin = Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Attributes;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.ElementIconProvider;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetworkInterfaces;
using Siemens.Welrator.PlcLanguages.FLDInterface.FLDTimer;
using Siemens.Welrator.PlcLanguages.FLDInterface.FLDTimerAttributes;
using TimerBehavior = Siemens.Welrator.PlcLanguages.FLDInterface.FLDTimerAttributes.TimerBehavior;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.ConvertHelpers;
using Siemens.Welrator.PlcLanguages.BlockLogic.FBD;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using TypeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator
{
    static partial class PlusGenerator
    {
        #region counter methods

        /// <summary>
        /// CU values are evaluated by the dependencies rules of every part.
        /// In this method the assignment of the CU value is generated.
        /// </summary>
        /// <param name="con">The cu connection.</param>
        /// <param name="fragment">The code fragment.</param>
        public static void CounterCv(IFLDPartConnection con, IFLDCodeFragment fragment)
        {
            // A null connection or fragment makes the counter handlers return without emitting
            // anything, whereas the array and variant handlers further down throw
            // ArgumentNullException for the same input.
            if (con == null) return;
            if (fragment == null) return;

            // Only a connection whose pin name equals FLDCounterPin.Cu is accepted; any other pin
            // raises PlusGeneratorException, so a caller must route each counter pin to its own
            // handler.
            if (con.UId.Name != FLDCounterPin.Cu)
                throw new PlusGeneratorException("The parameter con is not the cu pin.");

            // If the pin has no wire, or the wire has no reference or operand, no assignment is
            // emitted. The later steps dereference this operand and would fail without the check.
            if ((con.Wire == null)
                || con.Wire.PlusGeneratorWireData().Reference == null
                || (con.Wire.PlusGeneratorWireData().Reference.Operand == null))
            {
                return;
            }

            var frag = (IFLDPlusFragment)fragment;
            // The convert helper targets DtWord. SetUpStorage hands back newIdent, which becomes
            // the destination of the assignment in place of the wire operand itself.
            var valueHelper = con.GetNewImplicitConvertHelper(frag, TypeClass.DtWord);
            IIdent newIdent;
            valueHelper.SetUpStorage(con.Part,
                con.Wire.PlusGeneratorWireData().Reference.Operand,
                out newIdent);

            // Emits the counter-class assignment from the counter instance (pn_counter) into
            // newIdent, using the language element id of the connection for the reference.
            var assignStatement = frag.Generates(
                PlusOperator.PlusCounterClassAssignFromFLDtoCLP,
                con,
                newIdent.ToReference(con.GetLanguageElementId()),
                FLDCounterPin.pn_counter);
            // The statement type is forced to DtWord so that it matches the type the helper was
            // created with.
            assignStatement.Types[0] = TypeClass.DtWord;
            // AfterFunction must run only after the assignment exists, because it works on the
            // value the statement has just written into newIdent.
            valueHelper.AfterFunction(con, null);

            // Debug info reads newIdent as DtWord, attaches it to the wire and links it as the
            // output operand of the real statement, so the watched value is the one the assignment
            // writes.
            frag.DebugInfo.ReadOperand(newIdent, TypeClass.DtWord).Attach(con.Wire, TypeClass.DtWord).LinkOutputOperandToRealStatement(assignStatement.ToRealStatement());

            // Releases whatever storage the helper reserved. This comes last so that newIdent is
            // still in use while the debug info is linked.
            valueHelper.FreeUsedNatives();
        }

        /// <summary>
        /// CU values are evaluated by the dependencies rules of every part.
        /// In this method the assignment of the CU value is generated.
        /// </summary>
        /// <param name="con">The cu connection.</param>
        /// <param name="fragment">The code fragment.</param>
        public static void CounterCvbcd(IFLDPartConnection con, IFLDCodeFragment fragment)
        {
            if (con == null) return;
            if (fragment == null) return;

            // Accepts only the FLDCounterPin.Cuint pin, although the exception text names cvbcd.
            if (con.UId.Name != FLDCounterPin.Cuint)
                throw new PlusGeneratorException("The parameter con is not the cvbcd pin.");

            if ((con.Wire == null)
                || con.Wire.PlusGeneratorWireData().Reference == null
                || (con.Wire.PlusGeneratorWireData().Reference.Operand == null))
            {
                return;
            }

            var frag = (IFLDPlusFragment)fragment;

            // Unlike CounterCv, no convert helper is used here: the wire operand is the direct
            // destination of the assignment.
            var newIdent = con.Wire.PlusGeneratorWireData().Reference.Operand;
            var assignStatement = frag.Generates(
                PlusOperator.PlusCounterClassAssignCVtoCUint,
                con,
                newIdent.ToReference(con.GetLanguageElementId()),
                FLDCounterPin.pn_counter);
            // The statement type is taken from the wire operand's own unordered type instead of a
            // fixed DtWord, so the assignment keeps whatever type is wired to the pin.
            assignStatement.Types[0] = con.Net.Dependency.IdentInfo.UnorderedTypeFromIdent(newIdent);
            // The debug operand is read with the same type the statement received, keeping the
            // watched type and the generated type equal.
            frag.DebugInfo.ReadOperand(newIdent, assignStatement.Types[0]).Attach(con.Wire).LinkOutputOperandToRealStatement(assignStatement.ToRealStatement());
        }

        /// <summary>
        /// PV values are evaluated by the dependencies rules of every part.
        /// In this method the assignment of the PV value is generated.
        /// </summary>
        /// <param name="con">The pv connection.</param>
        /// <param name="fragment">The code fragment.</param>
        public static void CounterPv(IFLDPartConnection con, IFLDCodeFragment fragment)
        {
            if (con == null) return;
            if (fragment == null) return;

            // Only the FLDCounterPin.Pv pin is accepted. This is an input pin, so the value flows
            // from the wire into the counter rather than out of it.
            if (con.UId.Name != FLDCounterPin.Pv)
                throw new PlusGeneratorException("The parameter con is not the pv pin.");

            var frag = (IFLDPlusFragment)fragment;

            // No wire null check is made here, unlike the output pins; the reference ident of the
            // wire is read directly as the source value.
            var wire = con.Wire;
            var dataType = TypeClass.DtWord;
            var ident = wire.PlusGeneratorWireData().Reference.Ident;

            var valueHelper = con.GetNewImplicitConvertHelper(frag, dataType);
            // The convertible debug operand is created before conversion, and its source side is
            // attached to the wire as DtInt so the debugger shows the value as it was before any
            // conversion.
            var convertibleOperand = frag.DebugInfo.ReadInConvertibleOperand(wire);
            convertibleOperand.SrcOperand.Attach(con.Wire, TypeClass.DtInt);

            // If the wired value is not already DtWord, it is converted, a DataTypeError is
            // reported on a type mismatch, and ident is replaced with the converted operand. The
            // debug callback is passed in so the convert step can update the debug operand.
            valueHelper.ConvertIfNeeded(con, ident, dataType, Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.DataTypeError, out ident, false, convertibleOperand.AfterConvertCallback);

            // Operand order is counter first, then value, so the preset value ends up as operand
            // index 1 of the statement.
            var assignStatement = frag.Generates(
                PlusOperator.PlusCounterClassAssignPVtoPreset,
                con,
                FLDCounterPin.pn_counter,
                ident.ToReference(con.Wire.GetReverseLookupUId()));

            // Reads back operand 1, the possibly converted value operand, so the statement type
            // reflects the value after conversion and not the wire's original type.
            var ioperandFromConvertHelper = ((IBaseStatement)assignStatement).Operands[1].Operand as IOperand;
            assignStatement.Types[0] = con.Net.Dependency.IdentInfo.UnorderedTypeFromIdent(ioperandFromConvertHelper);

            // FinalizeConvert has to come before LinkOperandToRealStatement so that the linked
            // debug operand already carries the conversion result.
            convertibleOperand.FinalizeConvert();
            convertibleOperand.LinkOperandToRealStatement(assignStatement.ToRealStatement());

            // Releases the natives the helper reserved during conversion, after all statements and
            // debug links are in place.
            valueHelper.FreeUsedNatives();
        }

        /// <summary>
        /// Q values are evaluated by the dependencies rules of every part.
        /// In this method the assignment of the Q value is generated.
        /// </summary>
        /// <param name="con">The q connection.</param>
        /// <param name="fragment">The code fragment.</param>
        public static void CounterQ(IFLDPartConnection con, IFLDCodeFragment fragment)
        {
            if (con == null) return;
            if (fragment == null) return;

            // Only the FLDCounterPin.Q pin is accepted.
            if (con.UId.Name != FLDCounterPin.Q)
                throw new PlusGeneratorException("The parameter con is not the q pin.");

            var frag = (IFLDPlusFragment)fragment;

            //Set the result in the output pin to the destination.
            var assignStatement = frag.Generates(
                PlusOperator.PlusCounterClassAssignPresetToCV,
                con,
                FLDCounterPin.pn_counter);

            ((IFLDCounterGate)con.Part.Gate).CreateDebugInfoForLineOutPin(assignStatement.ToRealStatement(), con.Part, frag);
            // StoreNegated is called after the assignment, so it works on the result the
            // assignment has just produced.
            StoreNegated(con, frag);
        }

        /// <summary>
        /// R values are evaluated by the dependencies rules of every part.
        /// In this method the assignment of the R value is generated.
        /// </summary>
        /// <param name="con">The r connection.</param>
        /// <param name="fragment">The code fragment.</param>
        public static void CounterR(IFLDPartConnection con, IFLDCodeFragment fragment)
        {
            if(con == null) return;
            if (fragment == null) return;

            // Only the FLDCounterPin.R pin is accepted.
            if (con.UId.Name != FLDCounterPin.R)
                throw new PlusGeneratorException("The parameter con is not the r pin.");

            var frag = (IFLDPlusFragment)fragment;
            
            // The input statement is emitted first, so that the zero-count assignment follows the
            // evaluation of the wired reset input.
            GenerateInputStatement(con, frag);

            // Emits the assignment that sets the counter instance's count to zero, with no value
            // operand besides pn_counter.
            frag.Generates(
                PlusOperator.PlusCounterClassAssignZeroCount,
                con,
                FLDCounterPin.pn_counter);
        }

        /// <summary>
        /// S values are evaluated by the dependencies rules of every part.
        /// In this method the assignment of the S value is generated.
        /// </summary>
        /// <param name="con">The s connection.</param>
        /// <param name="fragment">The code fragment.</param>
        public static void CounterS(IFLDPartConnection con, IFLDCodeFragment fragment)
        {
            if (con == null) return;
            if (fragment == null) return;

            // Unlike the other counter handlers, no pin name check is made here; any connection
            // passed in gets only its input statement, and no counter assignment is emitted.
            var frag = (IFLDPlusFragment)fragment;

            GenerateInputStatement(con, frag);
        }

        #endregion

        #region AC methods

        /// <summary>
        /// Get the number of elements of an array of specified data type.
        /// </summary>
        /// <param name="con">The part IN connection.</param>
        /// <param name="fragment">The code fragment.</param>
        public static void CountOfElementsIn(IFLDPartConnection con, IFLDCodeFragment fragment)
        {
            // Null arguments throw here instead of returning silently as the counter handlers do.
            if (con == null) throw new ArgumentNullException(nameof(con));
            if (fragment == null) throw new ArgumentNullException(nameof(fragment));

            var frag = (IFLDPlusFragment)fragment;
            IFLDPart part = con.Part;
            // The whole part is compiled at once from all of its connections, not only the one
            // passed in; the extra true argument is also passed by VariantGetSrc and
            // VariantPutSrc, but not by the two contact handlers.
            CompileWithInstructionCompiler(frag, part, part.Connections.Values, true);
        }

        #endregion

        #region variant methods

        /// <summary>
        /// Generates the PLUS code for the contact_not operator.
        /// </summary>
        /// <param name="con">The source connection of the variant out instruction.</param>
        /// <param name="fragment">The fragment that holds the PLUS code.</param>
        public static void VariantContactOut(IFLDPartConnection con, IFLDCodeFragment fragment)
        {
            if (con == null) { throw new ArgumentNullException(nameof(con)); }
            if (fragment == null) { throw new ArgumentNullException(nameof(fragment)); }

            var frag = (IFLDPlusFragment)fragment;

            IFLDPart part = con.Part;
            // Compiles every connection of the part, then stores negation through the given
            // connection, so the negation step sees the code the instruction compiler has just
            // emitted.
            CompileWithInstructionCompiler(frag, part, part.Connections.Values);

            //Store negation.
            StoreNegated(con, frag);
        }

        /// <summary>
        /// Generates the PLUS code for the variant_contact_single_operand (contact_out) operator.
        /// </summary>
        /// <param name="con">The source connection of the variant out instruction.</param>
        /// <param name="fragment">The fragment that holds the PLUS code.</param>
        public static void VariantContactSingleOperand(IFLDPartConnection con, IFLDCodeFragment fragment)
        {
            if (con == null) { throw new ArgumentNullException(nameof(con)); }
            if (fragment == null) { throw new ArgumentNullException(nameof(fragment)); }

            IFLDPlusFragment frag = (IFLDPlusFragment)fragment;
            IFLDPart part = con.Part;
            // Same as VariantContactOut, except that no StoreNegated step follows the compile.
            CompileWithInstructionCompiler(frag, part, part.Connections.Values);
        }

        /// <summary>
        /// Generates the PLUS code for the get_variant_src operator.
        /// </summary>
        /// <param name="con">The source connection of the variant out instruction.</param>
        /// <param name="fragment">The fragment that holds the PLUS code.</param>
        public static void VariantGetSrc(IFLDPartConnection con, IFLDCodeFragment fragment)
        {
            if (con == null) { throw new ArgumentNullException(nameof(con)); }
            if (fragment == null) { throw new ArgumentNullException(nameof(fragment)); }

            var frag = (IFLDPlusFragment)fragment;
            IFLDPart part = con.Part;
            // Compiles the whole part from all of its connections, with the same extra true flag
            // as CountOfElementsIn.
            CompileWithInstructionCompiler(frag, part, part.Connections.Values, true);
        }

        /// <summary>
        /// Emits code for the whole part of the connection through the instruction compiler, with
        /// the same arguments as VariantGetSrc; null arguments throw ArgumentNullException.
        /// </summary>
        public static void VariantPutSrc(IFLDPartConnection con, IFLDCodeFragment fragment)
        {
            if (con == null) { throw new ArgumentNullException(nameof(con)); }
            if (fragment == null) { throw new ArgumentNullException(nameof(fragment)); }

            var frag = (IFLDPlusFragment)fragment;
            IFLDPart part = con.Part;
            CompileWithInstructionCompiler(frag, part, part.Connections.Values, true);
        }

        #endregion

        #region private
        /// <summary>
        /// A single typed vector, created once when the static class is initialized and shared by
        /// every caller of the class.
        /// </summary>
        private static readonly IFLDList<INativeIdent> m_TempCompilerNatives = TypedVector<INativeIdent>.Create();

        /// <summary>
        /// Emits the read of a named member sQName of the instruction part's data block as a
        /// no-operation statement, then stores negation and sets frag.DebugRlo. The part must be an
        /// IFLDInstructionPart; otherwise the cast throws.
        /// </summary>
        private static void GenCounterQPin(IFLDPartConnection con, IFLDPlusFragment frag, string sQName)
        {
            IIdent dbIdent = ((IFLDInstructionPart)con.Part).DataBlock.Ident;
            // GetTempMemberAccess resolves the member named sQName on the data block ident, which
            // gives the symbol the statement operates on.
            IIdent symbol = con.Net.Dependency.IdentInfo.GetTempMemberAccess(dbIdent, sQName);

            IPlusStatement assignStatement;
            assignStatement = frag.Generates(PlusOperator.NoOperation, con, symbol);
            // Operand types are adjusted by the gate facade after the statement is created,
            // because only then does the statement have operands to convert.
            con.Part.GateFacade.ConvertOperandTypes(assignStatement);

            IPlusStatement lastContactToRLO = StoreNegated(con, frag);

            // For the line-out connection, the debug RLO reads the data block member and is linked
            // to the no-operation statement. For any other connection, the debug RLO reads the
            // wire's ident and is linked to the statement that StoreNegated returned.
            if (con.Part.AccessHelper.GetLineOutConnection() == con)
            {
                frag.DebugRlo = frag.DebugInfo.ReadOperand(symbol, TypeClass.DtBoolPure);
                frag.DebugRlo.Attach(con.Part);
                frag.DebugRlo.LinkOutputOperandToRealStatement(assignStatement.ToRealStatement());
            }
            else
            {
                frag.DebugRlo = frag.DebugInfo.ReadOperand(con.Wire.GetReference().Ident, TypeClass.DtBoolPure);
                frag.DebugRlo.Attach(con.Wire);
                frag.DebugRlo.LinkOutputOperandToRealStatement(lastContactToRLO.ToRealStatement());
            }
        }

        #endregion
    }
}
