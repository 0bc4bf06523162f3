/*
 * Decides whether an operand wired to a pin of a graphical network may carry one of the pin's
 * possible types, records any error for the net check, and reports what kind of conversion the
 * match needs. The single method takes one OperandInfo, runs a basic type comparison first, and
 * then picks a strict path or a weak path from the operand's access kind and the gate exception
 * rule. Constants, hardware types, move outputs and reference accesses each get their own rule
 * along the way. An error info is collected as steps run, and it is logged only once, at the end,
 * when the final verdict is false and the rule does not suppress messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Pal.Collections;
using Siemens.Welrator.Lang.CodeGenPlus.SupportRef;
using Siemens.Welrator.Lang.FDCommon;
using Siemens.Welrator.Lang.FDCommon.CheckPinConvert;
using Siemens.Welrator.Lang.FDCommon.DataElements;
using Siemens.Welrator.Lang.FDCommon.GsdmlObjects;
using Siemens.Welrator.Lang.FDCommon.Model;
using Siemens.Welrator.Lang.FDCommon.MultiInstance;
using Siemens.Welrator.Lang.FDCommon.NetworkParsing.ItemParsers;
using Siemens.Welrator.Lang.FDCommon.SyntaxCheck;
using Siemens.Welrator.Lang.FDCommon.TF;
using Siemens.Welrator.Lang.FDCommon.VersionInfo;
using Siemens.Welrator.Lang.FDDiagram.Enums;
using Siemens.Welrator.Lang.FLDiagram.CGPLus.Information;
using Siemens.Welrator.Lang.FLDiagram.CGPLus.NodeBuilders.BranchNodeBuilders.AdapterBranchNodes;
using Siemens.Welrator.Lang.FLDiagram.CGPLus.NodeBuilders.NodeBuilders;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.Msg;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.Msg.Doc;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.PossiblePinTypes;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.ThisAccessCheck;
using Siemens.Welrator.Lang.FLDiagram.Plc;
using Siemens.Welrator.Lang.FldParser;
using Siemens.Welrator.Lang.Platform.Dataflow;
using Siemens.Welrator.Lang.Platform.DOLExternal.Plc;
using Siemens.Welrator.Lang.Platform.DOLInternal.FAOperators;
using Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport;
using Siemens.Welrator.Lang.Platform.Exceptions;
using Siemens.Welrator.Lang.Platform.Logging;
using Siemens.Welrator.Lang.Platform.Mc;
using Siemens.Welrator.Lang.Platform.Plc;
using Siemens.Welrator.Lang.SwTarget.TargetInformation;
using Siemens.Welrator.Lang.Toolbox.TiaGlobal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.LibraryTypes;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.LibraryTypes.DataTypes;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.OtherTypes;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem.OtherTypes;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem.TargetSpecificTypes;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem.UDTTypes;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem.UDTTypes.BasicTypes;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem.UDTTypes.LibraryTypes;
using Siemens.Welrator.Lang.Types.OperatorPolymorphism.PolymorphismTypeCalc;
using Siemens.Welrator.Lang.VariableDecl;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.GateLogic;
using Siemens.Welrator.PlcLanguages.Compiler;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockPlatforms;
using Siemens.Welrator.PlcLanguages.Public.Identifiers;
using Siemens.Welrator.PlcLanguages.Public.Plc;
using Siemens.Welrator.PlcLanguages.Public.SymbolsAndIdents;
using Siemens.Welrator.PlcLanguages.Public.Tags;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.FlgCheck
{
    /// <summary>
    /// Representation of a net for syntax check.
    /// </summary>
    internal partial class FlgNetCheck : NetCheckBase, ISyntaxCheckForFLGPossiblePinTypes, IForPossiblePinTypeBase, IFlgNetCheck, IEquationSupport, IAutoModeTypeProvider, CheckOperator.IFlgNetCheckForCheckOperator
    {
        /// <summary>
        /// Returns the type verdict for one operand and fills two out values: the exception rule
        /// reported by the basic comparison, and the conversion kind found (none, implicit or lossy
        /// implicit). Errors go to NetCheckErrorLogger as a side effect, so the caller only needs
        /// the boolean to know whether the operand is accepted.
        /// </summary>
        private bool CheckTypeOfOperand(OperandInfo operandInfo, out CheckTypeExceptionRule checkTypeException, out ConversionType conversionType)
        {
            // The fields of the operand and of its possible-pin-type result are copied into
            // locals. isImplicitConversionSupported is a bool copy, so turning it off below does
            // not change the result object.
            IIdent ident = operandInfo.Ident;
            ISplSwType[] possibleTypes = operandInfo.PossiblePinTypesResult.PossibleTypes;
            int actualUid = operandInfo.PossiblePinTypesResult.ActualUid;
            GateCheckExceptionRule gateException = operandInfo.PossiblePinTypesResult.GateException;
            bool isImplicitConversionSupported = operandInfo.PossiblePinTypesResult.IsImplicitConversionSupported;
            int[] refIDsPinsOutput = operandInfo.PossiblePinTypesResult.RefIDsPinsOutput;
            IList<DataTypeConditions> dataTypeConditionsList = operandInfo.PossiblePinTypesResult.DataTypeConditionsList;
            TypeClass identType = operandInfo.IdentType;
            ISplSwType originalPinType = operandInfo.PossiblePinTypesResult.OriginalPinType;
            OperandRange identRange = operandInfo.IdentRange;
            PinDirection pinDirection = operandInfo.PinDirection;
            // Both out values get their defaults first, so the early returns below leave them as
            // NoException and None.
            checkTypeException = CheckTypeExceptionRule.NoException;
            conversionType = ConversionType.None;
            // typeCheckPassed holds the running verdict. It starts true, is set false when the basic type
            // comparison fails, and each later branch may set it back to true. The value returned
            // is the final state after all those overrides.
            bool typeCheckPassed = true;
            // iecTypeCheck starts from the editor's IEC type-check setting. The access-kind checks below
            // may clear it, and the move/fill, reference and changeable-array rules may set it
            // again. It selects between the strict path and the weak path further down.
            bool iecTypeCheck = IecTypecheckInFLG;
            // throwException marks operands whose access kind took them off the iecTypeCheck path.
            // It decides whether the bit-size comparison runs as the last fallback on the weak
            // path.
            bool throwException = false;
            // activeErrorInfo holds the error chosen so far; the default value means none is
            // chosen yet. Later steps may overwrite it, and only the value left at the end is
            // logged.
            ErrorInfo activeErrorInfo = default(ErrorInfo);
            // isPlusTarget holds the inverse of the result's IsPlusTarget flag.
            // IsTypeQualifiedConstant below is given the flag itself, not this local.
            bool isPlusTarget = !operandInfo.PossiblePinTypesResult.IsPlusTarget;
            // An OB block as operand is rejected at once. The error is logged even under the
            // NoErrorMessage rule, and no further check runs.
            if (ident is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IOBBlock)
            {
                NetCheckErrorLogger.GenerateError(actualUid, BlockLogicError.UnsupportedOBStorageType, new object[1] { identType });
                return false;
            }
            // With no possible pin types there is nothing to compare against, so the operand is
            // accepted without any check or error.
            if (possibleTypes.Length == 0)
            {
                return true;
            }
            // IsTypeQualifiedConstant gets identType by ref and may change it. Every later step
            // works with the changed type.
            TypeClass expectedTypeFromArray = IdentInfo.GetExpectedTypeFromArray(possibleTypes);
            bool isTypeQualifiedConstant = IdentInfo.IsTypeQualifiedConstant(ident, expectedTypeFromArray, operandInfo.PossiblePinTypesResult.IsPlusTarget, ref identType);
            // CompareBasisTypes also yields checkTypeException. Its FBInstance and Conversion
            // values steer several branches below.
            if (!CompareBasisTypes(ident, identType, possibleTypes, gateException, pinDirection, dataTypeConditionsList?.ToList(), isTypeQualifiedConstant, originalPinType, out checkTypeException))
            {
                // A string constant in an assign attempt on a PLC whose scope is Mc keeps a
                // specific error. That error is logged only if the verdict is still false at the
                // end and no later step replaces it.
                if (gateException == GateCheckExceptionRule.AssignAttempted && identType == TypeClass.String && ident is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant && ((ITargetInfoProvider)Parent).PLC.PlcScope == PlcScope.Mc)
                {
                    activeErrorInfo = new ErrorInfo(actualUid, BlockLogicError.CompareStringMgcMcConstantNotPossible, ident.Display());
                }
                // Marking the constant as type-qualified keeps it out of the constant branch
                // further down.
                if (ident is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant && gateException == GateCheckExceptionRule.GateAssignmentStringConstant)
                {
                    isTypeQualifiedConstant = true;
                }
                // This is the only place where the basic comparison can set the verdict to false.
                // The later branches either confirm that failure or clear it.
                typeCheckPassed = false;
            }
            // Storage with an access modifier, and interface or global accesses with no access
            // objects, leave the iecTypeCheck path. throwException then allows the bit-size comparison
            // near the end as a last fallback. FB instances are exempt from the last four
            // conditions.
            if (ident is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorage && ((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorage)ident).AccessModifier != Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.AccessModifier.None)
            {
                iecTypeCheck = false;
                throwException = true;
            }
            else if (ident is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInterfaceAccess)
            {
                if (((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorageExtended)(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInterfaceAccess)ident).AccessObjects == null && checkTypeException != CheckTypeExceptionRule.FBInstance)
                {
                    iecTypeCheck = false;
                    throwException = true;
                }
            }
            else if (ident is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IGlobalAccess)
            {
                if (((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorageExtended)(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IGlobalAccess)ident).AccessObjects == null && checkTypeException != CheckTypeExceptionRule.FBInstance)
                {
                    iecTypeCheck = false;
                    throwException = true;
                }
            }
            else
            {
                if (ident is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimpleAccess && (identRange == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.LocalDB || identRange == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.InstanceDB) && checkTypeException != CheckTypeExceptionRule.FBInstance)
                {
                    iecTypeCheck = false;
                    throwException = true;
                }
                if (ident is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimpleAccess && ((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimpleAccess)ident).TagRef == null && checkTypeException != CheckTypeExceptionRule.FBInstance)
                {
                    iecTypeCheck = false;
                    throwException = true;
                }
            }
            // Move and fill blocks always take the iecTypeCheck path, even when an access modifier or a
            // missing tag reference cleared it above. This step must stay after those checks, or
            // they would override it.
            if (IdentInfo.IsGateMoveOrFillBlock(gateException))
            {
                iecTypeCheck = true;
            }
            // A failed assign attempt that the basic comparison classed as a conversion is
            // accepted right away, unless the operand is a reference access. No error is logged,
            // and conversionType stays None.
            if (!typeCheckPassed && gateException == GateCheckExceptionRule.AssignAttempted && checkTypeException == CheckTypeExceptionRule.Conversion && !IsRefToAccess(ident))
            {
                return true;
            }
            // A reference access that failed the basic comparison is always moved to the strict
            // path, whatever its access kind set before.
            if (!typeCheckPassed && IsRefToAccess(ident))
            {
                iecTypeCheck = true;
            }
            // An array whose data type is marked changeable falls back to the iecTypeCheck path in the
            // same way as a reference does.
            if (typeCheckPassed is false && dataTypeConditionsList.Contains(DataTypeConditions.Array) && dataTypeConditionsList.Contains(DataTypeConditions.DateTypeChangeable))
            {
                iecTypeCheck = true;
            }
            // possibleBaseTypes holds each possible type mapped to its base type, and possibleOthers holds the
            // raw types in the same order. Both have the same length as possibleTypes, so their
            // indices match.
            TypeClass[] possibleBaseTypes = new TypeClass[possibleTypes.Length];
            TypeClass[] possibleOthers = new TypeClass[possibleTypes.Length];
            // involvesHWType records whether the operand or any possible pin type is a hardware type. Once
            // it is set, implicit conversion is turned off for every element checked from that
            // point on, not only for the hardware ones.
            bool involvesHWType = HWOperandTypeMapping.IsHWOperandType(identType);
            // The loop fills both arrays in a single pass and, at the same time, looks for
            // hardware types among the possible pin types.
            for (int i = 0; i < possibleTypes.Length; i++)
            {
                // GetValue(i) with a cast gives the same element as possibleTypes[i].
                TypeClass typeClass = ((ISplSwType)possibleTypes.GetValue(i)).TypeClass;
                if (!involvesHWType && HWOperandTypeMapping.IsHWOperandType(typeClass))
                {
                    involvesHWType = true;
                }
                possibleBaseTypes[i] = HWOperandTypeMapping.HWTypeToBaseType(typeClass);
                possibleOthers[i] = typeClass;
                // Because involvesHWType is already true whenever typeClass is a hardware type,
                // this condition is the same as involvesHWType alone. Implicit conversion is
                // therefore off from the first hardware type onward, or from the start when the
                // operand itself is one.
                if ((HWOperandTypeMapping.IsHWOperandType(typeClass) || involvesHWType) ? true : false)
                {
                    isImplicitConversionSupported = false;
                }
            }
            // In an assign attempt the hardware branch below is skipped. Implicit conversion stays
            // switched off if the loop cleared it.
            if (involvesHWType && gateException == GateCheckExceptionRule.AssignAttempted)
            {
                involvesHWType = false;
            }
            // The constant branch applies to untyped constants that are not FB instances and whose
            // type is in the listed set, but only when the basic comparison failed or the constant
            // is a date, a date-and-time or in date notation. In those date cases a constant that
            // already passed is checked again, so CheckConstant can turn the verdict from true to
            // false.
            if (identRange == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.Constant && !isTypeQualifiedConstant && checkTypeException != CheckTypeExceptionRule.FBInstance && (!typeCheckPassed || identType == TypeClass.Date || identType == TypeClass.DateAndTime || ((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant)ident).ConstantFormat == Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format.NotationDate) && (IdentInfo.IsIntType(identType) || IdentInfo.IsUnsignedType(identType) || IdentInfo.IsUnorderedType(identType) || identType == TypeClass.Real || identType == TypeClass.Bool || identType == TypeClass.LReal || identType == TypeClass.WString || identType == TypeClass.Date || identType == TypeClass.DateAndTime || identType == TypeClass.S5Time || identType == TypeClass.LTime || identType == TypeClass.Char || identType == TypeClass.Time || identType == TypeClass.TimeOfDay || identType == TypeClass.HWPart || identType == TypeClass.WChar || identType == TypeClass.LTimeOfDay || identType == TypeClass.LDateAndTime || identType == TypeClass.HWSoftdevice || identType == TypeClass.String))
            {
                IInitInfo constantValue = ((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant)ident).ConstantValue;
                // The constant value is checked against the base types, not the raw pin types. The
                // last argument tells CheckConstant whether the ConstantIecTypeCheck rule applies.
                typeCheckPassed = CheckConstant(actualUid, constantValue, possibleBaseTypes, gateException == GateCheckExceptionRule.ConstantIecTypeCheck, out activeErrorInfo);
                // A generic incompatible-type error from CheckConstant is dropped. The message
                // selection at the end then builds its own text with the full list of possible
                // types.
                if (activeErrorInfo.BlockLogicError == BlockLogicError.IncompatibleOperandType)
                {
                    activeErrorInfo = default(ErrorInfo);
                }
            }
            else if (!typeCheckPassed && involvesHWType)
            {
                // This flag is true for output parameters and for the listed rules: convert, IEC
                // type check, coils on a non-existent data type, counters, timers, address index
                // access and no-array. It is passed on to CheckHWTypes.
                bool throwExceptionIfNoTypesForConstantsFound = pinDirection == PinDirection.OutputParameter || gateException == GateCheckExceptionRule.Convert || gateException == GateCheckExceptionRule.IecTypeCheck || gateException == GateCheckExceptionRule.CoilNormalIecTypeCheckNotExistentDataType || gateException == GateCheckExceptionRule.CoilNegatedIecTypeCheckNotExistentDataType || gateException == GateCheckExceptionRule.Counter || gateException == GateCheckExceptionRule.Timer || gateException == GateCheckExceptionRule.IecTypeCheckAddressIndexAccess || gateException == GateCheckExceptionRule.IecTypeCheckDoNotSupportArray;
                // For address index access and the no-array rule, CheckHWTypes gets the whole
                // array of possible types. For every other rule it gets only the first one.
                typeCheckPassed = ((gateException != GateCheckExceptionRule.IecTypeCheckAddressIndexAccess && gateException != GateCheckExceptionRule.IecTypeCheckDoNotSupportArray) ? CheckHWTypes(actualUid, identType, possibleTypes[0], throwExceptionIfNoTypesForConstantsFound, out activeErrorInfo) : CheckHWTypes(actualUid, identType, possibleTypes, throwExceptionIfNoTypesForConstantsFound, out activeErrorInfo));
                // A user data type on a DB block or multi-instance access that fails only with the
                // generic incompatible-type error loses that error here. The final message
                // selection then provides the text.
                if (typeCheckPassed is false && (identType == TypeClass.UserDataType || possibleTypes[0].TypeClass == TypeClass.UserDataType) && (ident is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IDBBlock || ident is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IMultInstAccess) && activeErrorInfo.BlockLogicError == BlockLogicError.IncompatibleOperandType)
                {
                    activeErrorInfo = default(ErrorInfo);
                }
            }
            else if (!typeCheckPassed)
            {
                if (iecTypeCheck)
                {
                    // The strict path outside an assign attempt tries three checks in turn:
                    // implicit conversion, then lossy implicit conversion if the result allows it,
                    // then the hardware data type check. A pass by the hardware data type check
                    // leaves conversionType at None.
                    if (gateException != GateCheckExceptionRule.AssignAttempted)
                    {
                        if (isImplicitConversionSupported)
                        {
                            typeCheckPassed = IdentInfoForSyntaxCheck.IsTypesPossibleToImplicitConversion(identType, possibleTypes, isPlusTarget, iecTypeCheck, pinDirection, Parent);
                            if (typeCheckPassed is false && operandInfo.PossiblePinTypesResult.IsImplicitConversionErrorPossibleSupported)
                            {
                                typeCheckPassed = IdentInfoForSyntaxCheck.IsTypesPossibleToLossyImplicitConversion(identType, possibleTypes, isPlusTarget, iecTypeCheck, pinDirection, Parent);
                                if (typeCheckPassed)
                                {
                                    conversionType = ConversionType.LossyImplicit;
                                }
                            }
                            else if (typeCheckPassed)
                            {
                                conversionType = ConversionType.Implicit;
                            }
                        }
                        if (!typeCheckPassed)
                        {
                            typeCheckPassed = IdentInfo.CheckHWDataType(identType, possibleTypes);
                        }
                    }
                    else if (pinDirection == PinDirection.OutputParameter && (possibleBaseTypes.Length == 1 || possibleBaseTypes.Length == 2))
                    {
                        // Unlike the weak path, the strict move check uses the raw pin types
                        // (possibleOthers) and the raw identType, not base types.
                        typeCheckPassed = IdentInfoForSyntaxCheck.IsTypesPossibleToMove(possibleOthers, identType, isPlusTarget, iecTypeCheck);
                        // With output pin references present, a move pin fed by a constant on its
                        // input can still pass, for any operand type except Bool, WString and
                        // NotAType.
                        if (typeCheckPassed is false && refIDsPinsOutput != null && refIDsPinsOutput.Length != 0 && identType != TypeClass.Bool && identType != TypeClass.WString && identType != TypeClass.NotAType)
                        {
                            typeCheckPassed = CheckMovePinWithConstantOnInput(refIDsPinsOutput, HWOperandTypeMapping.HWTypeToBaseType(identType));
                            // If a hardware object, hardware device or hardware part fails even
                            // that check, the designated-constant error is kept for the final
                            // report.
                            if (typeCheckPassed is false && (identType == TypeClass.HWObject || identType == TypeClass.HWDevice || identType == TypeClass.HWPart))
                            {
                                activeErrorInfo = new ErrorInfo(actualUid, BlockLogicError.DesignatedConstantIsInconsistent, IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident, null));
                            }
                        }
                        else if (typeCheckPassed is false)
                        {
                            // When there are no output pin references, or when the type is Bool,
                            // WString or NotAType, only those three types get the
                            // designated-constant error. Any other type falls through to the
                            // generic message at the end.
                            switch (identType)
                            {
                                case TypeClass.Bool:
                                case TypeClass.WString:
                                case TypeClass.NotAType:
                                    activeErrorInfo = new ErrorInfo(actualUid, BlockLogicError.DesignatedConstantIsInconsistent, IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident, null));
                                    break;
                            }
                        }
                    }
                }
                else
                {
                    // This shortcut on the weak path needs the inverted flag isPlusTarget to be
                    // true, no throwException, and the IecTypeCheck or Convert rule. It tries
                    // implicit conversion with iecTypeCheck forced on and offers no lossy option
                    // here.
                    if (isPlusTarget && !throwException && (gateException == GateCheckExceptionRule.IecTypeCheck || gateException == GateCheckExceptionRule.Convert))
                    {
                        if (isImplicitConversionSupported)
                        {
                            typeCheckPassed = IdentInfoForSyntaxCheck.IsTypesPossibleToImplicitConversion(identType, possibleTypes, isPlusTarget, iecTypeCheck: true, pinDirection, Parent);
                        }
                        // If implicit conversion is off, the verdict is still false, so the
                        // hardware data type check runs. conversionType becomes Implicit only when
                        // that check was not needed.
                        if (!typeCheckPassed)
                        {
                            typeCheckPassed = IdentInfo.CheckHWDataType(identType, possibleTypes);
                        }
                        else
                        {
                            conversionType = ConversionType.Implicit;
                        }
                    }
                    else
                    {
                        // The weak checks compare the operand's base type against
                        // possibleBaseTypes, so a hardware type is compared through its base type.
                        TypeClass targetType = HWOperandTypeMapping.HWTypeToBaseType(identType);
                        // The order depends on the number of types. With two or more possible
                        // types, the weak check runs before the implicit conversions. With exactly
                        // one, it runs only after they fail, at the second call below.
                        if (possibleBaseTypes.Length > 1)
                        {
                            typeCheckPassed = IdentInfoForSyntaxCheck.IsTypesToWeakCheckPossible(targetType, possibleBaseTypes, isPlusTarget, pinDirection, gateException, Parent);
                        }
                        // This step runs only when the weak check has not already passed. The
                        // lossy attempt needs the result's
                        // IsImplicitConversionErrorPossibleSupported flag, and conversionType
                        // records which of the two conversions succeeded.
                        if (isImplicitConversionSupported && !typeCheckPassed)
                        {
                            typeCheckPassed = IdentInfoForSyntaxCheck.IsTypesPossibleToImplicitConversion(identType, possibleTypes, isPlusTarget, iecTypeCheck, pinDirection, Parent);
                            if (typeCheckPassed is false && operandInfo.PossiblePinTypesResult.IsImplicitConversionErrorPossibleSupported)
                            {
                                typeCheckPassed = IdentInfoForSyntaxCheck.IsTypesPossibleToLossyImplicitConversion(identType, possibleTypes, isPlusTarget, iecTypeCheck, pinDirection, Parent);
                                if (typeCheckPassed)
                                {
                                    conversionType = ConversionType.LossyImplicit;
                                }
                            }
                            else if (typeCheckPassed)
                            {
                                conversionType = ConversionType.Implicit;
                            }
                        }
                        if (!typeCheckPassed)
                        {
                            // For two or more types, this repeats the same weak check that already
                            // failed above. For a single type it is the first weak check.
                            typeCheckPassed = IdentInfoForSyntaxCheck.IsTypesToWeakCheckPossible(targetType, possibleBaseTypes, isPlusTarget, pinDirection, gateException, Parent);
                            // A weak match on a move output with one or two types must still pass
                            // the DB/ANY check. That check can reset typeCheckPassed and set its own error.
                            if (typeCheckPassed && gateException == GateCheckExceptionRule.AssignAttempted && pinDirection == PinDirection.OutputParameter && (possibleBaseTypes.Length == 1 || possibleBaseTypes.Length == 2))
                            {
                                CheckDbAnyOnMove(ident, possibleTypes, actualUid, identType, originalPinType, ref typeCheckPassed, out activeErrorInfo);
                            }
                        }
                        // Move outputs with one or two types get a last move check on base types.
                        // CheckDbAnyOnMove then runs whether that check passed or not, and it may
                        // overwrite both the verdict and activeErrorInfo.
                        if (!typeCheckPassed && gateException == GateCheckExceptionRule.AssignAttempted && pinDirection == PinDirection.OutputParameter && (possibleBaseTypes.Length == 1 || possibleBaseTypes.Length == 2))
                        {
                            typeCheckPassed = IdentInfoForSyntaxCheck.IsTypesPossibleToMove(possibleBaseTypes, targetType, isPlusTarget, iecTypeCheck);
                            CheckDbAnyOnMove(ident, possibleTypes, actualUid, identType, originalPinType, ref typeCheckPassed, out activeErrorInfo);
                            // The constant-on-input check is tried next, except when the base type
                            // is Bool, WString or NotAType. Those three get the
                            // designated-constant error instead.
                            if (typeCheckPassed is false && refIDsPinsOutput != null && refIDsPinsOutput.Length != 0 && targetType != TypeClass.Bool && targetType != TypeClass.WString && targetType != TypeClass.NotAType)
                            {
                                typeCheckPassed = CheckMovePinWithConstantOnInput(refIDsPinsOutput, targetType);
                            }
                            else if (typeCheckPassed is false)
                            {
                                switch (targetType)
                                {
                                    case TypeClass.Bool:
                                    case TypeClass.WString:
                                    case TypeClass.NotAType:
                                        activeErrorInfo = new ErrorInfo(actualUid, BlockLogicError.DesignatedConstantIsInconsistent, IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident, null));
                                        break;
                                }
                            }
                        }
                        // The bit-size comparison replaces the verdict when a throwException
                        // operand is still failing. Under IecTypeCheck or Convert with
                        // isPlusTarget it also replaces a verdict that has already passed. In this
                        // branch those two rules with isPlusTarget always come with
                        // throwException, because otherwise the shortcut above would have been
                        // taken.
                        if ((!typeCheckPassed && throwException) || ((gateException == GateCheckExceptionRule.IecTypeCheck || gateException == GateCheckExceptionRule.Convert) && throwException && isPlusTarget))
                        {
                            // The operand's bit length is compared against the sizes of the raw
                            // possible types, not the base types.
                            int bitLength = IdentInfo.BitLength(identType);
                            typeCheckPassed = IdentInfo.CompareBitSize(bitLength, possibleTypes);
                        }
                    }
                }
            }
            // For assignment attempts this step always replaces activeErrorInfo, even with a
            // no-error value. Any error set earlier is then lost, and a real error from the
            // validation forces the verdict to false.
            if (IsAssignmentAttempt(gateException))
            {
                activeErrorInfo = ValidateAssignmentAttempt(pinDirection, ident, dataTypeConditionsList, identType, actualUid, possibleTypes);
                if (activeErrorInfo.BlockLogicError != BlockLogicError.NoError)
                {
                    typeCheckPassed = false;
                }
            }
            // When the inverted flag isPlusTarget is true, conversionType is always reported as
            // None, whatever conversion was found.
            if (isPlusTarget)
            {
                conversionType = ConversionType.None;
            }
            // A hardware softdevice given as a constant or an interface access is accepted
            // whenever the pin's data type conditions allow it, which overrides every earlier
            // failure.
            if (!typeCheckPassed && identType == TypeClass.HWSoftdevice && (ident is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant || ident is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInterfaceAccess) && dataTypeConditionsList.Contains(DataTypeConditions.HWSoftdevice))
            {
                typeCheckPassed = true;
            }
            // Under the NoErrorMessage rule a failure still returns false but logs nothing.
            if (!typeCheckPassed && gateException != GateCheckExceptionRule.NoErrorMessage)
            {
                // A generic message is chosen only when no earlier step left an error with a help
                // id.
                if (activeErrorInfo.HelpId == null)
                {
                    if (dataTypeConditionsList.Contains(DataTypeConditions.DesignatedConstant))
                    {
                        activeErrorInfo = new ErrorInfo(actualUid, BlockLogicError.DesignatedConstantIsInconsistent, IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident, null));
                    }
                    else if (gateException == GateCheckExceptionRule.AssignAttempted)
                    {
                        // An assign attempt picks its message by the number of possible types.
                        // With 1 or 2, a non-array Variant gets the designated-constant error and
                        // other operands get a conversion error naming the first pin type, then
                        // the operand. With 7 or more it gets the designated-constant error, and
                        // with 3 to 6 the incompatible-type error lists all of them.
                        if (possibleTypes.Length == 1 || possibleTypes.Length == 2)
                        {
                            if (identType == TypeClass.Variant && !dataTypeConditionsList.Contains(DataTypeConditions.Array))
                            {
                                activeErrorInfo = new ErrorInfo(actualUid, BlockLogicError.DesignatedConstantIsInconsistent, IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident, null));
                            }
                            else
                            {
                                activeErrorInfo = new ErrorInfo(actualUid, BlockLogicError.TypeConversionNotPossible, possibleTypes[0].Name, IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident, null));
                            }
                        }
                        else if (possibleTypes.Length > 6)
                        {
                            activeErrorInfo = new ErrorInfo(actualUid, BlockLogicError.DesignatedConstantIsInconsistent, IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident, null));
                        }
                        else
                        {
                            activeErrorInfo = new ErrorInfo(actualUid, BlockLogicError.IncompatibleOperandType, IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident, null), IdentInfo.GetTypeNameFromPinTypeArray(possibleTypes));
                        }
                    }
                    else if ((gateException == GateCheckExceptionRule.IecTypeCheckAddressIndexAccess || gateException == GateCheckExceptionRule.IecTypeCheckDoNotSupportArray || gateException == GateCheckExceptionRule.IecTypeCheckArrayIndex) && possibleTypes.Length == 1)
                    {
                        // For the index and array rules, the conversion error names the operand
                        // first and the pin type second, the reverse of the assign-attempt order
                        // above.
                        activeErrorInfo = new ErrorInfo(actualUid, BlockLogicError.TypeConversionNotPossible, IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident, null), possibleTypes[0].Name);
                    }
                    else if (gateException == GateCheckExceptionRule.ConvertOutputCheck && pinDirection == PinDirection.OutputParameter && possibleTypes.Length == 1)
                    {
                        activeErrorInfo = new ErrorInfo(actualUid, BlockLogicError.TypeConversionNotPossible, possibleTypes[0].Name, IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident, null));
                    }
                    else if (gateException == GateCheckExceptionRule.ExtraConvertRules)
                    {
                        // The types listed for ExtraConvertRules come from
                        // GetTypesForExtraConvertRules, not from the pin's possible types.
                        activeErrorInfo = new ErrorInfo(actualUid, BlockLogicError.IncompatibleOperandType, IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident, null), IdentInfo.GetTypeNameFromPinTypeArray(GetTypesForExtraConvertRules()));
                    }
                    else
                    {
                        activeErrorInfo = new ErrorInfo(actualUid, BlockLogicError.IncompatibleOperandType, IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident, null), IdentInfo.GetTypeNameFromPinTypeArray(possibleTypes));
                    }
                }
                // A single Void pin type replaces whatever message was chosen, including one kept
                // from an earlier step.
                if (possibleTypes.Length == 1 && possibleTypes[0].TypeClass == TypeClass.Void)
                {
                    activeErrorInfo = new ErrorInfo(actualUid, BlockLogicError.VoidTypeNotAllowed);
                }
                // An address with an undefined type and a storage reference ID of zero replaces
                // even the Void message, because it runs later. Input parameters get their own
                // variant of this error.
                if (identType == TypeClass.Undefined && ident is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IAddress && ((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IAddress)ident).SimaticStorageRefID == 0)
                {
                    if (pinDirection == PinDirection.InputParameter)
                    {
                        activeErrorInfo = new ErrorInfo(actualUid, BlockLogicError.UndefinedAddressOnInput);
                    }
                    else
                    {
                        activeErrorInfo = new ErrorInfo(actualUid, BlockLogicError.UndefinedAddress);
                    }
                }
                NetCheckErrorLogger.GenerateError(activeErrorInfo);
            }
            // The Void check runs even when the operand has passed. It turns a passing operand of
            // type Void under the IecTypeCheck rule into a failure and logs the pool-type error,
            // which the NoErrorMessage rule cannot suppress because that rule is a different
            // value.
            if (typeCheckPassed && gateException == GateCheckExceptionRule.IecTypeCheck && identType == TypeClass.Void)
            {
                NetCheckErrorLogger.GenerateError(actualUid, BlockLogicError.IncompatiblePoolTypes);
                typeCheckPassed = false;
            }
            return typeCheckPassed;
        }
    }
}
