/*
 * Emits CodeGenPlus statements into an FLD plus fragment for several kinds of FLD parts: return
 * boxes, select, string move, super coils, and the standard enable, pre and out pins. Each handler
 * receives one connection of a part and a fragment, checks that the connection is the expected
 * pin, resolves the idents held by the wires of the part's other pins, and emits statements
 * through the fragment's Generates methods. It then links debug operands to the resulting real
 * statement so that part status and RLO can be calculated. State passes between steps through the
 * fragment (DebugRlo, LogicDebugOperand, LastStatement), and each implicit convert helper has its
 * natives freed only after the statements that use them.
 */
using System;
using Siemens.Welrator.Lang.BlockLogic;
using Siemens.Welrator.Lang.BlockLogic.FLDiagram;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator
{
    /// <summary>
    /// Contains code to generate basic blocks of CodeGenPlus intstructions that implement
    /// the behavior of FLD parts.
    /// </summary>
    internal static partial class PlusGenerator
    {
        /// <summary>
        /// Emits the return statement from a return part's In connection. Null arguments are
        /// ignored, but any other pin throws. ReturnFalse and ReturnTrue pass a BOOL constant
        /// (index 0 or 1) with the operator that con.Command gives for the fragment type, and set
        /// DebugRlo from the matching false or true status. For any other gate type no statement is
        /// made and no condition is set.
        /// </summary>
        public static void ReturnOpOnly( IFLDPartConnection con, IFLDPlusFragment fragment )
        {
            if( con == null || fragment == null )
                return;
            if( con.UId.Name != PinNames.In )
                throw new PlusGeneratorException( "The parameter con is not the in pin. In method: ReturnOpOnly" );

            var frag = fragment;
            var op   = ( PlusOperator ) con.Command( frag.Type );

            IPlusStatement stmt  = null;
            // Selects the BOOL constant for CreateConstantRef. It stays 0 for ReturnFalse and
            // becomes 1 for ReturnTrue and for a Return fed by the power rail, each paired with
            // GetFalse or GetTrue.
            int            index = 0;
            IIdent         tmp   = null;

            switch( con.Part.GateFacade.GateType )
            {
                case GateTypeInternal.ReturnFalse:
                    tmp  = frag.CreateConstantRef( TypeClass.BOOL, con.Net.Dependency.IdentManager, index, "" );
                    stmt = frag.Generates( op, con, tmp );
                    // Ends the constant's lifetime at the statement that consumes it, so the
                    // temporary does not outlive the return.
                    stmt.AddEndLifetime( tmp );
                    frag.DebugRlo = frag.PartStatusCalculator.GetFalse();
                    frag.DebugRlo.Attach( con.Part );
                    break;
                case GateTypeInternal.ReturnTrue:
                    index = 1;

                    tmp = frag.CreateConstantRef( TypeClass.BOOL, con.Net.Dependency.IdentManager, index, "" );

                    stmt = frag.Generates( op, con, tmp );

                    stmt.AddEndLifetime( tmp );

                    frag.DebugRlo = frag.PartStatusCalculator.GetTrue();
                    frag.DebugRlo.Attach( con.Part );

                    break;
                case GateTypeInternal.Return:
                    // When the In wire is a power-rail wire, the operator is replaced by
                    // FP_TLAD__RET_BOOL with the constant at index 1. Otherwise only the
                    // connection is passed and DebugRlo is not reassigned before being attached to
                    // the part.
                    if( IsPowerRailWire( con.Wire, frag ) )
                    {
                        // Generates |TRUE
                        op    = PlusOperator.FP_TLAD__RET_BOOL;
                        index = 1;

                        tmp = frag.CreateConstantRef( TypeClass.BOOL, con.Net.Dependency.IdentManager, index, "" );

                        stmt = frag.Generates( op, con, tmp );

                        stmt.AddEndLifetime( tmp );

                        frag.DebugRlo = frag.PartStatusCalculator.GetTrue();
                    }
                    else
                    {
                        stmt = frag.Generates( op, con );
                    }

                    frag.DebugRlo.Attach( con.Part );
                    break;
            }

            // set Cond
            if( stmt != null )
                SetCondFromWire( stmt, con.Wire, frag );
        }
        /// <summary>
        /// Null arguments throw here rather than being ignored. The whole part, with all its
        /// connections, is handed to CompileWithInstructionCompiler with the final flag true,
        /// whereas the select path below passes false.
        /// </summary>
        public static void RuntimeMemPin( IFLDPartConnection con, IFLDCodeFragment fragment )
        {
            if( con == null )
                throw new ArgumentNullException( "con" );
            if( fragment == null )
                throw new ArgumentNullException( "fragment" );

            var frag   = ( IFLDPlusFragment ) fragment;
            var part   = con.Part;
            var cons   = part.Connections.Values;
            CompileWithInstructionCompiler( frag, part, cons, null, true );
        }
        /// <summary>
        /// Generates a select from the in0 connection. In order, it converts in0 and in1 to a
        /// common type with one implicit convert helper, optionally handles a negated G, and emits
        /// one statement with operands out, G, in0 and in1. It then links the debug operands and
        /// sets part status. A null connection or fragment is ignored, while a connection that is
        /// not In numbered 0 throws.
        /// </summary>
        public static void SelectIn0( IFLDPartConnection in0Con, IFLDCodeFragment fragment )
        {
            if( in0Con == null )
                return;
            if( fragment == null )
                return;
            if( in0Con.UId.CompareTo( new NumberedPinID( PinNames.In, 0 ) ) != 0 )
                throw new PlusGeneratorException( "The con parameter does not contain the in0 pin." );

            var frag   = ( IFLDPlusFragment ) fragment;
            var op     = ( PlusOperator ) in0Con.Command( frag.Type );
            var part   = in0Con.Part;

            // The base type taken from in0's hardware type class drives the convert helper. It is
            // replaced by the unordered type only after both conversions.
            var type   = in0Con.Type.TypeClass.HWTypeToBaseType();

            // When TryIc is set and the part is ready for the instruction compiler, that compiler
            // produces the whole part and nothing below runs.
            if( TryIc && ICCompileHelper.IsReadyForIC( part ) )
            {
                CompileWithInstructionCompiler( frag, part, part.Connections.Values, null, false );
                return;
            }

            var in0Wire   = in0Con.Wire;

            var in1Con    = part.AccessHelper.GetConnection( PinNames.In, 1 );
            var in1Wire   = in1Con.Wire;

            var aIn0      = in0Wire.PlusGeneratorWireData().Reference.Ident;
            var aIn1      = in1Wire.PlusGeneratorWireData().Reference.Ident;

            // Each input gets a convertible debug reader whose source operand is attached to its
            // wire before any conversion happens.
            var convIn0 = frag.DebugInfo.ReadInConvertibleOperand(in0Wire);
            convIn0.SrcOperand.Attach(in0Wire);
            var convIn1 = frag.DebugInfo.ReadInConvertibleOperand(in1Wire);
            convIn1.SrcOperand.Attach(in1Wire);

            IImplicitConvertHelper inSelectImpCH = in0Con.GetNewImplicitConvertHelper( frag, type );

            var outCon = part.AccessHelper.GetConnection( PinNames.Out );
            var aOut = outCon.Wire.PlusGeneratorWireData().Reference.Ident;

            // SetUpStorage can replace aOut, so every later use of aOut, including the statement's
            // destination, refers to what the helper set up.
            inSelectImpCH.SetUpStorage( part, aOut as IOperand, out aOut );

            var stmt = inSelectImpCH.ConvertIfNeeded(
                                                      in0Con,
                                                      aIn0,
                                                      BlockLogicError.ERR_NO_COMPATIBLE_STRING_TYPES,
                                                      out aIn0,
                                                      true,
                                                      convIn0.AfterConvertCallback );

            // The second conversion passes true for its Boolean argument only when the first
            // conversion returned no statement.
            inSelectImpCH.ConvertIfNeeded(
                                           in1Con,
                                           aIn1,
                                           BlockLogicError.ERR_NO_COMPATIBLE_STRING_TYPES,
                                           out aIn1,
                                           stmt == null,
                                           convIn1.AfterConvertCallback );

            convIn0.FinalizeConvertAndAttachRlo();
            convIn1.FinalizeConvertAndAttachRlo();
            // The unordered type is applied after conversion, so the select statement is typed
            // differently from the conversions that fed it.
            type = in0Con.Net.Dependency.IdentInfo.UnorderedTypeFromType( type );

            var gCon      = part.AccessHelper.GetConnection( PinNames.G );
            var aG        = gCon.Wire.PlusGeneratorWireData().Reference.Ident.ToReference(gCon.GetLanguageElementId());

            // When G is negated, a SET1 statement is emitted on the G ident, the pending
            // LogicDebugOperand is linked to it and cleared, and the result is peeked into a fresh
            // BOOL temp that replaces aG. If the part also has an EN connection, a PEEK into
            // tempIn happens before SET1 and tempIn is passed to FP_SETCC__VOID after it.
            var addNeg    = gCon.Negated;
            IIdent tempIn = null;

            if( addNeg && part.AccessHelper.HasEnConnection() )
            {
                tempIn = GetPinTempNativeIdent( gCon, TypeClass.BOOL );
                frag.Generates( PlusOperator.FP_PEEK__Generic, gCon, tempIn );
            }

            IPlusStatement resultSetter;
            if( addNeg )
            {
                resultSetter = frag.Generates( PlusOperator.FP_SET1__Generic, gCon, aG );
                frag.LogicDebugOperand?.LinkInputOperandToRealStatement( resultSetter.ToRealStatement() );
                frag.LogicDebugOperand = null;

                var setTempIn = GetPinTempNativeIdent( gCon, TypeClass.BOOL );
                frag.Generates( PlusOperator.FP_PEEK__Generic, gCon, setTempIn );
                aG = setTempIn.ToReference(gCon.GetLanguageElementId());
            }

            if( tempIn != null )
                frag.Generates( PlusOperator.FP_SETCC__VOID, gCon, tempIn );

            // The operand order is out, G, in0, in1. The out and in1 references use their wires'
            // reverse-lookup UIds, while G and in0 use their connections' language element ids.
            var stmt2 = frag.GeneratesWithType(
                                          type,
                                          op,
                                          in0Con,
                                          aOut.ToReference(outCon.Wire.GetReverseLookupUId()),
                                          aG,
                                          aIn0.ToReference(in0Con.GetLanguageElementId()),
                                          aIn1.ToReference(in1Wire.GetReverseLookupUId()));

            // The debug operands of both inputs and any pending logic operand are linked to this
            // one real statement, and the logic operand is then cleared so a later part cannot
            // link it again.
            var rs = stmt2.ToRealStatement();
            convIn0.LinkOperandToRealStatement(rs);
            convIn1.LinkOperandToRealStatement(rs);
            frag.LogicDebugOperand?.LinkInputOperandToRealStatement( rs );
            frag.LogicDebugOperand = null;

            // The output reader is created from the possibly replaced aOut. AfterFunction gets its
            // callback before the helper's natives are freed.
            var convOut = frag.DebugInfo.ReadOutConvertibleOperand(outCon.Wire, aOut);
            inSelectImpCH.AfterFunction( outCon, convOut.AfterConvertCallback );
            ((IConvertHelperBase)inSelectImpCH).FreeUsedNatives();

            convOut.FinalizeConvertAndAttachRlo();
            convOut.LinkOperandToRealStatement(rs);
            convOut.DestOperand.Attach( outCon.Wire );

            CheckEnEno( in0Con, stmt2, frag );

            IDebugOperand stState = null;
            if( part.ShouldRloBeCalculated() )  // only needed if this is not the last element
            {
                // Status is derived from the three convertible operands, covering both inputs and
                // the output.
                IConvertibleOperand[] inState = { convIn0, convIn1, convOut, };
                stState = frag.PartStatusCalculator.CalculateByConverts( inState );
            }
            // This is called even when stState stayed null because no RLO was needed.
            in0Con.Part.SetStatusAndRlo(stState, frag, stmt2.Eno);

            // The out connection's pin temps are freed at the fragment's last statement, after
            // everything emitted for this part.
            FreePinTempNativeIdents( outCon, frag.LastStatement );
        }
        /// <summary>
        /// Looks up the wire on the named pin of con's part and sets st's condition from it through
        /// SetCondFromWire.
        /// </summary>
        public static void SetCondFromPin(
            IFLDPartConnection      con,
            IPlusStatement st,
            PinNames                pinName,
            IFLDPlusFragment frag)
        {
            if( con == null )
                throw new ArgumentNullException( "con" );
            if( st == null )
                throw new ArgumentNullException( "st" );

            IFLDWire wire;
            con.Part.AccessHelper.TryGetWire( pinName, out wire );
            SetCondFromWire( st, wire, frag );
        }
        /// <summary>
        /// The statement's Eno flag is taken directly from the part's ShouldGenerateEno for the
        /// given pin.
        /// </summary>
        public static void SetEnoFromPin( IFLDPart part, IPlusStatement st, PinNames pinName )
        {
            if( part == null )
                throw new ArgumentNullException( "part" );
            if( st == null )
                throw new ArgumentNullException( "st" );

            st.Eno = part.ShouldGenerateEno( pinName );
        }
        /// <summary>
        /// Generates a string move from the In connection, copying the in wire's ident to the out
        /// wire's ident. A null connection or fragment is ignored, and any pin other than In
        /// throws.
        /// </summary>
        public static void SMoveIn( IFLDPartConnection inCon, IFLDCodeFragment fragment )
        {
            if( inCon == null )
                return;
            if( fragment == null )
                return;
            if( inCon.UId.CompareTo( PinID.Get( PinNames.In ) ) != 0 )
                throw new PlusGeneratorException( "The inCon parameter does not contain the in IFLDPartConnection." );

            var frag   = ( IFLDPlusFragment ) fragment;
            var op     = ( PlusOperator ) inCon.Command( frag.Type );
            IPlusStatement stmt;

            var part   = inCon.Part;
            var outCon = part.AccessHelper.GetConnection( PinNames.Out );
            var aOut   = outCon.Wire.PlusGeneratorWireData().Reference.Ident;
            var aIn = inCon.Wire.PlusGeneratorWireData().Reference.Ident;

            // The type class comes from the destination operand, so the copy is typed by the out
            // wire. The same class is also written into the statement's second type entry.
            var type = (aOut as IOperand).Type.TypeClass;
            var convIn = frag.DebugInfo.ReadOperand(inCon.Wire).Attach(inCon.Wire);
            stmt = frag.GeneratesWithType(type,op, inCon, aOut, aIn);
            stmt.Types[1] = type;
            CheckEnEno( inCon, stmt, frag );

            // The input is linked as an input operand and the output as an output operand of the
            // same real statement.
            var convOut = frag.DebugInfo.ReadOperand(aOut, type).Attach(outCon.Wire, type);

            var rOp     = stmt.ToRealStatement();
            convIn.LinkInputOperandToRealStatement(rOp);
            convOut.LinkOutputOperandToRealStatement(rOp);

            IDebugOperand stState = null;
            if( part.ShouldRloBeCalculated() )  // only needed if this is not the last element
            {
                // The copy status is calculated with the same type class on both sides.
                stState = frag.PartStatusCalculator.CalculateStrCopy( type, convIn, type, convOut );
            }
            part.SetStatusAndRlo( stState, frag, stmt.Eno );
        }
        /// <summary>
        /// Null arguments are ignored. StandardEn and StandardPre both delegate unchanged to
        /// GenerateInputStatement.
        /// </summary>
        public static void StandardEn( IFLDPartConnection con, IFLDCodeFragment fragment )
        {
            if( con == null )
                return;
            if( fragment == null )
                return;

            var frag   = ( IFLDPlusFragment ) fragment;
            GenerateInputStatement( con, frag );
        }
        /// <summary>
        /// Null arguments are ignored, but a connection without a part throws before StoreNegated
        /// runs.
        /// </summary>
        public static void StandardOut( IFLDPartConnection con, IFLDCodeFragment fragment )
        {
            if( con == null )
                return;
            if( fragment == null )
                return;
            if( con.Part == null )
                throw new PlusGeneratorException( "The in parameter con is not connected to a part. That should not be!. (PlusGenerator.StandardOut)" );
            
            var frag   = ( IFLDPlusFragment ) fragment;
            StoreNegated( con, frag );
        }
        public static void StandardPre( IFLDPartConnection con, IFLDCodeFragment fragment )
        {
            if( con == null )
                return;
            if( fragment == null )
                return;

            var frag   = ( IFLDPlusFragment ) fragment;
            GenerateInputStatement( con, frag );
        }
        /// <summary>
        /// The coil's In statement is generated before the operand statement, so the operand code
        /// follows the input logic in the fragment.
        /// </summary>
        public static void SuperCoilOperand( IFLDPartConnection con, IFLDCodeFragment fragment )
        {
            if( con == null )
                return;
            if( fragment == null )
                return;

            IFLDPlusFragment frag = ( IFLDPlusFragment )fragment;

            CoilInOnly( con.Part.AccessHelper.GetConnection( PinNames.In ), frag );
            SuperCoilOperandOnly( con, frag );
        }
        /// <summary>
        /// Generates the operand statement of a super coil from its Pt value. IEC timer start coils
        /// and PtCoil gates are handed to dedicated methods, and each returns at once. Other gates
        /// are read as super Simatic coils: the Pt value is converted to the coil's value type and
        /// moved into the Operand wire's reference. A timer or counter state is then computed and
        /// attached to the part.
        /// </summary>
        public static void SuperCoilOperandOnly( IFLDPartConnection con, IFLDPlusFragment frag )
        {
            if( con == null || frag == null )
                return;

            PlusOperator op   = ( PlusOperator ) con.Command( frag.Type );
            var          ptCon = con.Part.AccessHelper.GetConnection( PinNames.Pt );
            var          wire  = ptCon.Wire;
            // Unlike the other handlers, this one takes the wire's Reference.Operand rather than
            // Reference.Ident.
            IIdent ident = wire.PlusGeneratorWireData().Reference.Operand;

            // IecTimer related part
            if( con.Part.Gate is IFLDIecTimerStartCoilGate )
            {
                IecTimerStartCoilOperandOnly( con, frag, ident, wire );
                return;
            }
            if( con.Part.Gate.Type == GateTypeInternal.PtCoil )
            {
                IecTimerPresetTimerCoilOperandOnly( con, frag, out op, ident, ptCon );
                return;
            }

            TypeClass type       = ( con.Part.Gate as IFLDSuperSimaticCoilGate ).ValueType();
            TypeClass compareType = type;

            // UINT is treated as INT for debug attachment and status. For example, a UINT coil
            // attaches INT, and because INT is not S5TIME it gets a counter state, while an S5TIME
            // coil keeps S5TIME and gets a timer state.
            if( compareType == TypeClass.UINT )
                compareType = TypeClass.INT;
            var impIn = frag.DebugInfo.ReadInConvertibleOperand( wire );

            impIn.SrcOperand.Attach( wire, compareType );

            var imp      = con.GetNewImplicitConvertHelper( frag, type );
            imp.ConvertIfNeeded(
                                 ptCon,
                                 ident,
                                 BlockLogicError.ERR_NO_COMPATIBLE_STRING_TYPES,
                                 out ident,
                                 true,
                                 impIn.AfterConvertCallback );

            IFLDWire outWire = con.Part.AccessHelper.GetWire( PinNames.Operand );

            var lel = outWire.PlusGeneratorWireData();

            var stmt = frag.Generates(
                                       op,
                                       con,
                                       lel.Reference,
                                       ident.ToReference(wire.GetReverseLookupUId()));

            // Only the statement's first type entry is mapped to the unordered type. compareType
            // keeps S5TIME, so the timer-state branch is still chosen.
            if( type == TypeClass.S5TIME )
                type = con.Net.Dependency.IdentInfo.UnorderedTypeFromType( type );

            stmt.Types[0] = type;

            var rOp = stmt.ToRealStatement();

            // Unlike the select path, only FinalizeConvert is called here, with no RLO attach on
            // the input reader.
            impIn.FinalizeConvert();
            impIn.LinkOperandToRealStatement(rOp);

            var impOut = frag.DebugInfo.ReadOperand( outWire );
            impOut.Attach(outWire, compareType);
            impOut.LinkOutputOperandToRealStatement(rOp);
            IDebugOperand stState = null;
            if( compareType == TypeClass.S5TIME )
                stState = frag.PartStatusCalculator.CalculateTimerState( impOut );
            else
                stState = frag.PartStatusCalculator.CalculateCounterState( impOut );

            // Here the state is always calculated and attached, with no ShouldRloBeCalculated
            // check.
            stState.Attach(con.Part);

            ((IConvertHelperBase)imp).FreeUsedNatives();
        }
    }
}
