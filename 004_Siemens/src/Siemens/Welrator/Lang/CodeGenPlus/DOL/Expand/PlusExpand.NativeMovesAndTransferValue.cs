using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    public sealed partial class PlusExpand : PlusExpandBase
    {
        private static bool IsAddOffSetWithWriteAccessOperand(System.Collections.Generic.IList<Siemens.Welrator.PlcLanguages.BlockLogic.IBaseStatement> plusStatements, int currentStatementIndex, Siemens.Welrator.PlcLanguages.BlockLogic.IPlusStatement realStatement, int realStatementOperandIndex)
        {
            // Only operand 1 of an add-offset statement is checked; every other statement or
            // operand index yields false.
            if (realStatement.Operation == Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.ADOffset && realStatementOperandIndex == 1)
            {
                // The correcting move must be the statement directly after the add offset; a last
                // statement has no follower and yields false.
                if (currentStatementIndex + 1 < plusStatements.Count)
                {
                    // The cast assumes the following statement is a plus statement; any other
                    // statement type throws here.
                    Siemens.Welrator.PlcLanguages.BlockLogic.IPlusStatement nextPlusStatement = (Siemens.Welrator.PlcLanguages.BlockLogic.IPlusStatement)plusStatements[currentStatementIndex + 1];
                    bool isMoveForCorrection = IsMoveForAddOffFWriteCorrection(nextPlusStatement);
                    if (isMoveForCorrection)
                    {
                        for (int i = 0; i < nextPlusStatement.Operands.Length; i++)
                        {
                            // The first write operand of the move decides the result; later write
                            // operands are not examined once a local pair is found.
                            if (nextPlusStatement.IsWriteAccess(i))
                            {
                                // opnd 0 add offset sequence == opnd 0 move sequence
                                if (realStatement.Operands[0].Operand.Scope == Lang.IdentManager.DOLExternal.Ident.OperandScope.Local &&
                                    nextPlusStatement.Operands[i].Operand.Scope == Lang.IdentManager.DOLExternal.Ident.OperandScope.Local)
                                {
                                    // Both operands must be native idents with the same number to
                                    // count as the same local; a non-native local on either side
                                    // gives false.
                                    var plusOpndId = realStatement.Operands[0].Operand as Lang.IdentManager.DOLExternal.Ident.INativeIdent;
                                    var moveOpndId = nextPlusStatement.Operands[i].Operand as Lang.IdentManager.DOLExternal.Ident.INativeIdent;
                                    // Found a add offset with local destination
                                    // that is written to a temporary u area structure
                                    return plusOpndId != null &&
                                        moveOpndId != null &&
                                        plusOpndId.Number == moveOpndId.Number;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Only these move operations, including MoveMem, qualify; every other operation returns
        /// false.
        /// </summary>
        private static bool IsMoveForAddOffFWriteCorrection(Siemens.Welrator.PlcLanguages.BlockLogic.IPlusStatement plusStatement)
        {
            // Either a known move block for struct/array/string or a move mem
            switch (plusStatement.Operation)
            {
                // move struct
                case Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.MoveSTRUCT:
                // move array
                case Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.MoveARRAYBOOL:
                case Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.MoveARRAYBYTE:
                case Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.MoveARRAYWORD:
                case Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.MoveARRAYDWORD:
                // move string
                case Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.MoveSTRING:
                case Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.MoveWSTRING:
                // move mem
                case Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.MoveMem:
                {
                    return true;
                }
            }

            return false;
        }

        private int GetTcsStatementUId(Siemens.Welrator.PlcLanguages.BlockLogic.IPlusStatement plusStatement, BehindTcsInfo behindTcsInfo, int opndNr)
        {
            // Address-of statements get no tcs conversion, so their own uid stands in for the tcs
            // uid.
            if (plusStatement.Operation == Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.SADDROF0)
            {
                // Create our own uid for address of operation
                // because there will no tcs conversion for that
                return plusStatement.UId;
            }

            int outTcsUid;

            // Returns -1 when no tcs uid is recorded for this statement and operand number, so
            // callers must treat -1 as "not found".
            if (behindTcsInfo.TryToGetTcsUid(plusStatement.UId, opndNr, out outTcsUid) == false)
            {
                return -1;
            }

            return outTcsUid;
        }

        private Lang.IdentManager.DOLExternal.Ident.IIdent AddNativeRealMove(Siemens.Welrator.PlcLanguages.BlockLogic.IPlusStatement realStatement, Lang.IdentManager.DOLExternal.Ident.IIdent accessIdent, int realStatOpdIndex, bool isWriteAccess, out bool replaced)
        {
            Lang.IdentManager.DOLExternal.Ident.IIdent newAccessIdent = null;
            replaced = false;

            if (accessIdent is Lang.IdentManager.DOLExternal.Ident.INativeIdent)
            {
                if ((accessIdent as Lang.IdentManager.DOLExternal.Ident.INativeIdent).Location == Lang.CodeGenPlus.DOLExternal.MC7plus.Location.LocalIec ||
                    (accessIdent as Lang.IdentManager.DOLExternal.Ident.INativeIdent).Location == Lang.CodeGenPlus.DOLExternal.MC7plus.Location.LocalFB ||
                    (accessIdent as Lang.IdentManager.DOLExternal.Ident.INativeIdent).Location == Lang.CodeGenPlus.DOLExternal.MC7plus.Location.LocalVariableSize)
                {
                    // Only the operations listed by NeedsRealDwordLWordMove get a substitute slot;
                    // for all others the original ident is returned unchanged and replaced stays
                    // false.
                    if (PlusExpandUtilities.NeedsRealDwordLWordMove(realStatement.Operation))
                    {
                        var stmntInfo = realStatement.StatementInfo;
                        var opnd = accessIdent as Lang.IdentManager.DOLExternal.Ident.INativeIdent;
                        var paramInfo = stmntInfo.ParameterInfos.FirstOrDefault(
                            pI => (pI.Index == realStatOpdIndex) && (pI.Type == Siemens.Welrator.PlcLanguages.PLInterface.PlusParamType.Output)
                            );
                        // Fix for missing parameter info
                        // Variable size local pointer is critical
                        if (paramInfo == null)
                        {
                            // When no output parameter info matches the operand index, the last
                            // parameter info is used instead; this throws if ParameterInfos is
                            // empty.
                            paramInfo = stmntInfo.ParameterInfos.Last();
                        }
                        Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass refParamType = Lang.Types.DOLExternal.TypeSystem.TypeClass.Void;
                        Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass convTypeClass = Lang.Types.DOLExternal.TypeSystem.TypeClass.Void;
                        // A RefTypeNumber of -1 means no reference type, so the predefined type of
                        // the parameter is used; otherwise it indexes into the statement's Types
                        // array.
                        if (paramInfo.RefTypeNumber != -1) // Types.REF_TO
                        {
                            refParamType = realStatement.Types[paramInfo.RefTypeNumber];
                        }
                        else
                        {
                            refParamType = paramInfo.PredefinedType;
                        }

                        // Each case only substitutes for one specific local location; any other
                        // combination leaves newAccessIdent null and the original operand is used.
                        switch (refParamType)
                        {
                            case Lang.Types.DOLExternal.TypeSystem.TypeClass.Dword:
                            {
                                if (opnd.Location == Lang.CodeGenPlus.DOLExternal.MC7plus.Location.LocalIec)
                                {
                                    // Got "Local DWORD" but want "Local REAL"!!
                                    // Introduce a "Local REAL" and move it later to request "Local DWORD"
                                    newAccessIdent = NewLocalSlot(refParamType);
                                    convTypeClass = Lang.Types.DOLExternal.TypeSystem.TypeClass.Real;
                                }
                            }
                            break;
                            case Lang.Types.DOLExternal.TypeSystem.TypeClass.Lword:
                            {
                                if (opnd.Location == Lang.CodeGenPlus.DOLExternal.MC7plus.Location.LocalFB)
                                {
                                    // Got "Local FB LWORD" but want "Local FB LREAL"!!
                                    // Introduce a "Local FB LREAL" and move it later to request "Local FB LWORD"
                                    newAccessIdent = NewLocalSlot(refParamType);
                                    convTypeClass = Lang.Types.DOLExternal.TypeSystem.TypeClass.Lreal;
                                }
                            }
                            break;
                            case Lang.Types.DOLExternal.TypeSystem.TypeClass.Real:
                            {
                                if (opnd.Location == Lang.CodeGenPlus.DOLExternal.MC7plus.Location.LocalVariableSize)
                                {
                                    // Got "Local D" but want "Local REAL"!!
                                    // Introduce a "Local REAL" and move it later to request "Local D"
                                    newAccessIdent = NewLocalSlot(refParamType);
                                    convTypeClass = Lang.Types.DOLExternal.TypeSystem.TypeClass.Real;
                                }
                            }
                            break;
                            case Lang.Types.DOLExternal.TypeSystem.TypeClass.Lreal:
                            {
                                if (opnd.Location == Lang.CodeGenPlus.DOLExternal.MC7plus.Location.LocalVariableSize)
                                {
                                    // Got "Local D" but want "Local LREAL"!!
                                    // Introduce a "Local LREAL" and move it later to request "Local D"
                                    newAccessIdent = NewLocalSlot(refParamType);
                                    convTypeClass = Lang.Types.DOLExternal.TypeSystem.TypeClass.Lreal;
                                }
                            }
                            break;
                        }

                        if (newAccessIdent != null)
                        {
                            // For a read, the value is moved into the new slot before the
                            // statement; for a write, it is moved back out after the statement,
                            // guarded by the same condition as the statement so a skipped write
                            // does not overwrite the target.
                            if (!isWriteAccess)
                            {
                                // REAL/LREAL := D
                                ExpandedLinkList.AddPStmntEnd(CreateMOVE(convTypeClass, newAccessIdent, opnd));
                            }
                            else
                            {
                                // D := REAL/LREAL
                                var realToDwordMove = CreateMOVE(convTypeClass, opnd, newAccessIdent);
                                // Without copying the condition, the move back would run even when
                                // the conditional statement did not execute and would store a
                                // stale slot value.
                                realToDwordMove.Cond = realStatement.Cond;
                                ExpandedLinkList.AddPStmntEnd(realToDwordMove);
                            }

                            replaced = true;
                        }
                    }
                }
            }

            // Falling through with no substitute keeps the caller's operand, so callers can always
            // use the return value.
            if (newAccessIdent == null)
            {
                newAccessIdent = accessIdent;
            }
            return newAccessIdent;
        }


        private void ConvertToMoveMem(bool isValidMoveBlkCount, Siemens.Welrator.PlcLanguages.BlockLogic.IPlusStatement newStatement, Siemens.Welrator.PlcLanguages.BlockLogic.IPlusStatement currentStatement)
        {
            var plcOpCode = newStatement.Operation;

            // Only block byte and block bool moves at language level 3 or higher with a valid
            // count are rewritten; anything else keeps its original operation.
            if ((LanguageLevel >= 3) && ((plcOpCode == Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.MoveBLOCKBYTE) || (plcOpCode == Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.MoveBLOCKBOOL)) && isValidMoveBlkCount)
            {
                var opnds = newStatement.Types;
                Lang.Types.DOLExternal.TypeSystem.TypeClass convTypeClass = Lang.Types.DOLExternal.TypeSystem.TypeClass.Void;
                Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorage opndDestination = currentStatement.Operands[1].Operand as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorage;

                // Prepare move mem operands
                if (!PlusExpandUtilities.IsMoveMemAllowed(opndDestination))
                {
                    return;
                }
                if (plcOpCode == Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.MoveBLOCKBOOL)
                {
                    ActualAccessInfo actInfo1 = ParamManager.GetActualInfos(currentStatement.Operands[0].Operand, true);
                    ActualAccessInfo actInfo2 = ParamManager.GetActualInfos(currentStatement.Operands[1].Operand, true);
                    // Bool block moves become byte-wise move mem only when both operands are
                    // byte-packed bools; otherwise the block move stays.
                    if (!actInfo1.IsByteBool || !actInfo2.IsByteBool)
                    {
                        return;
                    }
                    convTypeClass = Lang.Types.DOLExternal.TypeSystem.TypeClass.Byte;
                }
                else
                {
                    convTypeClass = opnds[0];
                }

                // Modify to MoveMem
                newStatement.Operation = Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.MoveMem;
                // MoveMem carries a single element type, so the original types array is replaced
                // by a one-element array.
                newStatement.Types = new Lang.Types.DOLExternal.TypeSystem.TypeClass[] { convTypeClass };
            }
        }

        private void PatchMoveMemConstant(Siemens.Welrator.PlcLanguages.BlockLogic.IPlusStatement currentStatement)
        {
            // Bug in ISA PWrite: MoveMem allows only Type=Byte for MoveConst=Byte
            //                    all other types cause start up errors
            if ((currentStatement.Operation == Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.MoveMem) &&
                (currentStatement.Operands[2].Operand as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant != null))
            {
                var opnd = currentStatement.Operands[2].Operand as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant;
                currentStatement.Operands[2].Operand = NewNativeConstant(Lang.Types.DOLExternal.TypeSystem.TypeClass.Dint, Lang.IdentManager.DOLExternal.Ident.OperandWidth.Dword, (int)PlusExpandUtilities.GetConstantValue(opnd));
            }
        }

        /// <summary>Creates a sequence for calculating the position in chars</summary>
        private Lang.IdentManager.DOLExternal.Ident.IIdent ExpandStrPosIdent(Lang.IdentManager.DOLExternal.Ident.IIdent originalIdent, out Lang.Types.DOLExternal.TypeSystem.TypeClass posType)
        {
            // A string element access must have as last operand
            // the position of the indexed string obj
            Lang.IdentManager.DOLExternal.Ident.ISimaticStorage simaticStorage = originalIdent as Lang.IdentManager.DOLExternal.Ident.ISimaticStorage;
            // The position index is taken from the last index of the last access object; an access
            // without index throws here.
            Lang.IdentManager.DOLExternal.Ident.IBaseAccessObject lastObj = simaticStorage.BaseAccessObjects[simaticStorage.BaseAccessObjects.Length - 1];
            Lang.IdentManager.DOLExternal.Ident.IOperand resultIdx = IdentManager.Get(lastObj.RefIdIndices[lastObj.RefIdIndices.Length - 1]) as Lang.IdentManager.DOLExternal.Ident.IOperand;
            posType = resultIdx.Type.TypeClass;
            Lang.IdentManager.DOLExternal.Ident.IIdent strIdxIdent = null;

            // Create this sequence
            if (resultIdx is Lang.IdentManager.DOLExternal.Ident.ISimaticStorage || resultIdx is Lang.IdentManager.DOLExternal.Ident.INativeIdent)
            {
                strIdxIdent = ExpandAccess(ParamManager.GetActualInfos(resultIdx), InsertPos.End, false, false, false, true, false);
            }
            else
            {
                // special case for constants: use the constant on DB level
                strIdxIdent = NewNativeConstant(posType, PlusExpandUtilities.TypeToWidth(posType), PlusExpandUtilities.GetCharPos(originalIdent as Lang.IdentManager.DOLExternal.Ident.ISimaticStorage, IdentManager));
            }
            return strIdxIdent;
        }


        /// <summary>
        /// Get the access sequence of array independent of variable index or constant index.
        /// Use a runtime offset sequence for variable index case.
        /// Because there is no constant runtime offset sequence create a constant address. 
        /// </summary>
        private Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ExpandDataTypeAccess(Siemens.Welrator.PlcLanguages.BlockLogic.ActualAccessInfo actualParameter, MemoryArea area)
        {
            // An IEC timer access is redirected to its temporary parent ident before the data type
            // access check.
            if (actualParameter.IsIECTIMER)
            {
                var temp = Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util.Extensions.IdentFactoryExtensions.GetTempParentIdent(
                    IdentManager.IdentFactory, (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorage)actualParameter.Operand);
                actualParameter = ParamManager.GetActualInfos(temp);
            }

            Lang.IdentManager.DOLInternal.Ident.IDataTypeAccess typeAccess = actualParameter.Operand as Lang.IdentManager.DOLInternal.Ident.IDataTypeAccess;
            // Operands that are not data type accesses are rejected with an exception rather than
            // expanded.
            if (typeAccess == null)
            {
                throw new System.ArgumentException("Operand is not IDataTypeAccess");
            }

            if (PlusExpandUtilities.IsVariableIndexedAccess(typeAccess))
            {
                // One-dimensional variable indices without variable-length arrays get the shorter
                // offset sequence; every other variable index uses the general runtime offset
                // sequence.
                if (IsOneDimensionalVarIndex(typeAccess) && !PlusExpandUtilities.NeedsVariableLengthArrayAccessSequence(typeAccess))
                {
                    return CreateOneDimensionalArrayOffsetSequence(typeAccess, InsertPos.End, area, false);
                }
                else
                {
                    Lang.IdentManager.DOLExternal.Ident.IIdent contextIdent;
                    return RuntimeOffsetSequence(typeAccess, null, 0, InsertPos.End, false, false, area, -1, out contextIdent);
                }
            }
            else
            {
                uint offset = 0;
                // Index 0 is skipped, so the first access object adds nothing to the offset; only
                // the later levels are summed.
                for (int baseObjIndex = 1; baseObjIndex < typeAccess.BaseAccessObjects.Length; baseObjIndex++)
                {
                    var baseObj = typeAccess.BaseAccessObjects[baseObjIndex];


                    // Areas other than the two Nena ones and Classic add nothing, so the constant
                    // offset stays 0 for them.
                    if (area == MemoryArea.Nena_Volatile || area == MemoryArea.Nena_Retain)
                    {
                        offset += Siemens.Welrator.PlcLanguages.Utilities.PlusExpandStaticUtilities.GetOffsetForAccessLevel(typeAccess, baseObj, true);
                    }
                    else if (area == MemoryArea.Classic)
                    {
                        offset += Siemens.Welrator.PlcLanguages.Utilities.PlusExpandStaticUtilities.GetOffsetForAccessLevel(typeAccess, baseObj, false);
                    }
                }

                return NewNativeConstant(Lang.Types.DOLExternal.TypeSystem.TypeClass.Dint, Lang.IdentManager.DOLExternal.Ident.OperandWidth.Dword, offset);
            }
        }


        private void TransferValue(Siemens.Welrator.PlcLanguages.BlockLogic.ActualAccessInfo actualParameter, Siemens.Welrator.PlcLanguages.BlockLogic.FormalAccessInfo formalParameter,
                              ref Lang.IdentManager.DOLExternal.Ident.IIdent actParam, ref Lang.IdentManager.DOLExternal.Ident.IIdent formParam, Lang.FLDiagram.Compiler.TypeConverters.Interface.ICallExpandImplicitConvertHelper impliciter, InsertPos insertPos)
        {
            // meaning = is there an implicit converter from t1 to t2
            bool convForward; // that means t1 -> t2, but is not used here, it is used at another location.
            bool convFormal = false;
            bool actParmIsSlice = PlusExpandUtilities.IsSliceSequenceNeeded(actualParameter.Operand);

            // The conversion direction follows the transfer direction; for copy in the value flows
            // from actual to formal type, for copy out from formal to actual.
            Lang.Types.DOLExternal.TypeSystem.TypeClass fromType = insertPos == InsertPos.CopyIn ? actualParameter.Type : formalParameter.Type;
            Lang.Types.DOLExternal.TypeSystem.TypeClass toType = insertPos == InsertPos.CopyIn ? formalParameter.Type : actualParameter.Type;

            // Handle Array/String/Struct Slice
            if (actParmIsSlice == true)
            {
                // Handle CopyIn-Provide-Slice
                if (insertPos == InsertPos.CopyIn)
                {
                    Lang.IdentManager.DOLExternal.Ident.IIdent tmpFormParm = formParam;

                    // Use a temporary location for converter
                    if (impliciter.IsAllowedImplicitConversion(fromType, toType, out convForward) == true)
                    {
                        tmpFormParm = NewLocalSlot(actualParameter.Type);
                        convFormal = true;
                    }

                    // Generate the needed instructions for the slice access
                    GenSliceReadAccess(false, tmpFormParm, actualParameter, actParam, Expand.InsertPos.CopyIn);

                    // Insert converter if needed
                    if (convFormal == false)
                    {
                        // Without conversion the slice read already wrote the formal parameter, so
                        // nothing is left to do.
                        return;
                    }

                    actParam = tmpFormParm;
                }
            } // Handle IEC-Timer and CHAR
            else
            {
                if (actualParameter.IsIECTIMER == true)
                {
                    // IEC timer fields are only readable, so any copy out for them is rejected.
                    if (insertPos != InsertPos.CopyIn)
                    {
                        throw new Siemens.Welrator.PlcLanguages.BlockLogic.PlusExpandException("IEC_TIMER.ET/Q can not be written.");
                    }

                    CreateIECTimerAccess(actualParameter, actParam, formParam);
                    return;
                }

                if (actualParameter.IsStringChar == true)
                {
                    throw new Siemens.Welrator.PlcLanguages.BlockLogic.PlusExpandException("String chars should be handled before.");
                }
            }

            if (convFormal == false)
            {
                // Constants need a converter only when input conversion is required and the type
                // pair is not one of those ignored for constants.
                if (actualParameter.Operand is Lang.IdentManager.DOLExternal.Ident.IConstant)
                {
                    // Need the converter for constant values because
                    // constant value is converted into a permanent operand
                    // string -> char with one char is an example. The conversion
                    // is done by the PWrite instead of expand.
                    if (impliciter.NeedsInputConversion(actualParameter.Operand, formalParameter.Type) && !PlusExpandUtilities.IgnoreConstantConvert(fromType, toType))
                    {
                        convFormal = true;
                    }
                }
                // Native indirect operands are excluded from the converter check, as are
                // constants, which were handled just above.
                if (!(actualParameter.Operand is Lang.IdentManager.DOLExternal.Ident.IConstant) && !(actualParameter.Operand is Lang.IdentManager.DOLExternal.Ident.INativeIndirect))
                {
                    // Only if the types are NOT the same then check for converter
                    // If the implicit async converter exists then a converter is needed
                    // Conversion $t1 := $t2
                    if (impliciter.IsAllowedImplicitConversion(fromType, toType, out convForward) == true)
                    {
                        convFormal = true;
                    }
                }
            }

            // When a converter is needed the plain MOVE below is skipped entirely; the converter
            // itself carries the value, so adding both would write the target twice.
            if (convFormal == true)
            {
                if (insertPos == InsertPos.CopyIn)
                {
                    // The formal parameter operand is read only by the block 
                    // so we have to insert the converter before the block instruction
                    CreateConvert(formalParameter.BlockParameterInfo, actualParameter, formalParameter.Type, ref formParam, actualParameter.Type, ref actParam, InsertPos.CopyIn, impliciter);
                }
                else if (insertPos == InsertPos.CopyOut)
                {
                    // The formal parameter operand is written only by the block
                    // so we have to insert the converter after the block instruction
                    Lang.IdentManager.DOLExternal.Ident.IIdent tempFormParam = actParam;
                    Lang.IdentManager.DOLExternal.Ident.IIdent tempActParam = formParam;

                    // For a slice copy out the converter writes into a new local, which the slice
                    // write then stores into the actual parameter.
                    if (actParmIsSlice == true) //For slice case we place converter between slice insruction and actual parameter.
                    {
                        //Place convert bn slice instructions and actual Parameter
                        //Formal Parameter 
                        tempFormParam = NewLocalSlot(actualParameter.Type);
                    }

                    CreateConvert(formalParameter.BlockParameterInfo, actualParameter, actualParameter.Type, ref tempFormParam, formalParameter.Type, ref tempActParam, insertPos, impliciter);

                    // Check if new local slot is assigned 
                    // Assign to actPram if new local slot is used
                    if (tempFormParam != actParam)
                    {
                        formParam = tempFormParam;
                    }
                }
            }
            else
            {
                // No converter: Only move the values
                if (!actParmIsSlice)
                {
                    if (insertPos == InsertPos.CopyIn)
                    {
                        ExpandedLinkList.AddPStmntCopyIn(CreateMOVE(formalParameter.Type, formParam, actParam));
                    }
                    else if (insertPos == InsertPos.CopyOut)
                    {
                        ExpandedLinkList.AddPStmntCopyOut(CreateMOVE(formalParameter.Type, actParam, formParam));
                    }
                }
            }

            // The slice write runs after the converter, so it reads the converted value from
            // formParam.
            if (insertPos == InsertPos.CopyOut && actParmIsSlice)
            {
                // Generate the needed instructions for the slice access
                GenSliceWriteAccess(false, actualParameter, formParam, actParam, Expand.InsertPos.CopyOut);
            }
        }

        /// <param name="tempLocals">interface access to create pointer initializations</param>
        private void TransferBlockStringStructCopyIn(Siemens.Welrator.PlcLanguages.BlockLogic.ActualAccessInfo actualParameter,
            Siemens.Welrator.PlcLanguages.BlockLogic.FormalAccessInfo formalParameter, Lang.IdentManager.DOLExternal.Ident.IIdent actParam, Lang.IdentManager.DOLExternal.Ident.IIdent formalParam,
            Lang.IdentManager.DOLExternal.Ident.INativeIdent localPointerX, int formalSizeInBytes, Lang.IdentManager.DOLExternal.Ident.IInterfaceAccess tempLocals)
        {
            // The formal param is of type array, struct or string. This means, the pointer of
            // the passed variable is copied into the call instance data.
            // In addition the initialization of the string is done on the callee side.
            if (actualParameter.Type == Lang.Types.DOLExternal.TypeSystem.TypeClass.Array &&
                 PlusExpandUtilities.UseMoveBlockForArrayCopy(actualParameter.ArrayMemberType, LanguageLevel)
                )
            {
                Lang.Types.DOLExternal.TypeSystem.TypeClass moveBlockType = actualParameter.ArrayMoveType;

                ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_BLOCK(moveBlockType, formalParam, actParam, actualParameter.ArrayMoveCount, actualParameter.IsMoveMemAllowed()));
            }
            else if (actualParameter.Type == Lang.Types.DOLExternal.TypeSystem.TypeClass.String || actualParameter.Type == Lang.Types.DOLExternal.TypeSystem.TypeClass.Wstring)
            {
                InitTempString(actualParameter, tempLocals, actParam);
                ExpandedLinkList.AddPStmntCopyIn(CreateSTR_COPY(formalParameter.Type, formalParam, actualParameter.Type, actParam));
            }
            else if (actualParameter.Operand is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IAbsoluteGlobalAccess)
            {              // Create initialization sequence for inner string
                //Action Change: &DB1.S1 passed by reference to a temp struct (tempStructActual) 
                //using Move struct
                InitTempStructStrings(formalParameter, tempLocals, actualParameter);
                //Action Change: Flow <SetPointers> : PWRITE ADD-MEM ...
                ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_STRUCT(actualParameter.TypeId, formalParam, actParam, actualParameter.Operand, actualParameter.GetPenaltyBytes()));
            }
            else
            {
                // Create initialization sequence for inner string
                InitTempStructStrings(tempLocals, actualParameter);
                ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_STRUCT(actualParameter.TypeId, formalParam, actParam, actualParameter.Operand, actualParameter.GetPenaltyBytes()));
            }

            // Don't know the size of the actual parameter -> initialize anyway,
            // because there COULD be strings. In case of size is 0, copy in does nothing because the pre-requirements fail
            ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_NADDR(NewCallPointer(formalParameter.NativeLocation), localPointerX));
        }

        private void TransferBlockStringStructCopyOut(Siemens.Welrator.PlcLanguages.BlockLogic.ActualAccessInfo actualParameter,
            Siemens.Welrator.PlcLanguages.BlockLogic.FormalAccessInfo formalParameter, Lang.IdentManager.DOLExternal.Ident.IIdent actParam, Lang.IdentManager.DOLExternal.Ident.IIdent formalParam,
            int formalSizeInBytes)
        {
            // If DoCopyOut is false, no instruction at all is added for this parameter.
            if (formalParameter.DoCopyOut)
            {
                // The actuall parameter is of type array, struct or string and normaly this is the target of a out value.
                // The target is a copy of the actual parameter, so the data must be copied after the call.
                // If the currency operation is a MOVE_STRUCT it is possible that structures contains pointer
                // so a correction for STRING/WSTRING fields is applied.
                ReleaseExpandLocalIdents();
                if (actualParameter.Type == Lang.Types.DOLExternal.TypeSystem.TypeClass.Array &&
                     PlusExpandUtilities.UseMoveBlockForArrayCopy(actualParameter.ArrayMemberType, LanguageLevel)
                   )
                {
                    Lang.Types.DOLExternal.TypeSystem.TypeClass moveBlockType = actualParameter.ArrayMoveType;

                    // Copy out always passes true for move mem allowed, unlike copy in, which asks
                    // the actual parameter.
                    ExpandedLinkList.AddPStmntCopyOut(CreateMOVE_BLOCK(moveBlockType, actParam, formalParam, actualParameter.ArrayMoveCount, true));
                }
                else if (actualParameter.Type == Lang.Types.DOLExternal.TypeSystem.TypeClass.String || actualParameter.Type == Lang.Types.DOLExternal.TypeSystem.TypeClass.Wstring)
                {
                    ExpandedLinkList.AddPStmntCopyOut(CreateSTR_COPY(actualParameter.Type, actParam, formalParameter.Type, formalParam));
                }
                else
                {
                    ExpandedLinkList.AddPStmntCopyOut(CreateMOVE_STRUCT(actualParameter.TypeId, actParam, formalParam, actualParameter.Operand, actualParameter.GetPenaltyBytes()));
                }
            } // else CopyOut shortcut
        }

        /// <summary>
        /// Transfer the values of the block, string, and struct types.
        /// Optimize types, offset, reference and absolute addressing
        /// if the actual parameter not length known.
        /// </summary>
        private void TransferBlockStringStructIn(Siemens.Welrator.PlcLanguages.BlockLogic.ActualAccessInfo actualParameter,
                            Siemens.Welrator.PlcLanguages.BlockLogic.FormalAccessInfo formalParameter, Lang.IdentManager.DOLExternal.Ident.IIdent actParam, int actParamSizeBytes,
                            bool generateInstructionForVariableIndex, Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface.ICallExpandImplicitConvertHelper impliciter)
        {
            // Copy-In shortcut: local indirect nAddress to actual parameter
            // The shortcut is used for all access types.
            Lang.IdentManager.DOLExternal.Ident.INativeIndirect formalParamNativeIndirect = NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool);
            // Hint: the nIndirect can ony be used if we know, that the size of the actualParameter is at least
            // as big as formalParameter. If we do not know or the size is smaller we can not use it.

            Lang.Types.DOLExternal.TypeSystem.TypeClass moveBlockType = Lang.Types.DOLExternal.TypeSystem.TypeClass.Void;

            if (actualParameter.Type == Lang.Types.DOLExternal.TypeSystem.TypeClass.Array &&
                 PlusExpandUtilities.UseMoveBlockForArrayCopy(actualParameter.ArrayMemberType, LanguageLevel)
               )
            {
                moveBlockType = actualParameter.ArrayMoveType;

                // do a typed move copy-in
                ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_BLOCK(actualParameter.ArrayMoveType, formalParamNativeIndirect, actParam, actualParameter.ArrayMoveCount, actualParameter.IsMoveMemAllowed()));
            }
            else if (actualParameter.Type == Lang.Types.DOLExternal.TypeSystem.TypeClass.String || actualParameter.Type == Lang.Types.DOLExternal.TypeSystem.TypeClass.Wstring)
            {
                CallCopyInCallBacks(
                    (Lang.IdentManager.DOLExternal.Ident.IOperand)actParam,
                    Type.FromTypeAndSize(actualParameter.SwType, actualParameter.Operand.BitSize),
                    stmt => AddPStmnt(stmt, InsertPos.CopyIn),
                    actualParameter);

                // The formal parameter is remembered here as already watched after the copy in
                // callbacks are run.
                m_AlreadyWatchedParameters.Add(formalParameter.BlockParameterInfo);

                // A direct string copy needs a known actual length no larger than the formal
                // length in chars; otherwise the conversion path is taken.
                if (!PlusExpandUtilities.IsStringLengthOfActualParamUnknownAndFormalParamKnown(actualParameter, formalParameter) && (PlusExpandUtilities.GetNumberOfCharsforStringOrWString(actualParameter.SizeInBytesActual, actualParameter.Type) <= PlusExpandUtilities.GetNumberOfCharsforStringOrWString(formalParameter.SizeInBytes, formalParameter.Type)))
                {
                    // do a string cpy 
                    ExpandedLinkList.AddPStmntCopyIn(CreateSTR_COPY(formalParameter.Type, formalParamNativeIndirect, actualParameter.Type, actParam));
                }
                else
                {
                    // Actual parameter is an IID
                    // This case can't happen for parameter type WString - for IID parameters only AddOff(special form of AddMem) must be used
                    Lang.IdentManager.DOLExternal.Ident.IIdent asyncMoveAccessIdent = formalParamNativeIndirect;
                    var convInstructions = impliciter.ConvertInIfNeeded(actParam, actualParameter.Type, formalParameter.Type, ref asyncMoveAccessIdent, m_ParameterConvertCallback, m_ParameterLanguageElementId);
                    foreach (var inst in convInstructions)
                    {
                        AddPStmnt(inst, InsertPos.CopyIn);
                    }
                }
            }
            else
            {
                // Both areas must agree on type safety for a plain byte move of actParamSizeBytes;
                // a mismatch needs the per-compound struct move.
                if (PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea) == PlusExpandUtilities.IsTypeSafe(formalParameter.ParameterArea))
                {
                    // if it is safe we dont need the fancy move, because of the compatibility. so just use move mem.
                    // it guarentess to have actual size == formal size
                    ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_BLOCK(Lang.Types.DOLExternal.TypeSystem.TypeClass.Byte, formalParamNativeIndirect, actParam, actParamSizeBytes, actualParameter.IsMoveMemAllowed()));
                }
                else
                {
                    // Variable indexed non-array actuals without array or reference sequences
                    // first get a granted direct address, which replaces actParam.
                    if (generateInstructionForVariableIndex && !PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand) && (actualParameter.Type != Lang.Types.DOLExternal.TypeSystem.TypeClass.Array))
                    {
                        ExpandedLinkList.AddPStmntCopyIn(CreateDB_Temp_NADDR_DIRECT_GRANT(true, actualParameter.AreaGrantLenFromOffset, true, actualParameter, out actParam));
                    }

                    // do a pointer copy. the MOVE_STRUCT will basically do a normal move for every leaf, not check for the access & content types, just discriminate them with the help of the TypeId
                    // unfortunately just moving the actual parameter with length LangVer3 would move not the structs on compound scope level only
                    // but all its members. So we don't know the according sizes, and possible padding bytes may exist. We have to move each compound separately
                    // with its own size. To keep the generation overhead at a minimum, we generate an instruction for a structure type only if
                    // there must be made at least 1 compound movement.
                    // In addition STRING, WSTRING and POINTER members must be corrected
                    // because passed variable can not have the same base area
                    ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_STRUCT(actualParameter.TypeId, formalParamNativeIndirect, actParam, actualParameter.Operand, actualParameter.GetPenaltyBytes()));
                }
            }
        }
    }
}
