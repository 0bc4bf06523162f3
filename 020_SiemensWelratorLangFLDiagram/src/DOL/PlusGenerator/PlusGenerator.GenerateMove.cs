/*
 * Turns diagram parts into Plus statements emitted through a fragment. GetPreOperatorType picks
 * the load or combine operator for a contact from three inputs: whether the part hangs on the
 * power rail, the gate to its right, and a negation flag passed by ref so negations toggle across
 * calls. GenerateMove checks the In pin, lets GetMoveOperator choose an operator and size, emits
 * one or two statements, fixes their type slots and ENO, and attaches the Src pin condition.
 * FreePinTempNativeIdents ends the lifetime of every native in the shared m_TempCompilerNatives
 * collection at a statement and empties it. The ATOEND branch of GenerateMove relies on this to
 * release its temporary.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.DOL.Gates;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.PowerFlowMarker;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using System;
using Siemens.Automation.Utilities.Exception;
using Siemens.Welrator.Lang.Block.Compiler.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Block.Compiler.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Block.Compiler.DOLInternal.Workflow.Context;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.ClassFactory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.GNF;
using Siemens.Welrator.Lang.Types.DOLExternal.HWTypes;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using System.Collections.Generic;
#pragma warning disable 1591

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator
{
    /// <summary>
    /// Die PlusGenerierungs Bibliothek enthält statische Funktionen zur
    /// Generierung von PlusInstructions entprechend typischer FL-Bausteine.
    /// </summary>
    internal static partial class PlusGenerator
    {

        /// <summary>
        /// Die Funktion GetPreOperatorType ermittelt, auf welche Typklasse das
        /// LogikPartikel konvertiert werden soll.
        /// </summary>
        /// <param name="outCon">AusgangsPin des Partikels, dessen Types
        /// konvertiert werden</param>
        /// <param name="bLogicNegated">gibt an, ob die gesamte Logik negiert
        /// ist (z.B. beim Nfo-Zweig)</param>
        /// <returns>Die Art der Verknüpfung.</returns>
        internal static OperatorLogicType GetPreOperatorType( IFLDPartConnection outCon
            , ref bool bLogicNegated
        )
        {
            // The power-rail check looks at the part's Pre connection, not at outCon, so every
            // output of a part gets the same answer.
            var onPowerline = OnPowerline( outCon.Part.AccessHelper.GetConnection( PinNames.Pre ) );
            OperatorLogicType opType;

            var rightPart = GetRightPart( outCon );
            // Negation toggles rather than sets. A negated output flips false to true, and flips
            // true back to false, so two negations cancel.
            if( outCon.Negated )
            {
                bLogicNegated = !( bLogicNegated );
            }
            if( onPowerline )
            {
                // Load-versus-combine only matters when a logic-family gate follows. Any other
                // right part, or none, falls through to a plain load.
                if( ( rightPart != null )
                    && ( rightPart.GateFacade.FamilyFacade.FamilyType == FamilyType.Logic )
                )
                {
                    // The gate is still waiting for its first operand when FirstLogicInGenerated
                    // is false. That first operand must load (L/OL) instead of combining. This
                    // method only reads the flag.
                    var firstLogic = !rightPart.FirstLogicInGenerated;
                    // When the output wire carries extension data with a reference, that
                    // reference's ident is stored on the right part as NFGeneratedByContact. The
                    // as-cast stores null if the ident is not an INativeIdent.
                    if( (outCon.Wire != null) && PlusGeneratorWireExtension.PlusGeneratorWireData( outCon.Wire ).Reference != null )
                    {
                        rightPart.NFGeneratedByContact = PlusGeneratorWireExtension.PlusGeneratorWireData( outCon.Wire ).Reference.Ident as INativeIdent;
                    }

                    if( firstLogic )
                    {
                        opType = ( bLogicNegated ? OperatorLogicType.OL : OperatorLogicType.L );
                    }
                    else
                    {
                        // Gate type selects the combine operator: O gives O/ON, X gives X/XN, and
                        // A or any other type gives A/AN. For example, a negated contact feeding
                        // an X gate after its first operand yields XN.
                        switch( rightPart.GateFacade.GateType )
                        {
                            case GateTypeInternal.O:
                                opType = ( bLogicNegated ? OperatorLogicType.ON : OperatorLogicType.O );
                                break;
                            case GateTypeInternal.X:
                                opType = ( bLogicNegated ? OperatorLogicType.XN : OperatorLogicType.X );
                                break;
                            case GateTypeInternal.A:
                            default:
                                opType = ( bLogicNegated ? OperatorLogicType.AN : OperatorLogicType.A );
                                break;
                        }
                    }
                }
                else
                {
                    // On the rail with no logic gate to the right, the contact starts its own
                    // chain, so it loads: L, or OL when negated.
                    opType = ( bLogicNegated ? OperatorLogicType.OL : OperatorLogicType.L );
                }
            }
            else
            {
                // Off the rail, the contact ANDs onto the logic before it. With bLogicNegated true
                // after the toggle above, this yields AN.
                opType = ( bLogicNegated ? OperatorLogicType.AN : OperatorLogicType.A );
            }
            return opType;
        } // PlusGenerator.GetPreOperatorType()

        /// <summary>
        /// Die Funktion GetStringCharPos liefert die Char-Position innerhalt
        /// der Variableninfo des uebergebenen Operanden.
        /// </summary>
        /// <param name="stringCharOperand">Operand, der ein Char in einem
        /// String adressiert</param>
        /// <param name="net">Netzwerk, in dem die Plusfolge generiert
        /// wird</param>
        /// <returns>IIdent - char position ident</returns>
        internal static Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent GetStringCharPos(
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorage stringCharOperand
            , Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDNet net
        )
        {
            IIdent tmpIndexVariable = null;

            // A null operand returns null without throwing. Every non-null operand either yields
            // an ident or throws.
            if( stringCharOperand != null )
            {
                //jetzt holen wir die Position der Char aus der Variableninfo
                var bao = stringCharOperand.BaseAccessObjects[ stringCharOperand.BaseAccessObjects.Length - 1 ];
                // The character index is the last reference index of the last base access object.
                // For indices [i, j], j is resolved through the operand's own ident manager.
                if( ( bao != null ) && ( bao.RefIdIndices != null ) && ( bao.RefIdIndices.Length != 0 ) )
                {
                    tmpIndexVariable = stringCharOperand.IdentManager.Get( bao.RefIdIndices[ bao.RefIdIndices.Length - 1 ] );
                } // if != null
                else
                {
                    // An operand with no index information throws, so the callers in GenerateMove
                    // never receive null for a character operand they passed in.
                    throw new PlusGeneratorException( "Error in GetStringCharPos" );
                }
            } // if null
            return tmpIndexVariable;
        } // PlusGenerator.GetStringCharPos()


        /// <summary>
        /// Prüft, ob ein IFLDPartConnection an der Powerline angeschlossen ist.
        /// </summary>
        /// <param name="con">Die IFLDPartConnection</param>
        /// <param name="frag">Das aktuelle Fragment</param>
        /// <returns>True, wenn der Part an der Power-Rail angeschlossen
        /// ist.</returns>
        internal static bool IsPowerRailConnection( IFLDPartConnection con, IFLDPlusFragment frag )
        {
            // A null connection is rejected, whereas a connection whose wire is null counts as a
            // power-rail connection in IsPowerRailWire.
            if( con == null )
            {
                throw new ArgumentNullException( nameof( con ) );
            }
            return IsPowerRailWire( con.Wire, frag );
        }

        /// <summary>
        /// Prüft, ob die Verbindung eine Powerline ist.
        /// </summary>
        internal static bool IsPowerRailWire(
            IFLDWire w
            , IFLDPlusFragment frag
        )
        {
            // True when there is no wire, when the wire is flagged as powerline, or when its layer
            // is not a code layer. Only code-layer wires carry logic.
            return( ( w == null ) || w.Powerline || !w.Layer.IsLayerCode );
        }

        /// <summary>
        /// Die Funktion CompileWithInstructionCompiler wird vom FLD Compiler
        /// aufgerufen um IC die Instructions generieren zulassen.
        /// Zu beachten ist, das IC mit dem Ident Manager des Typkonverters
        /// (GetNewLADICImplicitConvertHelper) arbeitet. D.h. Parameteridents
        /// muessen von diesem IM sein.
        /// </summary>
        /// <param name="hardcodedENOGeneration">Default: bool? hardcoded = null;<br/>
        ///                                      true : The ENO of the first Instruction must be generated<br/>
        ///                                      false : The ENO of the last OM must be generated
        /// </param>
        /// <param name="jumpIsRequiredForENGeneration">Specifies whether a jump-OM is required to generate the ENO.
        ///                                             Default: false.</param>
        private static void CompileWithInstructionCompiler(
            IFLDPlusFragment frag
            , IFLDPart part
            , ICollection<IFLDPartConnection> connectionsInGenericInterfaceOrder
            , bool? hardcodedENOGeneration = null
            , bool jumpIsRequiredForENGeneration = false
        )
        {
            // A fresh instruction compiler is built for the net's compile unit on every call, so
            // nothing is shared between parts.
            var icComp = GetNewInstructionCompiler( part.Net.Dependency.CompileUnit );
            // The temp ident provider is passed as a lambda, so it is created only if the convert
            // helper asks for it, and always with virtual natives enabled. Parameter idents handed
            // to the compiler must belong to this helper's ident manager.
            var icImpHelper = part.Net.Dependency.TypeConverterFactory.GetNewLADICImplicitConvertHelper(
                frag.GetNewConvertHelperBaseDependency( () => { return
                    part.Net.TempIdentContainer.GetNewCompilerTempIdentProvider( UseVirtualNatives.Enabled ); }
                    , part.Net.Dependency.CompilerUtility
                    , part.Net.Dependency.InstructionInfoManager ) );

            var helperHelper = new ICCompileHelper( icComp, icImpHelper, part.Net.Dependency.CompilerUtility );

            // The context gets the connections in generic interface order. The ENO choice is set
            // afterwards; null keeps the context default, true takes the ENO of the first
            // instruction, and false takes the ENO of the last OM.
            var context = GetNewICCompileHelperContext( frag, part, connectionsInGenericInterfaceOrder, jumpIsRequiredForENGeneration );
            context.HardcodedENOGeneration = hardcodedENOGeneration;

            helperHelper.Generate( context );
        }

        /// <summary>
        /// Gets a native temporary pointer keyed by the connection's language element id. It then
        /// emits LADR with that pointer as destination and anyOperand (an operand or a label) as
        /// source, and returns the pointer operand.
        /// </summary>
        private static IIdent CreateNativePointerForAny(
            Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.ICompilerTempIdentProvider compilerTempIdentProvider
            ,IFLDPlusFragment frag
            ,IFLDPartConnection con
            ,IIdent anyOperand	// may be a IOperand or an ILabel
        )
        {
            var anyPointerRef = compilerTempIdentProvider.GetTempPtrRef(
									con.GetLanguageElementId(), OperandScope.Native );
            frag.Generates( Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.LADR
                            , con
                            , anyPointerRef.Operand
                            , anyOperand );

            return anyPointerRef.Operand;
        }

        /// <summary>
        /// Wird eine temporaere Nativ-Variable benutzt, um den Wert an einem Pin
        /// in die Ergebnis-Variable zu laden, muss diese am Ende freigegeben werden.
        /// </summary>
        /// <param name="con">Verbindung, deren Netz den Ident Manager liefert</param>
        /// <param name="statement">Statement, an dem die Lebensdauer endet</param>
        private static void FreePinTempNativeIdents( IFLDPartConnection con
            , Siemens.Welrator.PlcLanguages.BlockLogic.IPlusStatement statement )
        {
            // The ident manager is only tested for null. When it or the collection is null,
            // nothing is ended and nothing is cleared.
            IIdentManager im = con.Net.Dependency.IdentManager;
            {
                if ( ( im != null ) && ( m_TempCompilerNatives != null ) )
                {
                    foreach ( INativeIdent tempNative in m_TempCompilerNatives)
                    {
                        // Each collected temporary native ends its lifetime at the given
                        // statement, so its storage is not held past that point.
                        statement.AddEndLifetime( tempNative );
                    }

#pragma warning disable S3220
                    // Clearing keeps the next call from ending the same natives again at a later
                    // statement.
                    m_TempCompilerNatives.Clear();
#pragma warning restore S3220
                }
            }
        }

        #region GeneratesMove

        /// <summary>
        /// Generates a Move-Instructiom.
        /// </summary>
        private static Siemens.Welrator.PlcLanguages.BlockLogic.IPlusStatement GenerateMove(
            IFLDPlusFragment frag
            ,IFLDPartConnection inCon
            ,IIdent inOperand
            ,TypeClass sTyp
            ,IFLDPartConnectionInternalUId outPid
        )
        {
            // Only the In pin is accepted here. The destination is given separately by outPid.
            if (inCon.UId.CompareTo(PinID.Get(PinNames.In)) != 0)
            {
                throw new PlusGeneratorException("The parameter inCon does not contain the in IFLDPartConnection.");
            }

            // this happens e.g. if operator has no In connected
            IPlusStatement st = null;

            var p = inCon.Part;
            // noEnObt holds whether the part has an En connection. Where it is false, the branches
            // below emit CLRSTW before the move.
            var noEnObt = p.AccessHelper.HasEnConnection();
            var outPinLei = inCon.Part.AccessHelper.GetConnection(outPid).GetLanguageElementId();
            // If the destination pin does not give an IOperand, the whole switch is skipped and
            // null is returned.
            IOperand outOp = frag.GetOperandFromPinID(inCon, outPid) as IOperand;


            // check input
            if (outOp != null)
            {
                var aTyp = HWOperandTypeMapping.HWTypeToBaseType(outOp.Type.TypeClass);

                uint positions = 0;
                long size = 0x0;
                TypeClass substTargetType = TypeClass.Invalid;
                bool sourceIsPointer            = false;
                // GetMoveOperator returns the operator and fills in several values: positions for
                // MAP_TO_RAW, the byte size for MOVE/COPY, a substitution target type, and whether
                // the source is a pointer.
                var moveOperator = GetMoveOperator(inCon.Net, sTyp, aTyp, inOperand, outOp, ref positions,
                    ref size, out substTargetType, out sourceIsPointer);

                TypeClass bMapTyp = TypeClass.DWord;
                IReference dest = outOp.ToReference(outPinLei);
                IReference src = inOperand.ToReference(inCon.GetLanguageElementId());

                // Count constants use Word below 0xFFFF and DWord otherwise. Size 10 gives Word;
                // size 0xFFFF and size 0x10000 both give DWord.
                if (0xFFFF > size)
                {
                    bMapTyp = TypeClass.Word;
                }

                // mapping operator
                switch (moveOperator)
                {
                    case PlusOperator.ANY_ATOREND:
                    case PlusOperator.ATOT:
                    {
                        var anyTargetType = inCon.Net.Dependency.IdentInfo.UnorderedTypeFromType(aTyp);
                        IFLDPartConnection sourceCon = null;
                        inCon.Part.AccessHelper.TryGetConnection(PinNames.Src,out sourceCon);
                        // ATOEND applies when the Src pin's wire is on a code layer and has at
                        // least two connections, that is, when paths are joined before this part.
                        bool atoend = sourceCon != null && sourceCon.Wire != null && sourceCon.Wire.AccessHelper.ConnectionCount >= 2 && sourceCon.Wire.Layer.IsLayerCode;
                        IIdent targetOp = outOp;
                        if (atoend)
                        {
                            // use a temporary variable if we are a ATOEND
                            targetOp = GetPinTempNativeIdent(inCon, anyTargetType);
                        }
                        IReference tempAnyVar = targetOp.ToReference(outPinLei);
                        // Moves into the temporary under ATOEND, otherwise straight into the
                        // destination. Both targets use the destination pin's language element id.
                        st = frag.GeneratesWithType( anyTargetType,moveOperator, inCon, tempAnyVar, src);

                        // Only if paths are combined we need a temp var
                        if (atoend)
                        {
                            // The temporary is copied to the real destination with SETBF, and the
                            // collected temporaries end their lifetime at this copy. st therefore
                            // refers to the copy, not the first move.
                            st = frag.GeneratesWithType(anyTargetType, PlusOperator.SETBF,inCon, dest, tempAnyVar);
                            FreePinTempNativeIdents(inCon, st);
                        }

                        // CLRSTW is added only when ENO is enabled, an ENO wire exists, and there
                        // is no En connection.
                        if(!p.DisableENO && p.AccessHelper.HasEnoConnection() && !noEnObt)
                        {
                            frag.Generate(PlusOperator.CLRSTW, src.UId);
                        }
                    }
                    break;
                    case PlusOperator.MAP_TO_RAW:
                    {
                        // create temporary ident: clear before map sequence
                        if(!noEnObt)
                        {
                            frag.Generates(PlusOperator.CLRSTW, inCon);
                        }
                        // positions travels as a DWord constant named map_id and is the first
                        // operand, ahead of destination and source. Its lifetime ends at the map
                        // statement.
                        IIdent tmpConst = frag.CreateConstantRef( TypeClass.DWord, inCon.Net.Dependency.IdentManager, (int)positions, "map_id");
                        st = frag.Generates( moveOperator, inCon, tmpConst, dest, src );
                        st.AddEndLifetime( tmpConst );
                        st.Eno = false;
                    }
                    break;
                    case PlusOperator.UCONV:
                    {
                        st = frag.Generates( moveOperator, inCon, dest, src );
                        // UCONV leaves ENO to the En pin, unlike the raw map which forces ENO off.
                        SetEnoFromPin( inCon.Part, st, PinNames.En );
                    }
                    break;
                    case PlusOperator.DATE_TO_DI:
                    {
                        st = frag.GeneratesWithType( aTyp, moveOperator, inCon, dest, src );
                        // Slot 0 holds the destination base type and slot 1 the source type, so
                        // the conversion knows both ends.
                        st.Types[ 1 ] =  sTyp;
                        st.Eno = !inCon.Part.DisableENO;
                    }
                    break;
                    case PlusOperator.I_TO_DI:
                    {
                        // change source to unordered
                        aTyp = inCon.Net.Dependency.IdentInfo.UnorderedTypeFromType(aTyp);
                        // Both sides are switched to their unordered types before emitting, and
                        // ENO follows the En pin.
                        sTyp = inCon.Net.Dependency.IdentInfo.UnorderedTypeFromType(sTyp);
                        st = frag.GeneratesWithType( aTyp, moveOperator, inCon, dest, src );
                        st.Types[ 1 ] =  sTyp;
                        SetEnoFromPin( inCon.Part, st, PinNames.En );
                    }
                    break;
                    case PlusOperator.ROUND:
                    {
                        // A rounding conversion is rejected outright for a move.
                        throw new PlusGeneratorException( "ROUND is not valid for MOVE." );
                    }
                    case PlusOperator.UNSIGN:
                    {
                        if(!noEnObt)
                        {
                            frag.Generates(PlusOperator.CLRSTW, inCon);
                        }


                        // Both types become unsigned. The Int and SInt sources both map to UInt,
                        // and Char on either side becomes Byte; for example, SInt to Char yields
                        // types Byte/UInt.
                        aTyp = inCon.Net.Dependency.IdentInfo.UnsignedTypeFromType(aTyp);

                        if(sTyp == TypeClass.Int || sTyp == TypeClass.SInt )
                        {
                            //there is no sint version
                            sTyp = TypeClass.UInt;
                        }
                        else
                        {
                            sTyp = inCon.Net.Dependency.IdentInfo.UnsignedTypeFromType(sTyp);
                        }

                        if ( sTyp == TypeClass.Char )
                        {
                            sTyp = TypeClass.Byte;
                        }

                        if ( aTyp == TypeClass.Char )
                        {
                            aTyp = TypeClass.Byte;
                        }

                        st = frag.GeneratesWithType( aTyp, moveOperator, inCon, dest, src );
                        st.Types[ 1 ] =  sTyp;
                        st.Eno = false;
                    }
                    break;
                    case PlusOperator.SETBF:
                    {
                        // A destination that is a character inside a string is written with SETBI.
                        // The string's character index is the third operand, and its lifetime ends
                        // at the statement.
                        if( inCon.Net.Dependency.IdentInfo.IsCharInString( outOp ) )
                        {
                            IIdent idx = GetStringCharPos( outOp as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorage, inCon.Net );
                            sTyp = outOp.Type.TypeClass;

                            // The instruction type is USInt for a Char element and WChar for any
                            // other element type, and slot 1 keeps the element's own type.
                            TypeClass bType =
                                ( sTyp == TypeClass.Char ?
                                        TypeClass.USInt : TypeClass.WChar );
                            st = frag.GeneratesWithType(
                                bType
                                , PlusOperator.SETBI
                                , inCon
                                , dest
                                , src
                                , idx);

                            st.Types[ 1 ] = sTyp;
                            st.Types[ 2 ] =  ((IOperand) idx).Type.TypeClass;
                            st.AddEndLifetime( idx );
                            st.Eno = !inCon.Part.DisableENO;
                        }
                        else if( inCon.Net.Dependency.IdentInfo.IsCharInString( inOperand ) )
                        {
                            // A source character inside a string is read with SETBCI instead. Here
                            // the instruction type stays the source type and the USInt/WChar
                            // choice goes into slot 1.
                            IIdent idx = GetStringCharPos( inOperand as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorage, inCon.Net );
                            TypeClass bType =
                                ( sTyp == TypeClass.Char ?
                                        TypeClass.USInt : TypeClass.WChar );

                            st = frag.GeneratesWithType(
                                sTyp
                                , PlusOperator.SETBCI
                                , inCon
                                , dest
                                , src
                                , idx);

                            st.Types[ 1 ] = bType;
                            st.Types[ 2 ] =  ((IOperand) idx).Type.TypeClass;
                            st.AddEndLifetime( idx );
                            st.Eno = !inCon.Part.DisableENO;
                        }
                        else
                        {
                            // A plain set uses the destination's unordered type, and its ENO
                            // follows the En pin.
                            aTyp = inCon.Net.Dependency.IdentInfo.UnorderedTypeFromType(aTyp);

                            st = frag.GeneratesWithType( aTyp, moveOperator, inCon, dest, src );
                            SetEnoFromPin( inCon.Part, st, PinNames.En );
                        }
                    }
                    break;
                    case PlusOperator.MOVE:
                    {
                        //no redundant on LE01+
                        if(inCon.Net.GetTargetLanguageLevel() > 2 && sourceIsPointer &&
                            inCon.Net.Dependency.PlusExpandUtilities.IsMoveMemAllowed(inOperand))
                        {
                            moveOperator = PlusOperator.MOVEMEM;
                        }

                        // if var2 is not disabled and eno doest exist then clear eno
                        if(!noEnObt)
                        {
                            frag.Generates(PlusOperator.CLRSTW, inCon);
                        }

                        var helper = Gates.GateLib.Instance.Get(GateTypeInternal.MoveBlockU) as MoveFillIGate;
                        // The byte count is a constant of the Word or DWord type chosen above. Its
                        // reference reuses the source UId, and its lifetime ends at the move.
                        IIdent destinationSize = frag.CreateConstantRef(bMapTyp, inCon.Net.Dependency.IdentManager,
                            size, "Count");
                        st = frag.GeneratesWithType(sTyp, moveOperator, inCon, dest, src, destinationSize.ToReference( src.UId ));
                        st.AddEndLifetime(destinationSize);

                        // Storage sources, a substitution type from GetMoveOperator, or the All,
                        // Variant and Void source types put substTargetType into slot 0. Other
                        // moves let the MoveBlockU gate rewrite the operand types.
                        if ((inOperand is ISimaticStorage) || (substTargetType != TypeClass.Invalid) ||
                            sTyp == TypeClass.All || sTyp == TypeClass.Variant || sTyp == TypeClass.Void)
                        {
                            st.Types[0] = substTargetType;
                        }
                        else
                        {
                            // special substitution types for iec
                            helper.ConvertOperandTypes(inCon.Part, st);
                        }
                        // The count type goes into slot 1 only for a plain MOVE. A statement
                        // upgraded to MOVEMEM keeps the slot as set before.
                        if (moveOperator == PlusOperator.MOVE)
                        {
                            st.Types[1] = bMapTyp;
                        }
                        st.Eno = false;
                    }
                    break;
                    case PlusOperator.COPY:
                    {
                        // if var2 is not disabled and eno doest exist then clear eno
                        if(!noEnObt)
                        {
                            frag.Generates(PlusOperator.CLRSTW, inCon);
                        }

                        // COPY is typed by the count type itself. Like MOVE, it clears the status
                        // word first when there is no En connection, and forces ENO off.
                        IIdent copySize = PlusFragment.CreateConstantRef(bMapTyp, inCon.Net.Dependency.IdentManager,
                            size, "Count");
                        st = frag.GeneratesWithType(bMapTyp, moveOperator, inCon, dest, src, copySize.ToReference( src.UId ));
                        st.AddEndLifetime(copySize);
                        st.Eno = false;
                    }
                    break;
                }
                // Every statement produced here takes its condition from the Src pin, except the
                // SETBI write into a string character.
                if(st != null && st.Operation != PlusOperator.SETBI)
                {
                    SetCondFromPin(inCon, st, PinNames.Src, frag);
                }
            } // if not null

            // Null when the destination is not an operand or the operator matched no case.
            return st;
        } // PlusGenerator.GenerateMove()
        #endregion
       }
}
