using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using PlusOpE = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator;


namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator
{
    internal static partial class PlusGenerator
    {
        /// <summary>Generates a move operation for extensible parameters based on the result type.</summary>
        /// <param name="con">The connection node containing the input value.</param>
        /// <param name="frag">The plus fragment to generate the instructions on.</param>
        /// <param name="outPinCount">The maximum amount of outputs for the movestatement.</param>
        /// <param name="sTyp">The expected type of the move. The operation will behave based on this</param>
        /// <returns>Returns null if the type is not supported; otherwise, the generated MOVE operation.</returns>
        private static IPlusStatement GenMoveExtensible(IFLDPartConnection con,
            IFLDPlusFragment frag,
            int outPinCount,
            TypeClass sTyp)
        {
            // Both stay null when the input wire has no operand, and then null is returned without
            // any instructions.
            IPlusStatement ret = null;
           IRealStatement realStatement = null;

            IFLDPart part = con.Part;
            IOperand inOperand = con.Wire.PlusGeneratorWireData().Reference.Ident as IOperand;

            // Everything below needs an operand on the input wire; if there is none, no statement
            // is generated and the method returns null.
            if (inOperand != null)
            {
                IDebugOperand debugInput = frag.DebugInfo.ReadOperand(inOperand, sTyp);


                // IEC counter and timer inputs are attached to the debug info with their concrete
                // type, not the generic TT_ type, so online watch shows the right structure.
                if (sTyp == TypeClass.TT_IEC_COUNTER)
                {
                    debugInput.Attach(con.Wire, TypeClass.IEC_COUNTER);
                }
                else if (sTyp == TypeClass.TT_IEC_TIMER)
                {
                    debugInput.Attach(con.Wire, TypeClass.IEC_TIMER);
                }
                else
                {
                    debugInput.Attach(con.Wire);
                }
                // The generic "any" type is narrowed to a basic type only after the debug input
                // was attached, so the debug read keeps the original type.
                if (sTyp == TypeClass.TT_TO_DO_AND_ANY)
                {
                    sTyp = con.Net.Dependency.PlusExpandUtilities.GetBasicType(sTyp);
                }

                ICompilerTempIdentProvider convertTypeProvider = null;
                JumpHelper jump = null;


                // By default every output is moved straight from the input operand. The
                // char-in-string and timer-elapsed branches swap in a temporary result for this.
                IIdent resultIdent = inOperand;
                INativeIdent resultNativeIdent = null;

                IDebugOperand debugResultOperand = null;
                IDebugOperand debugResultOperand2 = null;
                IDebugOperand debugStatusOperand = null;
                TypeClass limitLocationType = TypeClass.UNKNOWN;
                TypeClass debugResultOperandType = TypeClass.UNKNOWN;

                // A character inside a string can't be moved directly. It is first read into a
                // temporary native with SET_RE, then that temporary is moved to each output.
                if (con.Net.Dependency.IdentInfo.IsCharInString(inOperand))
                {
                    var outIdent = outPinCount == 1
                        ? part.AccessHelper.GetWire(PinNames.OUT, 1).PlusGeneratorWireData().Reference.Ident
                        : null;

                    // The temporary path is taken when the single output is itself a character
                    // inside a string, or when there are several outputs. A single plain output is
                    // moved straight from the input operand.
                    if ((outIdent != null && con.Net.Dependency.IdentInfo.IsCharInString(outIdent)) || outPinCount > 1)
                    {
                        // Virtual natives are disabled so the temporary is a real slot that can be
                        // read by every move generated in the loop below.
                        convertTypeProvider = con.Net.TempIdentContainer.GetNewCompilerTempIdentProvider(UseVirtualNatives.Disabled);

                        resultIdent = convertTypeProvider.GetNativeIdent(sTyp);

                        IIdent charPosition = GetStringCharPos(inOperand as ISimaticStorage, con.Net);

                        // STRING sources use a WCHAR limit location and all other types use the
                        // wide-string position type. This value later goes into Types[1] and into
                        // the status calculation.
                        limitLocationType = sTyp == TypeClass.STRING ? TypeClass.WCHAR : TypeClass.TT_WSTRING_POS;
                        PlusOperator op = PlusOperator.SET_RE;

                        // The character position and the parent string are only read for debug
                        // when RLO must be calculated. Otherwise debugResultOperand2 stays null
                        // and the char-in-string status block further down is skipped.
                        if (part.ShouldRloBeCalculated())
                        {
                            debugResultOperandType = con.Net.Dependency.IdentInfo.TypeFromIdent(charPosition);
                            debugResultOperand = frag.DebugInfo.ReadOperand(charPosition, debugResultOperandType);

                            var temp = con.Net.Dependency.IdentFactoryExtensions.GetTempParentIdent(inOperand as ISimaticStorage);
                            debugResultOperand2 = frag.DebugInfo.ReadOperand(temp, limitLocationType);
                        }

                        var newStatement = frag.GeneratesWithType(sTyp, op, con,
                            resultIdent.ToReference(con.GetLanguageElementId()),
                            con.Wire.GetReference(), charPosition);

                        newStatement.Eno = !part.DisableENO;

                        SetCondFromPin(con, newStatement, PinNames.PROCEDURAL_ON_PIN, frag);

                        newStatement.Types[1] = limitLocationType;
                        newStatement.Types[2] = (charPosition as IOperand).Type.TypeClass;

                        // With several outputs, a jump is emitted after the SET_RE so the moves
                        // can be skipped. Its label is placed only after all outputs and the
                        // status handling have been generated.
                        if (outPinCount > 1)
                        {
                            jump = new JumpHelper(con.Net.Dependency.IdentManager,
                                frag,
                                con.GetLanguageElementId());
                            jump.GenerateJump(true, true, true);
                        }

                        realStatement = newStatement.ToRealStatement();
                        debugInput.LinkInputOperandToRealStatement(realStatement);

                        if (debugResultOperand != null)
                        {
                            debugResultOperand.LinkInputOperandToRealStatement(realStatement);
                        }
                    }
                }
                else if (con.Net.Dependency.IdentInfo.IsIECTimerElapsed(inOperand))
                {
                    // An elapsed IEC timer value is first copied into a native of the unordered
                    // type. Each output is then moved from that native, not from the timer
                    // instance.
                    int languageElementId = con.GetLanguageElementId();
                    TypeClass inType = inOperand.Type.TypeClass;
                    TypeClass resultType = con.Net.Dependency.IdentInfo.UnorderedTypeFromType(inType);

                    resultNativeIdent = frag.GetNativeIdent(con, resultType);
                    ret = frag.Generates(PlusOpE.MOVE, con,
                        resultNativeIdent.ToReference(languageElementId),
                        inOperand.ToReference(languageElementId));

                    // Types[0] keeps the original timer type so the MOVE knows the source layout,
                    // while the native holds the unordered type.
                    ret.Types[0] = inType;

                    resultIdent = resultNativeIdent;
                    realStatement = ret.ToRealStatement();

                    if (debugInput != null)
                    {
                        debugInput.LinkInputOperandToRealStatement(realStatement);
                    }
                }

                // Output pins are numbered from 1. With outPinCount of 0 the loop does not run,
                // and ret keeps the value from the timer branch or stays null.
                for (int index = 1; index <= outPinCount; index++)
                {
                    NumberedPinID pinId = new NumberedPinID(PinNames.OUT, index);

                    // This must be read before GenerateMove appends a new statement. It records
                    // whether the statement just before this move is the char-in-string SET_RE.
                    bool preReElse = frag.LastStatement != null &&
                                     frag.LastStatement.Operation == PlusOperator.SET_RE ? true : false;

                    ret = GenerateMove(frag, con, resultIdent, sTyp, pinId);

                    if (ret != null)
                    {
                        // A jump-clearing move takes its condition from the procedural pin only
                        // when no JumpHelper jump exists. Following a SET_RE forces the condition
                        // on, so the RLO from the character read is honoured.
                        if ((ret.Operation == PlusOperator.PROCEDURAL_JUMP_CLEAR_RLO) && (jump == null))
                        {
                            SetCondFromPin(con, ret, PinNames.PROCEDURAL_ON_PIN, frag);
                            ret.Cond = ret.Cond || preReElse;
                        }
                        realStatement = ret.ToRealStatement();
                        debugInput.LinkInputOperandToRealStatement(realStatement);

                        IFLDWire outputWire = con.Part.AccessHelper.GetConnection(pinId).Wire;
                        frag.DebugInfo.ReadOperand(outputWire).Attach(outputWire)
                            .LinkOutputOperandToRealStatement(realStatement);
                    }
                }

                // Char-in-string status is computed from the first output's character position and
                // parent string. It is linked to the last generated real statement.
                if (debugResultOperand2 != null)
                {
                    IIdent charPtrId = (con.Part.AccessHelper.GetWire(PinNames.OUT, 1)
                                            .PlusGeneratorWireData().Reference.Ident);
                    IIdent parentIdent = con.Net.Dependency.IdentFactoryExtensions.GetTempParentIdent (charPtrId as ISimaticStorage);
                    IIdent charPosition = GetStringCharPos(charPtrId as ISimaticStorage, con.Net);

                    TypeClass parentType = con.Net.Dependency.IdentInfo.TypeFromIdent(parentIdent);
                    TypeClass charPosType = con.Net.Dependency.IdentInfo.TypeFromIdent(charPosition);

                    var debugCharPtr = frag.DebugInfo.ReadOperand(charPosition, charPosType);
                    debugCharPtr.LinkOutputOperandToRealStatement(realStatement);

                    var debugParent = frag.DebugInfo.ReadOperand(parentIdent, parentType);
                    debugStatusOperand = frag.PartStatusCalculator.CalculateMoveCharInString(limitLocationType,
                        debugResultOperand2,
                        debugResultOperandType,
                        debugResultOperand,
                        parentType, debugParent, charPosType, debugCharPtr);
                }
                else if (ret != null && !ret.Eno)
                {
                    debugStatusOperand = frag.PartStatusCalculator.GetTrue();
                }

                // Block moves, SWAP_I, and parts with ENO disabled only attach the debug RLO.
                // Every other case sets both status and RLO, with ENO taken from the last
                // statement.
                if (part.DisableENO ||
                    ret != null && (ret.Operation == PlusOperator.BLKMOV || ret.Operation == PlusOperator.SWAP_I))
                {
                    frag.DebugRlo.Attach(part);
                }
                else
                {
                    part.SetStatusAndRlo(debugStatusOperand, frag, ret != null && ret.Eno);
                }

                // The label must come after every output move so that the jump skips all of them.
                if (jump != null)
                {
                    jump.GenerateLabel();
                }

                // Temporary natives are freed only after the last statement, because every move in
                // the loop reads them.
                if (convertTypeProvider != null)
                {
                    convertTypeProvider.FreeUsedNatives(frag.LastStatement);
                }

                if (resultNativeIdent != null)
                {
                    // The timer result native is released against the last move, so it stays alive
                    // until every output has read it.
                    frag.ReleaseNativeIdent(resultNativeIdent, ret);
                }
            }

            return ret;
        }

        /// <summary>Generates a unary operation and handles all required value conversions with the given operation.</summary>
        /// <param name="inCon">The IN connection this operation is based on. IN2 is used for the second connection.</param>
        /// <param name="frag">The FLDPlusFragment to generate the instructions on.</param>
        /// <param name="sTyp">The expected type of the operation.</param>
        /// <param name="part">The base FLDPart this operation is based on.</param>
        /// <param name="outCon">The OUT connection this operation is based on.</param>
        /// <param name="outtype">The TypeClass of the OUT connection.</param>
        /// <param name="converttype">The TypeClass to convert IN to and from.</param>
        /// <param name="inIdent">The input IIdent for this operation.</param>
        /// <param name="reuseTempSlots">Indicates if the slots of the out ports should be reserved or if they can be used in one or two generated operations.</param>
        /// <param name="op">The operation to generate.</param>
        /// <param name="inValue">Provides a callback, which has to be executed after a convert statement was generated</param>
        /// <param name="outValue">When this method returns, contains the callback, which has to be executed after a convert statement was generated, if any, or null.</param>
        /// <param name="compilerConvertHelper">The used provider for the wrapping conversions. (Returned for performance reasons.)</param>
        /// <returns>The generated operation.</returns>
        private static IPlusStatement GenUnaryWithConverts(IFLDPartConnection inCon,
            IFLDPlusFragment frag,
            TypeClass sTyp,
            IFLDPart part,
            IFLDPartConnection outCon,
            TypeClass outtype,
            TypeClass converttype,
            IIdent inIdent,
            bool reuseTempSlots,
            PlusOperator op,
            IConvertibleOperand inValue,
            out IConvertibleOperand outValue,
            out IImplicitConvertHelper compilerConvertHelper)
        {
            // The order matters here. Storage for the result is set up before the input is
            // converted, and the input debug callback is finalized before the statement is
            // generated.
            compilerConvertHelper = inCon.GetNewImplicitConvertHelper(frag, converttype);

            compilerConvertHelper.SetUpStorage(part, outCon.Wire.PlusGeneratorWireData().Reference.Operand, out IIdent resultIdent,
                BlockLogicError.TypeConversionNotPossible, true);
            compilerConvertHelper.ConvertIfNeeded(inCon, inIdent, sTyp, BlockLogicError.TypeConversionNotPossible, out inIdent,
                reuseTempSlots, inValue.AfterConvertCallback, true);
            inValue.FinalizeConvertAndAttachRlo();

            IPlusStatement statement = frag.GeneratesWithType(sTyp, op, inCon,
                resultIdent.ToReference(outCon.GetLanguageElementId()),
                inIdent.ToReference(inCon.GetLanguageElementId()));

            // Types[0] holds the output type and Types[1] holds the operation type. The operation
            // itself runs in sTyp, and any conversion to the output happens after it.
            statement.Types[0] = outtype;
            statement.Types[1] = sTyp;

            IRealStatement statementRl = statement.ToRealStatement();
            inValue.LinkOperandToRealStatement(statementRl);

            outValue = frag.DebugInfo.ReadOutConvertibleOperand(outCon.Wire, resultIdent);
            // The output conversion, if one is needed, is generated after the main statement. Its
            // debug operand is finalized only after that, so it links to the final value.
            compilerConvertHelper.AfterFunction(outCon, outValue.AfterConvertCallback);
            outValue.FinalizeConvertAndAttachRlo();

            outValue.LinkOperandToRealStatement(statementRl);

            // If a conversion statement follows, its source type is the out type.
            if (compilerConvertHelper.OutputConvertStatement != null)
            {
                compilerConvertHelper.OutputConvertStatement.Types[1] = outtype;
            }

            // Natives are freed only after both conversions have been generated. The helper itself
            // goes back to the caller.
            compilerConvertHelper.FreeUsedNatives();

            return statement;
        }

        /// <summary>Gets the current pointer to a bytewise copy destination when writing into a complex operand.</summary>
        /// <param name="con">The input connection. The PartConnection of the IN.</param>
        /// <param name="frag">The plus fragment to generate the instructions on.</param>
        /// <param name="memberComplexAccess">The complex access, which is written into.</param>
        /// <param name="arrayBitSize">The bit width of the complex access field.</param>
        /// <param name="runtimeResult">A pointer identifier in Native memory, which is used to determine the pointer to the values inside of the complex access.</param>
        /// <param name="srcDataPointer">The pointer to write the IN value to.</param>
        /// <param name="memberLanguageElementId">The identification number of the member complex access.</param>
        /// <returns>The pointer identifier for the destination of the next bytewise copy.</returns>
        private static INativeIdent GetFieldMovePtr(IFLDPartConnection con,
            IFLDPlusFragment frag,
            ISimaticStorage memberComplexAccess,
            int arrayBitSize,
            INativeIdent runtimeResult,
            IReference srcDataPointer,
            int memberLanguageElementId)
        {
            // locationType is only filled in by GetParameterArea. The result is not used here.
            uint locationType = 0;
            bool forceMaxBufferAccess = memberComplexAccess.IsSymbolicOnly;

            IIdentFactory identFactory = con.Net.Dependency.IdentManager.IdentFactory;
            var memberInterfaceAccess = memberComplexAccess as IInterfaceAccess;

            // FC parameters, and FB input parameters with static storage, are reached through
            // their actual parameter information. The pointer is built from the block pointer plus
            // the actual offset.
            if (((con.Net.Dependency.IdentInfo.IsFCParaAccess(memberInterfaceAccess)) ||
                 (memberInterfaceAccess != null &&
                  memberInterfaceAccess.Section == Section.INPUT &&
                  con.Net.Dependency.IdentInfo.IsFBParaStatAccess(memberInterfaceAccess))))
            {
                var actualInfo = con.Net.Dependency.BlockLogicExtractionInterface.CreateParameterManager()
                                    .GetActualInfos(memberComplexAccess, true);

                // If no actual information is found, no PTR statement is generated, and
                // srcDataPointer is still used for the indirect access below.
                if (actualInfo != null)
                {
                    int offset = actualInfo.GetOffset();
                    int location = actualInfo.NativeLocation;

                    IIdent parentIdent = con.Net.Dependency.IdentInfo.GetBlockPtr(con.Net.Dependency.IdentManager, location);
                    IIdent newOffset = frag.CreateConstantRef(TypeClass.DWORD, con.Net.Dependency.IdentManager, offset, "Offset");

                    frag.GeneratesWithType(TypeClass.DWORD,
                        PlusOpE.PTR,
                        con,
                        srcDataPointer,
                        parentIdent.ToReference(srcDataPointer.UId),
                        newOffset.ToReference(srcDataPointer.UId))
                        .AddEndLifetime(newOffset);
                }
            }
            else if ((con.Net.Dependency.IdentInfo.IsFBParaStatAccess(memberInterfaceAccess)) ||
                (memberInterfaceAccess != null
                    && con.Net.Dependency.IdentInfo.TopSection(memberInterfaceAccess) == Section.STATIC))
            {
                ParameterArea pArea = GetParameterArea(memberComplexAccess, out locationType);
                IIdent stat = con.Net.Dependency.IdentFactoryExtensions.CreateNativeIdentFromParameterArea(pArea);
                var tempAccess = con.Net.Dependency.IdentFactoryExtensions.GetTempParentIdent(memberComplexAccess) as IInterfaceAccess;

                // The offset is the absolute offset plus the relative offset of the temp parent
                // access. For example, 16 + 4 gives a constant of 20.
                IIdent newOffset = frag.CreateConstantRef(TypeClass.DWORD, con.Net.Dependency.IdentManager,
                    (int)(tempAccess.AbsOffset + tempAccess.RelOffset), "Offset");

                frag.GeneratesWithType(TypeClass.DWORD,
                    PlusOpE.PTR,
                    con,
                    srcDataPointer,
                    stat.ToReference(srcDataPointer.UId),
                    newOffset.ToReference(srcDataPointer.UId))
                    .AddEndLifetime(newOffset);
            }
            else
            {
                GetParentIdent(memberComplexAccess, con.Net);

                // The bit size is rounded up to whole bytes before the byte length is granted. For
                // example, 13 bits becomes 16 bits, which is 2 bytes, and 16 bits stays 2 bytes.
                if (arrayBitSize % 8 > 0)
                {
                    arrayBitSize += 8 - arrayBitSize % 8;
                }

                IIdent grantlen = frag.CreateConstantRef(TypeClass.TO_PARAMSIZE, con.Net.Dependency.IdentManager, arrayBitSize / 8, "grantlen");
                PlusOperator op = PlusOpE.ASSIGN;

                frag.Generates(op, con, grantlen, srcDataPointer, memberComplexAccess.ToReference(memberLanguageElementId))
                    .AddEndLifetime(grantlen);
            }

            // The indirect is built on the register of srcDataPointer but keeps the location,
            // scope and number of runtimeResult. A symbolic-only access forces access to the
            // maximum buffer.
            INativeIndirect newRuntimePointer = identFactory.CreateNativeIndirect(srcDataPointer.Operand.RefId,
                runtimeResult.Location, runtimeResult.Scope, (int)runtimeResult.Number, false, forceMaxBufferAccess);

            newRuntimePointer.IsByteBool = memberComplexAccess.IsByteBool;

            return newRuntimePointer;
        }

        /// <summary>Retrieve the instance of a IEC Timer or IEC Counter located inside a BlockLogicPart of type InstructionPart.</summary>
        /// <param name="p">The FLDPart the intance is retrieved from. Needs to be the IEC Timer or IEC Counter operation. It needs be be of type FLDInstructionPart.</param>
        /// <returns>The IIdent to the IEC Timer/Counter vaiable.</returns>
        private static IIdent GetIecTimerCounterInstance(IFLDPart p)
        {
            IIdent dataBlockIdent = ((IFLDInstructionPart)p).DataBlock.Ident;

            return IECTimerCounterInstance(p, dataBlockIdent);
        }

        /// <summary>Retrieve the instance of a IEC Timer or IEC Counter located inside a BlockLogicPart of type InstructionPart.</summary>
        /// <param name="p">The FLDPart the intance is retrieved from. Needs to be the IEC Timer or IEC Counter operation. It needs be be of type FLDInstructionPart.</param>
        /// <returns>The reference to the IEC Timer/Counter vaiable.</returns>
        private static IReference GetIecTimerCounterInstanceReference(IFLDPart p)
        {
            IFLDInstructionPart part = (IFLDInstructionPart)p;
            return GetIecTimerCounterInstance(p).ToReference(part.DataBlock.UId);
        }


        /// <summary>Helper method to get the SimaticStorage from the source operand into the destination operand type. The SimaticStorage is the PLUS_MOVE source parameter.</summary>
        /// <param name="net">The source FLDNet</param>
        /// <param name="sTyp">The source type. Needed to find the right slot.</param>
        /// <param name="inOperand">The source operand.</param>
        /// <param name="outOperand">The destination operand.</param>
        /// <param name="map_id">Helper parameter. A 32 bit integer for the slot reference.</param>
        /// <param name="movecount">The count of elements to be moved.</param>
        /// <param name="elemTyp">The type of one target element.</param>
        /// <param name="dWid">The byte width of the operands.</param>
        /// <param name="op">Helper parameter. Needed to create a right MOVE statement.</param>
        private static void GetMoveForSimaticStorage(IFLDNet net, TypeClass sTyp, IIdent inOperand, IIdent outOperand,
            ref uint map_id, ref long movecount, ref TypeClass elemTyp, OperandWidth dWid, ref PlusOperator op)
        {
            // Only storage and constant sources are handled. For any other source, op, map_id,
            // movecount and elemTyp stay as they were passed in.
            if (inOperand is ISimaticStorage || inOperand is IConstant)
            {
                var outIdent = outOperand as ISimaticStorage;
                // The type Rid of the destination becomes map_id, but only in the default case.
                // The ARRAY and WCHAR cases return before it is assigned.
                int slot = (int)outIdent.Type.Rid;
                TypeClass bType = net.Dependency.IdentInfo.BaseTypeFromIdent(inOperand);
                switch (bType)
                {
                    case TypeClass.ARRAY:
                        int elementCount = 1;
                        int lastIndex = outIdent.BaseAccessObjects.Length - 1;
                        // The element type comes from the last access object of the destination,
                        // which is the innermost array access.
                        elemTyp = outIdent.BaseAccessObjects[lastIndex].ArrayType.TypeClass;
                        if (net.Dependency.IdentInfo.IsStructuredType(elemTyp))
                        {
                            op = GetMoveStructOrMoveBlkOperator(net, sTyp, inOperand, outOperand, ref map_id,
                                ref movecount, ref elemTyp, net.GetTargetLanguageLevel());
                        }
                        else
                        {
                            IMember member = outIdent.GetMember();
                            if (member != null)
                            {
                                var memberType = member.TypeData;
                                if (memberType.IsArray)
                                {
                                    op = PlusOpE.BLKMOVE; // Base value

                                    int uDimCount = memberType.ArrayDimensions.Length;

                                    // CHAR arrays use the string-field block move, and the padded
                                    // size is applied to their last dimension.
                                    if (TypeClass.CHAR == elemTyp)
                                    {
                                        op = PlusOpE.BLKMOVE_STFL;
                                    }

                                    IDimension[] Dimension = new IDimension[uDimCount];

                                    int uDim = 0;
                                    foreach (IDimension dim in memberType.ArrayDimensions)
                                    {
                                        Dimension[uDim] = dim;
                                        // Each dimension adds UpperBound - LowerBound + 1
                                        // elements, and these counts are multiplied together. For
                                        // example, [1..3, 0..4] gives 3 * 5 = 15.
                                        int iTmpELCount = Dimension[uDim].UpperBound
                                                           - Dimension[uDim].LowerBound + 1;

                                        // Only the innermost CHAR dimension is padded. Outer
                                        // dimensions count their elements without padding.
                                        if (elemTyp == TypeClass.CHAR && uDimCount == uDim + 1)
                                        {
                                            iTmpELCount =
                                                net.Dependency.PlusExpandUtilities.GetPaddedSize(iTmpELCount);
                                        }
                                        elementCount *= iTmpELCount;
                                        uDim++;
                                    }

                                    movecount = elementCount;

                                    // For WCHAR elements, multiply with the element BYTE size
                                    if (elemTyp == TypeClass.WCHAR)
                                    {
                                        // WCHAR arrays are moved as WSTRING bytes. For example, 10
                                        // elements of 16 bits gives a movecount of 10 * 2 = 20.
                                        // This returns before elemTyp is made unordered.
                                        elemTyp = TypeClass.WSTRING;
                                        movecount *= memberType.ElementType.BitSize / 8;
                                        return;
                                    }

                                    elemTyp =
                                        net.Dependency.IdentInfo
                                            .UnorderedTypeFromType(elemTyp);
                                }
                            }
                        }
                        return;
                    case TypeClass.WCHAR:
                        // When the destination width is one bit, byte, word or double word, a
                        // generic block move is used. For any other width, a dedicated WCHAR move
                        // is used.
                        if (dWid == OperandWidth.Byte || dWid == OperandWidth.Word
                                                      || dWid == OperandWidth.DoubleWord ||
                                                      dWid == OperandWidth.OneBit)
                        {
                            op = PlusOpE.BLK;
                        }
                        else
                        {
                            op = PlusOpE.MOVE_WCHAR;
                        }
                        return;
                    default:
                        op = PlusOperator.BLKMOV;
                        break;
                }
                map_id = (uint)slot;
            }
        }
    }
}
