using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame.ClassService;
using Siemens.Welrator.Editor.Xml;
using Siemens.Welrator.Hwcn;
using Siemens.Welrator.Lang.AnyOperand.Metadata.Internal.IO;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockLogic.Foundation.Interface;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.Foundation;
using Siemens.Welrator.Lang.CodeGenPlus.Impl.Exceptions;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLInternal;
using Siemens.Welrator.Lang.DataflowGraph.Foundation;
using Siemens.Welrator.Lang.DataflowGraph.Foundation.Internal;
using Siemens.Welrator.Lang.FLDiagram;
using Siemens.Welrator.Lang.FLDiagram.Internal;
using Siemens.Welrator.Lang.Hwcn;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.MC7plus.External;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Lang.Platform.Interface;
using Siemens.Welrator.Lang.Toolbox.Tia;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.GateComparers.Internal;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.GateComparers.Internal.Datatype;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic.Foundation;
using Siemens.Welrator.PlcLanguages.BlockLogic.SyntaxAnalysis;
using Siemens.Welrator.PlcLanguages.BlockLogic.SyntaxAnalysis.Internal;
using Siemens.Welrator.PlcLanguages.PLInterface;
using ErrorInfo = Siemens.Welrator.PlcLanguages.PLInterface.ErrorInfo;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// This class check syntax during editing. Because the editor languages can not provide all necessary informations
    /// at the different stadia of editing, the checks made by this class could be incomplete and can changed during the
    /// successful compilation.
    /// </summary>
    public partial class SyntaxCheck : PlcLanguages.PLInterface.ISyntaxCheck
    {
        #region Public Methods

        /// <summary>
        /// Check HW type of IIdent
        /// </summary>
        /// <param name="uid">suitable uid for text output</param>
        /// <param name="identType">PL type of IIdent</param>
        /// <param name="pinType">PL type of HW-pin</param>
        /// <param name="isAssignment">meaning of both types</param>
        /// <param name="errorInfo">error information if false is returned</param>
        /// <returns>true, no type conflict</returns>
        public bool CheckHWTypes(int uid, TypeClass identType, ISplSwType[] pinType, bool isAssignment, out ErrorInfo errorInfo)
        {
            // Null is rejected, but an empty array is allowed and gives false.
            if (pinType == null)
            {
                throw new ArgumentNullException(nameof(pinType), @"Formal side types - TypeClass[]");
            }

            errorInfo = default(ErrorInfo);

            var hwIdentType = HWOperandTypeMapping.IsHWOperandType(identType);
            bool hwTypeOKLHSandRHS = false;

            // hwTypeOKLHSandRHS is false at the start of every pass, because a true value that
            // survives the alarm test breaks out of the loop. A pin type matches if either side is
            // a HW type derived from the other.
            for (int i = 0; i < pinType.Length; i++)
            {
                var hwPinType = HWOperandTypeMapping.IsHWOperandType(pinType[i].TypeClass);
                if (hwIdentType && HWOperandTypeMapping.IsDerivedFrom(identType, pinType[i].TypeClass))
                {
                    hwTypeOKLHSandRHS = true;
                }

                if (hwPinType && HWOperandTypeMapping.IsDerivedFrom(pinType[i].TypeClass, identType))
                {
                    hwTypeOKLHSandRHS = true;
                }

                if (hwTypeOKLHSandRHS)
                {
                    // hw-specific types "alarm" have to be treated specially
                    if (HWOperandTypeMapping.IsAlarmType(identType) || HWOperandTypeMapping.IsAlarmType(pinType[i].TypeClass))
                    {
                        TypeClass identTypeAlarm = HWOperandTypeMapping.HWTypeToBaseType(identType);
                        TypeClass pinTypeAlarm = HWOperandTypeMapping.HWTypeToBaseType(pinType[i].TypeClass);

                        // Connecting an alarm type directly to its own base type is refused,
                        // unless one side is the generic NT_ALARM_TYPE.
                        if (identTypeAlarm == pinType[i].TypeClass || pinTypeAlarm == identType)
                        {
                            if (identType != TypeClass.NT_ALARM_TYPE && pinType[i].TypeClass != TypeClass.NT_ALARM_TYPE)
                            {
                                hwTypeOKLHSandRHS = false;
                            }
                        }
                    }

                    if (hwTypeOKLHSandRHS)
                    {
                        break;
                    }
                }

                // This error is overwritten pin by pin. When no pin matches, it names the last pin
                // tried.
                errorInfo = new ErrorInfo
                (
                    uid,
                    BlockLogicError.SYN_BAD_IDENT_TYPE_ON_HW_PIN,
                    identType,
                    pinType[i].Name
                );

                // neither side is a HW type
                if (!hwIdentType && !hwPinType)
                {
                    // old behavior for PLC compatibility
                    if (identType == pinType[i].TypeClass)
                    {
                        // The first pin where neither side is a HW type decides the result on its
                        // own. Later pins are never examined.
                        errorInfo = default(ErrorInfo);
                        return true;
                    }

                    return false;
                }
            }

            if (hwTypeOKLHSandRHS)
            {
                // A HW type match still fails when isAssignment is false, with a different message
                // than a type mismatch.
                if (!isAssignment)
                {
                    errorInfo = new ErrorInfo(uid, BlockLogicError.HWPIN_BAD_TYPE_MULTIPLE_XREF_MESSAGE, identType.ToString());
                    return false;
                }
                else
                {
                    errorInfo = default(ErrorInfo);
                    return true;
                }
            }

            // This is reached when no pin matched, and also for an empty pinType array. For an
            // empty array errorInfo stays default.
            return false;
        }

        /// <summary>
        /// Check the type of the ident for ALARM_x or ALARM_Dx
        /// </summary>
        /// <param name="uid">suitable uid for text output</param>
        /// <param name="ident">ident</param>
        /// <param name="pinName">pin name</param>
        /// <param name="blockType">type of target block</param>
        /// <param name="identType">type of connected ident</param>
        /// <param name="errorInfo">error information if false is returned</param>
        /// <returns>true, if connection allowed</returns>
        public bool CheckAlarmType(int uid, IIdent ident, string pinName, TypeClass blockType, TypeClass identType, out ErrorInfo errorInfo)
        {
            errorInfo = default(ErrorInfo);
	        // An ERRORSTRUCT ident passes on any FB or FC callee before the kind of ident is
	        // looked at.
	        if(identType == TypeClass.ERRORSTRUCT)
	        {
		        switch (blockType)
		        {
			        case TypeClass.F_FB:
			        case TypeClass.FB:
			        case TypeClass.F_FC:
			        case TypeClass.FC:
				        return true;
		        }
	        }

	        // A non-alarm constant must be valid as an ERRORSTRUCT constant, and CheckConstant
	        // fills errorInfo on failure. IAlarm idents skip this branch.
	        if (ident is IConstant && !(ident is IAlarm))
	        {
		        TypeClass constantType = TypeClass.ERRORSTRUCT;

		        if (!CheckConstant(uid, ((IConstant)ident).ConstantValue, constantType, out errorInfo))
		        {
			        return false;
		        }
	        }
	        else if (!(ident is IAlarm) && !(ident is IInterfaceAccess))
	        {
		        errorInfo = new ErrorInfo(uid, BlockLogicError.BAD_IDENT_TYPE_ON_FC_PARA, pinName);
		        return false;
	        }
	        else if ((ident is IInterfaceAccess) &&
		        (((IInterfaceAccess)ident).Section != Section.INPUT) && (((IInterfaceAccess)ident).Section != Section.INOUT))
	        {
		        // interface accesses are allowed only in input or inout sections
		        errorInfo = new ErrorInfo(uid, BlockLogicError.BAD_IDENT_TYPE_ON_FC_PARA, pinName);
		        return false;
	        }
	        return true;
        }

        /// <summary>
        /// Checks if ident is an alarm constant, not ALARM_x nor ALARM_D is an error
        /// </summary>
        /// <param name="uid">suitable uid for text output</param>
        /// <param name="ident">ident</param>
        /// <param name="identType">type of connected ident</param>
        /// <param name="pinTypeArray">array of alloed pin types of HW-pin</param>
        /// <param name="errorInfo">error information if false is returned</param>
        /// <returns>true, if connection allowed</returns>
        public bool CheckIsAlarmIdent(int uid, IIdent ident, TypeClass identType, ISplSwType[] pinTypeArray, out ErrorInfo errorInfo)
        {
            errorInfo = default(ErrorInfo);
            // just constant ident can be checked
            if(ident != null && ident is IConstant)
	        {
                // Only constants are checked, so pinTypeArray is read only in this branch.
                // Non-constants and null always pass.
                for (int i = 0; i < pinTypeArray.Length; i++)
                {
                    if (HWOperandTypeMapping.IsAlarmType(pinTypeArray[i].TypeClass))
                    {
                        // Because of the inner NT_ALARM_TYPE test, only a specific alarm pin type
                        // rejects a constant that is not an IAlarm. The first such pin ends the
                        // check.
                        if (!(pinTypeArray[i].TypeClass == TypeClass.NT_ALARM_TYPE && identType == TypeClass.ERRORSTRUCT))
                        {
                            // Alarm type pin has to be connected with number or name (_x or _Dx)
                            if (!(ident is IAlarm)
                                && !(pinTypeArray[i].TypeClass == TypeClass.NT_ALARM_TYPE))
                            {

                                errorInfo = new ErrorInfo
							    (
								    uid,
								    BlockLogicError.HWPIN_UNKNOWN_ALARM_NUMBER_MESSAGE,
								    new object[]
									{
										ident.Display()
									}
							    );

                                return false;
                            }
                        }
                    }
                }
	        }
	        return true;
        }

        /// <summary>
        /// Checks access in INPUT, OUTPUT, IN_OUT and STAT section of FC and FBs that types and access of idents are fitting, error or warnings are returned
        /// </summary>
        /// <param name="uid">suitable uid for text output</param>
        /// <param name="blockType">type of target block</param>
        /// <param name="checkTypeException">type of exception for checking, see enum ParameterCheck</param>
        /// <param name="gateException">GateException</param>
        /// <param name="isPlusTarget">flag to identify PGS-S7-1500-Target</param>
        /// <param name="isCallBox">flag to identify whether resource is call or not</param>
        /// <param name="ident">ident</param>
        /// <param name="identSection">parameter section of target block</param>
        /// <param name="identType">PL type of ident</param>
        /// <param name="isPinBoolType">flag to identfy PinType is Bool or not</param>
        /// <param name="pinDirection">direction of HW-pin</param>
        /// <param name="pinSectionName">section of connected HW-pin</param>
        /// <param name="pinFormalName">formal name of connected HW-pin</param>
        /// <param name="errorInfo">error information if false is returned</param>
        /// <param name="dataTypeConditions">List of DataTypes</param>
        /// <returns>true, if connection allowed</returns>
        public bool CheckAccessSectionAndParamTypeIsAllowed(int uid,
                                                     TypeClass blockType, CheckTypeExceptionRule checkTypeException,
                                                     GateCheckExceptionRule gateException, bool isPlusTarget, bool isCallBox,
                                                     IIdent ident, Section identSection, TypeClass identType, bool isPinBoolType,
                                                     PinDirection pinDirection, string pinSectionName, string pinFormalName, IList<DataTypeConditions> dataTypeConditions,
                                                     out ErrorInfo errorInfo)
        {
            // The caller must read errorInfo even when this returns true. Warnings are stored in
            // errorInfo with a true result, and only errors return false. A warning set in the
            // section checks can still be replaced by a type error further down.
            errorInfo = default(ErrorInfo);

            // ignore Variant checking, because it is done later by SoftwareTypeEquivalence
            if (checkTypeException == CheckTypeExceptionRule.IgnoreTypeCheckIfVariant)
            {
                return true;
            }

            // These early exits come before the null check on ident, so a null ident passes under
            // these rules.
            if (gateException == GateCheckExceptionRule.IgnoreTypeCheckIfFBForPLUSTarget)
            {
                return true;
            }

            if (dataTypeConditions != null && dataTypeConditions.Contains(DataTypeConditions.TypeTrace))
            {
                return true;
            }

            // offset references on the Move function
            if (gateException == GateCheckExceptionRule.PCDCheckIFOffsetReferenceForMoveFC 
                && identType == TypeClass.PCD_STRUCT
                && dataTypeConditions != null
                && dataTypeConditions.Contains(DataTypeConditions.OffsetReferenceType) 
                && dataTypeConditions.Contains(DataTypeConditions.ExchangeFBAndFLBoxWithMoveAssignmentCharacteristics)
                && identSection != Section.TEMP)
            {
                // The Move check uses "Move" as the message argument, not the pin's formal name.
                // TEMP idents are exempt.
                errorInfo = new ErrorInfo(uid, BlockLogicError.BAD_IDENT_TYPE_ON_FC_PARA, "Move");
                return false;
            }

            // Dereferenced accesses are accepted here, before any section or type rule is applied.
            if (IdentInfo.InDereferencedAccess(ident) > 0)
            {
                return true;
            }

            if (ident == null)
            {
                throw new ArgumentNullException(nameof(ident));
            }

            //========================================================================
            //  Data field access of type "Para"
            //========================================================================
            if ((ident as IInterfaceAccess).IsFCParaAccess())
            {
                //-----------------------------------------------------
                // section INPUT
                //-----------------------------------------------------
                if (identSection == Section.INPUT)
                {
                    // In the INPUT section, only pins of direction InIn and InOut are examined.
                    // Other directions add no message here, although the type check below still
                    // runs.
                    if (pinDirection == PinDirection.InIn || pinDirection == PinDirection.InOut)
                    {
                        if (isPlusTarget || isCallBox)
                        {
                            if (pinDirection == PinDirection.OutIn && isPinBoolType)
                            {
                                // This and the other section warnings leave the result true. Only
                                // the GetErrorMessageForSection branches reject the connection.
                                errorInfo = GetWarningMessageForSection(uid, identSection, pinDirection, ident.Display(),
                                                                        pinSectionName, pinFormalName);
                            }
                            else if ((isPlusTarget && !isCallBox) && pinDirection != PinDirection.InOut)
                            {
                                errorInfo = GetWarningMessageForSection(uid, identSection, pinDirection, ident.Display(),
                                                                        pinSectionName, pinFormalName);
                            }
                            else
                            {
                                errorInfo = GetErrorMessageForSection(uid, identSection, pinDirection, ident.Display(), pinSectionName, pinFormalName);
                                return false;
                            }
                        }
                        else
                        {
                            errorInfo = GetWarningMessageForSection(uid, identSection, pinDirection, ident.Display(), pinSectionName, pinFormalName);
                        }
                    }
                }
                else if (identSection == Section.OUTPUT || identSection == Section.CONST)
                {
                    // In the OUTPUT and CONST sections, only InOut and OutIn pins are examined.
                    if (pinDirection == PinDirection.InOut || pinDirection == PinDirection.OutIn)
                    {
                        if (isPlusTarget || isCallBox)
                        {
                            if (pinDirection == PinDirection.OutIn && isPinBoolType)
                            {
                                errorInfo = GetWarningMessageForSection(uid, identSection, pinDirection, ident.Display(),
                                                                        pinSectionName, pinFormalName);
                            }
                            else if ((isPlusTarget && !isCallBox) && pinDirection != PinDirection.InOut)
                            {
                                errorInfo = GetWarningMessageForSection(uid, identSection, pinDirection, ident.Display(),
                                                                        pinSectionName, pinFormalName);
                            }
                            else
                            {
                                errorInfo = GetErrorMessageForSection(uid, identSection, pinDirection, ident.Display(), pinSectionName, pinFormalName);
                                return false;
                            }
                        }
                        else
                        {
                            errorInfo = GetWarningMessageForSection(uid, identSection, pinDirection, ident.Display(), pinSectionName, pinFormalName);
                        }
                    }
                }

                // The type check runs after the section checks and can replace a warning set above
                // with an error.
                if ((blockType == TypeClass.F_FC) || (blockType == TypeClass.FC))
                {
                    if (!IsAllowedTypeForFCParaOnFCBlock(identType, isPlusTarget))
                    {
                        errorInfo = new ErrorInfo(uid, BlockLogicError.BAD_IDENT_TYPE_ON_FC_PARA, pinFormalName);
                        return false;
                    }
                }
                else if ((blockType == TypeClass.F_FB) || (blockType == TypeClass.FB))
                {
                    if (!IsAllowedTypeForFCParaOnFBBlock(identType, isPlusTarget))
                    {
                        errorInfo = new ErrorInfo(uid, BlockLogicError.BAD_IDENT_TYPE_ON_FC_PARA, pinFormalName);
                        return false;
                    }
                }
            }
            //========================================================================
            //  Data field access of type "ParaStat"
            //========================================================================
            else if (IdentInfo.IsParaStatAccess(ident))
            {
                //-----------------------------------------------------
                // section INPUT
                //-----------------------------------------------------
                if (identSection == Section.INPUT)
                {
                    if (pinDirection == PinDirection.InIn || pinDirection == PinDirection.InOut)
                    {
                        if (isCallBox)
                        {
                            if (isPlusTarget && pinDirection != PinDirection.InOut)
                            {
                                errorInfo = GetWarningMessageForSection(uid, identSection, pinDirection, ident.Display(),
                                                                        pinSectionName, pinFormalName);
                            }
                            else if (!isPlusTarget &&
                                     (checkTypeException == CheckTypeExceptionRule.IgnoreTypeCheckIfPointer || checkTypeException == CheckTypeExceptionRule.IgnoreTypeCheckIfStringPointer))
                            {
                                errorInfo = GetWarningMessageForSection(uid, identSection, pinDirection, ident.Display(),
                                                                        pinSectionName, pinFormalName);
                            }
                            else if (pinDirection == PinDirection.OutIn && isPinBoolType)
                            {
                                errorInfo = GetWarningMessageForSection(uid, identSection, pinDirection, ident.Display(),
                                                                        pinSectionName, pinFormalName);
                            }
                            else
                            {
                                errorInfo = GetErrorMessageForSection(uid, identSection, pinDirection, ident.Display(),
                                                                    pinSectionName, pinFormalName);
                                return false;
                            }
                        }
                        else
                        {
                            errorInfo = GetWarningMessageForSection(uid, identSection, pinDirection, ident.Display(),
                                                                          pinSectionName, pinFormalName);
                        }
                    }
                }
                else if (identSection == Section.OUTPUT || identSection == Section.CONST)
                {
                    if (pinDirection == PinDirection.InOut || pinDirection == PinDirection.OutIn)
                    {
                        if (isCallBox)
                        {
                            if (isPlusTarget && pinDirection != PinDirection.InOut)
                            {
                                // A warning is set only when IsBlockFbIdent is false. Otherwise
                                // this combination passes with no message at all.
                                if (!IsBlockFbIdent(ident))
                                {
                                    errorInfo = GetWarningMessageForSection(uid, identSection, pinDirection, ident.Display(),
                                                                            pinSectionName, pinFormalName);
                                }
                            }
                            else if (!isPlusTarget &&
                                     (checkTypeException == CheckTypeExceptionRule.IgnoreTypeCheckIfPointer || checkTypeException == CheckTypeExceptionRule.IgnoreTypeCheckIfStringPointer))
                            {
                                if (!IsBlockFbIdent(ident))
                                {
                                    errorInfo = GetWarningMessageForSection(uid, identSection, pinDirection, ident.Display(),
                                                                            pinSectionName, pinFormalName);
                                }
                            }
                            else if (pinDirection == PinDirection.OutIn && isPinBoolType)
                            {
                                if (!IsBlockFbIdent(ident))
                                {
                                    errorInfo = GetWarningMessageForSection(uid, identSection, pinDirection, ident.Display(),
                                                                            pinSectionName, pinFormalName);
                                }
                            }
                            else
                            {
                                errorInfo = GetErrorMessageForSection(uid, identSection, pinDirection, ident.Display(), pinSectionName, pinFormalName);
                                return false;
                            }
                        }
                        else
                        {
                            if (!IsBlockFbIdent(ident))
                            {
                                errorInfo = GetWarningMessageForSection(uid, identSection, pinDirection, ident.Display(),
                                                                              pinSectionName, pinFormalName);
                            }
                        }
                    }
                }

                // For FB callees, every section is checked by IsAllowedTypeForFBParam.
                if ((blockType == TypeClass.F_FB) || (blockType == TypeClass.FB))
                {
                    if (!IsAllowedTypeForFBParam(identType, identSection, isPlusTarget))
                    {
                        errorInfo = new ErrorInfo(uid, BlockLogicError.BAD_IDENT_TYPE_ON_FC_PARA, pinFormalName);
                        return false;
                    }
                }
                else if ((blockType == TypeClass.F_FC) || (blockType == TypeClass.FC))
                {
                    // For FC callees, only STATIC idents get the parameter type check.
                    if (identSection == Section.STATIC)
                    {
                        if (!IsAllowedTypeForFBParam(identType, identSection, isPlusTarget))
                        {
                            errorInfo = new ErrorInfo(uid, BlockLogicError.BAD_IDENT_TYPE_ON_FC_PARA, pinFormalName);
                            return false;
                        }
                    }
                }
            }

            //----------------------------------------------------------------------------------------------------------------
            // suppress the HW pin type messages for blocks of specific libraries
            //----------------------------------------------------------------------------------------------------------------
            if (errorInfo.BlockLogicError == BlockLogicError.HW_PIN_BAD_TYPE ||
                errorInfo.BlockLogicError == BlockLogicError.HWPIN_BAD_TYPE_MESSAGE ||
                errorInfo.BlockLogicError == BlockLogicError.HWPIN_BAD_TYPE)
            {
                // Suppression needs IECPLObject and its library info. When either is null, the
                // message is kept.
                VelvoTroLibraryInfo stdLibInfo = IECPLObject?.PlcLibraryInfo;

                if (stdLibInfo != null)
                {
                    string libGuid = stdLibInfo.TypeGuid.ToString();

                    switch (libGuid)
                    {
                        case "fc358ffa-6910-4185-bc77-a65012b825fb":
                        case "5d4cd3e7-763b-4421-bfc9-8e3e29475853":
                        case "1441c9cc-09d4-42ed-81b8-2aec4aa7f147":
                        {
                            // Only the message is cleared. The result is true on this path either
                            // way.
                            errorInfo = default(ErrorInfo);
                            break;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Checks, if part qualified access 'AT' is allowed at access point at ident Access instruction with PLC- or PGS-specific behavior.
        /// </summary>
        /// <param name="uid">uid of connected ident</param>
        /// <param name="ident">ident</param>
        /// <param name="formalName">formal name of HW pin</param>
        /// <param name="calleeBlockType">type of called block</param>
        /// <param name="errorInfo">error information if false is returned</param>
        /// <returns>returns true if part qualified access is allowed for the current conditions</returns>
        public bool CheckPartQualifiedAccess(int uid, IIdent ident, string formalName, TypeClass calleeBlockType, out ErrorInfo errorInfo)
        {
            errorInfo = default(ErrorInfo);

            // TIA target
            bool isTIATarget =
                IECPLObject.PLC.IsPlusPLC;
            // This reads IsPlusPLC from IECPLObject, so IECPLObject must be set and must implement
            // ITargetInfoProvider.
            OperandRange operandRange = IdentInfo.GetOperandRangeFromIdent(ident);

            // check for accesses to DB 0
            if( (calleeBlockType == TypeClass.F_FC ||
                    calleeBlockType == TypeClass.FC) | isTIATarget)
            {
                // DB 0 checks run for FC callees on every target, and for every callee type on a
                // TIA target.
                if(ident is ISimpleAccess)
            {
                    // Simple accesses are rejected only by operand range. A DB number is not
                    // consulted.
                    if (operandRange == OperandRange.OpDB0_Database || operandRange == OperandRange.OpDI0_Database)
                {
                    errorInfo = new ErrorInfo(uid, BlockLogicError.CANNOT_BE_ANYREF0, formalName);
                    return false;
                }
            }

                if(ident is IConstant)
                {
                    TypeClass constType = IdentInfo.TypeFromIdent(ident);
                    IInitInfo cv = ((IConstant)ident).ConstantValue;
                    if (constType == TypeClass.ANY)
                    {
                        // Bits 24 to 27 of the pointer plus one give the OperandRange value. For
                        // example, Ptr 0x03000000 yields 3 + 1 = 4.
                        OperandRange anyPtrOpRange = (OperandRange)(((cv.AnyVal.pointer_val.Ptr & 0x0F000000u) >> 24) + 1u);
                        // DB area and DB0 is the number
                        if (anyPtrOpRange == OperandRange.OpDB0_Database || anyPtrOpRange == OperandRange.OpDI0_Database)
                        {
                            // ANY constants are rejected only when both the area is DB or DI and
                            // the DB number is 0. ANY constants are checked on every target.
                            if (cv.AnyVal.pointer_val.DbNumber == 0)
                            {
                                errorInfo = new ErrorInfo(uid, BlockLogicError.CANNOT_BE_ANYREF0, formalName);
                                return false;
                            }
                        }
                    }
                    else if (constType == TypeClass.WORD && isTIATarget)
                    {
                        // WORD constants are checked only on TIA targets, with the same area bits
                        // and DB number test as ANY.
                        OperandRange wordRefAnyOpRange = (OperandRange)(((cv.PointerVal.Ptr & 0x0F000000u) >> 24) + 1u);
                        // DB area and DB0 is the number
                        if (wordRefAnyOpRange == OperandRange.OpDB0_Database || wordRefAnyOpRange == OperandRange.OpDI0_Database)
                        {
                            if (cv.PointerVal.DbNumber == 0)
                            {
                                errorInfo = new ErrorInfo(uid, BlockLogicError.CANNOT_BE_ANYREF0, formalName);
                                return false;
                            }
                        }
                    }
                    else if (constType == TypeClass.DWORD && isTIATarget)
                    {
                        // A DWORD holds no DB number, so any DWORD whose area bits name a DB or DI
                        // area is rejected on a TIA target.
                        OperandRange doubleWordRefAnyOpRange = (OperandRange)(((cv.DwordVal & 0x0F000000u) >> 24) + 1u);
                        // DB area
                        if (doubleWordRefAnyOpRange == OperandRange.OpDB0_Database || doubleWordRefAnyOpRange == OperandRange.OpDI0_Database)
                        {
                                errorInfo = new ErrorInfo(uid, BlockLogicError.CANNOT_BE_ANYREF0, formalName);
                                return false;
                        }
                    }
                } // IConstant
            }


            return true;

        }

        /// <summary>
        /// Create DB-specific alarm ident from _Dx constant.
        /// </summary>
        /// <param name="userIdent"> Old ident which was created by user call. This ident will be deleted if new ident is valid.</param>
        /// <param name="refIdOfInstanceDB"> RefId of Instance DB, need to make sure that the instnce is an FB's instance DB </param>
        /// <param name="xRefLocation"> CrossRef location need to call CreateAlarmIdent() of identfactory</param>
        /// <param name="paramName"> Current checking pin's name, use for NT types' callee edit case error checking</param>
        /// <param name="expectedType"> Allowed type for current pin </param>
        /// <returns> return the ident that is created by CreateAlarmIdent() if valid else return userIdent (BSTR has two version of _Dx)</returns>
        public IIdent CheckAlarmIdent(IIdent userIdent, int refIdOfInstanceDB, CrossRefLocation xRefLocation, string paramName, TypeClass expectedType)
        {
            // Every exit except a valid alias returns userIdent unchanged, so the caller must
            // always take the returned ident.
            if (userIdent == null)
            {
                return userIdent;
            }

            // An NT_ALARM_TYPE pin keeps the user's ident as it is.
            if(expectedType == TypeClass.NT_ALARM_TYPE)
            {
                // no alarm DB possible for alarms 
                return userIdent;
            }

            // only interessted in Constants
            if (!(userIdent is IConstant))
            {
                return userIdent;
            }

            if (IdentManager == null)
            {
                return userIdent;
            }

            // The instance must resolve to an IDBBlock. Any other ident, or none at all, keeps
            // userIdent.
            IIdent instDBBlock = IdentManager.Get(refIdOfInstanceDB);

            // make sure the dbident is a DB
            if (instDBBlock == null || !(instDBBlock is IDBBlock))
            {
                return userIdent;
            }

            // An alarm ident that is already valid is kept, and no alias is created.
            if (userIdent is IAlarm && userIdent.IsValid())
            {
                return userIdent;
            }

            // try to create the alarm ident
            IAlarm aliasAlarm = IdentManager.IdentFactory.CreateAlarmIdent(xRefLocation, 
                instDBBlock as IDBBlock, paramName);

            // The cross reference is removed from userIdent only when the alias is valid. After
            // that, the caller must use the returned alias.
            if (aliasAlarm != null && aliasAlarm.IsValid())
            {
                // remove the xref from the original alarm
                userIdent.DeleteLocation(xRefLocation.NetId, xRefLocation.UId);
                // return the alias if db-specific alarm is valid
                return aliasAlarm;
            }

            // return the old ident
            return userIdent;
        }

        /// <summary>
        /// Checks, if indexed string accesses str[i] are valid for the given IIdent. Currently LAD/FBD only.
        /// </summary>
        /// <param name="uid">uid of connected ident</param>
        /// <param name="ident">ident</param>
        /// <param name="errorInfo">error information if false is returned</param>
        /// <returns>true if string access is valid</returns>
        public bool CheckStringCharAccess(int uid, IIdent ident, out ErrorInfo errorInfo)
        {
            return CheckStringCharAccessInternal(uid, ident, out errorInfo);
        }

        /// <summary>
        /// Check  Ident type is a FB(or FC) as a parameter, and the  target FB(or FC)  is the  plus type FB. if it is true then check fails.
        /// </summary>
        /// <param name="uid">uid of connected ident</param>
        /// <param name="ident">ident</param>
        /// <param name="errorInfo">error information if false is returned</param>
        /// <returns>true if Ident is not the FB(or FC) as a parameter to the PLus target FB</returns>
        public bool CheckFBFCAsParameter(int uid, IIdent ident, out ErrorInfo errorInfo)
        {
            // initialize error
            errorInfo = default(ErrorInfo);

            // need to check only in PLUS
            if (IECPLObject.PLC.IsPlusPLC)
            {
                // connected to ICodeBlockOperand (FB or Fc as a parameter of a called FB) -> error
                if (ident is ICodeBlockOperand && !PlusExpand.NeedsImplicitRegisterPassing(ident))
                {
                    // FB or FC operands fail only on Plus PLCs, and only when they do not need
                    // implicit register passing.
                    errorInfo = new ErrorInfo(uid, BlockLogicError.ID_FUN_AS_FB_PARAMETER);
                    return false;
                }
            }

            // connected to IGlobalAccess -> error
            if (ident is IGlobalAccess)
            {
                // Global accesses are rejected on every target.
                errorInfo = new ErrorInfo(uid, BlockLogicError.PARAMETERLIST_MISMATCH);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks, the offset '+16#1234' specified on a reference pin at an identifier of type FLD_INTERFACE_ACCESS or PASS_THROUGH_PARA
        /// refers to data memory that is addressible on a classic PLC (at max 64 KiB). Otherwise an error message is returned.
        /// </summary>
        /// <param name="uid">uid of connected ident</param>
        /// <param name="ident">ident</param>
        /// <param name="errorInfo">error information if false is returned</param>
        /// <returns>true if offset is within range</returns>
        public bool CheckOffsetOnReferencePin(int uid, IIdent ident, out ErrorInfo errorInfo)
        {
            errorInfo = default(ErrorInfo);

            // offset check for classic PLCs only
            if (IECPLObject.PLC.IsPlusPLC)
            {
                // Plus PLCs return before the null check, so a null ident passes there.
                return true;
            }

            if (ident == null)
            {
                throw new ArgumentNullException(nameof(ident));
            }

            // only reference pins can be considered here
            if (ident.Scope == OperandScope.REFERENCE && !(ident is IConstant))
            {
                // On a classic PLC, a non-constant REFERENCE ident must be an IInterfaceAccess.
                // Anything else throws NotSupportedException.
                IInterfaceAccess interfaceAccess = ident as IInterfaceAccess;

                if (interfaceAccess != null)
                {
                    // skip check for parameter that reference to symbolic memory
                    if ((interfaceAccess.IdentState & IdentStates.INDIRECT_VERIFIED) != IdentStates.INDIRECT_VERIFIED)
                    {
                        // only check for reference parameter
                        if (ParserUtilities.IsReference(interfaceAccess))
                        {
                            // RelOffset values of int.MaxValue or uint.MaxValue count as no offset
                            // and become 0. Any other value above 65535 fails; for example 0x10000
                            // (65536) has a bit above the low 16 and gives
                            // OFFSET_WILL_BE_TRUNCATED, while 0xFFFF passes.
                            uint offset = interfaceAccess.RelOffset;

                            // adapt the absolute offset
                            offset = (offset == int.MaxValue || offset == uint.MaxValue) ? 0 : offset;

                            // check for high 16 bits, which will be truncated for classic PLCs
                            if (offset > 65535)
                            {
                                errorInfo = new ErrorInfo(uid, BlockLogicError.OFFSET_WILL_BE_TRUNCATED,
                                    ident.Display());
                                return false;
                            }
                        }
                    }
                }
                else
                {
                    throw new NotSupportedException();
                }

            }

            return true;
        }
        #endregion Public Methods
    }
}
