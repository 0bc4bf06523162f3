/*
 * Checks the operands and call boxes of an FLD network: whether move sources and destinations have
 * matching array, UDT, SDT or FBT types, whether identifiers and called blocks are valid, and
 * which pin types a gate allows. Most checks hand the real comparison to SyntaxChecker. Some
 * return a bool and an ErrorInfo to the caller, while others write straight to
 * NetCheckErrorLogger. CheckIdent picks a user-check or a compile-time path depending on the
 * logger type, then applies a GRAPH exception and an index check. CheckIsCallValid walks a chain
 * of call-part states to choose one error code and its parameters, marks the call's blocks as
 * visited, then logs.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.ErrorLogger;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.PossiblePinTypes;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.Commons;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.Utilities;
using System;
using Siemens.Welrator.Lang.Common;
using Siemens.Welrator.Lang.ErrorReport.DOLExternal.ErrorHandling;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.DataStructure;
using Siemens.Welrator.Lang.Types.DOLInternal.Compiler;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Handler;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ComplexObjects;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Misc;
using Siemens.Welrator.Lang.Platform.DOLExternal.Constants;
using Siemens.Welrator.Lang.Block.Compiler.DOLExternal;
using Siemens.Welrator.Lang.Platform.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.Core.TypeSystem;
using IdentStates = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates;
using DummyErrorLogger = Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.ErrorLogger.DummyErrorLogger;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck
{
    internal partial class FldNetCheck : NetCheckBase, IFLDNetCheck, INetCheckForFLDPossiblePinTypes, IForPossiblePinTypeBase
    {
        /// <summary>
        /// FLD 変数の型が movestypes 内に含まれるか ( ISyntaxCheckInternal.GetMoveTypes )
        /// </summary>
        private bool IsTypeIntoMoveTypes(TypeClass identType, PinDirection pinDir, bool isPlusTarget,
            GateCheckExceptionRule gateException, bool isReferenceException)
        {
            // Asks SyntaxChecker for the move types allowed for this target, pin direction and
            // exception rule; ToList builds a new list, so REF can be appended below without
            // changing the returned sequence.
            List<ISplSwType> optionalTypes = SyntaxChecker.GetMoveTypes(isPlusTarget, pinDir, gateException).ToList();
            if (isReferenceException)
            {
                // A reference exception widens the allowed set with REF, so a REF-typed identifier
                // passes even when the move types do not include it.
                optionalTypes.Add(GetSplType(TypeClass.REF));
            }
            // Linear scan that compares only the TypeClass. For example, identType INT against
            // [BOOL, INT] matches on the second entry and returns true; an empty list returns
            // false.
            for (int i = 0; i < optionalTypes.Count; i++)
            {
                if (optionalTypes[i].TypeClass == identType)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only move gate. (Fld Only) check Dataype of Array
        /// </summary>
        private bool CheckArrayDataTypeOnMove(int uid, IIdent srcIdent, IIdent destIdent,
            GateCheckExceptionRule gateException, out ErrorInfo errorInfo)
        {
            // Starts out default so that every early true return carries no error.
            errorInfo = default(ErrorInfo);

            string errorInfo1;
            // src of Move
            IMemberContainer srcMemeberContainer = GetInterfaceItemsOperandTypeForArray(srcIdent, out errorInfo1);
            // dst of Move
            IMemberContainer dstMemeberContainer = GetInterfaceItemsOperandTypeForArray(destIdent, out errorInfo1);

            // A source array whose element type fails the output-direction sub-type check ends the
            // method with true, so no member comparison runs and errorInfo stays default.
            if (srcMemeberContainer != null)
            {
                if (!CheckArraysSubTypeOnMove(srcMemeberContainer, PinDirection.output, gateException))
                    return true;
            }

            // The same early exit applies to the destination array, checked with input direction.
            if (dstMemeberContainer != null)
            {
                if (!CheckArraysSubTypeOnMove(dstMemeberContainer, PinDirection.input, gateException))
                    return true;
            }

            var conditionList = new List<DataTypeConditions>();
            // Compares the destination identifier against the source's member container, using the
            // general exception, input direction, an empty condition list and an empty string. The
            // container is null when the source is not an array; on failure errorInfo carries the
            // reason.
            if (!SyntaxChecker.CompareNavigatorItem(uid, destIdent, srcMemeberContainer, GateCheckExceptionRule.generalException, PinDirection.input, conditionList, "", out errorInfo))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only move gate. (Fld Only) check Dataype of UDT
        /// </summary>
        private bool CheckUDTDataTypeOnMove(int uid, IIdent srcIdent, IIdent destIdent, out ErrorInfo errorInfo)
        {
            errorInfo = default(ErrorInfo);

            // Either container can be null when the identifier yields no UDT or struct member
            // information.
            IMemberContainer memeberContainerSrc = GetUDTStructTypeInfoFromIdent(srcIdent, IsPlusTarget);
            IMemberContainer memeberContainerDst = GetUDTStructTypeInfoFromIdent(destIdent, IsPlusTarget);

            string sourceName = GetTypeNameFromIdent(srcIdent);
            string targetName = GetTypeNameFromIdent(destIdent);

            // An identifier that is a simple access but not a structured tag access is handled
            // like an any-variable or constant operand.
            bool srcIsAnyVarConstant = srcIdent is ISimpleAccess && !(srcIdent is IStructuredTagAccess);
            bool destIsAnyVarConstant = destIdent is ISimpleAccess && !(destIdent is IStructuredTagAccess);

            // && binds tighter than ||, so this reads as (a DB is involved and a container is
            // missing) OR either side is a simple access. In those cases a name match alone is
            // enough; unequal names fall through to the checks below.
            if (((srcIdent is IDBBlock) || (destIdent is IDBBlock)) && (memeberContainerSrc == null || memeberContainerDst == null) ||
                srcIsAnyVarConstant || destIsAnyVarConstant)
            {
                if (IdentInfo.IsNameEqual(sourceName, targetName))
                {
                    return true;
                }
            }

            // If the optimized-DB remanence settings differ for the source (unless the destination
            // is a STRUCT) or for the destination, the method returns true without a member
            // comparison and without an error.
            if ((!SyntaxChecker.CheckOptimizedDBRemanenceValueSettingsAreEqual(srcIdent) &&
                 (IdentInfo.TypeFromIdent(destIdent) != TypeClass.STRUCT)) ||
                !SyntaxChecker.CheckOptimizedDBRemanenceValueSettingsAreEqual(destIdent))
            {
                return true;
            }

            var conditionList = new List<DataTypeConditions>();
            // Member-by-member comparison of destination against source container; a failure
            // returns false with errorInfo set.
            if (!SyntaxChecker.CompareNavigatorItem(uid, destIdent, memeberContainerSrc, GateCheckExceptionRule.generalException, PinDirection.input, conditionList, "", out errorInfo))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only move gate. (Fld Only) check Dataype of SDT
        /// </summary>
        private void CheckSDTDataTypeOnMove(IIdent srcIdent, IIdent destIdent, int uid)
        {
            // SDT moves need equal type names first. A mismatch logs TYPES_INCOMPATIBLE2 with both
            // names and returns, so the type classes are never compared in that case.
            string sourceName = GetTypeNameFromIdent(srcIdent);
            string targetName = GetTypeNameFromIdent(destIdent);
            if (!IdentInfo.IsNameEqual(sourceName, targetName))
            {
                NetCheckErrorLogger.GenerateError(uid, BlockLogicError.TYPES_INCOMPATIBLE2, sourceName, targetName);
                return;
            }
            // With the names equal, the syntax-check type classes must also agree; a mismatch is
            // logged using the enum text of both classes.
            TypeClass sourceType = IdentInfo.TypeFromIdentForSyntaxCheck(srcIdent, IsPlusTarget, GateCheckExceptionRule.generalException);
            TypeClass destType = IdentInfo.TypeFromIdentForSyntaxCheck(destIdent, IsPlusTarget, GateCheckExceptionRule.generalException);
            if (sourceType != destType)
            {
                NetCheckErrorLogger.GenerateError(uid, BlockLogicError.TYPES_INCOMPATIBLE2,
                    EnumConverter.ToString(sourceType), EnumConverter.ToString(destType));
            }
        }

        /// <summary>
        /// Only move gate. (Fld Only) check Dataype of FBT
        /// </summary>
        private void CheckFBTDataTypeOnMove(IIdent srcIdent, IIdent destIdent, int uid)
        {
            // FBT moves are checked by type name only; found turns false on a name mismatch, and
            // that triggers the error.
            string sourceName = GetTypeNameFromIdent(srcIdent);
            string targetName = GetTypeNameFromIdent(destIdent);
            bool found = true;

            if (!IdentInfo.IsNameEqual(sourceName, targetName))
            {
                found = false;
            }
            if (!found)
            {
                NetCheckErrorLogger.GenerateError(uid, BlockLogicError.TYPES_INCOMPATIBLE2,
                    sourceName, targetName);
            }
        }

        /// <summary>
        /// Check *1* (Overloading)
        /// </summary>
        private bool CheckIdent(OperandInfo operandInfo, string displayName, bool checkInstruction = false)
        {
            // Unpacks OperandInfo: the actual UId and ident plus the gate exception and condition
            // list from the possible-pin-types result.
            return CheckIdent(operandInfo.ActualUId, operandInfo.Ident, displayName,
                operandInfo.IsOperandInstanceDB,
                operandInfo.PossiblePinTypesResult.GateException, checkInstruction,
                operandInfo.PossiblePinTypesResult.DataTypeConditionsList);
        }

        /// <summary>
        /// Check whether ident is valid.
        /// </summary>
        /// <param name="objectUId">Object UId</param>
        /// <param name="ident">ident</param>
        /// <param name="displayName">displayName</param>
        /// <param name="isOperandInstanceDB">isOperandInstanceDB</param>
        /// <param name="gateException">gateException</param>
        /// <param name="checkInstruction">checkInstruction</param>
        /// <param name="dataTypeConditionsList">checkDataTypeConditionsList</param>
        /// <returns>result of checking</returns>
        private bool CheckIdent(int objectUId, IIdent ident, string displayName, bool isOperandInstanceDB = false,
            GateCheckExceptionRule gateException = GateCheckExceptionRule.none,
            bool checkInstruction = false,
            IList<DataTypeConditions> dataTypeConditionsList = null)
        {
            // Filled by whichever of the three checks below runs, then passed to the logger.
            List<ErrorInfo> errorInfos;
            bool result;
            // Ordinary operands go through an identifier check; instruction names inside an
            // application instruction box use the instruction check instead.
            if (!checkInstruction)
            {
                // A DummyErrorLogger marks the user-check path, which uses the local check. The
                // compile path additionally passes the net's target language. In both paths a null
                // condition list stays null and any other list is copied.
                if (NetCheckErrorLogger is DummyErrorLogger)
                {
                    // UserCheckから検査する場合
                    result = CheckIsIdentValidFLG(
                        objectUId, ident,
                        displayName,
                        gateException,
                        isOperandInstanceDB,
                        dataTypeConditionsList == null ? null : dataTypeConditionsList.ToList(),
                        out errorInfos);
                }
                else
                {
                    // Compile時に検査する場合
                    result = SyntaxChecker.CheckIsIdentValidFLGCompile(
                        objectUId, ident,
                        displayName,
                        gateException,
                        Net.ConvertToLanguage,
                        isOperandInstanceDB,
                        dataTypeConditionsList == null ? null : dataTypeConditionsList.ToList(),
                        out errorInfos);
                }
            }
            else
            {
                // 命令名の検査の場合(応用命令ボックス内の命令名の検査)
                result = SyntaxChecker.CheckIsInstructionIdentValidCompile(objectUId, ident,
                Net.ConvertToLanguage, out errorInfos);
            }

            // In GRAPH, an interface access that failed without any error info but carries
            // UnitLevelException is accepted. Because errorInfos is empty in that case, nothing is
            // logged for it below.
            if ((IsProgrammingLanguageGRAPH()) &&
                (ident is IInterfaceAccess) &&
                !result &&
                errorInfos.Count == 0 &&
                ((ident.IdentState & IdentStates.UnitLevelException) != 0))
            {
                result = true;
            }

            // Logs whatever the chosen check produced, even when the result was overridden above.
            NetCheckErrorLogger.GenerateError(errorInfos);

            // Indexed storage access gets an additional variable-index check. errorInfos is
            // reassigned, so the second log call reports only index errors.
            ISimaticStorage simAccessToIndexBase = ident as ISimaticStorage;
            if ((simAccessToIndexBase != null) &&
                (simAccessToIndexBase.HasIndex != HasIndex.None))
            {
                if (!SyntaxChecker.CheckVariableIndexCompile(objectUId,
                        ident, gateException,
                        Net.ConvertToLanguage,
                        out errorInfos))
                {
                    // A failing index check turns the result false even when the identifier itself
                    // passed; a passing one never restores an earlier false.
                    result = false;
                }

                NetCheckErrorLogger.GenerateError(errorInfos);
            }
            return result;
        }


        /// <summary>
        /// Check whether Gate is valid.<br/>
        /// </summary>
        private void CheckIsCallValid(IFLDPart p)
        {
            // Branches that only set errorFound report TYPE_DECLARATION_MISSING without
            // parameters; other branches override the code and parameters.
            bool errorFound = false;
            int errorUid = 0;
            BlockLogicError errorCode = BlockLogicError.TYPE_DECLARATION_MISSING;
            object[] errorParams = new object[] { };
            // LREF calls are judged only by BlockIF validity; the code-block checks further down
            // apply only to non-LREF calls.
            bool bCheckLREF = p.IsLREFCall;

            // Für FB/FC bzw. LTDiag ist die Information für den Aufruf im Part
            // Für SFB/SFC bzw. LDiag ist die Information im Block - Ursache bisher unbekannt.
            if (p.AsCallPart == null)
            {
                // A part that is not a call part is reported on its own UId.
                errorUid = p.UId;
                errorFound = true;
            }
            else if (p.AsCallPart.BlockIF == null)
            {
                // prohibits unknown gates(unknown instruction).
                if (p is IFLDInstructionPart)
                {
                    // prohibits an application instruction that can not be found in the library.
                    var actualOperand = IdentManager.Get(p.AsInstructionPart.RefId);
                    // An instruction part without a block interface is looked up by RefId and
                    // checked as an instruction name with the reference rule. CheckIdent logs its
                    // own errors. If the lookup returns null, or the check passes, nothing is
                    // reported here.
                    if (actualOperand != null)
                    {
                        if (!CheckIdent(p.UId, actualOperand, actualOperand.Display(), false,GateCheckExceptionRule.reference, true))
                        {
                            // Returning here also skips the Visited marking below.
                            return;
                        }

                    }
                }
                else
                {
                    // A call to a non-instruction part without a block interface is reported with
                    // the default code.
                    errorUid = p.UId;
                    errorFound = true;
                }
            }
            else if (bCheckLREF &&
                !p.AsCallPart.BlockIF.IsValid())
            {
                // Namespace, scope, user-group or override flags give BLOCKCALL_INVALID_BLOCK; any
                // other invalid state keeps the default code.
                if ((p.AsCallPart.BlockIF.IdentState & IdentStates.NamspaceMemberInvalid) != 0 ||
                    (p.AsCallPart.BlockIF.IdentState & IdentStates.ScopeOutOfRange) != 0 ||
                    (p.AsCallPart.BlockIF.IdentState & IdentStates.ScopeUserGroupAttr) != 0 ||
                    (p.AsCallPart.BlockIF.IdentState & IdentStates.OverrideNotAllowed) != 0)
                {
                    errorUid = p.UId;
                    errorFound = true;
                    errorCode = BlockLogicError.BLOCKCALL_INVALID_BLOCK;
                }
                else
                {
                    errorUid = p.UId;
                    errorFound = true;
                }

            }
            else if (!bCheckLREF)
            {
                // A non-LREF call without a code block is reported on the part with the default
                // code.
                if (p.AsCallPart.CodeBlock == null)
                {
                    // gate not found 
                    errorUid = p.UId;
                    errorFound = true;
                }
                else if (p.AsCallPart.CodeBlock.Ident == null)
                {
                    // The code block has no identifier. If the interface's type operand still
                    // resolves, the call is reported as deprecated with the type's display text.
                    // Otherwise the error goes on the code block's UId rather than the part's.
                    ITypeOperand type =
                        IdentManager.Get(p.AsCallPart.BlockIF.TypeOperandRefId)
                            as ITypeOperand;
                    if (type != null)
                    {
                        // instance stale  
                        errorUid = p.UId;
                        errorFound = true;
                        errorCode = BlockLogicError.BLOCK_DEPRECATED_WARNING;
                        errorParams = new object[] { type.Display() };
                    }
                    else
                    {
                        // gate not found
                        errorUid = p.AsCallPart.CodeBlock.UId;
                        errorFound = true;
                    }
                }
                else if (!p.AsCallPart.BlockIF.IsValid())
                {
                    ITypeOperand type =
                        (IdentManager.Get(p.AsCallPart.BlockIF.TypeOperandRefId)
                            as ITypeOperand);
                    // A resolved type flagged BlockIsChecked gives BLOCK_IS_CHECKED with the
                    // type's display text.
                    if (type != null && (type.IdentState & IdentStates.BlockIsChecked) != 0)
                    {
                        errorUid = p.UId;
                        errorFound = true;
                        errorCode = BlockLogicError.BLOCK_IS_CHECKED;
                        errorParams = new object[] { type.Display() };
                    }
                    else if (type != null && p.AsCallPart.BlockIF is IBlockInterfaceInfoInternal blockIF && blockIF != null && type.BlockType != blockIF.BlockType)
                    {
                        // A type whose block type differs from the internal interface's block type
                        // is reported the same way as a checked block.
                        errorUid = p.UId;
                        errorFound = true;
                        errorCode = BlockLogicError.BLOCK_IS_CHECKED;
                        errorParams = new object[] { type.Display() };
                    }
                    else if ((p.AsCallPart.BlockIF.IdentState & IdentStates.NamspaceMemberInvalid) != 0 ||
                        (p.AsCallPart.BlockIF.IdentState & IdentStates.ScopeOutOfRange) != 0 ||
                        (p.AsCallPart.BlockIF.IdentState & IdentStates.ScopeUserGroupAttr) != 0 ||
                        (p.AsCallPart.BlockIF.IdentState & IdentStates.OverrideNotAllowed) != 0)
                    {
                        errorUid = p.UId;
                        errorFound = true;
                        errorCode = BlockLogicError.BLOCKCALL_INVALID_BLOCK;
                    }
                    else if ((type != null) && ((p.AsCallPart.BlockIF.IdentState & IdentStates.TypeInconsistent) != 0 ||
                    (p.AsCallPart.BlockIF.IdentState & IdentStates.TypeUnknown) != 0))
                    {

                        // An inconsistent or unknown type on a resolved operand is reported as a
                        // deprecation warning naming the type.
                        errorUid = p.UId;
                        errorFound = true;
                        errorCode = BlockLogicError.BLOCK_DEPRECATED_WARNING;
                        errorParams = new object[] { type.Display() };
                    }
                    else
                    {
                        // Unit-level states are mapped by SyntaxChecker to a UId, error code and
                        // parameters.
                        if ((type != null) && (p.AsCallPart.BlockIF.IdentState.UnitStates() != IdentStates.None))
                        {
                            var errorInfo = SyntaxChecker.GetErrorInfoFromUnitIdentState(p.UId, type, p.AsCallPart.BlockIF.IdentState);
                            errorUid = errorInfo.UId;
                            errorFound = true;
                            errorCode = errorInfo.BlockLogicError;
                            if (errorInfo.Params.Length != 0)
                            {
                                // The first parameter is dropped; for example, Params {a, b, c}
                                // becomes {b, c}. Empty Params keep the empty default, so the
                                // error is logged without parameters.
                                errorParams = errorInfo.Params.Skip(1).ToArray();
                            }
                        }
                        else if (type != null &&
                            (p.AsCallPart.BlockIF.IdentState &
                            (IdentStates.LegacyNonUnicodeIncompatible | IdentStates.TfsNonMc7Incompatible |
                            IdentStates.S71500MpOnlyIncompatible | IdentStates.S71500HProcOnlyIncompatible))
                            != IdentStates.None)
                        {
                            //no checking if the block is actually legacy non-unicode compatible type, if it has been fixed incorrectly in call box
                            return;
                        }
                        else if ((type != null) && ((p.AsCallPart.BlockIF.IdentState & IdentStates.SUBBlockCallFromForeignProject) != 0))
                        {
                            // Sets only the UId and leaves errorFound false, so a call from a
                            // foreign project logs nothing.
                            errorUid = p.UId;
                        }
                        else
                        {
                            // gate not found
                            errorUid = p.UId;
                            // Any remaining invalid interface is reported as a missing gate with
                            // the default code.
                            errorFound = true;
                        }
                    }
                }
            }

            // No error is raised for an LREF call with a valid interface, or for a non-LREF call
            // whose code block has an identifier and a valid interface.
            if (errorFound)
            {
                if (p.AsCallPart != null)
                {
                    // On error, the data and code blocks of the call part are flagged Visited
                    // before logging.
                    if (p.AsCallPart.DataBlock != null)
                    {
                        p.AsCallPart.DataBlock.Visited = true;
                    }

                    if (p.AsCallPart.CodeBlock != null)
                    {
                        p.AsCallPart.CodeBlock.Visited = true;
                    }
                }

                // Chooses the logger overload without parameters when none were collected.
                if (errorParams.Length == 0)
                {
                    NetCheckErrorLogger.GenerateError(errorUid, errorCode);
                }
                else
                {
                    NetCheckErrorLogger.GenerateError(errorUid, errorCode, errorParams);
                }
            }
        }



        /// <summary>
        /// Get FLD Gate type table.
        /// </summary>
        /// <returns>The table of type</returns>
        public Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.PossiblePinTypes.IPossiblePinTypesResult GetPinType(IFLDGate gate, IFLDPart part, IFLDPinInstance pin, IFLDPartConnectionInternalUId fldConnectionUId, int actualUid)
        {
            // Builds a new FLDPossiblePinTypes bound to this check on every call and returns its
            // pin-type result.
            return new FLDPossiblePinTypes(this).GetPinType(gate, part, pin, fldConnectionUId, actualUid);
        }

        private ISplSwType GetSplTypeForUndef()
        {
            // An UNDEF operand software type, used as the original pin type when the caller has
            // none.
            return Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem.TypeSystemUtilities.ToOperandSoftwareType(TypeClass.UNDEF, false);
        }

        /// <summary>
        /// Check type of operand.
        /// </summary>
        /// <param name="operandInfo">Operand information</param>
        /// <returns>Result of checking the type of operand</returns>
        private bool CheckTypeOfOperand(OperandInfo operandInfo)
        {
            // Delegates to the full overload with every field from the possible-pin-types result.
            var result = CheckTypeOfOperand(operandInfo.Ident,
                                   operandInfo.PossiblePinTypesResult.PossibleTypes,
                                   operandInfo.ActualUId,
                                   operandInfo.IdentRange,
                                              operandInfo.PossiblePinTypesResult.GateException,
                                              operandInfo.PossiblePinTypesResult.IsImplicitConversionSupported,
                             operandInfo.PossiblePinTypesResult.IsImplicitConversionErrorPossibleSupported,
                             operandInfo.PinDirection,
                             operandInfo.PossiblePinTypesResult.RefIdsMove,
                             operandInfo.PossiblePinTypesResult.DataTypeConditionsList,
                             operandInfo.PossiblePinTypesResult.OriginalPinType,
                                   out CheckTypeExceptionRule checkTypeException);
            // Stores the reported exception rule back on operandInfo so later steps on the same
            // operand can read it.
            operandInfo.CheckTypeException = checkTypeException;
            return result;
        }

        /// <summary>
        /// Check if type of operand  is valid.
        /// </summary>
        /// <param name="ident">Access</param>
        /// <param name="pinTypeArray">possiblePinTypesArray</param>
        /// <param name="uid">Uid</param>
        /// <param name="gateException">gateException for type checking</param>
        /// <returns>result of checking</returns>
        private bool CheckTypeOfOperand(IIdent ident,
           ISplSwType[] pinTypeArray, int uid, GateCheckExceptionRule gateException)
        {
            // Short form: no move reference ids, an empty condition list, an UNDEF original type
            // and a range derived from the ident. Both implicit-conversion flags are false, the
            // direction is Unknown, and the returned exception rule is discarded.
            int[] refIdsMove = new int[] { };
            var conditionList = new List<DataTypeConditions>();
            var originalTyoe = GetSplTypeForUndef();
            var identRange = IdentInfo.GetOperandRangeFromIdent(ident);

            bool result = CheckTypeOfOperand(ident, pinTypeArray, uid, identRange,
                gateException, false, false, PinDirection.Unknown, refIdsMove, conditionList, originalTyoe,
                out CheckTypeExceptionRule checkTypeException);

            return result;
        }
    }
}
