/*
 * Emits code-generator statements for single gate pins of a diagram part, with one static handler
 * per pin kind that takes the pin connection and the fragment being built. Handlers read wire data
 * set up earlier (PlusGeneratorWireData().Reference), pick a PlusOperator, append a statement
 * through Generates or GeneratesWithType, and link debug operands and the fragment's DebugRlo to
 * the resulting real statement so part status can be shown. FieldIndex covers array and
 * char-in-string access. The flip-flop handlers load their inputs through GenerateInputStatement
 * and then store the Q output. GetMoveOperator chooses a move operator from source and destination
 * types, returning size, element type and type id through ref and out parameters.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator
{
    using System;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.ParameterManager;
    using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
    using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
    using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
    using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
    using Con = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPartConnection;

    internal static partial class PlusGenerator
    {
        /// <summary>
        /// Returns without output when the part has no ArrayIndex pin, the pin is unwired, or its
        /// wire has no reference. Otherwise arrays go to NewFieldArrayAlgorithm, a char inside a
        /// string becomes an indirect load or transfer, and any other storage throws.
        /// </summary>
        public static void  FieldIndex(Con con, IFLDCodeFragment fragment)
        {
            if (con == null || fragment == null)
                return;

            var fragPlus = (IFLDPlusFragment)fragment;
            IFLDPart part = con.Part;

            Con index;
            // TryGetConnection leaves index null when the part has no ArrayIndex pin, and the
            // check below then skips all generation.
            part.AccessHelper.TryGetConnection(PinID.Get(PinNames.ArrayIndex), out index);

            if (index != null && index.Wire != null && index.Wire.PlusGeneratorWireData().Reference != null)
            {
                // The index type is normalized with HWTypeToBaseType. It becomes the statement
                // type for a read and the Quad operand type for a write.
                TypeClass indexType = index.Type.TypeClass.HWTypeToBaseType();

                // An ident that is not ISimaticStorage leaves array null, which falls through to
                // the exception at the end of this block.
                ISimaticStorage array = index.Wire.PlusGeneratorWireData().Reference.Ident as ISimaticStorage;

                // The index wire's debug read operand is attached before branching, so both the
                // array path and the char path have it registered.
                fragPlus.DebugInfo.ReadOperand(index.Wire).Attach(index.Wire);

                if (array != null)
                {
                    int lowerBound;
                    int upperBound;
                    int bitSizeOfArrayElement;
                    // GetArrayInfo returns false for non-arrays. Its out values are used only in
                    // the array branch.
                    bool isArray = con.Net.Dependency.IdentInfo.GetArrayInfo(con.Net.Dependency.IdentManager, array, out lowerBound, out upperBound, out bitSizeOfArrayElement);
                    //only if the ident is an array, it can be an complex access operator.
                    if (isArray)
                    {
                        // The return keeps the array case from reaching the char-in-string checks
                        // and the exceptions below.
                        NewFieldArrayAlgorithm(con, fragPlus, indexType, array, upperBound, bitSizeOfArrayElement, index.GetLanguageElementId());
                        return;
                    }
                    else if (con.Net.Dependency.IdentInfo.IsCharInString(array))
                    {
                        // GetConnection is used rather than TryGetConnection, so a char-in-string
                        // access requires the CharIndex pin to be present.
                        IFLDWire charwire = con.Part.AccessHelper.GetConnection(PinNames.CharIndex).Wire;
                        IDebugOperand char_str_debugOperand = fragPlus.DebugInfo.ReadOperand(charwire).Attach(charwire);
                        PlusOperator js;

                        IReference refI = array.ToReference(index.GetLanguageElementId());

                        IPlusStatement plusStatement;

                        // A FieldRead gate loads the char from the string into Quad. Any other
                        // gate writes Quad into the char, so the operand order is swapped between
                        // the two branches.
                        if (part.Gate.Type == GateTypeInternal.FieldRead)
                        {
                            //PlusOperator: Load indirect with source char;
                            js = PlusOperator.LoadIndirectWithSourceChar;
                            // Operands are the Quad destination, the string reference and the
                            // CharIndex pin. The statement itself is typed with the index type.
                            plusStatement = fragPlus.GeneratesWithType(
                                indexType,
                                js,
                                con, new object[]
                                {
                                    PinID.Get(PinNames.Quad),
                                    refI,
                                    PinID.Get(PinNames.CharIndex)
                                });

                            // The per-operand type slots are overridden afterwards: slot 1 gets
                            // the string's parent operand type and slot 2 treats the char index as
                            // Udint.
                            plusStatement.Types[1] = array.ParentOperandType;
                            plusStatement.Types[2] = TypeClass.Udint;
                        }
                        else
                        {
                            //PlusOperator: Transfer indirect with source string char;
                            js = PlusOperator.TransferIndirectWithSourceStringChar;
                            // For a write, the statement is typed with the string's parent type,
                            // and the reference becomes the target while Quad becomes the source.
                            plusStatement = fragPlus.GeneratesWithType(
                                array.ParentOperandType,
                                js, con, new object[]
                                {
                                    refI,
                                    PinID.Get(PinNames.Quad),
                                    PinID.Get(PinNames.CharIndex),
                                });
                            plusStatement.Types[1] = indexType;
                            plusStatement.Types[2] = TypeClass.Udint;
                        }

                        IDebugOperand str_debugOperand = null;
                        // When no RLO calculation is needed, str_debugOperand stays null and is
                        // passed to SetStatusAndRlo as null.
                        if (part.ShouldRloBeCalculated())
                        {
                            // The temporary parent ident of the char access is read for debug, so
                            // the status calculator can derive the char status from the string
                            // operand and the char index operand.
                            var unitedStringType = con.Net.Dependency.IdentFactoryExtensions.GetTempParentIdent(array);
                            var strType = con.Net.Dependency.IdentInfo.TypeFromIdent(unitedStringType);
                            IDebugOperand strOpDebugInfo = fragPlus.DebugInfo.ReadOperand(unitedStringType, strType);
                            str_debugOperand = fragPlus.PartStatusCalculator.CalculateCharInString(js, strType, charwire.GetActualOperandType(), strOpDebugInfo, char_str_debugOperand);
                        }
                        // EN/ENO handling is applied before the statement is flagged Eno and
                        // converted. The links below therefore refer to the final real statement.
                        CheckEnEno(con, plusStatement, fragPlus);
                        plusStatement.Eno = true;

                        var statement = plusStatement.ToRealStatement();
                        // The char index operand is linked as input and the Quad wire's operand as
                        // output of the same real statement.
                        char_str_debugOperand.LinkInputOperandToRealStatement(statement);

                        IFLDWire charwire2 = part.AccessHelper.GetConnection(PinNames.Quad).Wire;
                        fragPlus.DebugInfo.ReadOperand(charwire2).Attach(charwire2).LinkOutputOperandToRealStatement(statement);

                        // Part status and RLO come from the computed char-in-string operand, which
                        // is null when no calculation was done.
                        part.SetStatusAndRlo(str_debugOperand, fragPlus, true);
                        return;
                    }
                    else
                    {
                        // Reached when the storage is neither an array nor a char inside a string.
                        throw new PlusGeneratorException("FieldIndex: The char / string combinations is not alowed");
                    }
                }

                // Reached when the referenced ident is not ISimaticStorage.
                throw new PlusGeneratorException("FieldIndex was not called with a ComplexAccess operand.");
            }
        }

        /// <summary>
        /// Loads the in1 value with GenerateInputStatement, then emits the operator stored at index
        /// 1 of the gate commands, with SetInput as its operand. Null arguments return silently,
        /// and a wrong pin throws.
        /// </summary>
        public static void  FlipFlopIn1(Con con, IFLDCodeFragment fragment)
        {
            if (con == null || fragment == null)
                return;

            // CompareTo returns zero only for the same numbered pin, so for example Input #2 is
            // rejected here.
            if (con.UId.CompareTo(new NumberedPinID(PinNames.Input, 1)) != 0)
                throw new PlusGeneratorException("The parameter con is not the in1 pin.");

            var dllFragment = (IFLDPlusFragment)fragment;

            GenerateInputStatement(con, dllFragment);

            PlusCommands commands = con.Part.GateFacade.Commands[1];
            PlusOperator js = (PlusOperator)(commands.command);

            dllFragment.Generates(js, con, new object[] { PinID.Get(PinNames.SetInput) });
        }

        /// <summary>
        /// Mirrors FlipFlopIn1 but emits the negated variant of Commands[1]. In2 therefore applies
        /// the opposite operation to the same SetInput operand.
        /// </summary>
        public static void  FlipFlopIn2(Con con, IFLDCodeFragment fragment)
        {
            if (con == null || fragment == null)
                return;

            if (!(con.UId.CompareTo(new NumberedPinID(PinNames.Input, 2)) == 0))
                throw new PlusGeneratorException("The parameter con is not the in2 pin.");

            var plesFragment = (IFLDPlusFragment)fragment;
            GenerateInputStatement(con, plesFragment);

            PlusCommands commands = con.Part.Gate.Commands[1];
            PlusOperator js = (PlusOperator)(commands.negated);

            plesFragment.Generates(js, con, new object[] { PinID.Get(PinNames.SetInput) });
        }

        /// <summary>
        /// Copies the flip-flop state referenced by the SetInput wire to the line output. A negated
        /// Q pin selects TransferFalseToLineOut instead of TransferTrueToLineOut.
        /// </summary>
        public static void FlipFlopQ(Con con, IFLDCodeFragment fragment)
        {
            if (con == null || fragment == null)
                return;

            if (con.UId.Name != PinNames.Q)
                throw new PlusGeneratorException("The parameter con is not the q pin.");

            var pFragment = (IFLDPlusFragment)fragment;
            PlusOperator js = (PlusOperator)(con.Negated ? PlusOperator.TransferFalseToLineOut : PlusOperator.TransferTrueToLineOut);

            // The SetInput wire's reference holds the state written by the input handlers, so Q
            // reads that same operand.
            IFLDWire qPinWire = con.Part.AccessHelper.GetWire(PinNames.SetInput);
            pFragment.Generates(js, con, new object[] { qPinWire.PlusGeneratorWireData().Reference });

            ((IFLDFlipFlopGate)con.Part.Gate).CreateDebugInfoForLineOutPin(con, pFragment);

            // The debug RLO is negated to match the inverted output, so the displayed status
            // agrees with the value being stored.
            if (con.Negated)
            {
                pFragment.DebugRlo = pFragment.PartStatusCalculator.Negate(pFragment.DebugRlo);
            }

            // Store runs last, after the RLO has been adjusted for negation.
            Store(con, pFragment);
        }

        /// <summary>
        /// Returns null when the pin has no wire, the wire is not on the code layer, or a powerline
        /// wire refers to a native ident. A wire with a reference is loaded with the gate's
        /// logic-in operator; a wire without one goes through LoadNegated.
        /// </summary>
        public static IPlusStatement GenerateInputStatement(this Con con, IFLDPlusFragment frag)
        {
            if (con == null || frag == null)
                return null;

            IPlusStatement stmt = null;
            if (con.Wire != null && con.Wire.Layer.IsLayerCode)
            {
                IFLDReference gwr = con.Wire.PlusGeneratorWireData().Reference;
                if (gwr != null)
                {
                    bool isNativeIdent = gwr.Ident is INativeIdent;
                    // A powerline input forces the debug RLO to true. For a native ident no load
                    // statement is emitted at all.
                    if (con.Wire.Powerline)
                    {
                        //Set RLO to true explicitly
                        frag.DebugRlo = frag.PartStatusCalculator.GetTrue();

                        if (isNativeIdent)
                        {
                            return stmt;
                        }
                    }

                    // A reference without an operand is treated as Bool when choosing the load
                    // operator.
                    TypeClass wireType = (null == gwr.Operand) ? TypeClass.Bool : gwr.Operand.Type.TypeClass;

                    // The operator depends on whether the pin is negated and on the wire's type
                    // class.
                    PlusOperator operationToRetrieveValue = con.Part.Gate.GetPlusLogicInOperator(true, con.Negated, wireType);

                    IDebugOperand debugInformation;

                    debugInformation = frag.ReadAndCreateDebugInfoForLeaf(con);

                    // OperandSource.Wire makes Generates take the operand from this pin's wire.
                    // The debug operand created above is then linked as input of the resulting
                    // real statement.
                    stmt = frag.Generates(operationToRetrieveValue, con, new object[] { OperandSource.Wire });

                    debugInformation.LinkInputOperandToRealStatement(stmt.ToRealStatement());
                }
                else
                {
                    //Input is a wire from another gate, but this gate does not have a repository
                    //entry. So we probably load all the logic parts into an accumulator and use
                    //the accumulator.
                    stmt = frag.LoadNegated(con);
                }
            }

            return stmt;
        }

        /// <summary>
        /// Unlike the other handlers here, null arguments throw instead of returning. The whole
        /// part, with all its connections, is compiled by the instruction compiler.
        /// </summary>
        public static void  GetBlockNameSize(Con con, IFLDCodeFragment fragment)
        {
            if (con == null)
                throw new ArgumentNullException("con");
            if (fragment == null)
                throw new ArgumentNullException("fragment");

            var dllFragment = (IFLDPlusFragment)fragment;
            IFLDPart part = con.Part;
            CompileWithInstructionCompiler(dllFragment, part, part.Connections.Values, null, true);
        }

        /// <summary>
        /// Accepts only the BR pin of a GetError gate or the ID pin of a GetErrorID gate, and
        /// throws for any other pin.
        /// </summary>
        public static void  GetErrorGenerateErrorPin(Con con, IFLDCodeFragment fragment)
        {
            if (con == null || fragment == null)
                return;

            if (!((con.Part.GateFacade.GateType == GateTypeInternal.GetError) && (con.UId.CompareTo(PinID.Get(PinNames.BR)) == 0)))
            {
                if (!((con.Part.GateFacade.GateType == GateTypeInternal.GetErrorID) && (con.UId.CompareTo(PinID.Get(PinNames.ID)) == 0)))
                {
                    throw new PlusGeneratorException("The con parameter does not contain the error or id pin.");
                }
            }

            var pFragment = (IFLDPlusFragment)fragment;
            JumpHelper helper = null;
            IFLDWire wire;
            con.Part.AccessHelper.TryGetWire(PinNames.EN, out wire);
            // When EN is not fed by the power rail, a jump is emitted so the get statement can be
            // skipped. The matching label is placed after it.
            if (!IsPowerRailWire(wire, pFragment))
            {
                helper = new JumpHelper(
                    con.Net.Dependency.IdentManager, pFragment,
                    con.GetLanguageElementId());
                helper.GenerateJump(true, true, true);
            }

            // The operator comes from the connection's command for the fragment type. Its operand
            // is the output wire's referenced operand.
            PlusOperator js = (PlusOperator)(con.Command(pFragment.Type));
            IPlusStatement getStmt =
                pFragment.Generates(js, con, new object[] { con.Wire.PlusGeneratorWireData().Reference.Operand });

            // Only the ID output gets an output debug link to the real statement.
            if (con.Part.GateFacade.GateType == GateTypeInternal.GetErrorID)
            {
                pFragment.DebugInfo.ReadOperand(con.Wire).Attach(con.Wire).LinkOutputOperandToRealStatement(getStmt.ToRealStatement());
            }

            if (helper != null)
            {
                helper.GenerateLabel();
            }

            // The RLO is read after the label, so it is recorded on both the skipped and the
            // executed path.
            pFragment.DebugRlo = pFragment.DebugInfo.ReadRlo().Attach(con.Part);
        }

        /// <summary>
        /// Rules are tried in order: Pointer, Any, Variant, equal widths or untyped constant,
        /// differing non-bit widths, structured types, DB-to-DB blocks, mixed structured and DB,
        /// typed DBs, then a fallback. When nothing matches, default(PlusOperator) is returned.
        /// map_id, movecount and elemTyp change only in some branches, and elemTyp starts as
        /// Invalid.
        /// </summary>
        public static PlusOperator GetMoveOperator(
            IFLDNet net,
            TypeClass sTyp,
            TypeClass dTyp, IIdent inOperand, IIdent outOperand, ref uint map_id, ref long movecount, out TypeClass elemTyp,
            out bool bVolatilityMatches)
        {
            if (net == null)
                throw new ArgumentNullException("net");
            if (inOperand == null)
                throw new ArgumentNullException("inOperand");
            if (outOperand == null)
                throw new ArgumentNullException("outOperand");

            // Volatility is computed up front, so it is set on every return path.
            bVolatilityMatches = net.Dependency.CompilerUtility.VolatilityMatches(inOperand, outOperand);
            elemTyp = TypeClass.Invalid;
            OperandWidth sWidth = net.Dependency.IdentInfo.WidthFromType(sTyp);
            OperandWidth tWidth = net.Dependency.IdentInfo.WidthFromType(dTyp);
            PlusOperator js = default(PlusOperator);
            if (sTyp == TypeClass.Pointer)
            {
                js = PlusOperator.Load;
            }
            else if (sTyp == TypeClass.Any)
                js = PlusOperator.TransferAny;
            else if ((sTyp == TypeClass.Variant) || (dTyp == TypeClass.Variant))
            {
                if (net.Dependency.IdentInfo.IsUntypedConstant(inOperand))
                {
                    js = PlusOperator.Transfer;
                    // An untyped constant written into storage of a type-safe area uses
                    // TransferTyped, and the destination type's Rid becomes map_id.
                    if (outOperand is ISimaticStorage)
                    {
                        ISimaticStorageExtended ssOut = (ISimaticStorageExtended)outOperand;
                        if (net.Dependency.PlusExpandUtilities.IsTypeSafe(ssOut.AccessedArea))
                        {
                            js = PlusOperator.TransferTyped;
                            map_id = (outOperand as IOperand).Type.Rid;
                        }
                    }
                }
                else
                {
                    int targetLanguageLevel = net.GetTargetLanguageLevel();
                    js = GetMoveStructOrMoveBlkOperator(net, sTyp, inOperand, outOperand, ref map_id, ref movecount,
                        ref elemTyp, targetLanguageLevel);
                }
            }
            else if (((sWidth == tWidth) || (net.Dependency.IdentInfo.IsUntypedConstant(inOperand))) && (sWidth != OperandWidth.Invalid))
            {
                // Example: source and target both of width Two gives Transfer, and width One gives
                // TransferBit. An untyped constant passes here whatever the target width, as long
                // as the source width is valid.
                js = PlusOperator.Transfer;
                if (sWidth == OperandWidth.One)
                    js = PlusOperator.TransferBit;

                elemTyp = net.Dependency.IdentInfo.UnorderedTypeFromType(sTyp);
            }
            else if ((sWidth != OperandWidth.One) && (tWidth != OperandWidth.One) && (sWidth != OperandWidth.Invalid) && (tWidth != OperandWidth.Invalid))
            {
                // Covers width changes such as Two to Four. A real source type is rejected here.
                js = PlusOperator.ConvertUnionOffsetWithAdjustment;
                if (net.Dependency.IdentInfo.IsAnyReal(sTyp))
                {
                    throw new PlusGeneratorException("CONVERT for real is not valid for MOVE anymore. Neither is ROUND.");
                }
            }
            else if ((net.Dependency.IdentInfo.IsStructuredType(sTyp)) && (net.Dependency.IdentInfo.IsStructuredType(dTyp))
                && (!(sTyp == TypeClass.CrossRef)))
            {
                int targetLanguageLevel = net.GetTargetLanguageLevel();
                js = GetMoveStructOrMoveBlkOperator(net, sTyp, inOperand, outOperand, ref map_id, ref movecount, ref elemTyp,
                    targetLanguageLevel);
            }
            else if ((inOperand is IAufDBBlock) && (outOperand is IAufDBBlock))
            {
                // Both block sizes come from actual access info. If either info is null, no
                // operator is chosen and the default is returned.
                IParameterManager paraMan = net.Dependency.BlockLogicExtractionInterface.CreateParameterManager();

                IActualAccessInfo inInfo = paraMan.GetActualInfos(inOperand, true);
                IActualAccessInfo outInfo = paraMan.GetActualInfos(outOperand, true);

                if ((null != inInfo) && (null != outInfo))
                {
                    // Example: a 20-byte source and a 20-byte target give MoveBlock with movecount
                    // 20 and Byte elements. Unequal sizes throw.
                    movecount = (uint)inInfo.SizeInBytesActual;
                    if (movecount != outInfo.SizeInBytesActual)
                    {
                        throw new PlusGeneratorException("Syntax check should only allow copying blocks of equal length");
                    }
                    else
                    {
                        js = PlusOperator.MoveBlock;
                        elemTyp = TypeClass.Byte;
                    }
                }
            }
            else if (net.Dependency.IdentInfo.IsStructuredType(sTyp) && (outOperand is IAufDBBlock) || 
                     (inOperand is IAufDBBlock) && net.Dependency.IdentInfo.IsStructuredType(dTyp))
            {
                ISimaticStorageExtended ssIn = inOperand as ISimaticStorageExtended;
                ISimaticStorageExtended ssOut = outOperand as ISimaticStorageExtended;

                js = PlusOperator.MoveBlock;
                // The byte count comes from the storage bit size, taken from the input when it is
                // storage and otherwise from the output; for example 160 bits gives 20 bytes.
                movecount = (ssIn != null ? ssIn.BitSize / 8 : ssOut.BitSize / 8);
                elemTyp = TypeClass.Byte;
            }
            else if ((inOperand is IDBBlock) && (outOperand is IDBBlock))
            {
                IDBBlock IDBbI = inOperand as IDBBlock;
                js = PlusOperator.TransferTyped;
                map_id = IDBbI.Type.Rid;
            }
            else
            {
                // The fallback decides by the output operand's type class.
                TypeClass sType = (outOperand as IOperand).Type.TypeClass;

                if ((inOperand is IAufDBBlock) &&
                    (sType == TypeClass.Stringptr || sType == TypeClass.Stringptr2 || sType == TypeClass.Void))
                {
                    js = PlusOperator.Transfer;
                }
                else
                {
                    if (outOperand is ISimaticStorage)
                    {
                        GetMoveForSimaticStorage(net, sTyp, inOperand, outOperand, ref map_id, ref movecount, ref elemTyp, tWidth, ref js);
                    }
                    else if ((sTyp == TypeClass.Char) && (inOperand is IConstant))
                    {
                        // A char constant into a target of width 2, 3, 4 or 8 becomes Transfer.
                        // Other widths leave the default operator.
                        if ((tWidth == OperandWidth.Two) || (tWidth == OperandWidth.Three) ||
                            (tWidth == OperandWidth.Four) || (tWidth == OperandWidth.Eight))
                        {
                            js = PlusOperator.Transfer;
                        }
                    }
                }
            }
            return js;
        }

        /// <summary>
        /// Emits no statement; it only attaches the current debug RLO to the part. Any pin other
        /// than Input throws.
        /// </summary>
        public static void  GraphDrawingLayerCoil(Con con, IFLDPlusFragment frag)
        {
            if (!(con.UId.Name == PinNames.Input))
                throw new PlusGeneratorException("The parameter con is not the in pin. In method: GraphDrawingLayerCoil");

            frag.DebugRlo.Attach(con.Part);
        }
    }
}
