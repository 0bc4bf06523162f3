/*
 * Decides whether an identifier may be passed to a pin typed ANY or POINTER, returning true or
 * false and describing a failure through an ErrorInfo; for ANY constants it can also return
 * character ranges to highlight. Both checks follow the same pipeline. They read the target kind
 * from IECPLObject.PLC, find the ident's section and resolved type, and mark the type valid when
 * its base type is among the types GetTypesForAny lists. Rule branches for constants, FC parameter
 * access, static parameter access and the classic gate follow, then a series of later guards. Most
 * later guards run only while syntaxCheckOk is still true. The mismatch block runs whenever the
 * type is invalid, so it replaces any earlier error. CheckHWTypes wraps one formal type in an
 * array and forwards it to an array overload.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util.Extensions;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Block.Compiler.Internal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public partial class SyntaxCheck : ISyntaxCheck, IDisposable, ISyntaxCheckInternal, IDlc, ISyntaxCheckParserSupplier
    {
        /// <summary>
        /// Returns true when ident may feed an ANY pin; on false, errorInfo holds the reason.
        /// charRangeForHighlight is filled only for the count and wrong-constant-type errors and
        /// otherwise stays an empty array. uid tags every error. pinName appears in messages and,
        /// through IsNullOrEmpty, chooses which mismatch message variant is used.
        /// </summary>
        public bool CheckAnyDataType(IIdent ident,
                                     int uid,
                                     string pinName,
                                     GateCheckExceptionRule gateException,
                                     IList<DataTypeConditions> dataTypeConditionsList,
                                     ISplSwType[] pinTypeArray,
                                     PinDirection pinDir,
                                     TypeClass parentBlockType,
                                     out ErrorInfo errorInfo,
                                     out CharacterRange[] charRangeForHighlight)
        {
            if (pinTypeArray == null)
            {
                throw new ArgumentNullException("pinTypeArray");
            }
            if (dataTypeConditionsList == null)
            {
                throw new ArgumentNullException("dataTypeConditionsList");
            }
            if (ident == null)
            {
                throw new ArgumentNullException("ident");
            }

            // Both outputs are assigned before any rule runs, so every exit path, including the
            // early return for VOID addresses, leaves them set. An empty array, not null, means
            // there is nothing to highlight.
            errorInfo = new ErrorInfo();
            charRangeForHighlight = new CharacterRange[0];
            bool syntaxCheckOk = true;

            // get infos about ident
            bool targetIsPlus = IECPLObject.PLC.IsPlusPLC;
            // Any parent block type other than UNKNOWN counts as an FC call. This flag feeds the
            // section lookup and makes mismatch messages name the pin.
            bool calledFromFCall = parentBlockType != TypeClass.UNKNOWN;
            // The section is needed later for the InOut rules that apply only on non-Plus targets.
            Section sec = IdentInfo.GetSectionFromIdent(ident, targetIsPlus, pinTypeArray, calledFromFCall);

            // identType drives the constant and access-kind branches below, while its base type
            // from HWTypeToBaseType decides validity.
            TypeClass identType = IdentInfo.TypeFromIdentForSyntaxCheck(ident, targetIsPlus, gateException);
            ISplSwType[] anyTypeArray = GetTypesForAny(TypeClass.ANY);
            TypeClass identBaseType = HWOperandTypeMapping.HWTypeToBaseType(identType);

            // validType becomes true as soon as the ident's base type equals the TypeClass of an
            // entry that GetTypesForAny returns for ANY.
            bool validType = false;
            foreach (ISplSwType tmpAny in anyTypeArray)
            {
                if (identBaseType == tmpAny.TypeClass)
                {
                    validType = true;
                    break;
                }
            }

            // Under NotAnyUnknown an unlisted UDINT base type is still accepted. The loop sets
            // validType on its first pass when the ident is UDINT and cannot set it when
            // pinTypeArray is empty.
            if (!validType && gateException == GateCheckExceptionRule.NotAnyUnknown)
            {
                foreach (ISplSwType pinType in pinTypeArray)
                {
                    if (identBaseType == TypeClass.UDINT)
                    {
                        validType = true;
                        break;
                    }
                }
            }

            if (!validType)
            {
                // An IDBBlock ident counts as valid whatever its resolved type, so it never
                // reaches the mismatch error below.
                if (ident is IDBBlock)
                {
                    validType = true;
                }
            }

            // Constants are checked here unless the gate is ClassicAccessCheck. In that case a
            // valid constant falls through to the ClassicAccessCheck branch further down.
            if (ident is IConstant &&
                gateException != GateCheckExceptionRule.ClassicAccessCheck)
            {
                // A VOID address constant whose storage ref id is 0 is accepted on Input, InOut
                // and Unknown pins by returning true at once, which skips every later check. With
                // any other direction it fails as an undefined variable type.
                if (identType == TypeClass.VOID
                    && ident is IAddress
                    && ((IAddress)ident).SimaticStorageRefID == 0)
                {
                    if (pinDir == PinDirection.Input ||
                        pinDir == PinDirection.InOut ||
                        pinDir == PinDirection.Unknown)
                    {
                        return syntaxCheckOk;
                    }

                    errorInfo = new ErrorInfo(uid,
                        BlockLogicError.ERR_VariableTypeNotDefined);

                    syntaxCheckOk = false;
                }
                else if (identType != TypeClass.ANY)
                {
                    // A constant whose resolved type is not ANY cannot serve an ANY pin. The
                    // condition list chooses between the undefined-type error and the
                    // only-variable error, which names the constant's type, "Any" and the pin.
                    if (dataTypeConditionsList.Contains(DataTypeConditions.EmptyStringConstNotAllowedAsAnyType))
                    {
                        syntaxCheckOk = false;
                        errorInfo = new ErrorInfo(uid,
                            BlockLogicError.ERR_VariableTypeNotDefined);
                    }
                    else
                    {
                        errorInfo = new ErrorInfo(uid, BlockLogicError.ERR_S7ANY_ONLY_VARIABLE
                            , IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident), "Any", pinName);

                        syntaxCheckOk = false;
                    }
                }
                else
                {
                    // The embedded datatyp and count of an ANY constant are checked here only when
                    // NotZeroCountRequired is listed. Any count other than 1 fails; for example, a
                    // count of 10 passes the text "10" to CountOfAnyHighlight.
                    if (dataTypeConditionsList.Contains(DataTypeConditions.NotZeroCountRequired))
                    {
                        TypeClass constType = (TypeClass)(((IConstant)ident).ConstantValue.AnyVal.datatyp);
                        if (((IConstant)ident).ConstantValue.AnyVal.count != 1)
                        {
                            charRangeForHighlight = new CharacterRange[] {
                                CountOfAnyHighlight(ident.Display(), ((IConstant)ident).ConstantValue.AnyVal.count.ToString())
                            };
                            errorInfo = new ErrorInfo(uid, BlockLogicError.ERR_AccessInStaticSectionNotPossible, pinName);
                            syntaxCheckOk = false;
                        }
                        else if (!CompareBasisTypes(ident, constType, pinTypeArray, gateException))
                        {
                            // The basis types differ, so the check fails for now, but the weak
                            // type check below may still turn it back to true.
                            syntaxCheckOk = false;

                            // The starting value comes from the m_IecTypecheckInFLG field. On
                            // non-Plus targets, both NotFloatMultipleFunctions rules also force it
                            // to true. While it is true, the weak check is skipped and the failure
                            // stands.
                            bool checkWeakAllowed = m_IecTypecheckInFLG;

                            if (!targetIsPlus)
                            {
                                if (gateException == GateCheckExceptionRule.NotFloatMultipleFunctions
                                    || gateException == GateCheckExceptionRule.NotFloatMultipleFunctions2)
                                {
                                    checkWeakAllowed = true;
                                }
                            }
                            if (!checkWeakAllowed)
                            {
                                // Pin types are mapped to base types the same way the ident type
                                // was, so the weak check compares like with like. For example, two
                                // pin types give a two-element array in the same order.
                                TypeClass[] pinBaseTypes = new TypeClass[pinTypeArray.Length];
                                for (int i = 0; i < pinTypeArray.Length; i++)
                                {
                                    pinBaseTypes[i] = HWOperandTypeMapping.HWTypeToBaseType(pinTypeArray[i].TypeClass);
                                }

                                if (IdentInfoForSyntaxCheck.IsTypesToWeakCheckPossible(constType, pinBaseTypes, !targetIsPlus,
                                    pinDir, gateException, IECPLObject))
                                {
                                    syntaxCheckOk = true;
                                }
                            }
                            // This error is set only if the weak check did not succeed. The
                            // message upper-cases the type name with the invariant culture so it
                            // does not depend on the user's locale. The highlight is computed from
                            // the type name as ToString returns it.
                            if (!syntaxCheckOk)
                            {
                                errorInfo = new ErrorInfo(uid
                                    , BlockLogicError.ERR_AnyVariableHasTheWrongDatatyp, constType.ToString().ToUpper(CultureInfo.InvariantCulture));
                                charRangeForHighlight = new CharacterRange[]{
                                    VariableIndexHighlight(ident.Display(), constType.ToString(), null)
                                };
                            }
                        }
                    }
                }
            }
            else if (validType &&
                     (ident as IInterfaceAccess).IsFCParaAccess() &&
                     gateException != GateCheckExceptionRule.ClassicAccessCheck)
            {
                // FC parameter access with a valid type: an ANY-typed parameter fails only on
                // non-Plus targets. Any other type fails on every target unless the gate is
                // NotAnyUnknown.
                if (identType == TypeClass.ANY)
                {
                    if (!targetIsPlus)
                    {
                        errorInfo = new ErrorInfo(uid, BlockLogicError.ERR_AccessInStaticSectionNotPossible, pinName);
                        syntaxCheckOk = false;
                    }
                }
                else if (gateException != GateCheckExceptionRule.NotAnyUnknown)
                {
                    errorInfo = new ErrorInfo(uid, BlockLogicError.ERR_AccessInStaticSectionNotPossible, pinName);
                    syntaxCheckOk = false;
                }
            }
            else if (validType &&
                     ident.IsParaStatAccess() &&
                     gateException != GateCheckExceptionRule.ClassicAccessCheck)
            {
                // Static parameter access: ANY fails only on non-Plus targets, and the listed
                // long, structured, counter, timer and block types fail on every target. Any other
                // type goes on to the InOut check.
                switch (identType)
                {
                    case TypeClass.ANY:
                        if (!targetIsPlus)
                        {
                            errorInfo = new ErrorInfo(uid, BlockLogicError.ERR_AccessInStaticSectionNotPossible, pinName);
                            syntaxCheckOk = false;
                        }
                        break;
                    case TypeClass.LREAL:
                    case TypeClass.ULINT:
                    case TypeClass.LINT:
                    case TypeClass.LWORD:
                    case TypeClass.ARRAY:
                    case TypeClass.STRUCT:
                    case TypeClass.COUNTER:
                    case TypeClass.TIMER:
                    case TypeClass.BLOCK_SDB:
                    case TypeClass.BLOCK_FB:
                    case TypeClass.BLOCK_FC:
                        errorInfo = new ErrorInfo(uid, BlockLogicError.ERR_AccessInStaticSectionNotPossible, pinName);
                        syntaxCheckOk = false;
                        break;
                }

                // On non-Plus targets, a static parameter access that has passed so far is still
                // rejected when its section is InOut.
                if (syntaxCheckOk && !targetIsPlus && sec == Section.InOut)
                {
                    errorInfo = new ErrorInfo(uid, BlockLogicError.ERR_AccessInStaticSectionNotPossible, pinName);
                    syntaxCheckOk = false;
                }
            }
            else if (validType
                     && gateException == GateCheckExceptionRule.ClassicAccessCheck)
            {
                // Under ClassicAccessCheck, a valid ident of any kind is rejected for this list on
                // both target kinds, ANY included. Unlike the static-access list, ULINT and LINT
                // are absent.
                switch (identType)
                {
                    case TypeClass.ANY:
                    case TypeClass.LREAL:
                    case TypeClass.ARRAY:
                    case TypeClass.STRUCT:
                    case TypeClass.LWORD:
                    case TypeClass.COUNTER:
                    case TypeClass.TIMER:
                    case TypeClass.BLOCK_SDB:
                    case TypeClass.BLOCK_FB:
                    case TypeClass.BLOCK_FC:
                        errorInfo = new ErrorInfo(uid, BlockLogicError.ERR_AccessInStaticSectionNotPossible, pinName);
                        syntaxCheckOk = false;
                        break;
                }
            }

            // This block does not test syntaxCheckOk, so an invalid type always ends here and
            // replaces any earlier errorInfo. The variant that names the pin is used for both
            // NotFloatMultipleFunctions rules, or for an FC call with a non-empty pinName. An FC
            // call with an empty pinName gets the variant without it.
            if (!validType)
            {
                string identTypeName = GetTypeNameFromIdent(ident);
                if (gateException == GateCheckExceptionRule.NotFloatMultipleFunctions
                    || gateException == GateCheckExceptionRule.NotFloatMultipleFunctions2
                    || calledFromFCall && !String.IsNullOrEmpty(pinName))

                {
                    errorInfo = new ErrorInfo(uid, BlockLogicError.ERR_DatatypeMismatch
                        , identTypeName, IdentInfo.GetTypeNameFromPinTypeArray(pinTypeArray), pinName);
                }
                else
                {
                    errorInfo = new ErrorInfo(uid, BlockLogicError.ERR_DatatypeMismatchNoPinName
                        , identTypeName, IdentInfo.GetTypeNameFromPinTypeArray(pinTypeArray));
                }
                syntaxCheckOk = false;
            }

            // parameterized classic tag
            if (syntaxCheckOk
                && !targetIsPlus
                && ident is IInterfaceAccess)
            {
                // On non-Plus targets, an InOut interface access fails when either its own type or
                // its parent operand type is structured. The two IsStructuredTypeForEditor calls
                // differ only in their flag, and warning 618 is silenced around them.
                TypeClass parentOperandType = ((IInterfaceAccess)ident).ParentOperandType;
#pragma warning disable 618
                if (sec == Section.InOut
                    && (IdentInfo.IsStructuredTypeForEditor(identType, false)
                        || IdentInfo.IsStructuredTypeForEditor(parentOperandType, true)))
#pragma warning restore 618
                {
                    errorInfo = new ErrorInfo(uid, BlockLogicError.ERR_AccessInStaticSectionNotPossible, pinName);
                    syntaxCheckOk = false;
                }
            }

            // read / write access to global tag in function
            if (syntaxCheckOk
                                        && !targetIsPlus
                                        && ident is IGlobalAccess)
            {
                // Which global-access guard applies depends on targetIsPlus, so at most one can
                // fire. Non-Plus targets reject ULINT and LINT globals here.
                if (identType == TypeClass.ULINT
                    || identType == TypeClass.LINT)
                {
                    errorInfo = new ErrorInfo(uid, BlockLogicError.ERR_AccessInStaticSectionNotPossible, pinName);
                    syntaxCheckOk = false;
                }
            }
            else if (syntaxCheckOk
                     && targetIsPlus
                     && identType == TypeClass.ANY && ident is IGlobalAccess)
            {
                // Plus targets instead reject an ANY-typed global passed to an ANY pin.
                errorInfo = new ErrorInfo(uid, BlockLogicError.ERR_AccessInStaticSectionNotPossible, pinName);
                syntaxCheckOk = false;
            }

            if (syntaxCheckOk)
            {
                // With one or two pin types, where the first is a STRUCT with a positive Rid, the
                // ident's array length must equal that Rid. For example, Rid 3 with an array
                // length of 5 fails, and the message variant is chosen by the same rule as the
                // mismatch block above.
                if (pinTypeArray.Length == 1 || pinTypeArray.Length == 2)
                {
                    if (pinTypeArray[0].TypeClass == TypeClass.STRUCT && pinTypeArray[0].Rid > 0)
                    {
                        int identArrayLen;
                        string identTypeName = GetTypeNameFromIdent(ident, out identArrayLen);
                        if (identArrayLen != pinTypeArray[0].Rid)
                        {
                            if (gateException == GateCheckExceptionRule.NotFloatMultipleFunctions
                                || gateException == GateCheckExceptionRule.NotFloatMultipleFunctions2
                                || calledFromFCall && !String.IsNullOrEmpty(pinName))
                            {
                                errorInfo = new ErrorInfo(uid, BlockLogicError.ERR_DatatypeMismatch,
                                    identTypeName, IdentInfo.GetTypeNameFromPinTypeArray(pinTypeArray), pinName);
                            }
                            else
                            {
                                errorInfo = new ErrorInfo(uid, BlockLogicError.ERR_DatatypeMismatchNoPinName,
                                    identTypeName, IdentInfo.GetTypeNameFromPinTypeArray(pinTypeArray));
                            }
                            syntaxCheckOk = false;
                        }
                    }
                }
            }

            // ISimaticStorage and IDBBlock idents that need a classic access check must use
            // classic access, unless ClassicAccessNotNeeded is listed. ANY constants take the else
            // branch instead.
            if (syntaxCheckOk
                && (ident is ISimaticStorage || ident is IDBBlock)
                && IdentInfo.NeedClassicAccessCheck(ident, identType, TypeClass.ANY))
            {
                if (!dataTypeConditionsList.Contains(DataTypeConditions.ClassicAccessNotNeeded) &&
                    !ident.IsClassicAccess())
                {
                    errorInfo = new ErrorInfo(uid, BlockLogicError.ERR_ClassicAccessRequired);
                    syntaxCheckOk = false;
                }
            }
            else if (syntaxCheckOk && ident is IConstant && identType == TypeClass.ANY)
            {
                // The ANY constant's embedded type must be a classic operand type. A count of 0
                // then gives the no-existing-datatype error. A nonzero count with a VOID type
                // gives the zero-length error and highlights using the type name.
                IConstant cIdent = ident as IConstant;
                TypeClass cType = (TypeClass)(cIdent.ConstantValue.AnyVal.datatyp);
                if (!IdentInfo.IsClassicOperandType(cType))
                {
                    errorInfo = new ErrorInfo(uid, BlockLogicError.ERR_AccessInStaticSectionNotPossible, pinName);
                    syntaxCheckOk = false;
                }
                else if (cIdent.ConstantValue.AnyVal.count == 0)
                {
                    errorInfo = new ErrorInfo(uid, BlockLogicError.ERR_NoExistingAnyDatatyp);
                    syntaxCheckOk = false;
                }
                else if (cIdent.ConstantValue.AnyVal.count != 0 && cType == TypeClass.VOID)
                {
                    charRangeForHighlight = new CharacterRange[]{
                        CountOfAnyHighlight(ident.Display(), cType.ToString())
                    };
                    errorInfo = new ErrorInfo(uid, BlockLogicError.ERR_ZeroLenthAnyNotAllowed, cType.ToString());
                    syntaxCheckOk = false;
                }
            }

            if (syntaxCheckOk && ident is IIndirectDBAccess)
            {
                // For an indirect DB access, the TopType of its interface ident must not be a
                // block type. A null or non-storage interface ident leaves the result unchanged.
                IIdent interfaceIdent = ((IIndirectDBAccess)ident).GetInterfaceAccessIdent();
                if (interfaceIdent != null && interfaceIdent is ISimaticStorage)
                {
                    TypeClass parentOperandType = ((ISimaticStorage)interfaceIdent).TopType;
                    switch (parentOperandType)
                    {
                        case TypeClass.BLOCK_SDB:
                        case TypeClass.BLOCK_FB:
                        case TypeClass.BLOCK_FC:
                            errorInfo = new ErrorInfo(uid, BlockLogicError.ERR_AccessInStaticSectionNotPossible, pinName);
                            syntaxCheckOk = false;
                            break;
                    }
                }
            }

            // Every errorInfo assignment after initialisation pairs with a false result, so a true
            // result always comes with the initial empty ErrorInfo.
            return syntaxCheckOk;
        }

        /// <summary>
        /// Counterpart of CheckAnyDataType for POINTER pins. It takes no condition list and no
        /// highlight output, checks constants whatever the gate, and accepts constants typed
        /// POINTER, VARIANT or VOID.
        /// </summary>
        public bool CheckPointerDataType(IIdent ident,
                                         int uid,
                                         string pinName,
                                         GateCheckExceptionRule gateException,
                                         ISplSwType[] pinTypeArray,
                                         PinDirection pinDir,
                                         TypeClass parentBlockType,
                                         out ErrorInfo errorInfo)
        {
            errorInfo = new ErrorInfo();
            bool syntaxCheckOk = true;

            // get infos about ident
            bool targetIsPlus = IECPLObject.PLC.IsPlusPLC;
            bool calledFromFCall = parentBlockType != TypeClass.UNKNOWN;
            Section sec = IdentInfo.GetSectionFromIdent(ident, targetIsPlus, pinTypeArray, calledFromFCall);

            TypeClass identType = IdentInfo.TypeFromIdentForSyntaxCheck(ident, targetIsPlus, gateException);
            // Validity is judged against the type list that GetTypesForAny returns for POINTER,
            // again compared by base type.
            ISplSwType[] anyTypeArray = GetTypesForAny(TypeClass.POINTER);
            TypeClass identBaseType = HWOperandTypeMapping.HWTypeToBaseType(identType);

            bool validType = false;
            foreach (ISplSwType tmpAny in anyTypeArray)
            {
                if (identBaseType == tmpAny.TypeClass)
                {
                    validType = true;
                    break;
                }
            }

            if (!validType)
            {
                if (ident is IDBBlock)
                {
                    validType = true;
                }
            }

            // A constant that passes this block is marked valid even if its type was not listed. A
            // constant that fails while still invalid also hits the mismatch block below, which
            // overwrites this error.
            if (ident is IConstant)
            {
                // This is the same VOID address rule as in the ANY check: Input, InOut and Unknown
                // pins return true at once, and any other direction fails.
                if (identType == TypeClass.VOID
                    && ident is IAddress
                    && ((IAddress)ident).SimaticStorageRefID == 0)
                {
                    if (pinDir == PinDirection.Input ||
                        pinDir == PinDirection.InOut ||
                        pinDir == PinDirection.Unknown)
                    {
                        return syntaxCheckOk;
                    }

                    errorInfo = new ErrorInfo(uid,
                        BlockLogicError.ERR_VariableTypeNotDefined);

                    syntaxCheckOk = false;
                }
                else if ((identType != TypeClass.POINTER)
                         && (identType != TypeClass.VARIANT)
                         && (identType != TypeClass.VOID))
                {
                    // Constants of any type other than POINTER, VARIANT or VOID are rejected. VOID
                    // constants that are not zero-ref addresses pass this block.
                    errorInfo = new ErrorInfo(uid, BlockLogicError.ERR_S7ANY_ONLY_VARIABLE
                        , IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident), "Pointer", pinName);

                    syntaxCheckOk = false;
                }

                if (syntaxCheckOk)
                {
                    validType = true;
                }
            }
            else if (validType &&
                     (ident as IInterfaceAccess).IsFCParaAccess())
            {
                // FC parameter access: POINTER passes only on Plus targets. Every other type fails
                // on both target kinds, because there is no NotAnyUnknown exception here.
                if (identType == TypeClass.POINTER)
                {
                    if (!targetIsPlus)
                    {
                        errorInfo = new ErrorInfo(uid, BlockLogicError.ERR_AccessInStaticSectionNotPossible, pinName);
                        syntaxCheckOk = false;
                    }
                }
                else
                {
                    errorInfo = new ErrorInfo(uid, BlockLogicError.ERR_AccessInStaticSectionNotPossible, pinName);
                    syntaxCheckOk = false;
                }
            }
            else if (validType &&
                     ident.IsParaStatAccess())
            {
                // Static parameter access rejects ANY, long, structured and block types on every
                // target. POINTER fails only on non-Plus targets, and other types go on to the
                // InOut check.
                switch (identType)
                {
                    case TypeClass.ANY:
                    case TypeClass.LREAL:
                    case TypeClass.LWORD:
                    case TypeClass.ARRAY:
                    case TypeClass.STRUCT:
                    case TypeClass.BLOCK_SDB:
                    case TypeClass.BLOCK_FB:
                    case TypeClass.BLOCK_FC:
                        errorInfo = new ErrorInfo(uid, BlockLogicError.ERR_AccessInStaticSectionNotPossible
                            , pinName);

                        syntaxCheckOk = false;
                        break;
                    case TypeClass.POINTER:

                        if (!targetIsPlus)
                        {
                            errorInfo = new ErrorInfo(uid, BlockLogicError.ERR_AccessInStaticSectionNotPossible
                                , pinName);

                            syntaxCheckOk = false;
                        }
                        break;
                }

                // As in the ANY check, non-Plus targets reject a static access in the InOut
                // section.
                if (syntaxCheckOk && !targetIsPlus && sec == Section.InOut)
                {
                    errorInfo = new ErrorInfo(uid, BlockLogicError.ERR_AccessInStaticSectionNotPossible
                        , pinName);
                    syntaxCheckOk = false;
                }
            }
            else if (validType &&
                     ident is IInterfaceAccess &&
                     sec == Section.Temp)
            {
                // This branch is reached only when no branch above matched. A valid interface
                // access in the Temp section fails when it is typed ANY.
                if (identType == TypeClass.ANY)
                {
                    errorInfo = new ErrorInfo(uid, BlockLogicError.ERR_AccessInStaticSectionNotPossible, pinName);
                    syntaxCheckOk = false;
                }
            }

            // This is the same overwrite and message-variant rule as in the ANY check, so an
            // invalid type always ends in a mismatch error.
            if (!validType)
            {
                string paraType = GetTypeNameFromIdent(ident);
                if (gateException == GateCheckExceptionRule.NotFloatMultipleFunctions
                    || gateException == GateCheckExceptionRule.NotFloatMultipleFunctions2
                    || calledFromFCall && !String.IsNullOrEmpty(pinName))
                {
                    errorInfo = new ErrorInfo(uid, BlockLogicError.ERR_DatatypeMismatch
                        , paraType, IdentInfo.GetTypeNameFromPinTypeArray(pinTypeArray), pinName);
                }
                else
                {
                    errorInfo = new ErrorInfo(uid, BlockLogicError.ERR_DatatypeMismatchNoPinName
                        , paraType, IdentInfo.GetTypeNameFromPinTypeArray(pinTypeArray));
                }
                syntaxCheckOk = false;
            }

            // parameterized classic tag
            if (syntaxCheckOk
                && !targetIsPlus
                && ident is IInterfaceAccess)
            {
                // Unlike the ANY check, only the ident's own type is tested for structure, not its
                // parent operand type.
                if (sec == Section.InOut
                    && IdentInfo.IsStructuredTypeForEditor(identType, false))
                {
                    errorInfo = new ErrorInfo(uid, BlockLogicError.ERR_AccessInStaticSectionNotPossible, pinName);
                    syntaxCheckOk = false;
                }
            }
            // read / write access to global tag in function
            else if (syntaxCheckOk
                     && targetIsPlus
                     && identType == TypeClass.POINTER && ident is IGlobalAccess)
            {
                // This else branch can only fire on Plus targets, where it rejects a POINTER-typed
                // global.
                errorInfo = new ErrorInfo(uid, BlockLogicError.ERR_AccessInStaticSectionNotPossible, pinName);
                syntaxCheckOk = false;
            }

            if (syntaxCheckOk)
            {
                if (ident is ISimaticStorage || ident is IDBBlock)
                {
                    // Unlike the ANY check, no condition list can waive the classic access
                    // requirement here.
                    if (IdentInfo.NeedClassicAccessCheck(ident, identType, TypeClass.POINTER) &&
                        !ident.IsClassicAccess())
                    {
                        errorInfo = new ErrorInfo(uid, BlockLogicError.ERR_ClassicAccessRequired);
                        syntaxCheckOk = false;
                    }
                }
            }

            if (syntaxCheckOk && ident is IIndirectDBAccess)
            {
                // The same block-type rule applies to the TopType of an indirect DB access's
                // interface ident.
                IIdent interfaceIdent = ((IIndirectDBAccess)ident).GetInterfaceAccessIdent();
                if (interfaceIdent != null && interfaceIdent is ISimaticStorage)
                {
                    TypeClass parentOperandType = ((ISimaticStorage)interfaceIdent).TopType;
                    switch (parentOperandType)
                    {
                        case TypeClass.BLOCK_SDB:
                        case TypeClass.BLOCK_FB:
                        case TypeClass.BLOCK_FC:
                            errorInfo = new ErrorInfo(uid, BlockLogicError.ERR_AccessInStaticSectionNotPossible, pinName);
                            syntaxCheckOk = false;
                            break;
                    }
                }
            }

            // As in the ANY check, a true result leaves errorInfo as the empty ErrorInfo created
            // at the start.
            return syntaxCheckOk;
        }

        public bool CheckHWTypes(int uid,
                                 TypeClass identType,
                                 ISplSwType formalType,
                                 bool isAssignment,
                                 out ErrorInfo errorInfo)
        {
            // Wraps the single formal type in a one-element array. The array overload produces
            // both the result and errorInfo.
            return CheckHWTypes(uid, identType, new ISplSwType[] { formalType }, isAssignment, out errorInfo);
        }
    }
}
