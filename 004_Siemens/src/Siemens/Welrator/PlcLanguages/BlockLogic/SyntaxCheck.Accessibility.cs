/*
 * Decides whether an operand may be wired to a pin during the syntax check, returning false and
 * describing the failure in an ErrorInfo built with the caller's uid. CheckAccessibility first
 * turns the pin direction, the condition list and the operand's section into flags that relax the
 * write and visibility checks. It checks a reference operand's target recursively as an input and
 * applies two pairing rules for arrays and pointer constants. It then branches on the operand
 * kind: data blocks get their own checks and return straight away, storage operands get read-only,
 * visibility and unknown-block checks, and any other kind is accepted. Storage operands then pass
 * through global-tag, classic-PLC, dereference and system-constant rule groups, each run only
 * while the result is still true. IsMemberFBT supports the last group by climbing a member's
 * parents, and CheckAccessibilityConstant adapts cross-reference callers to another overload.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLUtilities;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.VarAccExtRef;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.PLInternal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.BlockLogic.InsertOperations;
using Siemens.Welrator.PlcLanguages.Language;
using Siemens.Welrator.PlcLanguages.Language.LittleEndian;
using Siemens.Welrator.PlcLanguages.Language.TypeConversions;
using Siemens.Welrator.PlcLanguages.MemberAggregation;
using Siemens.Welrator.PlcLanguages.Model;
using Siemens.Welrator.PlcLanguages.Pairing;
using Siemens.Welrator.PlcLanguages.Platform.Internal;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Validation;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using SplTypeSystem = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Accessibility = Siemens.Welrator.PlcLanguages.Public.BlockInterface.Accessibility;

#nullable enable

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public partial class SyntaxCheck : ISyntaxCheck, IDisposable, ISyntaxCheckInternal, IDlc, ISyntaxCheckParserSupplier
    {
        /// <summary>
        /// Method checks access to a certain operand, starting with Ident. To make this check more precise there are also 
        /// some Parameter for exceptions.
        /// </summary>
        /// <param name="ident">Ident to check.</param>
        /// <param name="pinDir">Pin direction of the accessing pin.</param>
        /// <param name="dataTypeConditionsList">List with ExceptionRules of CheckType</param>
        /// <param name="pinTypeArray">Array of expected types.</param>
        /// <param name="gateException">Test if Ident is used for Gate with Exception.</param>
        /// <param name="checkTypeException">Test if identtype matches one of the expected types in case of exception.</param>
        /// <param name="blockType">Types for Interface variables.</param>
        /// <param name="uid">uid for Error log.</param>
        /// <param name="isOperandInstanceDB">Test if Ident is previously checked as an instance DB.</param>
        /// <param name="errorInfo">Error output which is set if check fails.</param>
        /// <param name="pinName">Pin name needed for the specifc errors of the type "Operand '%1' is located in a global DB. ..."</param>
        public bool CheckAccessibility(
            IIdent ident,
            PinDirection pinDir,
            int uid,
            IList<DataTypeConditions> dataTypeConditionsList,
            SplTypeSystem.ISplSwType[] pinTypeArray,
            bool isOperandInstanceDB,
            GateCheckExceptionRule gateException,
            CheckTypeExceptionRule checkTypeException,
            string pinName,
            SplTypeSystem.TypeClass blockType,
            IMemberContainer formalSideMember,
            out ErrorInfo errorInfo
            )
        {
            // pinTypeArray is rejected up front because later steps index pinTypeArray[0] and scan
            // it for expected types.
            if (pinTypeArray == null)
            {
                throw new ArgumentNullException("pinTypeArray");
            }
            // errorInfo starts as an empty ErrorInfo so that every return path hands the caller a
            // defined value. Each failing rule replaces it with a new instance carrying uid and an
            // error code, and a later rule may replace it again.
            errorInfo = new ErrorInfo();

            bool isPlusPlc = IECPLObject.PLC.IsPlusPLC;
            // identType is computed once from the ident, the PLC family and the gate exception.
            // The array/pointer pairing rules, the data block hardware-type test and the
            // structured-type test for global statics all reuse it.
            SplTypeSystem.TypeClass identType = Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.IdentInfo.TypeFromIdentForSyntaxCheck(ident, isPlusPlc, gateException);
            bool checkTypeSucceeded = true;
            // A null condition list becomes an empty one, so every Contains test below is simply
            // false instead of throwing.
            if (dataTypeConditionsList == null)
            {
                dataTypeConditionsList = new List<DataTypeConditions>();
            }
            // access_with_Normaly_Read_only_Allowed turns off only the read-only-children and
            // untagged aggregation checks of storage operands. isWriteable also skips the explicit
            // ReadOnly checks on data blocks, storage operands and global blocks.
            // accessTo_direct_SimaticStorageIdentifier skips the whole visibility check.
            bool access_with_Normaly_Read_only_Allowed = false;
            bool isWriteable = false;
            bool accessTo_direct_SimaticStorageIdentifier = false;

            // Following conditions lead to the situation where access is possible although block is NOT writeable.
            if (dataTypeConditionsList.Contains(DataTypeConditions.PassOfParameter))
            {
                // Passing a parameter doesn´t need to be checked for access. This is checked during online and therefore ignored by syntax check.
                access_with_Normaly_Read_only_Allowed = true;
                isWriteable = true;
            }
            // For an in/out pin both flags are set unless the list holds both Pointer and
            // ExpectedFormalOrAny. For example, a list with only Pointer still sets them, while
            // Pointer together with ExpectedFormalOrAny leaves them as the PassOfParameter step
            // left them.
            if (pinDir == PinDirection.Both)
            {
                if (!dataTypeConditionsList.Contains(DataTypeConditions.Pointer) || !dataTypeConditionsList.Contains(DataTypeConditions.ExpectedFormalOrAny))
                {
                    access_with_Normaly_Read_only_Allowed = true;
                    isWriteable = true;
                }

            }
            else if (pinDir == PinDirection.Output)
            {
                // An output pin relaxes only the children and aggregation checks. isWriteable
                // stays false, so an operand that is itself read-only still fails on an output
                // pin.
                access_with_Normaly_Read_only_Allowed = true;
            }

            // Direct accesses to the interface, excluding multi-instance accesses, are exempt from
            // the Internal/Private/Protected check further down. Members in the TEMP or Constant
            // section also get the relaxed read-only treatment.
            if (ident is IInterfaceAccess && !Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.IdentInfo.IsMultiInstanceAccess(ident))
            {
                accessTo_direct_SimaticStorageIdentifier = true;
                Section actualSection = (ident as IInterfaceAccess).Section;
                if (actualSection == Section.TEMP || actualSection == Section.Constant)
                {
                    access_with_Normaly_Read_only_Allowed = true;
                }
            }

            if (ident is IReferenceOperand)
            {
                if (pinDir != PinDirection.Both)
                {
                    // A reference operand is valid only on an in/out pin, so any other direction
                    // fails here with the operand's display text in the message.
                    errorInfo = new ErrorInfo(uid, BlockLogicError.OperandIsNoReferenceOperand, ident.Display());

                    // Can never be normal accessible, because it is a IReferenceOperand !
                    return false;
                }

                // When the referenced id resolves, the target is checked recursively as an Input
                // access with the same conditions and pin types. If the id does not resolve,
                // checking continues with the reference operand itself.
                IIdent? referenced_OperandIdent = IdentManager.Get((ident as IReferenceOperand).ReferenceOperandRefId);
                if (referenced_OperandIdent != null)
                {
                    if (!CheckAccessibility(referenced_OperandIdent, PinDirection.Input, uid, dataTypeConditionsList, pinTypeArray, isOperandInstanceDB, gateException, checkTypeException, pinName, blockType, formalSideMember, out errorInfo))
                    {
                        // Only the two read-only codes from the recursion are translated into the
                        // pointer/coupled-tag read-only code. Every other error from the recursion
                        // is returned unchanged.
                        if (errorInfo.BlockLogicError == BlockLogicError.OperandIsNotWriteableType || errorInfo.BlockLogicError == BlockLogicError.OperandIsReadOnlyForPointerAndOrCoupledTag)
                        {
                            errorInfo = new ErrorInfo(uid, BlockLogicError.PointerOperandOrCoupledTagAccessReadOnlyValue);
                        }
                        return false;
                    }
                }
            }

            // Pairing: Array ofArrays is allowed only for pointers
            if (dataTypeConditionsList.Contains(DataTypeConditions.ArrayOfArrayAllowed)
               && !Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.IdentInfo.IsClassicAccess(ident)
                && identType != SplTypeSystem.TypeClass.Array
                && identType != SplTypeSystem.TypeClass.Pointer
                && identType != SplTypeSystem.TypeClass.AnyPointer)
            {
                // With ArrayOfArrayAllowed in the list, an operand that IsClassicAccess does not
                // accept must itself be an Array, Pointer or AnyPointer. For example, a symbolic
                // Int tag fails here, while a classic access skips the rule.
                errorInfo = new ErrorInfo(uid, BlockLogicError.OperandMustBeNotArray);
                return false;
            }

            // Pairing: Byte addresses for Pointer must not point to an overlapping area
            if (dataTypeConditionsList.Contains(DataTypeConditions.ArrayOfArrayAllowed)
                && (ident is IConstant)
                && (identType == SplTypeSystem.TypeClass.Pointer)
                && isPlusPlc)
            {
                IConstant identConstant = ident as IConstant;
                // Bits 24 to 27 of the pointer constant's raw value are shifted down and
                // incremented to give the range. For example, if those four bits hold 2, the
                // result is (OperandRange)3.
                OperandRange operandRangeFromConstantIdent = (OperandRange)(((identConstant.ConstantValue.AnyVal.pointer_val.Ptr & 0x0F000000) >> 24) + 1);

                bool onlySymbolicAccess = false;
                // onlySymbolicAccess stays false unless both the ident manager and the block
                // object are present. Without them, the FB pointer rule below cannot fail.
                if (m_IdentManager != null && IECPLObject != null)
                {
                    onlySymbolicAccess = IECPLObject.OnlySymbolicAccess;
                }

                // Only a pointer constant whose range comes out as FB fails, and only in a block
                // restricted to symbolic access.
                if (operandRangeFromConstantIdent == OperandRange.FB && onlySymbolicAccess)
                {
                    errorInfo = new ErrorInfo(uid, BlockLogicError.PointerOnFBs);
                    return false;
                }
            }

            if (ident is IDBBlock)
            {
                // The block's ReadOnly flag is ignored only when isWriteable was set by
                // PassOfParameter or by the in/out rule.
                if (!isWriteable && (ident as IDBBlock).ReadOnly)
                {
                    errorInfo = new ErrorInfo(uid, BlockLogicError.OperandIsNotWriteableType);
                    if (pinDir == PinDirection.Both)
                    {
                        // On an in/out pin, CheckConditionsForReadOnlyPrivateInternalProtected
                        // decides from the condition list whether the pointer/coupled-tag message
                        // replaces the generic one. The same pattern recurs in every read-only and
                        // visibility rule below.
                        if (CheckConditionsForReadOnlyPrivateInternalProtected(dataTypeConditionsList))
                        {
                            errorInfo = new ErrorInfo(uid, BlockLogicError.OperandIsReadOnlyForPointerAndOrCoupledTag);
                        }
                    }
                    // The branch does not return here. The hardware-type step that follows still
                    // runs and can replace this error code with DbIsToReadOnly.
                    checkTypeSucceeded = false;
                }
                else if ((ident as IDBBlock).Unlinked && !dataTypeConditionsList.Contains(DataTypeConditions.DatablockUnliked))
                {
                    // An unlinked data block records OperandIsUnknownDatablock unless
                    // DatablockUnliked is in the list. checkTypeSucceeded is left unchanged, so
                    // the method can return true with this error set.
                    errorInfo = new ErrorInfo(uid, BlockLogicError.OperandIsUnknownDatablock, ident.Display());
                }

                // This step needs exactly one expected pin type, IsDBHWTypeUsed must hold for the
                // operand and pin type, and the gate exception must not be BoolExvPoint. It runs
                // whether or not the read-only test failed.
                if (pinTypeArray.Length == 1
                    && Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.IdentInfo.IsDBHWTypeUsed(identType, pinTypeArray[0].TypeClass)
                    && gateException != GateCheckExceptionRule.BoolExvPoint)
                {
                    if (pinDir == PinDirection.Input || pinDir == PinDirection.Output)
                    {
                        // Check if previous Ident is instance db. If yes then NO writeable check must be done.
                        if (!isOperandInstanceDB && !dataTypeConditionsList.Contains(DataTypeConditions.ProvokeDBError))
                        {
                            // Only Input and Output pins reach this error. It is skipped when the
                            // previous operand was already found to be an instance DB or when
                            // ProvokeDBError is requested, and in/out pins never get it.
                            errorInfo = new ErrorInfo(uid, BlockLogicError.DbIsToReadOnly);
                            checkTypeSucceeded = false;
                        }
                    }
                }

                if (checkTypeSucceeded)
                {
                    // Extension-memory checks run only while nothing has failed yet. An earlier
                    // read-only or hardware-type failure keeps its own error code.
                    if (Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.IdentInfo.IsExtensionMemoryActive(ident))
                    {
                        // If Identifier is DB* then plausibility check must be excluded
                        if (gateException == GateCheckExceptionRule.BoolExvPoint
                            || dataTypeConditionsList.Contains(DataTypeConditions.ProvokeDBError)
                            || checkTypeException == CheckTypeExceptionRule.AnyExAnyPtr
                            || checkTypeException == CheckTypeExceptionRule.AnyPtrExAny)
                        {
                            // Any of these gate or check exceptions, or a ProvokeDBError request,
                            // disallows an extension-memory operand. The hardware-type test below
                            // has the same effect, and both lead to ExtMemoryIdentsNotAllowed.
                            checkTypeSucceeded = false;
                        }
                        else if (pinTypeArray.Length == 1
                              && Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.IdentInfo.IsDBHWTypeUsed(identType, pinTypeArray[0].TypeClass))
                        {
                            checkTypeSucceeded = false;
                        }

                        if (!checkTypeSucceeded)
                        {
                            errorInfo = new ErrorInfo(uid, BlockLogicError.ExtMemoryIdentsNotAllowed);
                        }
                    }
                }
                // The data block branch ends here. The global, classic-PLC, dereference and
                // system-constant rule groups further down never apply to IDBBlock operands.
                return checkTypeSucceeded;
            }
            else if (ident is ISimaticStorage)
            {
                // member_from_Ident is consulted only for unlinked global blocks further down.
                IMemberContainer member_from_Ident = GetInterfaceMember(ident);
                ICoreObject? coreObj = GetCoreObject(ident);

                // When the core object is null or a TRef, this whole block is skipped. The result
                // then stays true going into the later rule groups.
                if (coreObj != null && !coreObj.IsTRef)
                {
                    // This check should only be done when Ident is a real Member of the Interface, NOT a pragma or tref
                    // Pragmas and TRefs handle their own checks (i.e. a TRef on inaccessible Static will not create a BlockLogicError.OperandIsEnumValueOutsideTheDb or similar
                    // so a Tref on inaccessible static, lets say, "St1.n3", will give error "Operand is not writable" but not
                    // "Local 'n3' of the ‘St1’ is not accessible based on...". To give an addtional error saying that "St1" is not accessible
                    // would require access to TRef information and should be done when Tref is fully resolved not here..

                    ISimaticStorage tempIsimaticStorage = ident as ISimaticStorage;
                    if (tempIsimaticStorage != null)
                    {
                        // Together with HasReadOnlyChildren, these aggregation flags let read-only
                        // or restricted parts below the operand fail the access even when the
                        // operand itself is not marked.
                        MemberAggregationFlags aggregatedFlags = tempIsimaticStorage.GetMemberAggregationFlags();

                        // There are two tiers here. The operand's own IsReadOnly fails whenever
                        // isWriteable is false, while children and untagged flags are checked only
                        // when no relaxing condition applied. For example, a read-only child on an
                        // output pin passes, but a read-only operand on the same pin fails.
                        if (!isWriteable)
                        {
                            if (tempIsimaticStorage.IsReadOnly)
                            {
                                errorInfo = new ErrorInfo(uid, BlockLogicError.OperandIsNotWriteableType);
                                if (pinDir == PinDirection.Both)
                                {
                                    if (CheckConditionsForReadOnlyPrivateInternalProtected(dataTypeConditionsList))
                                    {
                                        errorInfo = new ErrorInfo(uid, BlockLogicError.OperandIsReadOnlyForPointerAndOrCoupledTag);
                                    }
                                }
                                checkTypeSucceeded = false;
                            }
                            else if (!access_with_Normaly_Read_only_Allowed)
                            {
                                if (tempIsimaticStorage.HasReadOnlyChildren() || (aggregatedFlags & MemberAggregationFlags.UntaggedReadonly) != 0)
                                {
                                    errorInfo = new ErrorInfo(uid, BlockLogicError.OperandIsNotWriteableType);
                                    if (pinDir == PinDirection.Both)
                                    {
                                        if (CheckConditionsForReadOnlyPrivateInternalProtected(dataTypeConditionsList))
                                        {
                                            errorInfo = new ErrorInfo(uid, BlockLogicError.OperandIsReadOnlyForPointerAndOrCoupledTag);
                                        }
                                    }
                                    checkTypeSucceeded = false;
                                }
                            }
                        }

                        // Visibility is checked only if the write checks passed and the operand is
                        // not a direct interface access. The same two tiers apply: its own
                        // Internal, Private or Protected accessibility always fails, while
                        // untagged aggregation flags are checked only without relaxation.
                        if (checkTypeSucceeded && !accessTo_direct_SimaticStorageIdentifier)
                        {
                            if (tempIsimaticStorage.Accessibility == Accessibility.Internal ||
                                tempIsimaticStorage.Accessibility == Accessibility.Private ||
                                tempIsimaticStorage.Accessibility == Accessibility.Protected)
                            {
                                errorInfo = new ErrorInfo(uid, BlockLogicError.OperandIsNotAccessible);
                                if (pinDir == PinDirection.Both)
                                {
                                    if (CheckConditionsForReadOnlyPrivateInternalProtected(dataTypeConditionsList))
                                    {
                                        errorInfo = new ErrorInfo(uid, BlockLogicError.OperandIsNotAccessibleForCoupledTag);
                                    }
                                }
                                checkTypeSucceeded = false;
                            }
                            else if (!access_with_Normaly_Read_only_Allowed)
                            {
                                if ((aggregatedFlags & MemberAggregationFlags.UntaggedInternal) != 0
                                    || (aggregatedFlags & MemberAggregationFlags.UntaggedPrivate) != 0
                                    || (aggregatedFlags & MemberAggregationFlags.UntaggedProtected) != 0)
                                {
                                    errorInfo = new ErrorInfo(uid, BlockLogicError.OperandIsNotAccessible);
                                    if (pinDir == PinDirection.Both)
                                    {
                                        if (CheckConditionsForReadOnlyPrivateInternalProtected(dataTypeConditionsList))
                                        {
                                            errorInfo = new ErrorInfo(uid, BlockLogicError.OperandIsNotAccessibleForCoupledTag);
                                        }
                                    }
                                    checkTypeSucceeded = false;
                                }
                            }
                        }
                    }

                    // TimerEnable, Pairing: "TimerEnable/Pending members in timer are inaccessible in online reading mode."
                    if (Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.IdentInfo.IsTimerMemberReadOnly(ident) && pinDir != PinDirection.Both)
                    {
                        // This timer rule is not gated on checkTypeSucceeded, so it replaces any
                        // error set above for every pin direction except in/out.
                        errorInfo = new ErrorInfo(uid, BlockLogicError.OperandIsNotWriteableType);
                        checkTypeSucceeded = false;
                    }
                    // "Global variables of read-only blocks can only be accessed read-only."
                    else if (ident is IGlobalAccess)
                    {
                        IGlobalAccess IdentAsGlobalStorageLocation = (IGlobalAccess)ident;
                        // A global in a read-only block fails unless isWriteable is set. This runs
                        // only when the timer rule did not fire.
                        if (!isWriteable && IdentAsGlobalStorageLocation.ReadOnlyBlock)
                        {
                            errorInfo = new ErrorInfo(uid, BlockLogicError.OperandIsNotWriteableType);
                            if (pinDir == PinDirection.Both)
                            {
                                if (CheckConditionsForReadOnlyPrivateInternalProtected(dataTypeConditionsList))
                                {
                                    errorInfo = new ErrorInfo(uid, BlockLogicError.OperandIsReadOnlyForPointerAndOrCoupledTag);
                                }
                            }
                            checkTypeSucceeded = false;
                        }
                        else if (IdentAsGlobalStorageLocation.UnlinkedBlock
                                 && !dataTypeConditionsList.Contains(DataTypeConditions.DatablockUnliked))
                        {
                            // Is block of global variable not known check dependent on mask
                            if (member_from_Ident != null)
                            {
                                // For an unknown block with a known member, the pin's expected
                                // types decide the outcome. If the pin accepts Array, Pointer or
                                // AnyPointer and ProvokeDBError is absent, CheckAreaOfAccess is
                                // used.
                                if ((Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.IdentInfo.ContainsArrayExpectedType(pinTypeArray, SplTypeSystem.TypeClass.Array)
                                    || Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.IdentInfo.ContainsArrayExpectedType(pinTypeArray, SplTypeSystem.TypeClass.Pointer)
                                    || Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.IdentInfo.ContainsArrayExpectedType(pinTypeArray, SplTypeSystem.TypeClass.AnyPointer))
                                    && !dataTypeConditionsList.Contains(DataTypeConditions.ProvokeDBError))
                                {
                                    // When CheckAreaOfAccess returns true, the access only records
                                    // OperandIsUnknownDatablock and keeps a true result. When it
                                    // returns false, the access fails with
                                    // DBGateAccessToTypeNotAllowed.
                                    if (CheckAreaOfAccess(dataTypeConditionsList, gateException, formalSideMember, member_from_Ident))
                                    {
                                        errorInfo = new ErrorInfo(uid, BlockLogicError.OperandIsUnknownDatablock, ident.Display());
                                    }
                                    else
                                    {
                                        errorInfo = new ErrorInfo(uid, BlockLogicError.DBGateAccessToTypeNotAllowed);
                                        checkTypeSucceeded = false;
                                    }
                                }
                                else if (Siemens.Welrator.PlcLanguages.Public.BlockInterface.TypeDataUtilities.IsComplexType(member_from_Ident.TypeData))
                                {
                                    // For a complex member type, the caller's blockType chooses
                                    // the rule. FunctionBlock and OrganizationBlock use
                                    // CheckAreaOfAccess as above, the extern variants do so only
                                    // for output pins, and every other block type fails.
                                    switch (blockType)
                                    {
                                        case SplTypeSystem.TypeClass.FunctionBlock:
                                        case SplTypeSystem.TypeClass.OrganizationBlock:
                                            if (CheckAreaOfAccess(dataTypeConditionsList, gateException, formalSideMember, member_from_Ident))
                                            {
                                                errorInfo = new ErrorInfo(uid, BlockLogicError.OperandIsUnknownDatablock, ident.Display());
                                            }
                                            else
                                            {
                                                errorInfo = new ErrorInfo(uid, BlockLogicError.DBGateAccessToTypeNotAllowed);
                                                checkTypeSucceeded = false;
                                            }
                                            break;
                                        case SplTypeSystem.TypeClass.FunctionBlock_Extern:
                                        case SplTypeSystem.TypeClass.OrganizationBlock_Extern:

                                            // case for VarAccess and pairing
                                            if (pinDir == PinDirection.Output)
                                            {
                                                if (CheckAreaOfAccess(dataTypeConditionsList, gateException, formalSideMember, member_from_Ident))
                                                {
                                                    errorInfo = new ErrorInfo(uid, BlockLogicError.OperandIsUnknownDatablock, ident.Display());
                                                }
                                                else
                                                {
                                                    errorInfo = new ErrorInfo(uid, BlockLogicError.DBGateAccessToTypeNotAllowed);
                                                    checkTypeSucceeded = false;
                                                }
                                            }
                                            else
                                            {
                                                errorInfo = new ErrorInfo(uid, BlockLogicError.OperandIsUnknownBlockIO, ident.Display());
                                                checkTypeSucceeded = false;
                                            }
                                            break;
                                        default:
                                            errorInfo = new ErrorInfo(uid, BlockLogicError.OperandIsUnknownBlockIO, ident.Display());
                                            checkTypeSucceeded = false;
                                            break;
                                    }
                                }
                                else
                                {
                                    // An unlinked block's member with a simple type fails, as does
                                    // a missing member below.
                                    errorInfo = new ErrorInfo(uid, BlockLogicError.OperandIsUnknownBlockIO, ident.Display());
                                    checkTypeSucceeded = false;
                                }
                            }
                            else
                            {
                                errorInfo = new ErrorInfo(uid, BlockLogicError.OperandIsUnknownBlockIO, ident.Display());
                                checkTypeSucceeded = false;
                            }
                        }
                    }
                }
            }
            else
            {
                // Operands that are neither IDBBlock nor ISimaticStorage are accepted here after
                // the early checks, without the later rule groups.
                return true;
            }

            if (checkTypeSucceeded)
            {
                // These checks cover global operands that implement IGlobalAccessInternal. Static
                // members of the four listed DB kinds fail when their parent type is structured.
                // When there is no parent type (InvalidType), the operand's own type is tested
                // instead, with false as the second argument.
                if (ident.Scope == OperandScope.Global
                    && ident is IGlobalAccessInternal)
                {
                    IGlobalAccessInternal identAsGlobalAccess = ident as IGlobalAccessInternal;

                    // "An array or structured value cannot be assigned to a p-tag."
                    // "An array cannot be assigned to a coupled tag."
                    DatablockType dbType = identAsGlobalAccess.GetTypeofDb();

                    if (identAsGlobalAccess.Section == Section.Static)
                    {
                        switch (dbType)
                        {
                            case DatablockType.GlobalDB:
                            case DatablockType.InstanceDBWithOpenType:
                            case DatablockType.GlobalWriteProtected:
                            case DatablockType.ElectricalDatasheetTA:
                                SplTypeSystem.TypeClass parentTypeClass = identAsGlobalAccess.ParentOperandType;
                                if (Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.IdentInfo.IsStructuredTypeForEditor(parentTypeClass, true))
                                {
                                    errorInfo = new ErrorInfo(uid, BlockLogicError.StructElements, ident.Display());
                                    checkTypeSucceeded = false;
                                }

                                if (parentTypeClass == SplTypeSystem.TypeClass.InvalidType
                                    && Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.IdentInfo.IsStructuredTypeForEditor(identType, false))
                                {
                                    errorInfo = new ErrorInfo(uid, BlockLogicError.StructElements, ident.Display());
                                    checkTypeSucceeded = false;
                                }
                                break;
                        }
                    }

                    // Pairing
                    if (identAsGlobalAccess.Type.TypeClass == SplTypeSystem.TypeClass.Array)
                    {
                        // An Array-typed global fails and returns at once, so the character-type
                        // rule is skipped. This test ignores checkTypeSucceeded, so it can replace
                        // a StructElements error set just above.
                        errorInfo = new ErrorInfo(uid, BlockLogicError.PointerOrCoupledTagOperandNotAllowed, pinName);
                        checkTypeSucceeded = false;
                        return checkTypeSucceeded;
                    }

                    // Char, WChar and String globals are accepted only from the Constant section.
                    // For example, a String static fails with
                    // PointerOrCoupledTagOperandNotAllowed, while a String constant passes.
                    bool isPropertyAccessL = identAsGlobalAccess.Section == Section.Constant;
                    if (identAsGlobalAccess.Type.TypeClass == SplTypeSystem.TypeClass.Char
                        || identAsGlobalAccess.Type.TypeClass == SplTypeSystem.TypeClass.WChar
                        || identAsGlobalAccess.Type.TypeClass == SplTypeSystem.TypeClass.String)
                    {
                        if (!isPropertyAccessL)
                        {
                            errorInfo = new ErrorInfo(uid, BlockLogicError.PointerOrCoupledTagOperandNotAllowed, pinName);
                            checkTypeSucceeded = false;
                        }
                    }
                }
            }

            if (checkTypeSucceeded && IECPLObject.PLC.IsClassicPLC)
            {
                // On classic PLCs this rule runs unless blockType is InvalidType. Whether the
                // block under check is an FC or SFC is read from IECPLObject, not from blockType.
                if (blockType != SplTypeSystem.TypeClass.InvalidType)
                {
                    if (IECPLObject.Blocktype == SplTypeSystem.BlockClass.FC || IECPLObject.Blocktype == SplTypeSystem.BlockClass.SFC)
                    {
                        // A simple access in the VM range fails unless IsFormalTypeAnyPointer
                        // accepts the pin's formal type.
                        if (ident is ISimpleAccess && !IsFormalTypeAnyPointer(checkTypeException, pinTypeArray, dataTypeConditionsList))
                        {
                            if ((ident as ISimpleAccess).Range == OperandRange.VM)
                            {
                                errorInfo = new ErrorInfo(uid, BlockLogicError.VmOnlyAllowedIfFC, pinName);
                                checkTypeSucceeded = false;
                            }
                        }
                    }
                }
            }

            if (checkTypeSucceeded
                && dataTypeConditionsList.Contains(DataTypeConditions.PointerDeref)
                && ident is ISimpleAccess
                && (ident as ISimpleAccess).SimAccModifier == SimpleAccessModifier.Address)
            {
                // With PointerDeref in the list, a simple access written with the Address modifier
                // is rejected.
                errorInfo = new ErrorInfo(uid, BlockLogicError.PointerOrCoupledTagOperandNotAllowed, pinName);
                checkTypeSucceeded = false;
            }

            // "Pointer to system constants not allowed"
            if (checkTypeSucceeded && dataTypeConditionsList.Contains(DataTypeConditions.PointerToSystemConstants))
            {
                // "Pointer to no global block not allowed"
                if (ident is IGlobalAccess)
                {
                    // For system-constant pointers, a global access fails when IsBlockTABlock
                    // holds for the block that GetBlockBL returns.
                    if (Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.IdentInfo.IsBlockTABlock((ident as IGlobalAccess).GetBlockBL()))
                    {
                        errorInfo = new ErrorInfo(uid, BlockLogicError.PointerOrCoupledTagOperandNotAllowed, pinName);
                        checkTypeSucceeded = false;
                    }
                }
                else if (ident is IInterfaceAccess)
                {
                    // If ident is a "MultiInstanceDB.Static" then, set checkTypeSucceded to false.
                    if (Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.IdentInfo.IsBlockTABlock(IsMemberFBT((ident as ISimaticStorage).GetMember()) as IIECPLObject))
                    {
                        errorInfo = new ErrorInfo(uid, BlockLogicError.PointerOrCoupledTagOperandNotAllowed, pinName);
                        checkTypeSucceeded = false;
                    }
                }
            }
            // A true result can still come with a non-empty errorInfo, for example from the
            // unknown-datablock cases above.
            return checkTypeSucceeded;
        }

        /// <summary>
        /// Climbs recursively from the given member through Parent and returns the external block
        /// logic of the first member whose type is an FBT. For Inst.Static, where only Inst is
        /// FBT-typed, the call on Static recurses once and returns Inst's block logic. It returns
        /// null for a null start or when the chain ends without an FBT.
        /// </summary>
        private IIECPLObject IsMemberFBT(IMemberContainer mc)
        {
            if (mc == null)
            {
                return null;
            }

            if (Siemens.Welrator.PlcLanguages.Public.BlockInterface.TypeDataUtilities.IsFBT(mc.TypeData))
            {
                return mc.TypeData.GetExternalBlockLogic() as IIECPLObject;
            }

            return IsMemberFBT(mc.Parent);
        }
        /// <summary>
        /// Special check for constants
        /// </summary>
        public bool CheckAccessibilityConstant(IIdent ident, CrossRefAccessKind CrossRefAccessKind, int uid, IList<DataTypeConditions> dataTypeConditionsList,
            SplTypeSystem.ISplSwType pinType, string pinName, GateCheckExceptionRule gateException, SplTypeSystem.TypeClass blockType, out ErrorInfo errorInfo)
        {
            // The access kind is turned into a pin direction with the gate exception taken into
            // account. The check exception rule is derived from the single pin type, so a null
            // pinType throws at the TypeClass access.
            PinDirection accessDirection = ConvertCrossRefAccessKindToPinDirection(CrossRefAccessKind, gateException);
            CheckTypeExceptionRule checkTypeException = Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.IdentInfo.GetCheckExceptionRuleFromType(pinType.TypeClass);
            // The single pin type is wrapped in a one-element array for the other overload, which
            // receives false and null as its last two inputs. Its result and errorInfo are
            // returned unchanged.
            return CheckAccessibilityConstant(ident, accessDirection, uid,
                dataTypeConditionsList, new SplTypeSystem.ISplSwType[] { pinType },
                pinName, gateException, checkTypeException, blockType, false, null, out errorInfo);
        }
    }
}
