/*
 * Checks whether an operand wired to a box pin has a type the pin accepts, and whether the
 * instance attached to a call matches the block being called. CheckTypeOfOperand works out the
 * operand's type and runs a base comparison. On a mismatch it tries further checks, picked by the
 * gate rule, the pin direction and the kind of operand: constant value checks, hardware type
 * checks, implicit and lossy conversion, weak checks, move checks and bit size comparison. It then
 * picks one error to log and returns whether the pin passed. CheckInstanceOfCall collects the type
 * class, rid, version guid and name of both the callee and the referenced instance, and hands them
 * to SyntaxChecker.CheckInstanceOnCall. Both methods report only through NetCheckErrorLogger.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
    using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
    using Siemens.Welrator.Lang.Symbols.DOLExternal.BRIVOBEX;
    using Siemens.Welrator.Lang.Toolbox.DOLInternal.Support.Sequence;
    using Siemens.Welrator.Lang.Types.DOLHelper;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.Conversion;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Check;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.PossiblePinTypes;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

    internal partial class FldNetCheck : NetCheckBase, IFLDNetCheck, INetCheckForFLDPossiblePinTypes
    {
        #region Private

        /// <summary>
        /// Checking of an operand for presence in required by a pin types
        /// </summary>
        /// <param name="ident">Operand for checking</param>
        /// <param name="pinTypeArray">Required types for connection pin</param>
        /// <param name="uid">Uid of connection point</param>
        /// <param name="identRange">Range of Operand</param>
        /// <param name="gateException">GateCheckException</param>
        /// <param name="isImplicitConversionSupported">Whether the implicit conversion is supported or not</param>
        /// <param name="isImplicitConversionErrorPossibleSupported">Whether the implicit conversion with possible loss of accuracy is supported or not</param>
        /// <param name="pinDirection">Connection point direction</param>
        /// <param name="refIdsMove">Move reference ids</param>
        /// <param name="dataTypeConditionsList">List of topology data conditions</param>
        /// <param name="originalPinType">Standard data type at the pin.</param>
        /// <param name="checkTypeException">Exceptions rule to execute the type check</param>
        private bool CheckTypeOfOperand(IIdent ident,
        ISplSwType[] pinTypeArray,
        int uid,
        OperandRange identRange,
        GateCheckExceptionRule gateException,
        bool isImplicitConversionSupported,
        bool isImplicitConversionErrorPossibleSupported,
        PinDirection pinDirection,
        int[] refIdsMove,
        IList<DataTypeConditions> dataTypeConditionsList,
        ISplSwType originalPinType,
        out CheckTypeExceptionRule checkTypeException)
        {
            // success is lowered only by the base comparison, the assignment-attempt validation or
            // the final BINARY check. The fallback checks in between can raise it back to true.
            var success = true;
            // defDisabled starts from the IEC type check setting and chooses the fallback branch
            // after a mismatch. When true, conversion and move checks run; when false, weak checks
            // and possibly the bit size comparison run. Later steps force it on or off.
            bool defDisabled = m_IecTypecheckInFLG;
            // Records that defDisabled was cleared because of how the operand is accessed. With
            // this flag set, a failing operand can still pass when its bit length matches the pin
            // types.
            var accessModifierFlagUsed = false;
            // Set before any early return so the out parameter is always assigned.
            // CompareBasisTypes overwrites it whenever the OB and empty-array returns are not
            // taken.
            checkTypeException = 0;
            // An empty ErrorInfo has a null HelpId. That null HelpId later signals that no
            // fallback produced a specific message, so a generic message is chosen.
            var errorInfo = new ErrorInfo();
            // A basic connection means the target is not a plus target. It is passed to every
            // conversion helper and is required for the Cmp/MoveRnd branch.
            var isBasicConnection = !this.IsPlusTarget;

            // The type is derived with the gate rule in mind. IsTypeQualifiedConstant may still
            // rewrite it through its ref parameter before any comparison.
            var argumentType = IdentInfo.TypeFromIdentForSyntaxCheck(ident, this.IsPlusTarget, gateException);

            // Operands that are OB blocks are rejected before the empty-array test, so they fail
            // even on pins that accept any type.
            if (ident is IOBBlock)
            {
                this.NetCheckErrorLogger.GenerateError(uid, BlockLogicError.InvalidParameterForOB, argumentType);
                return false;
            }

            // An empty type array means the pin has no constraint. Any operand that is not an OB
            // passes here without logging anything.
            if (pinTypeArray.Length == 0)
            {
                return true;
            }

            var compareType = IdentInfo.GetExpectedTypeFromArray(pinTypeArray);
            // Because argumentType is passed by ref, the later checks see a typed constant's
            // qualified type rather than its raw type.
            var isTypeQualifiedConstant = IdentInfo.IsTypeQualifiedConstant(ident, compareType, this.IsPlusTarget, ref argumentType);

            // The conditions are handed over as a copied list, and null stays null. A failing base
            // comparison does not end the method: it leaves success false so the fallback checks
            // below can run.
            if (!CompareBasisTypes(ident, argumentType, pinTypeArray, gateException, pinDirection, dataTypeConditionsList != null ? dataTypeConditionsList.ToList() : null, isTypeQualifiedConstant, originalPinType, out checkTypeException))
            {
                // Prepares the ANY-parameter warning for a constant on a LANRef pin when the PLC
                // scope is SW400. It is logged only if success stays false and no later step
                // replaces errorInfo.
                if (gateException == GateCheckExceptionRule.LANRef &&
                    argumentType == TypeClass.ANY &&
                    ident is IConstant &&
                    ((ITargetInfoProvider)Parent).PLC.PlcScope == PlcScope.SW400)
                {
                    errorInfo = new ErrorInfo(uid, BlockLogicError.q_LAD_S7400_Param_Warn_Any, ident.Display());
                }

                // EncsValue constants are marked type-qualified after a mismatch, so the
                // flat-offset constant value check further down skips them.
                if (ident is IConstant && gateException == GateCheckExceptionRule.EncsValue)
                {
                    isTypeQualifiedConstant = true;
                }

                success = false;
            }

            // The operand's access kind decides whether defDisabled is cleared. A storage clears
            // it with any non-internal modifier. An interface or global access clears it without
            // access objects, and a simple access clears it in the DB/DI range or without a tag
            // ref. The last three are skipped under the TagNameResolver exception.
            var storage = ident as ISimaticStorage;

            if (storage != null && storage.AccessModifier != AccessModifier.Internal)
            {
                defDisabled = false;
                accessModifierFlagUsed = true;
            }
            else
            {
                var interfaceAccessOperand = ident as IInterfaceAccess;

                if (interfaceAccessOperand != null)
                {
                    if (interfaceAccessOperand.AccessObjects == null && checkTypeException != CheckTypeExceptionRule.TagNameResolver)
                    {
                        defDisabled = false;
                        accessModifierFlagUsed = true;
                    }
                }
                else
                {
                    var globalAccessOperand = ident as IGlobalAccess;

                    if (globalAccessOperand != null)
                    {
                        if (globalAccessOperand.AccessObjects == null && checkTypeException != CheckTypeExceptionRule.TagNameResolver)
                        {
                            defDisabled = false;
                            accessModifierFlagUsed = true;
                        }
                    }
                    else
                    {
                        var simpleAccessOperand = ident as ISimpleAccess;

                        if (simpleAccessOperand != null)
                        {
                            if (identRange == OperandRange.DB || identRange == OperandRange.DI)
                            {
                                if (checkTypeException != CheckTypeExceptionRule.TagNameResolver)
                                {
                                    defDisabled = false;
                                    accessModifierFlagUsed = true;
                                }
                            }
                        }

                        // This test runs independently of the range test above. A simple access in
                        // the DB range with no tag ref meets both tests, with the same effect.
                        var varAccess = ident as ISimpleAccess;
                        if (varAccess != null && varAccess.TagRef == null)
                        {
                            if (checkTypeException != CheckTypeExceptionRule.TagNameResolver)
                            {
                                defDisabled = false;
                                accessModifierFlagUsed = true;
                            }
                        }
                    }
                }
            }

            // referenceType marks a hardware operand type on the operand or on any pin type. A
            // failing check with this flag goes to CheckHWTypes instead of the conversion checks.
            bool referenceType = false;
            if (HWOperandTypeMapping.IsHWOperandType(argumentType))
            {
                referenceType = true;
            }

            // Move and fill gates force defDisabled on whatever the access kind, so a mismatch
            // goes to the conversion and move branch.
            if (IdentInfo.IsGateMoveOrFillBlock(gateException))
            {
                defDisabled = true;
            }

            // On a LANRef pin, an AddressType exception for an operand that is not a ref-to access
            // counts as a pass. The method returns true without logging anything.
            if (!success && gateException == GateCheckExceptionRule.LANRef && checkTypeException == CheckTypeExceptionRule.AddressType && !IsRefToAccess(ident))
            {
                return true;
            }

            // Ref-to accesses that failed the base comparison always take the conversion and move
            // branch.
            if (!success && IsRefToAccess(ident))
            {
                defDisabled = true;
            }

            // A failing operand on a pin whose conditions allow both any-dynamic and unsigned
            // integer types is also sent to the conversion and move branch.
            if (!success && dataTypeConditionsList.Contains(DataTypeConditions.AllAnyDynamic) && dataTypeConditionsList.Contains(DataTypeConditions.AllUInt))
            {
                defDisabled = true;
            }

            // pinTypes holds each pin type mapped to its base type, while destTypes keeps the
            // original class. The weak and constant checks use pinTypes; the LANRef move check in
            // the defDisabled branch uses destTypes.
            TypeClass[] pinTypes = new TypeClass[pinTypeArray.Length];
            TypeClass[] destTypes = new TypeClass[pinTypeArray.Length];

            for (int i = 0; i < pinTypeArray.Length; i++)
            {
                TypeClass destTypeClass = pinTypeArray[i].TypeClass;

                if (referenceType == false && HWOperandTypeMapping.IsHWOperandType(destTypeClass))
                {
                    referenceType = true;
                }

                pinTypes[i] = HWOperandTypeMapping.HWTypeToBaseType(destTypeClass);
                destTypes[i] = destTypeClass;

                // referenceType stays set once any type is a hardware type. From that entry on,
                // every iteration disables implicit conversion, so it is off for the rest of the
                // method.
                if (HWOperandTypeMapping.IsHWOperandType(destTypeClass) || referenceType)
                {
                    isImplicitConversionSupported = false;
                }
            }

            // LANRef pins never take the hardware type path, even when a hardware type is
            // involved.
            if (referenceType && gateException == GateCheckExceptionRule.LANRef)
            {
                referenceType = false;
            }

            var isConstantChecked = false;

            // A flat-offset constant that is not type-qualified is checked by value when the base
            // check failed or it is a Word, Dword or string constant and its type is one of those
            // listed. CheckConstant compares the value against the base pin types, and
            // isConstantChecked then skips every other fallback.
            if (identRange == OperandRange.FlatOffsetConst && !isTypeQualifiedConstant && checkTypeException != CheckTypeExceptionRule.TagNameResolver)
            {
                if (success == false ||
                    argumentType == TypeClass.Word ||
                    argumentType == TypeClass.Dword ||
                    ((IConstant)ident).ConstantFormat == Format.StringConstant)
                {
                    if (IdentInfo.IsIntType(argumentType) ||
                        IdentInfo.IsUnsignedType(argumentType) ||
                        IdentInfo.IsUnorderedType(argumentType) ||
                        argumentType == TypeClass.Date ||
                        argumentType == TypeClass.Time_Of_Day ||
                        argumentType == TypeClass.S5Time ||
                        argumentType == TypeClass.Byte ||
                        argumentType == TypeClass.Word ||
                        argumentType == TypeClass.Dword ||
                        argumentType == TypeClass.Time ||
                        argumentType == TypeClass.LTime ||
                        argumentType == TypeClass.Real ||
                        argumentType == TypeClass.Date_And_Time ||
                        argumentType == TypeClass.LReal ||
                        argumentType == TypeClass.BVARIANT ||
                        argumentType == TypeClass.LTime_Of_Day ||
                        argumentType == TypeClass.LDT ||
                        argumentType == TypeClass.DTL ||
                        argumentType == TypeClass.POINTER ||
                        argumentType == TypeClass.ANY)
                    {
                        var flatOffsetConstant = ((IConstant)ident).ConstantValue;
                        success = this.CheckConstant(uid, flatOffsetConstant, pinTypes, gateException == GateCheckExceptionRule.BlockVersGuid, out errorInfo);

                        // A DynamicTypeMismatch from the constant check is discarded so that the
                        // message selection below, not CheckConstant, words the error.
                        if (errorInfo.BlockLogicError == BlockLogicError.DynamicTypeMismatch)
                        {
                            errorInfo = new ErrorInfo();
                        }

                        isConstantChecked = true;
                    }
                }
            }

            if (!isConstantChecked && success == false && referenceType)
            {
                // nonHWdirection is true for output pins and for comparison, move-round and IEC
                // gates. It is handed to CheckHWTypes along with the types.
                var nonHWdirection = pinDirection == PinDirection.Out ||
                    gateException == GateCheckExceptionRule.Cmp ||
                    gateException == GateCheckExceptionRule.MoveRnd ||
                    gateException == GateCheckExceptionRule.CmpIterative ||
                    gateException == GateCheckExceptionRule.MoveRndU ||
                    gateException == GateCheckExceptionRule.Cmp_U ||
                    gateException == GateCheckExceptionRule.CmpIterative_U ||
                    gateException == GateCheckExceptionRule.IECCheck32 ||
                    gateException == GateCheckExceptionRule.IECCheck;

                // IEC gates check the operand against the whole pin type array; every other gate
                // checks it only against the first pin type.
                if (gateException == GateCheckExceptionRule.IECCheck32 || gateException == GateCheckExceptionRule.IECCheck)
                {
                    success = CheckHWTypes(uid, argumentType, pinTypeArray, nonHWdirection, out errorInfo);
                }
                else
                {
                    success = CheckHWTypes(uid, argumentType, pinTypeArray[0], nonHWdirection, out errorInfo);
                }

                // Workaround not nice. If not valid type is DInstance and pin type
                // array contains DInstance too and it is an accessed Instance we ignore
                // error message ( relates to FogBugz-ID 73083, 100654 ).
                if ((success == false) &&
                    (argumentType == TypeClass.DINSTANCE || pinTypeArray[0].TypeClass == TypeClass.DINSTANCE) &&
                    (ident is IDBBlock || ident is IMultInstAccess) &&
                    errorInfo.BlockLogicError == BlockLogicError.DynamicTypeMismatch)
                {
                    errorInfo = new ErrorInfo();
                }
            }
            else if (!isConstantChecked && success == false)
            {
                if (defDisabled)
                {
                    // Non-LANRef pins try implicit conversion, then lossy conversion if allowed,
                    // then the hardware data type check. LANRef pins are handled only for outputs
                    // with one or two types.
                    if (gateException != GateCheckExceptionRule.LANRef)
                    {
                        if (isImplicitConversionSupported)
                        {
                            success = IdentInfoForSyntaxCheck.IsTypesPossibleToImplicitConversion(argumentType, pinTypeArray, isBasicConnection, defDisabled, pinDirection, (IIECPLObject)Parent);

                            if (success == false && isImplicitConversionErrorPossibleSupported)
                            {
                                success = IdentInfoForSyntaxCheck.IsTypesPossibleToLossyImplicitConversion(argumentType, pinTypeArray, isBasicConnection, defDisabled, pinDirection, Parent);
                            }
                        }

                        if (success == false)
                        {
                            success = IdentInfo.CheckHWDataType(argumentType, pinTypeArray as Array);
                        }
                    }
                    else
                    {
                        if (pinDirection == PinDirection.Out && (destTypes.Length == 1 || destTypes.Length == 2))
                        {
                            // The move check uses destTypes, which still hold hardware classes.
                            // The matching step in the other branch passes base types instead.
                            success = IdentInfoForSyntaxCheck.IsTypesPossibleToMove(destTypes, argumentType, isBasicConnection, defDisabled);

                            // If the move check fails and move reference ids exist, the operand is
                            // checked against the constant on the move input. TOD, Byte and BOOL
                            // skip that retry and get NEIncompatibleType straight away.
                            if (success == false && refIdsMove != null && refIdsMove.Length > 0 &&
                                argumentType != TypeClass.Time_Of_Day &&
                                argumentType != TypeClass.Byte &&
                                argumentType != TypeClass.BOOL)
                            {
                                success = CheckMovePinWithConstantOnInput(refIdsMove, HWOperandTypeMapping.HWTypeToBaseType(argumentType));

                                // CHAR, WCHAR and BVARIANT operands that still fail get
                                // NEIncompatibleType. Other types keep a null HelpId and get a
                                // generic message later.
                                if (success == false && (argumentType == TypeClass.CHAR || argumentType == TypeClass.WCHAR || argumentType == TypeClass.BVARIANT))
                                {
                                    errorInfo = new ErrorInfo(uid, BlockLogicError.NEIncompatibleType, IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident));
                                }
                            }
                            else if (success == false &&
                                (argumentType == TypeClass.Time_Of_Day ||
                                argumentType == TypeClass.Byte ||
                                argumentType == TypeClass.BOOL))
                            {
                                errorInfo = new ErrorInfo(uid, BlockLogicError.NEIncompatibleType, IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident));
                            }
                        }
                    }
                }
                else
                {
                    // Comparison and move-round gates on a basic connection without the access
                    // flag try implicit conversion with defDisabled passed as true, then fall back
                    // to the hardware data type check.
                    if (isBasicConnection &&
                        accessModifierFlagUsed == false &&
                        (gateException == GateCheckExceptionRule.Cmp ||
                            gateException == GateCheckExceptionRule.MoveRnd))
                    {
                        if (isImplicitConversionSupported)
                        {
                            success = IdentInfoForSyntaxCheck.IsTypesPossibleToImplicitConversion(argumentType, pinTypeArray, isBasicConnection, true, pinDirection, (IIECPLObject)Parent);
                        }

                        if (success == false)
                        {
                            success = IdentInfo.CheckHWDataType(argumentType, pinTypeArray as Array);
                        }
                    }
                    else
                    {
                        // The other case uses the operand's base type. Several pin types get a
                        // weak check first, then implicit and lossy conversion are tried, then the
                        // weak check runs again, which also covers single pin types. LANRef
                        // outputs last get the move check.
                        TypeClass argumentTypeClass = HWOperandTypeMapping.HWTypeToBaseType(argumentType);

                        if (pinTypes.Length > 1)
                        {
                            success = IdentInfoForSyntaxCheck.IsTypesToWeakCheckPossible(argumentTypeClass, pinTypes, isBasicConnection, pinDirection, gateException, (IIECPLObject)Parent);
                        }

                        if (isImplicitConversionSupported && success == false)
                        {
                            success = IdentInfoForSyntaxCheck.IsTypesPossibleToImplicitConversion(argumentType, pinTypeArray, isBasicConnection, defDisabled, pinDirection, (IIECPLObject)Parent);

                            if (success == false && isImplicitConversionErrorPossibleSupported)
                            {
                                success = IdentInfoForSyntaxCheck.IsTypesPossibleToLossyImplicitConversion(argumentType, pinTypeArray, isBasicConnection, defDisabled, pinDirection, Parent);
                            }
                        }

                        if (success == false)
                        {
                            success = IdentInfoForSyntaxCheck.IsTypesToWeakCheckPossible(argumentTypeClass, pinTypes, isBasicConnection, pinDirection, gateException, (IIECPLObject)Parent);
                        }

                        if (success == false && gateException == GateCheckExceptionRule.LANRef && pinDirection == PinDirection.Out && (destTypes.Length == 1 || destTypes.Length == 2))
                        {
                            success = IdentInfoForSyntaxCheck.IsTypesPossibleToMove(pinTypes, argumentTypeClass, isBasicConnection, defDisabled);

                            if (success == false && refIdsMove != null && refIdsMove.Length > 0 &&
                                argumentTypeClass != TypeClass.Time_Of_Day && argumentTypeClass != TypeClass.Byte && argumentTypeClass != TypeClass.BOOL)
                            {
                                success = CheckMovePinWithConstantOnInput(refIdsMove, argumentTypeClass);
                            }
                            else if (!success &&
                                (argumentTypeClass == TypeClass.Time_Of_Day || argumentTypeClass == TypeClass.Byte || argumentTypeClass == TypeClass.BOOL))
                            {
                                errorInfo = new ErrorInfo(uid, BlockLogicError.NEIncompatibleType, IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident));
                            }
                        }
                    }

                    // && binds tighter than ||, so there are two cases. A failing operand with the
                    // access flag set is judged by bit length alone. For Cmp/MoveRnd with the flag
                    // on a basic connection, success is recomputed from bit size even when an
                    // earlier step passed.
                    if (success == false && accessModifierFlagUsed == true ||
                        ((gateException == GateCheckExceptionRule.Cmp ||
                        gateException == GateCheckExceptionRule.MoveRnd) &
                        accessModifierFlagUsed & isBasicConnection))
                    {
                        // The comparison uses the operand type's bit length only, for example a
                        // 16-bit operand against the sizes of the pin types.
                        int size = IdentInfo.BitLength(argumentType);
                        success = IdentInfo.CompareBitSize(size, pinTypeArray);
                    }
                }
            }

            // Assignment-attempt validation runs whatever the earlier outcome and always replaces
            // errorInfo. A nonzero error forces failure, while a zero error leaves success
            // unchanged but drops any earlier specific message.
            if (IsAssignmentAttempt(gateException))
            {
                errorInfo = ValidateAssignmentAttempt(pinDirection, ident, dataTypeConditionsList, argumentType, uid, pinTypeArray);

                if (errorInfo.BlockLogicError != 0)
                {
                    success = false;
                }
            }

            // POINTER constants and interface accesses are accepted after all when the pin
            // conditions allow every pointer type.
            if (!success && argumentType == TypeClass.POINTER)
            {
                if (ident is IConstant || ident is IInterfaceAccess)
                {
                    if (dataTypeConditionsList.Contains(DataTypeConditions.AllPointer))
                    {
                        success = true;
                    }
                }
            }

            if (!success)
            {
                // A generic message is chosen only when no earlier step produced one. For LANRef
                // pins, one or two types name the first type unless the operand is VARIANT without
                // any-dynamic. More than six types give NEIncompatibleType, and three to six list
                // all the types.
                if (errorInfo.HelpId == null)
                {
                    if (dataTypeConditionsList.Contains(DataTypeConditions.AllS7Special))
                    {
                        errorInfo = new ErrorInfo(uid, BlockLogicError.NEIncompatibleType, IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident));
                    }
                    else
                    if (gateException == GateCheckExceptionRule.LANRef)
                    {
                        if ((pinTypeArray.Length == 1) || (pinTypeArray.Length == 2))
                        {
                            var typeName = pinTypeArray[0].Name;

                            if (argumentType == TypeClass.VARIANT && !dataTypeConditionsList.Contains(DataTypeConditions.AllAnyDynamic))
                            {
                                errorInfo = new ErrorInfo(uid, BlockLogicError.NEIncompatibleType, IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident));
                            }
                            else
                            {
                                errorInfo = new ErrorInfo(uid, BlockLogicError.AL_LAD_FBD_STL_STL_S7400_ExpectedObjectsOfType_DataTypeNameIsNotCompatibleWith_ParamType, typeName, IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident));
                            }
                        }
                        else if (pinTypeArray.Length > 6)
                        {
                            errorInfo = new ErrorInfo(uid, BlockLogicError.NEIncompatibleType, IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident));
                        }
                        else
                        {
                            errorInfo = new ErrorInfo(uid, BlockLogicError.DynamicTypeMismatch, IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident), IdentInfo.GetTypeNameFromPinTypeArray(pinTypeArray));
                        }
                    }
                    else if ((gateException == GateCheckExceptionRule.IECCheck32 || gateException == GateCheckExceptionRule.IECCheck 
                        || gateException == GateCheckExceptionRule.RelaxedIECCheck) && (pinTypeArray.Length == 1))
                    {
                        errorInfo = new ErrorInfo(uid, BlockLogicError.AL_LAD_FBD_STL_STL_S7400_ExpectedObjectsOfType_DataTypeNameIsNotCompatibleWith_ParamType,
                                             pinTypeArray[0].Name, IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident));
                    }
                    else if (gateException == GateCheckExceptionRule.MoveCheckOnlyMove && pinDirection == PinDirection.Out && pinTypeArray.Length == 1)
                    {
                        errorInfo = new ErrorInfo(uid, BlockLogicError.AL_LAD_FBD_STL_STL_S7400_ExpectedObjectsOfType_DataTypeNameIsNotCompatibleWith_ParamType,
                                              pinTypeArray[0].Name, IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident));
                    }
                    else if (gateException == GateCheckExceptionRule.CheckBothSubsystemCompatibility)
                    {
                        // Subsystem compatibility errors list the types from
                        // GetTypesForExtraConvertRules rather than the pin's own types.
                        errorInfo = new ErrorInfo(uid, BlockLogicError.DynamicTypeMismatch, IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident), IdentInfo.GetTypeNameFromPinTypeArray(this.GetTypesForExtraConvertRules()));
                    }
                    else
                    {
                        errorInfo = new ErrorInfo(uid, BlockLogicError.DynamicTypeMismatch, IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident), IdentInfo.GetTypeNameFromPinTypeArray(pinTypeArray));
                    }
                }
                // These overrides ignore HelpId and apply in order, so later ones win. A single
                // BINARY pin type gets the nested-OR message, and an unknown-type address with
                // storage ref id zero gets a direction-specific message.
                if (pinTypeArray.Length == 1 && pinTypeArray[0].TypeClass == TypeClass.BINARY)
                {
                    errorInfo = new ErrorInfo(uid, BlockLogicError.TypeMismatchNotAllowedOnNestedOR, new object[] { });
                }
                if (argumentType == TypeClass.UNKNOWN_TYPECLASS)
                {
                    IAddress plcIdentAddress = ident as IAddress;
                    if (plcIdentAddress != null && plcIdentAddress.SimaticStorageRefID == 0)
                    {
                        if (pinDirection == PinDirection.In)
                        {
                            errorInfo = new ErrorInfo(uid, BlockLogicError.CheckUnknownableParamsNoAccessOnInput, new object[] { });
                        }
                        else
                        {
                            errorInfo = new ErrorInfo(uid, BlockLogicError.CheckUnknownableParams, new object[] { });
                        }
                    }
                }

                // Only one error is logged per failing operand, whichever errorInfo survived the
                // steps above.
                NetCheckErrorLogger.GenerateError(errorInfo);
            }

            // A BINARY operand on a move-round gate passes the type check but still fails, and
            // logs the formatting-area error.
            if (success == true && gateException == GateCheckExceptionRule.MoveRnd && argumentType == TypeClass.BINARY)
            {
                NetCheckErrorLogger.GenerateError(uid, BlockLogicError.NoFormatingCharExpectedAtFormatingArea, new object[] { });
                success = false;
            }

            return success;
        }

        /// <summary>
        /// For a non-LREF call the callee comes from the call part's code block. The method returns
        /// silently when there is no call part or code block, or the ident is not a code block
        /// operand. For an LREF call, the ident manager is used when a block interface exists;
        /// otherwise polymorphic box determination supplies class, rid, guid and name.
        /// </summary>
        private void CheckInstanceOfCall(IFLDPart p, IFLDReference refInstance)
        {
            TypeClass instTypeClass;
            int instTypeRid;
            // Only the LREF path sets the version guid; a non-LREF callee is compared with an
            // empty guid.
            Guid instVersionGuid = new Guid();
            string typeName;

            ICodeBlockOperand codeBlockOperand = null;
            bool isLref = p.IsLREFCall;

            if (isLref == false)
            {
                if (p.AsCallPart != null && p.AsCallPart.CodeBlock != null)
                {
                    codeBlockOperand = p.AsCallPart.CodeBlock.Ident as ICodeBlockOperand;
                }

                if (codeBlockOperand == null)
                {
                    return;
                }

                instTypeClass = codeBlockOperand.Type.TypeClass;
                instTypeRid = (int)codeBlockOperand.Type.Rid;
                typeName = codeBlockOperand.Type.Name;
            }
            else
            {
                if (p.AsCallPart.BlockIF != null)
                {
                    instTypeClass = IdentInfo.GetCalleeType(p.Net.Dependency.IdentManager, p.AsCallPart.BlockIF);
                    instTypeRid = IdentInfo.GetCalleeTypeRidNumber(p.Net.Dependency.IdentManager, p.AsCallPart.BlockIF);

                    // With a block interface, the class and rid come from the ident manager, and
                    // only the guid and name come from the polymorphic box.
                    DetermineInstanceOnPolymorphicBox(p, out instVersionGuid, out typeName);
                }
                else
                {
                    instTypeClass = this.DetermineInstanceOnPolymorphicBox(p, out instTypeRid, out instVersionGuid, out typeName);
                }
            }

            // On the instance side, the type class, rid and name come from the operand's type, but
            // the version guid comes from the ident.
            TypeClass refTypeClass = refInstance.Operand.Type.TypeClass;
            int refRid = (int)refInstance.Operand.Type.Rid;
            Guid refVersionGuid = IdentInfo.GetVersionGuidFromIdent(refInstance.Ident);
            string refTypeName = refInstance.Operand.Type.Name;

            bool incompatibleType;

            ErrorInfo ctiCallErrorInfo;
            // SyntaxChecker makes the decision; when it returns false, only the error info it
            // returned is logged.
            if (!SyntaxChecker.CheckInstanceOnCall(
                    refInstance.UId,
                    isLref,
                    refInstance.Ident,
                    IsPlusTarget,
                    instTypeClass,
                    instTypeRid,
                    instVersionGuid,
                    typeName,
                    refTypeClass,
                    refRid,
                    refVersionGuid,
                    refTypeName,
                    out incompatibleType,
                    out ctiCallErrorInfo))
            {
                NetCheckErrorLogger.GenerateError(ctiCallErrorInfo);
            }
        }
        #endregion
    }
}
