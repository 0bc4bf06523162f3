/*
 * Checks one resolved operand identifier for the block-logic syntax check and collects every
 * diagnostic as an ErrorInfo tied to the caller's uid, returning whether the identifier may be
 * used here. A null ident fails at once, and two early gates (indirect DB access, and type-like
 * operands used as values) can also end the check before any type is computed. A valid ident then
 * passes through a series of context checks driven by the language, the gate exception rule, the
 * caller's data-type conditions, compile-time mode and device support, each of which appends
 * errors and usually clears the result. An invalid ident instead gets one error, chosen by the
 * first matching IdentState flag in a fixed priority order after unit-specific states are checked.
 * For a type-safe reference whose target operand is itself invalid, the method calls itself on
 * that operand and merges its errors.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.XRef.BL;
using Siemens.Welrator.Hwcn.Itf;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.BlockLogic.MC7plus.DOLExternal;
using Siemens.Welrator.Lang.Common.DOLExternal.Naming;
using Siemens.Welrator.Lang.Common.DOLExternal.ValueObjects;
using Siemens.Welrator.Lang.FunctionalSafety.DOLInternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Misc;
using Siemens.Welrator.Lang.IdentManager.DOLInternal;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Model.DOLInternal;
using Siemens.Welrator.Lang.Model.DOLInternal.Structs;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Lang.Platform.DOLExternal;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.PlcLibrary.DOLInternal.CommonVersionSupport;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal;
using Siemens.Welrator.Lang.Utilities.MC7plus.DOLExternal;
using Siemens.Welrator.Lang.XRef.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.FunctionalSafety;
using Siemens.Welrator.PlcLanguages.CompileTimeEvaluation.CTE;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.MC7Plus;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.Block.Logic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.IdentManager;
using Siemens.Welrator.PlcLanguages.Utilities.JetbrainsAnnotations;
using Siemens.Welrator.PlcLanguages.Utilities.Service;
using Siemens.Welrator.PlcLanguages.Utilities.Service.Compiler;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.PlcLanguages.JetbrainsAnnotations.Factory;
using ErrorInfo = Siemens.Welrator.PlcLanguages.PLInterface.ErrorInfo;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public partial class SyntaxCheck : ISyntaxCheck, IDisposable, ISyntaxCheckInternal, IDlc, ISyntaxCheckParserSupplier
    {
        /// <summary>
        /// Returns true when the ident is acceptable in the current context. A true return does not
        /// imply an empty errorInfoList, because several branches record an error without clearing
        /// result, so callers must read both outputs. A null dataTypeConditionsList counts as
        /// granting no permission in every check below. identDisplayName is the caller's text for
        /// the operand and is used in messages when the ident gives no better display; the invalid
        /// branch may replace it.
        /// </summary>
        private bool CheckIsIdentValidInternal(int uid, IIdent ident,
            string identDisplayName,
            GateCheckExceptionRule gateException,
            bool isAccessInstanceDB, bool checkInstructionIdent, bool isCompileTimeCheck,
            ProgrammingLanguage convertToLanguage, IList<DataTypeConditions> dataTypeConditionsList,
            ProgrammingLanguage language, bool isCallParameter,
            out List<ErrorInfo> errorInfoList, out TypeClass identType)
        {
            // Both out values are set first so that every early return below leaves a defined
            // empty list and INVALID_TYPE.
            errorInfoList = new List<ErrorInfo>();
            identType = TypeClass.INVALID_TYPE;

            // With no ident there is nothing to inspect, so the message depends only on whether
            // the caller supplied a display name to show.
            if(null == ident)
            {
                if(string.IsNullOrEmpty(identDisplayName))
                {
                    // With no name to show, the generic compiler error is reported instead of an
                    // operand-specific one.
                    errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E5111_COMPILER_ERROR));
                }
                else
                {
                    errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4196_INV_USE_OF_OPERAND, identDisplayName));
                }

                return false;
            }

            var result = true;

            // On a PLC where IsPlusPLC is false, the same flag also goes to
            // TypeFromIdentForSyntaxCheck further down.
            var isModuleValueDeclTagName = IECPLObject.PLC.IsPlusPLC;
            // Because && binds tighter than ||, this reads (STL and not a call parameter) or not
            // IsPlusPLC. Example: on an IsPlusPLC device an STL call parameter skips the check,
            // while an STL operand outside a call is tested; on any other device the check always
            // runs.
            if(IdentInfo.IsProgrammingLanguageSTL(language) && !isCallParameter || !isModuleValueDeclTagName)
            {
                if(ident is IIndirectDBAccess)
                {
                    // The check stops here, so identType stays INVALID_TYPE for the caller.
                    errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4196_INV_USE_OF_OPERAND, GetIdentDisplay(ident, identDisplayName)));
                    return false;
                }
            }

            // Direct types, data type blocks and named value types may stand as operands only in
            // BRIVOBEX, or where the caller allows direct types.
            if(ident is IDirectType || ident is IDataTypeBlock || ident is INamedValueTypeIdent)
            {
                // In BRIVOBEX these operands pass this gate without any data-type condition.
                if(!(IdentInfo.IsProgrammingLanguageBRIVOBEX(language)))
                {
                    // A null list is treated like a list without AllowDirectTypes, so the operand
                    // is rejected.
                    if((null == dataTypeConditionsList) || !dataTypeConditionsList.Contains(DataTypeConditions.AllowDirectTypes))
                    {
                        BlockLogicError newcode = BlockLogicError.E4368_ELEMENTNAME_REQ;
                        // Named value type idents get the storage error instead of the
                        // element-name error; both branches return false at once with the ident's
                        // Name as the message argument.
                        if (ident is INamedValueTypeIdent)
                        {
                            newcode = BlockLogicError.E4529_INV_SIMATIC_STORAGE;
                            errorInfoList.Add(new ErrorInfo(uid, newcode, ident.Name));
                            return false;
                        }
                        errorInfoList.Add(new ErrorInfo(uid, newcode, ident.Name));
                        return false;
                    }
                }
            }

            // The type is computed once, before the validity split, and both branches below use
            // it. The recursive call in the TYPE_SAFE branch overwrites this out value with the
            // type of the referenced operand.
            identType = IdentInfo.TypeFromIdentForSyntaxCheck(ident, isModuleValueDeclTagName, gateException);
            // Everything up to the matching else handles a valid ident: result starts true and
            // each later check can add errors and clear it.
            if(ident.IsValid())
            {
                result = true;
                // Outside BRIVOBEX a reference access is accepted only where the caller allows
                // references.
                if(!IdentInfo.IsProgrammingLanguageBRIVOBEX(language) && IdentInfo.IsRefToAccess(ident) &&
                    ((null == dataTypeConditionsList) || !dataTypeConditionsList.Contains(DataTypeConditions.AllowReferences)))
                {
                    // The message names the type through GetTypeNameFromIdentForSyntaxCheck rather
                    // than the display name.
                    string typeName = IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident, null);
                    errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4529_INV_SIMATIC_STORAGE, typeName));
                    result = false;
                }
                else
                {
                    // Under the isDecl_STLDEREF rule, outside BRIVOBEX, a non-reference operand is
                    // checked here when the caller allows references.
                    if(!IdentInfo.IsProgrammingLanguageBRIVOBEX(language) &&
                        (GateCheckExceptionRule.isDecl_STLDEREF == gateException) &&
                        !IdentInfo.IsRefToAccess(ident) &&
                        (null != dataTypeConditionsList) && dataTypeConditionsList.Contains(DataTypeConditions.AllowReferences))
                    {
                        // The operand passes only if its type equals the TypeClass enum's zero
                        // value and it is an IAddress whose SimaticStorageRefID is 0. Any other
                        // type, any non-address ident, or an address with a nonzero storage
                        // reference is reported.
                        if ((default(TypeClass) != identType) ||
                            (!(ident is IAddress) || ((IAddress)ident).SimaticStorageRefID != 0))
                        {
                            string typeName = IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident, null);
                            errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4529_INV_SIMATIC_STORAGE, typeName));
                            result = false;
                        }
                    }
                    else if(0 != (ident.IdentState & IdentStates.MISSING))
                    {
                        if (ident is ILabel)
                        {
                            errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4504_UNDEF_LABEL, GetIdentDisplay(ident, identDisplayName)));
                            result = false;
                        }
                        else
                        {
                            // For a missing non-label ident the error is recorded but result stays
                            // true.
                            errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4514_INV_REQ_USES_VAR, GetIdentDisplay(ident, identDisplayName)));
                        }
                    }
                    else if(0 != (ident.IdentState & IdentStates.OFFSET_MISSING))
                    {
                        if(ident is IGlobalAccess)
                        {
                            // CheckOffsetOfAbsolutAccess receives the current result and the
                            // shared list and returns the new result, so it decides both the
                            // message and the outcome for a global access.
                            result = CheckOffsetOfAbsolutAccess(uid, ident, isCompileTimeCheck, dataTypeConditionsList, errorInfoList, result);
                        }
                        else
                        {
                            // For a non-global ident with a missing offset the error is recorded
                            // without clearing result. Its presence in the list also suppresses
                            // the E5153 message added after this chain.
                            errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4540_MISSING_IDENT, new object[] { }));
                        }
                    }
                    else if(0 != (ident.IdentState & IdentStates.MISSING_RT_INFO))
                    {
                        if (ident is ILabel)
                        {
                            // Label messages differ by language: BRIVOBEX reports an undefined
                            // label, other languages report the network number together with the
                            // label name.
                            if (IdentInfo.IsProgrammingLanguageBRIVOBEX(language))
                            {
                                errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E5190_LABEL_NOT_DEFINED, GetIdentDisplay(ident, identDisplayName)));
                            }
                            else
                            {
                                // Outside BRIVOBEX the label error names the network, which is found
                                // from the label's cross-reference locations.
                                int netNumber = this.GetNetNumber(uid, ident.Locations);
                                errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E0190_SYMBOLIC_LABEL_NOT_DECLARED_BRIVOBEX_NOT_POSSIBLE, netNumber, GetIdentDisplay(ident, identDisplayName)));
                            }

                            result = false;
                        }
                        else if(ident is IDirectType)
                        {
                            errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E5164_NO_RT_INFO_FOR_ELEM, GetIdentDisplay(ident, identDisplayName)));
                            result = false;
                        }
                        else
                            if(ident is IGlobalAccess)
                        {
                            // A global access lacking runtime information is checked the same way
                            // as one with a missing offset.
                            result = CheckOffsetOfAbsolutAccess(uid, ident, isCompileTimeCheck, dataTypeConditionsList, errorInfoList, result);
                        }
                        else if(!(ident is IConstant))
                        {
                            // For a non-constant ident without runtime information the error is
                            // added but result is left unchanged.
                            errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4540_MISSING_IDENT, new object[] { }));
                        }
                        else
                            if(ident is ILocalConstant)
                        {
                            // Of the constants, only local ones fail here. Other constants without
                            // runtime information fall through and can be reported by the
                            // compile-time pointer check further down.
                            errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4342_CONSTANT_TYPE_UNKNOWN, GetIdentDisplay(ident, identDisplayName)));
                            result = false;
                        }
                    }
                    else if(0 != (ident.IdentState & IdentStates.INDIRECT))
                    {
                        // For an indirect constant the syntax error is recorded while result stays
                        // true; for every other indirect ident it is a pointer syntax error and
                        // the ident is rejected.
                        if(ident is IConstant)
                            errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4568_INV_OPER_SYNTAX, GetIdentDisplay(ident, identDisplayName)));
                        else
                        {
                            errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4522_INV_POINTER_SYNTAX));
                            result = false;
                        }
                    }
                }

                // FindHelpId searches the list for an error code already recorded, so an interface
                // access without access objects reports E5153 only when E4540 has not already been
                // added. This message leaves result unchanged.
                if(ident is IInterfaceAccess && ((IInterfaceAccess)ident).AccessObjects == null && !FindHelpId(errorInfoList, BlockLogicError.E4540_MISSING_IDENT))
                {
                    errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E5153_INCOMPLETE_SYMBOLIC_INTERFACE_ACCESS));
                }

                // This block applies only to instruction idents whose type could not be
                // determined.
                if(TypeClass.INVALID_TYPE == identType && ident is IInstruction)
                {
                    // The owning block type is passed so the helper can judge whether the instance
                    // the instruction needs can be created in this block.
                    if(IsInstanceRequiredAndCanNotBeCreated((IInstruction)ident, IECPLObject.Blocktype))
                    {
                        errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E0443_MISSING_TM_INSTANCE, GetIdentDisplay(ident, identDisplayName)));
                        result = false;
                    }

                    // The operand-use error is skipped once an earlier error cleared result, when
                    // the caller is checking instruction idents, under the isDecl_INSTR rule and
                    // in STL.
                    if(!checkInstructionIdent && result)
                    {
                        if((GateCheckExceptionRule.isDecl_INSTR != gateException)
                            && !IdentInfo.IsProgrammingLanguageSTL(language))
                        {
                            // Instructions cannot be used as operand:      
                            // instruction name is used where operand was    expected.
                            errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4532_INSTRUCTION_USED_AS_OPERAND));
                            result = false;
                        }
                    }

                    // Inside a data block, instructions that require symbol information or a
                    // symbol information path are rejected, and the message names the instruction
                    // and the block type.
                    if((null != this.IECPLObject) && (BlockClass.DataBlock == this.IECPLObject.Blocktype))
                    {
                        // The as-cast is dereferenced without a null test, so instruction idents
                        // reaching this point are expected to implement IInstructionInternal.
                        IInstructionInternal instruction = ident as IInstructionInternal;
                        if(instruction.IsSymbolInformationRequired || instruction.IsSymbolInformationPathRequired)
                        {
                            errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E5178_USE_OF_INSTR_NOT_ALLOWED_FOR_DBS, instruction.Display(), this.IECPLObject.Blocktype.AsString()));
                            result = false;
                        }
                    }
                }

                // The errorInfo declared here by out var is reused as the out target of
                // CheckArrayBaseType further down.
                if(!IdentInfo.IsModifierAllowed(uid, ident, identDisplayName, gateException,
                    dataTypeConditionsList, out var errorInfo))
                {
                    errorInfoList.Add(errorInfo);

                    result = false;
                }

                // Compile-time checks: each later one is guarded by result, so the first check
                // that clears result suppresses the rest. The pointer-to-DB message does not clear
                // result and lets the following checks run.
                if(isCompileTimeCheck)
                {
                    //E4482_POINTER_TO_DB_NOT_PERMITTED: const pointer of type DBxxx
                    if(result && ident is IConstant && (IdentStates.MISSING_RT_INFO & ident.IdentState) != 0)
                    {
                        var dbNumberString = "";
                        var constId = ident as IConstant;
                        // The DB number is read from the ANY value's pointer part or from the
                        // pointer value. Example: a POINTER constant with DbNumber 5 gives "DB5".
                        // For any other type the string stays empty.
                        if(identType == TypeClass.ANY)
                        {
                            var ptrDBNumStr = "DB";
                            var dbNumberConstIdent = constId.ConstantValue.AnyVal;
                            dbNumberString = FormattableString.Invariant($"{ptrDBNumStr}{dbNumberConstIdent.pointer_val.DbNumber}");
                        }
                        else if(identType == TypeClass.POINTER)
                        {
                            var ptrDBNumStr = "DB";
                            var dbNumberConstIdent = constId.ConstantValue.PointerVal;
                            dbNumberString = FormattableString.Invariant($"{ptrDBNumStr}{dbNumberConstIdent.DbNumber}");
                        }

                        // The pointer-to-DB error is suppressed only when the caller allows data
                        // block pointers; result stays true either way.
                        if(null == dataTypeConditionsList || !dataTypeConditionsList.Contains(DataTypeConditions.AllowableOnOnlyDataBlockPointer))
                        {
                            errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4482_POINTER_TO_DB_NOT_PERMITTED, "0", dbNumberString, ""));
                        }
                    }

                    //E5136_ABSOLUTE_ACCESS_HAS_NO_FIXED_OFFSETS: absolute access without offset
                    if(result && ident is ISimaticStorage && ident is IGlobalAccess)
                    {
                        // An absolute global access to storage fails when the interface member it
                        // resolves to is an IMember whose memory layout has no fixed offsets. The
                        // message names the parent from GetParentName.
                        var member = GetInterfaceMember(ident);
                        if(null != member && member is IMember memberType &&
                            !memberType.MemoryLayout.HasOffsets)
                        {
                            errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E5136_ABSOLUTE_ACCESS_HAS_NO_FIXED_OFFSETS, GetParentName(ident)));
                            result = false;
                        }
                    }

                    //E5136_ABSOLUTE_ACCESS_HAS_NO_FIXED_OFFSETS: absolute access @ symbol in IN and INOUT declaration section with no offset
                    if(result && 0 != (ident.IdentState & IdentStates.ABSOLUT_ACCESS) &&
                        ProgrammingLanguage.BRIVOBEX == convertToLanguage)
                    {
                        // When the target language is BRIVOBEX, an absolute access through a
                        // global access or type operand is rejected outright.
                        if(ident is IGlobalAccess || ident is ITypeOperand)
                        {
                            errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E5136_ABSOLUTE_ACCESS_HAS_NO_FIXED_OFFSETS, GetParentName(ident)));
                            result = false;
                        }
                        else if(m_DeviceDependencies.IsNonPersistentReferenceSupported &&
                            ident is IReferenceOperand &&
                            ident.Scope == OperandScope.Scope_LocalTemp)
                        {
                            // A reference operand in local temp scope is rejected here only on
                            // devices supporting non-persistent references.
                            errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E5136_ABSOLUTE_ACCESS_HAS_NO_FIXED_OFFSETS, GetParentName(ident)));
                            result = false;
                        }
                    }

                    // E0172_MODIFIER_NOT_ALLOWED: the operand carries a modifier.
                    if(result && 0 != (ident.IdentState & IdentStates.MODIFIER))
                    {
                        // A set MODIFIER flag is reported even when IsModifierAllowed above
                        // accepted the ident.
                        errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E0172_MODIFIER_NOT_ALLOWED, GetIdentDisplay(ident, identDisplayName)));
                        result = false;
                    }
                }

                // This check is not guarded by result and applies only to PLC-dependent constants
                // when the device supplies its target types.
                if(null != this.m_DeviceDependencies.TypesOnTarget && ident is IConstant && ident.Scope == OperandScope.Scope_PlcDependent)
                {
                    var constant = (IConstant) ident;
                    if(null != constant.ConstantValue && !IsTypeOnCPUSupported(identType))
                    {
                        // Only constants whose format flags include Format_UType are rejected when
                        // their type is not supported on the CPU; other formats of an unsupported
                        // type pass.
                        if(0 != ((int)constant.ConstantValue.ConstantFormatFlags & (int)Format.Format_UType))
                        {
                            errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4411_INV_OPER_TYPE));
                            result = false;
                        }
                    }
                }

                //Error : 4517 = An Identification for a pointer was used
                if(result && IsAnyPointerToTypesafeArea(ident, dataTypeConditionsList))
                {
                    // This runs only while result is still true, with the caller's conditions
                    // deciding whether an ANY pointer into a type-safe area is acceptable.
                    errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4517_UNCHECKED_ADDRESS_POINTERS_NOT_POSSIBLE));
                    result = false;
                }

                // CheckArrayBaseType fills errorInfo with the message to add when the array base
                // type is not accepted for this language.
                if(result && !this.CheckArrayBaseType(ident,identType,uid,language, out errorInfo))
                {
                    errorInfoList.Add(errorInfo);
                    result = false;
                }
                    
                //error code 5186 (Slicing is only possible with simple array access)
                if(result && CheckIsArrayStarSlicingAccess(ident,identType))
                {
                    // Error 5186: slicing (with star) is only possible on simple array access; the
                    // array-star-slicing access flagged by the helper fails here.
                    errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E5186_SLICING_ONLY_WITH_SIMPLE_ACCESS));
                    result = false;
                }
                
                // Under the isDecl_INSTR rule a storage or simple access is rejected and the
                // message shows the operand's display text.
                if(result && gateException == GateCheckExceptionRule.isDecl_INSTR)
                {
                    if(ident is ISimaticStorage || ident is ISimpleAccess)
                    {
                        errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4381_INPUT_RETURN_EXPECTED, GetIdentDisplay(ident, identDisplayName)));
                        result = false;
                    }
                }

                // Reference operands depend on device support for non-persistent references;
                // without it the operand is rejected before its target is looked at.
                if(result && (ident is IReferenceOperand))
                {
                    if(!m_DeviceDependencies.IsNonPersistentReferenceSupported)
                    {
                        errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E5200_REFERENCE_CONSTANT_NOT_AVAILABLE));
                        result = false;
                    }
                    else
                    {
                        // The reference is resolved through IdentManager by its
                        // ReferenceOperandRefId; if the target is not an ISimaticStorage, no
                        // further checks are made here.
                        var operand = IdentManager.Get(((IReferenceOperand)ident).ReferenceOperandRefId);
                        if(operand is ISimaticStorage)
                        {
                            var simaticStorage = (ISimaticStorage)operand;
                            // The referenced storage must lie in the Temp section; any other
                            // section is reported with the section value as the message argument.
                            if(simaticStorage.Section != Section.Section_Temp)
                            {
                                errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E5204_INVALID_URNEXT_SECTION, simaticStorage.Section));
                                result = false;
                            }
                            else
                            {
                                // A character inside a string cannot be the target of a reference.
                                if(IdentInfo.IsCharInString(operand))
                                {
                                    errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E5128_STRING_ELEMENT_NOT_ALLOWED_HERE));
                                    result = false;
                                }
                                else
                                {
                                    // Any nonzero access modifier on the referenced storage is
                                    // rejected, and the message shows the modifier name with the
                                    // operand's display text.
                                    if(((int)simaticStorage.AccessModifier) != 0)
                                    {
                                        errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4509_ACCESS_NOT_POSSIBLE_HERE, simaticStorage.AccessModifier.ToString(), GetIdentDisplay(ident, identDisplayName)));
                                        result = false;
                                    }
                                }
                            }
                        }
                    }
                }

                // InDereferencedAccess gives the dereference nesting depth. Example: depth 0 skips
                // this block, depth 1 checks the access path length against
                // s_MaxCountAccessPathOnDerefenceAccess, depth 2 or more reports that the limit of
                // 1 was exceeded.
                var depth = IdentInfo.InDereferencedAccess(ident);
                if(result && depth > 0)
                {
                    if(depth > 1)
                    {
                        errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E5199_POINTER_MEMORY_ADDRESSING_DEPTH_2_EXCEEDED, 1));
                        result = false;
                    }
                    else
                    {
                        string pathName;
                        // CheckAccessPathLength returns the offending path in pathName so the
                        // message can show it.
                        if(!CheckAccessPathLength(ident, s_MaxCountAccessPathOnDerefenceAccess, out pathName))
                        {
                            errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E5198_POINTER_MEMORY_ADDESSING_TOO_LONG, pathName));
                            result = false;
                        }
                    }
                }
            }
            else
            {
                // Invalid ident: result starts false and most branches only add a message. It is
                // set back to true for a block number operand in the MISSING_RT_INFO branch.
                result = false;

                // The display name is replaced before any message is built. IGlobalAccess is
                // tested first, so an ident that is both a global access and an address uses its
                // own Display. An address shows the storage it refers to when IdentManager finds
                // it, and the default case keeps the caller's name when Display is empty.
                switch(ident)
                {
                    case IGlobalAccess _:
                    {
                        identDisplayName = ident.Display();
                        break;
                    }
                    case IAddress addressIdent:
                    {
                        var referencedIdent = IdentManager.Get(addressIdent.SimaticStorageRefID);
                        identDisplayName = referencedIdent == null ? ident.Display() : referencedIdent.Display();
                        break;
                    }
                    default:
                    {
                        var display = ident.Display();

                        if(!string.IsNullOrEmpty(display))
                        {
                            identDisplayName = display;
                        }

                        break;
                    }
                }

                //limits access the new ident states!
                if(!UnitSyntaxCheck.CheckUnitIdentStates(uid, ident, ident.IdentState, errorInfoList))
                {
                    // The unit check receives the shared list, and when it rejects the states no
                    // flag branch below runs, so only its own messages appear.
                    result = false;
                }
                else
                //---------------------  note ident states -------------------
                if(0 != (ident.IdentState & IdentStates.MISSING_RT_INFO) &&
                    0 != (ident.IdentState & IdentStates.MISSING) ||
                    0 != (ident.IdentState & IdentStates.MISSING))
                {
                    // The condition above holds exactly when MISSING is set, whatever
                    // MISSING_RT_INFO is. Missing labels and direct types clear result explicitly,
                    // though it is already false in this branch.
                    if(ident is ILabel)
                    {
                        errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4504_UNDEF_LABEL, identDisplayName));
                        result = false;
                    }
                    else if(ident is IDirectType)
                    {
                        errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E5164_NO_RT_INFO_FOR_ELEM, identDisplayName));
                        result = false;
                    }
                    else
                    {
                        //Normally Not possible, because a missing symbol has also state HasRTInformation      
                        errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4512_UNDEFINED_MISSING_SYMBOL, identDisplayName));
                    }
                }
                else if(0 != (ident.IdentState & IdentStates.PROTECTED))
                {
                    // A protected storage access is reported as a cross-level access; any other
                    // protected ident as an invalid reference.
                    if(ident is ISimaticStorage)
                    {
                        errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4577_CROSS_LEVEL_ACCES_NOT_POSSIBLE, identDisplayName));
                    }
                    else
                    {
                        errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E0278_INV_REF, identDisplayName));
                    }
                }
                else if(0 != (ident.IdentState & IdentStates.TYPE_SAFE))
                {
                    // E5195 is the default message for a type-safe ident and is added at the end
                    // unless a more specific error was recorded.
                    ErrorInfo errorInfo = new ErrorInfo(uid, BlockLogicError.E5195_INVALID_ELEMENT_DETECTED0N_0S, identDisplayName);

                    bool isErrorAlreadyAdded = false;
                    // Without non-persistent reference support the default is swapped for the
                    // reference-constant error, and the referenced operand is not examined.
                    if(!m_DeviceDependencies.IsNonPersistentReferenceSupported)
                    {
                        errorInfo = new ErrorInfo(uid, BlockLogicError.E5200_REFERENCE_CONSTANT_NOT_AVAILABLE);
                    }
                    else if(ident is IReferenceOperand)
                    {
                        var operand = IdentManager.Get(((IReferenceOperand)ident).ReferenceOperandRefId);
                        if(operand != null)
                        {
                            // A global access, or a DB block of either failsafe DB type, counts as
                            // a data block or reference target for the E5196 test.
                            var isDataBlockOrReference = (operand is IGlobalAccess) || (operand is IDBBlock && (((IDBBlock)operand).TypeOfDB == DatablockType.FAILSAFE || ((IDBBlock)operand).TypeOfDB == DatablockType.FAILSAFE_DB));
                            if(!operand.IsValid())
                            {
                                List<ErrorInfo> isIdentValidErrorInfoList;
                                // The invalid referenced operand is checked with an empty display
                                // name and the same context. Its errors replace the default
                                // message only when the recursive call fails and returns at least
                                // one error. The recursion also overwrites identType.
                                if(!CheckIsIdentValidInternal(uid, operand, string.Empty, gateException, isAccessInstanceDB, checkInstructionIdent, isCompileTimeCheck, convertToLanguage, dataTypeConditionsList, language, isCallParameter, out isIdentValidErrorInfoList, out identType))
                                {
                                    errorInfoList.AddRange(isIdentValidErrorInfoList);
                                    if(isIdentValidErrorInfoList.Count > 0)
                                    {
                                        isErrorAlreadyAdded = true;
                                    }
                                }
                            }
                            else if(isDataBlockOrReference && !IdentInfo.IsTypeSafeAreaAccess(operand))
                            {
                                errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E5196_TYPE_REFERENCE_OR_DATABLOCK_EXPECTED));
                                isErrorAlreadyAdded = true;
                            }
                        }
                    }

                    if(!isErrorAlreadyAdded)
                    {
                        errorInfoList.Add(errorInfo);
                    }
                }
                else if(0 != (ident.IdentState & IdentStates.IN_SCOPE))
                {
                    // For a constant with a working context, the string is parsed again only to
                    // obtain the offending character; the other parse outputs are discarded.
                    if((ident as IConstant != null) && (WorkingContext != null))
                    {
                        IParserUtilities parserUtilities = WorkingContext.GetCommonService<IParserUtilities>();
                        var identFormat = ((IConstant)ident).ConstantFormat;
                        Char invalid;
                        bool isConst, isImplicit, isTimeOfDay;
                        // Wide-string constants go through ParseWString, every other format
                        // through ParseString, and the invalid character goes into the message.
                        if(identFormat == Format.FORMAT_W_STRING)
                        {
                            parserUtilities.ParseWString(((IConstant)ident).AbsDispString, out isConst, out isImplicit, out invalid, out isTimeOfDay);
                        }
                        else
                        {
                            parserUtilities.ParseString(((IConstant)ident).AbsDispString, out isConst, out isImplicit, out invalid, out isTimeOfDay);
                        }

                        errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4537_CHAR_VAL_NOT_IN_CHAR_SET, invalid));
                    }
                    else
                    {
                        // Any other out-of-scope ident, or a constant when no working context
                        // exists, is reported as an invalid symbol or label.
                        errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4436_INV_SYMBOL_LABEL, identDisplayName));
                    }
                }
                else if((0 != (ident.IdentState & IdentStates.MISSING_RT_INFO)) && (0 != (ident.IdentState & IdentStates.INDIRECT)) ||
                    0 != (ident.IdentState & IdentStates.INDIRECT))
                {
                    // As with MISSING above, the condition reduces to INDIRECT being set. Labels
                    // get the same language-dependent message as in the valid branch.
                    if(ident is ILabel)
                    {
                        if(IdentInfo.IsProgrammingLanguageBRIVOBEX(language))
                        {
                            errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E5190_LABEL_NOT_DEFINED, identDisplayName));
                        }
                        else
                        {
                            int netNumber = this.GetNetNumber(uid, ident.Locations);
                            errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E0190_SYMBOLIC_LABEL_NOT_DECLARED_BRIVOBEX_NOT_POSSIBLE, netNumber, identDisplayName));
                        }
                    }
                    else
                    {
                        // In STL, using an FC or FB block indirectly is reported as invalid block
                        // usage instead of a pointer syntax error.
                        if(IdentInfo.IsProgrammingLanguageSTL(language) && (ident is IFCBlock || ident is IFBBlock))
                        {
                            errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4507_INVALID_BLOCK_USAGE, identDisplayName));
                        }
                        else
                        {
                            errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4522_INV_POINTER_SYNTAX));
                        }
                    }
                }
                //----------------
                //Datablocks are undefined if not existing and wrong name
                //Instructtions are undefined in normal case because cause no datablock file
                else if(0 != (ident.IdentState & IdentStates.ELEMENT_REQUIRED))
                {
                    // For ELEMENT_REQUIRED, direct types report missing runtime information.
                    // Addresses not of type ANY report a missing offset, with the display
                    // recomputed by GetIdentDisplay from an empty name.
                    if(ident is IDirectType)
                    {
                        errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E5164_NO_RT_INFO_FOR_ELEM, identDisplayName));
                        result = false;
                    }
                    else
                        if(ident is IAddress && identType != TypeClass.ANY)
                    {
                        identDisplayName = GetIdentDisplay(ident, string.Empty);
                        errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4374_NO_OFFSET, identDisplayName));
                    }
                    else
                    {
                        bool isAlreadyUsed = false;
                        // An absolute access whose interface member has a VARIANT parent has no
                        // numeric offset, and the message names that parent; otherwise the operand
                        // type is reported as invalid.
                        if(0 != (ident.IdentState & IdentStates.ABSOLUT_ACCESS))
                        {
                            var interfaceMember = GetInterfaceMember(ident);
                            if(interfaceMember != null && interfaceMember.Parent != null && interfaceMember.Parent.TypeData.OperandType == TypeClass.VARIANT)
                            {
                                errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E5189_NO_NUMERIC_OFFSET_AVAILABLE, interfaceMember.Parent.Name));
                                isAlreadyUsed = true;
                            }
                        }

                        if(!isAlreadyUsed)
                        {
                            errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4411_INV_OPER_TYPE));
                        }
                    }
                }
                else if(0 != (ident.IdentState & IdentStates.HAS_RT_INFORMATION) ||
                    0 != (ident.IdentState & IdentStates.INV_ACCESS_WIDTH) ||
                    0 != (ident.IdentState & IdentStates.MODIFIER) ||
                    0 != (ident.IdentState & IdentStates.INV_OFFSET))
                {
                    // HAS_RT_INFORMATION is tested here together with the access-width, modifier
                    // and offset flags, so any of them gives the generic invalid-access error.
                    errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E0178_INV_ACCESS));
                }
                else if(0 != (ident.IdentState & IdentStates.INV_ACCESS_MODIFIER) ||
                    0 != (ident.IdentState & IdentStates.ACCESS_MODIFIER_NOT_SUPPORTED))
                {
                    // The modifier text comes from ISimaticStorage; other idents show "??". When
                    // both modifier flags are set, ACCESS_MODIFIER_NOT_SUPPORTED wins.
                    string accessModifier = ident is ISimaticStorage ? ((ISimaticStorage)ident).AccessModifier.ToString() : "??";

                    if(0 != (ident.IdentState & IdentStates.ACCESS_MODIFIER_NOT_SUPPORTED))
                    {
                        errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4541_INV_ACCESS_MODIFIER, accessModifier));
                    }
                    else if(0 != (ident.IdentState & IdentStates.INV_ACCESS_MODIFIER))
                    {
                        errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4509_ACCESS_NOT_POSSIBLE_HERE, accessModifier, identDisplayName));
                    }
                }
                else if(0 != (ident.IdentState & IdentStates.INV_SIMPLE_ACCESS_MODIFIER))
                {
                    // Only a peripheral simple access modifier is named, as "P"; any other value
                    // shows "??".
                    if(ident is ISimpleAccess && ((ISimpleAccess)ident).SimAccModifier == SimpleAccessModifier.Peripheral)
                    {
                        errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4509_ACCESS_NOT_POSSIBLE_HERE, "P", identDisplayName));
                    }
                    else
                    {
                        errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4509_ACCESS_NOT_POSSIBLE_HERE, "??", identDisplayName));
                    }
                }
                else if(0 != (ident.IdentState & IdentStates.INV_TYPE))
                {
                    // Interface and global accesses with an invalid type report a missing ident;
                    // other idents name their type.
                    if(ident is IInterfaceAccess || ident is IGlobalAccess)
                    {
                        errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4542_INV_MISSING_IDENT));
                    }
                    else
                    {
                        errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4513_INV_OPERAND_TYPE,
                            IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident, null)));
                    }
                }
                else if(0 != (ident.IdentState & IdentStates.INV_OPERAND))
                {
                    errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4471_INV_OPERAND, "", identDisplayName));
                }
                else if(0 != (ident.IdentState & IdentStates.INV_RANGE))
                {
                    // The range defaults to the OperandRange zero value. A simple access supplies
                    // its own range, and an interface access without access objects is treated as
                    // Range_Interface, so either can lead to the incomplete-interface message; all
                    // other ranges give E4517.
                    OperandRange range = default(OperandRange);
                    if(ident is ISimpleAccess)
                    {
                        range = ((ISimpleAccess)ident).Range;
                    }
                    else if(ident is IInterfaceAccess && ((IInterfaceAccess)ident).AccessObjects == null)
                    {
                        range = OperandRange.Range_Interface;
                    }

                    if(range == OperandRange.Range_Interface)
                    {
                        errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4525_INCOMPLETE_INTERFACE_ACCESS));
                    }
                    else
                    {
                        errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4517_UNCHECKED_ADDRESS_POINTERS_NOT_POSSIBLE));
                    }
                }
                else if(0 != (ident.IdentState & IdentStates.INV_ADDRESS))
                {
                    errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4350_INV_ADDRESS_RANGE, identDisplayName));
                }
                else if(0 != (ident.IdentState & IdentStates.INV_BLOCK_USAGE))
                {
                    // The invalid-block-usage message depends on the ident kind: FC/FB reference,
                    // DB usage, alarm ambiguity, or unknown type for anything else.
                    if(ident is IFCBlock || ident is IFBBlock)
                    {
                        errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4543_INV_BLOCK_REFERENCE, identDisplayName));
                    }
                    else if(ident is IDBBlock)
                    {
                        errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4507_INVALID_BLOCK_USAGE, identDisplayName));
                    }
                    else if(ident is IAlarm)
                    {
                        errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4360_AMBIGUOUS_REFERENCE, identDisplayName));
                    }
                    else
                    {
                        errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4342_CONSTANT_TYPE_UNKNOWN, identDisplayName));
                    }
                }
                else if(0 != (ident.IdentState & IdentStates.MISSING_RT_INFO))
                {
                    if(ident is ILabel)
                    {
                        if(IdentInfo.IsProgrammingLanguageBRIVOBEX(language))
                        {
                            errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E5190_LABEL_NOT_DEFINED, identDisplayName));
                        }
                        else
                        {
                            int netNumber = this.GetNetNumber(uid, ident.Locations);
                            errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E0190_SYMBOLIC_LABEL_NOT_DECLARED_BRIVOBEX_NOT_POSSIBLE, netNumber, identDisplayName));
                        }
                    }
                    else if(ident is IDirectType)
                    {
                        errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E5164_NO_RT_INFO_FOR_ELEM, identDisplayName));
                    }
                    else if(!isAccessInstanceDB)
                    {
                        // A block number operand is an FB, FC, DB, SDB or DB_ANY typed ident,
                        // outside the isDecl_INSTR rule, that is not storage and not a
                        // data-block-like operand. Example: identType BLOCK_FC on a non-storage
                        // ident qualifies; identType BLOCK_DB whose operand type is DB_INSTANCE
                        // does not.
                        bool isBlockNumberOperand = false;
                        if((identType == TypeClass.BLOCK_FB || identType == TypeClass.BLOCK_FC ||
                            identType == TypeClass.BLOCK_DB || identType == TypeClass.BLOCK_SDB ||
                            identType == TypeClass.DB_ANY) &&
                            gateException != GateCheckExceptionRule.isDecl_INSTR)
                        {
                            // The ident is cast to IOperand without a type test, so idents
                            // reaching this line are expected to be operands.
                            var operandType = ((IOperand)ident).Type.TypeClass;
                            bool isDataBlockOperandType = (identType == TypeClass.BLOCK_DB || identType == TypeClass.DB_ANY) &&
                                (operandType == TypeClass.DB_INSTANCE || operandType == TypeClass.REF_DB ||
                                 operandType == TypeClass.BLOCK_SFB || operandType == TypeClass.OB_ANY ||
                                 operandType == TypeClass.VARIANT || operandType == TypeClass.DB_DYN ||
                                 operandType == TypeClass.STRUCT || operandType == TypeClass.BLOCK_FB);
                            isBlockNumberOperand = !isDataBlockOperandType && !(ident is ISimaticStorage);
                        }

                        if(isBlockNumberOperand)
                        {
                            // An empty display name is replaced by the operand's absolute display
                            // string so the pointer message has text to show.
                            if(identDisplayName.Length == 0)
                            {
                                identDisplayName = ((IOperand)ident).AbsDispString;
                            }

                            // A type operand under the isDecl_TYPE rule gets the type-as-operand
                            // message; otherwise the DB-pointer message is added unless the caller
                            // allows data block pointers.
                            if(ident is ITypeOperand && gateException == GateCheckExceptionRule.isDecl_TYPE)
                            {
                                errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4533_TYPE_NOT_ALLOWED_AS_OPERAND));
                            }
                            else if(null == dataTypeConditionsList || !dataTypeConditionsList.Contains(DataTypeConditions.AllowableOnOnlyDataBlockPointer))
                            {
                                errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4482_POINTER_TO_DB_NOT_PERMITTED, "0", identDisplayName, ""));
                            }

                            // The block number operand is accepted despite the invalid state, so a
                            // true return here can come with E4533 or E4482 in the list.
                            result = true;
                        }
                        else if(ident is IBlockInterfaceInfo)
                        {
                            errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4543_INV_BLOCK_REFERENCE, identDisplayName));
                        }
                        else
                        {
                            errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4342_CONSTANT_TYPE_UNKNOWN, identDisplayName));
                        }
                    }
                    else
                    {
                        // When the caller is accessing an instance DB, a non-label,
                        // non-direct-type ident without runtime information reports that instance
                        // DB access is not possible.
                        errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4351_INSTANCE_DB_ACCESS_NOT_POSSIBLE));
                    }
                }
                else if(0 != (ident.IdentState & IdentStates.HAS_RT_INFORMATION))
                {
                    result = true;
                }
                else
                        if(0 != (ident.IdentState & IdentStates.INHIBIT))
                {
                    errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E5135_INV_LIB_REFERENCE, identDisplayName));
                }
                else
                    if(0 != (ident.IdentState & IdentStates.PARENT_VERSION_CONFLICT))
                {
                    // For a parent version conflict the message names the source block of the type
                    // operand's instance DB if it can be found, and the ident's type name
                    // otherwise.
                    string sourceBlockName = null;
                    var typeOperand = ident as ITypeOperand;
                    if(typeOperand != null)
                    {
                        var block = typeOperand.GetBlock();
                        if(block != null)
                        {
                            var sourceBlock = block.GetSourceBlockOfIDB(false);
                            if(sourceBlock != null)
                            {
                                sourceBlockName = sourceBlock.GetName();
                            }
                        }
                    }

                    var blockName = !string.IsNullOrEmpty(sourceBlockName) ? sourceBlockName : IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident, null);
                    errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4543_INV_BLOCK_REFERENCE, blockName));
                }
                else if(0 != (ident.IdentState & IdentStates.NO_TYPE) && !(ident is IInstruction))
                {
                    // An instruction with NO_TYPE skips this branch and is handled together with
                    // syntax errors below.
                    errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4544_INV_BLOCK_TYPE_LINK,
                        IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident, null)));
                }
                else if(0 != (ident.IdentState & IdentStates.SYMFILE_ERROR))
                {
                    errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4545_INV_REQ_USES_DECL));
                }
                else if(0 != (ident.IdentState & IdentStates.SYNTAX_ERROR) || (0 != (ident.IdentState & IdentStates.NO_TYPE) && ident is IInstruction))
                {
                    if(ident is IInstruction)
                    {
                        IInstruction errIdent = (IInstruction)ident;
                        string versionConflictIdentName, requiredVersion;
                        // The version-conflict message needs both the conflicting name and the
                        // required version; if either is missing, or no conflict is reported, the
                        // library element is reported as not found.
                        if((ident as IInstructionInternal).VersionConflictInfo(out versionConflictIdentName, out requiredVersion) && !string.IsNullOrEmpty(versionConflictIdentName)
                            && !string.IsNullOrEmpty(requiredVersion))
                        {
                            errorInfoList.Add(new ErrorInfo(uid,
                            BlockLogicError.E5191_INVALID_INSTRUCTION_ODESIGNAL_VERSION,
                                versionConflictIdentName + " " + requiredVersion));
                        }
                        else
                        {
                            errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E5001_LIB_ELEMENT_NOT_FOUND));
                        }
                    }
                    else
                    {
                        // For a non-instruction the library version id is looked up in the PLC
                        // library; ToString(2) keeps two version fields, so a library element at
                        // version 2.1 named Foo gives "Foo V2.1".
                        PlcLibElementVersionId instructionVersion = IdentInfo.GetVersionGuidFromIdent(ident);
                        if(instructionVersion.IsValid)
                        {
                            var libElem = IECPLObject.PLC.PlcLibrary.LookupInLibrary(instructionVersion, null);
                            string version = libElem == null ? null : libElem.Version.ToString(2);
                            // Without a display name or a found library element there is nothing
                            // to name, so the generic not-found error is used.
                            if(string.IsNullOrEmpty(identDisplayName) || string.IsNullOrEmpty(version))
                            {
                                errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E5001_LIB_ELEMENT_NOT_FOUND));
                            }
                            else
                            {
                                errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E5191_INVALID_INSTRUCTION_ODESIGNAL_VERSION,
                                    identDisplayName + " V" + version));
                            }
                        }
                        else
                        {
                            errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E5001_LIB_ELEMENT_NOT_FOUND));
                        }
                    }
                }
                else if(0 != (ident.IdentState & IdentStates.SYMBOLS_FROM_MULTIPLE_PROJECTS))
                {
                    if(ident is IInstruction)
                    {
                        string conFlictLink, conflictProject;
                        // For instructions the conflicting link and project come from the library
                        // element services, and both must be non-empty to build the version
                        // message.
                        if(((IInstructionInternal)ident).LibraryElementServices.ParentVersionConflictInfo(out conFlictLink, out conflictProject))
                        {
                            if(string.IsNullOrEmpty(conFlictLink) || string.IsNullOrEmpty(conflictProject))
                            {
                                errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E5001_LIB_ELEMENT_NOT_FOUND));
                            }
                            else
                            {
                                errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E5191_INVALID_INSTRUCTION_ODESIGNAL_VERSION,
                            conFlictLink + " " + conflictProject));
                            }   
                        }
                        else
                        {
                            errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E5001_LIB_ELEMENT_NOT_FOUND));
                        }
                    }
                    else
                    {
                        // A non-instruction ident with symbols from several projects is reported
                        // as a library element that was not found.
                        errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E5001_LIB_ELEMENT_NOT_FOUND));
                    }
                }
                else if(0 != (ident.IdentState & IdentStates.MULTIPLE_DEFINITION))
                {
                    errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4360_AMBIGUOUS_REFERENCE, identDisplayName));
                }
                else if(0 != (ident.IdentState & IdentStates.UNKNOWN_UDT))
                {
                    errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E5145_UNKNOWN_UDT_OR_FUN));
                }
                else if(0 != (ident.IdentState & IdentStates.TYPE_UNKNOWN))
                {
                    errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4342_CONSTANT_TYPE_UNKNOWN, identDisplayName));
                }
                else
                    if(0 != (ident.IdentState & IdentStates.DECL_NOT_RELEVANT))
                {
                    // Declarations that are not relevant here are reported with the same message
                    // as the final unspecific fallback.
                    errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4542_INV_MISSING_IDENT));
                }
                else if(0 != (ident.IdentState & IdentStates.INH_BY_LIB_VERSION))
                {
                    errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4196_INV_USE_OF_OPERAND, identDisplayName));
                }
                else
                {
                    // If none of the above is true, we have an unspecific syntax error
                    errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.E4542_INV_MISSING_IDENT));
                }
            }

            // On the valid path this reflects every check that cleared it; on the invalid path it
            // is false unless a block number operand was accepted.
            return result;
        }
    }
}
