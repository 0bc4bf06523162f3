/*
 * Runs the operand and type checks used while syntax-checking FLD nets. CheckOperand is the main
 * path: it gets the possible pin types for a reference, wraps them with pin flags in an
 * OperandInfo, and runs a fixed chain of checks, returning false at the first one that fails after
 * an error is logged. IsOperandInstanceDB, IsLineInPinOrEN and GetTemplateCardinalityOfOutPin
 * supply the flags and the output cardinality that this chain reads. CheckConvertType decides
 * whether a conversion between two types is allowed, with separate rule sets for Plus and non-Plus
 * targets. CheckTypesConstantsOnInput and CheckIdentLabel report problems through an out UId or
 * the shared NetCheckErrorLogger.
 */
using System;
using System.Linq;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.PossiblePinTypes;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.PLInterface;
using PLInterface = Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck
{
    internal partial class FldNetCheck
    {
        /// <summary>
        /// Resolves the type of the block represented by an FLD part
        /// </summary>
        /// <param name="part">The part that represents a block </param>
        /// <returns>The type of the block if the part can be resolved as block, otherwise TypeClass.UNKNOWN_TYPE</returns>
        private TypeClass ResolveBlockType(IFLDPart part)
        {
            // Instruction parts are tested before call parts, so a part that implements both
            // interfaces is resolved as an instruction.
            if (part is Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDInstructionPart)
            {
                return DetermineInstanceOnPolymorphicBox(part);
            }

            if (part is Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDCallPart)
            {
                return GetBlockType(part);
            }

            return TypeClass.UNKNOWN_TYPE;
        }

        /// <summary>
        /// Validates one reference attached to a pin of a part and returns true only if every
        /// applicable check passes. The checks run in a fixed order and each failure returns at
        /// once, so later checks assume the earlier ones succeeded.
        /// </summary>
        private bool CheckOperand(IFLDReference r, IFLDPart part, IFLDPinInstance pin, IFLDPartConnectionInternalUId fldConnectionUId)
        {
            IPossiblePinTypesResult pptRes = GetPinType(part.Gate, part, pin, fldConnectionUId, r.UId);
            // Gates with dynamic content skip the whole type-check chain; their operand is only
            // validated as a label.
            if (pptRes.GateException == Siemens.Welrator.PlcLanguages.PLInterface.GateCheckExceptionRule.DynamicContent)
            {
                if (!CheckIdentLabel(r)) return false;
            }
            else
            {
                // The OperandInfo carries the possible-type result, the identifier and the two pin
                // flags; PinName and Section are filled in only after CheckIdent succeeds.
                OperandInfo pp = new OperandInfo(pptRes, r.Ident, IsLineInPinOrEN(part, pin), IsOperandInstanceDB(part, pin), IdentInfo);
                // BOOL pins get NO_TYPECHECK added to the condition list; the Contains test keeps
                // that condition in the list at most once.
                if (pin.Type == TypeClass.BOOL_TYPE && !pptRes.DataTypeConditionsList.Contains(Siemens.Welrator.PlcLanguages.PLInterface.DataTypeConditions.NO_TYPECHECK))
                {
                    pptRes.DataTypeConditionsList.Add(Siemens.Welrator.PlcLanguages.PLInterface.DataTypeConditions.NO_TYPECHECK);
                }
                if (!CheckIdent(pp, r.DisplayName)) return false;
                // GetPinName reads the direction already stored in pp and also returns the section
                // through its out parameter.
                pp.PinName = GetPinName(part, pin, pp.PinDirection, out var sectionBo);
                pp.Section = sectionBo;
                if (!CheckTypeOfOperand(pp)) return false;
                // On Plus PLCs, simple accesses into the input or output range are rejected, and
                // an address operand is accepted only when its type is a struct or still
                // undefined.
                if (((ITargetInfoProvider)Parent).PLC.IsPlusPLC)
                {
                    if (r.Ident is ISimpleAccess && (pp.IdentRange == OperandRange.Input || pp.IdentRange == OperandRange.Output))
                    {
                        NetCheckErrorLogger.GenerateError(r.UId, BlockLogicError.PlcAccessOfTypeNotAllowed, ((ITargetInfoProvider)Parent).PLC.PlcScope);
                        return false;
                    }
                    if (r.Ident is IAddress && pp.IdentType != TypeClass.DT_STRUCT && pp.IdentType != TypeClass.UNDEFINED_TYPE)
                    {
                        NetCheckErrorLogger.GenerateError(r.UId, BlockLogicError.NotPlusAddressOfStructAllowed, r.Ident.Display());
                        return false;
                    }
                }
                // When the constant cannot be moved, the error reports ANY as the source type and
                // the operand type as the destination, with STRING shown as ANY.
                if (!CheckARefConstantCanBeMoved(pp.PossiblePinTypesResult.InIdentMove, r.Ident,
                        pp.PossiblePinTypesResult.GateException, pp.PinDirection))
                {
                    NetCheckErrorLogger.GenerateError( r.UId, BlockLogicError.TypeConversionNotImplemented, TypeClass.ANY, (pp.IdentType == TypeClass.STRING_TYPE) ? TypeClass.ANY : pp.IdentType);
                    return false;
                }
                // The fail-safe check can fail with entries that are not errors; these are logged,
                // and the method stops only when ContainsError finds a real error among them. A
                // null list is passed to the logger as null.
                if (!CheckFailSafeAccess(pp, out var errorInfoList))
                {
                    NetCheckErrorLogger.GenerateError(errorInfoList?.ToList());
                    if (ContainsError(errorInfoList))
                    {
                        return false;
                    }
                }
                if(pptRes.GateException == Siemens.Welrator.PlcLanguages.PLInterface.GateCheckExceptionRule.IECCounterAndTimer)
                {
                    if(!CheckIecCounterTimerBlock(pp))
                    {
                        return false;
                    }
                }
                // Set/reset bit-field gates are checked against the value
                // GetRefdOfInstanceSetBitField returns for this part, and the produced error is
                // logged before returning.
                if (pptRes.GateException == Siemens.Welrator.PlcLanguages.PLInterface.GateCheckExceptionRule.SetResetBitField)
                {
                  int refdOfInstanceSetBitField = this.GetRefdOfInstanceSetBitField(part);
                  if (!this.CheckSetResetBitField(pp, refdOfInstanceSetBitField, out var errorInfo))
                  {
                    this.NetCheckErrorLogger.GenerateError(errorInfo);
                    return false;
                  }
                }
                if (!CheckType(pp, false, out var CharRanges, out var conversionNeeded)) return false;
                if (!CheckPeripherie(pp)) return false;
                if (!CheckGateMovebox(pp)) return false;
                if (!CheckIsIdentArrayElementOrStructMember(pp)) return false;
                // outCard stays 1 unless the OUT pin has a non-blank Value template; a value above
                // 1 enables the multi-element DB checks below.
                int outCard = 1;
                if (GetTemplateCardinalityOfOutPin(part, out var cardinality))
                {
                    outCard = cardinality;
                }

                // For a DB operand on a DbTypeMismatch gate, global and multilevel-instance DBs
                // are accepted, and so are instance DBs when the check-type exception is
                // INSTANCE_ONLY_IN_OPTIMIZED. Other DB types fail on classic PLCs or on any pin
                // that is not OUT. For example, an instance DB without that exception on a
                // non-classic PLC at an OUT pin passes this step.
                if(pptRes.GateException==Siemens.Welrator.PlcLanguages.PLInterface.GateCheckExceptionRule.DbTypeMismatch)
                {
                    if(r.Ident is IDBBlockInternal dbBlockInternal)
                    {
                        DatablockType typeOfBlock = dbBlockInternal.TypeOfDB;
                        if (typeOfBlock!= DatablockType.Global && typeOfBlock != DatablockType.MultilevelInstance)
                        {
                            if (!(typeOfBlock == DatablockType.Instance && pp.CheckTypeException == Siemens.Welrator.PlcLanguages.PLInterface.CheckTypeExceptionRule.INSTANCE_ONLY_IN_OPTIMIZED))
                            {
                                if(((ITargetInfoProvider)Parent).PLC.IsClassicPLC || pp.PinDirection != PinDirection.OUT)
                                {
                                    // Multi-element outputs with a type that cannot be extended
                                    // report the array-type error; every other case reports the
                                    // PLC data type interface error.
                                    if (pptRes.GateException == Siemens.Welrator.PlcLanguages.PLInterface.GateCheckExceptionRule.DbTypeMismatch && outCard > 1 && IdentInfo.IsNotExtensibleType(pp.IdentType))
                                    {
                                        NetCheckErrorLogger.GenerateError(r.UId, BlockLogicError.PlcArrayInvalidTypeForBlockType);
                                    }
                                    else
                                    {
                                        NetCheckErrorLogger.GenerateError(r.UId, BlockLogicError.InvalidInterfaceForPLCDataType);
                                    }

                                    return false;
                                }
                            }
                        }
                    }                   
                }
                
                // String character accesses are checked after the DB rules, and the returned error
                // is logged before returning false.
                if (!CheckStringCharAccess(pp, out var errorInfo2))
                {
                    NetCheckErrorLogger.GenerateError(errorInfo2);
                    return false;
                }
            
                // For multi-element outputs, string characters and non-extensible operand types
                // are rejected. An INOUT block operand that is a DB with
                // INSTANCE_ONLY_IN_OPTIMIZED additionally needs every possible pin type to be
                // extensible, and the first one that is not stops the check.
                if(pptRes.GateException == Siemens.Welrator.PlcLanguages.PLInterface.GateCheckExceptionRule.DbTypeMismatch && outCard > 1)
                {
                    if (IdentInfo.CheckIsStringChar(r.Ident))
                    {
                        NetCheckErrorLogger.GenerateError(r.UId, BlockLogicError.PlcArrayElementsNotBlocks);
                        return false;
                    }
                    if (IdentInfo.IsNotExtensibleType(r.Ident, pp.IdentType))
                    {
                        NetCheckErrorLogger.GenerateError(r.UId, BlockLogicError.PlcArrayInvalidTypeForBlockType);
                        return false;
                    }
                    if (pp.IdentType ==  TypeClass.BLOCK_TYPE && pp.PinDirection == PinDirection.INOUT && r.Ident is IDBBlock && pp.CheckTypeException == Siemens.Welrator.PlcLanguages.PLInterface.CheckTypeExceptionRule.INSTANCE_ONLY_IN_OPTIMIZED)
                    {
                        for (int i = 0; i < pptRes.PossibleTypes.Length; i++){
                            if (IdentInfo.IsNotExtensibleType(pptRes.PossibleTypes[i].TypeClass)){
                                NetCheckErrorLogger.GenerateError(r.UId, BlockLogicError.PlcArrayInvalidTypeForBlockType);
                                return false;
                            }
                        }
                    }
                }

                // These final checks keep their order; the first one that returns false ends the
                // method.
                if (!CheckDBRemanenceValuesAreAllEqual(pp)) return false;
                if (!CheckGateFieldRWMember(pp)) return false;
                if (!CheckTimerAndCounterNotInGlobalAccess(pp)) return false;
                if (!CheckGateTimeOnIECTimer(pp)) return false;
                if (!CheckOffsetOnReferencePin(pp)) return false;
            }
            // Also reached after a successful label check on a dynamic-content gate.
            return true;
        }

        /// <summary>
        /// True only for IN pins, either on a call box or on a part whose family is CLASSIC_TON or
        /// CLASSIC_TOF; OUT and INOUT pins always give false.
        /// </summary>
        private static bool IsOperandInstanceDB(IFLDPart part, IFLDPinInstance pin)
        {
            bool isOperandInstanceDB = false;
            if (pin.Dir == PinDirection.IN && part.GateFacade.GateType == GateTypeInternal.CallBox)
            {
                isOperandInstanceDB = true;
            }
            else if (pin.Dir == PinDirection.IN)
            {
                FamilyType family = part.GateFacade.FamilyFacade.FamilyType;
                if (family == FamilyType.CLASSIC_TON || family == FamilyType.CLASSIC_TOF)
                {
                    isOperandInstanceDB = true;
                }
            }

            return isOperandInstanceDB;
        }

        /// <summary>
        /// True when the pin is the gate's line-in pin or is named EN; the two tests are
        /// independent, so either one is enough.
        /// </summary>
        private static bool IsLineInPinOrEN(IFLDPart part, IFLDPinInstance pin)
        {
            bool isLineInPinOrEN = false;
            IFLDPinInstance lineInPin = part.GateFacade.GetLineInPin();
            if (lineInPin != null)
            {
                // A line-in pin that has a PinNumber never counts here, even when it equals the
                // given pin.
                if (!lineInPin.UId.PinNumber.HasValue && lineInPin.Equals(pin))
                {
                    isLineInPinOrEN = true;
                }
            }
            if (pin.UId.Name == PinNames.EN)
            {
                isLineInPinOrEN = true;
            }

            return isLineInPinOrEN;
        }

        /// <summary>
        /// Returns true with the cardinality only when the OUT pin has a non-blank Value template.
        /// A null part, a missing template or a blank template name gives false with outcard 0.
        /// </summary>
        private static bool GetTemplateCardinalityOfOutPin(IFLDPart part, out int outcard)
        {
            outcard = 0;
            bool found = false;
            if (part != null)
            {
                if(part.AccessHelper.TryGetTemplateAssociatedWithMetaPin(TemplateType.Value, PinNames.OUT, out var templateOfPin))
                {
                    if (!string.IsNullOrWhiteSpace(templateOfPin))
                    {
                        outcard = part.GetCardinalityTemplateValue(templateOfPin);
                        found = true;
                    }
                }
            }            
            return found;
        }

        /// <summary>
        /// Returns true when a conversion from srcType to destType is allowed; otherwise it returns
        /// false and fills errorInfo. Equal valid types are rejected as MoveConvertMove, except on
        /// Plus targets for unsigned or integer types. For example, INT to INT passes on a Plus
        /// target, because none of the rules below matches.
        /// </summary>
        private bool CheckConvertType(int uid, TypeClass srcType, TypeClass destType, out ErrorInfo errorInfo)
        {
            bool isConvertTypeAvailable = true;
            errorInfo = default(ErrorInfo);
            if (srcType == destType && srcType != TypeClass.INVALID_TYPE)
            {
                if (!IsPlusTarget)
                {
                    errorInfo = new ErrorInfo(uid, BlockLogicError.MoveConvertMove);
                    return false;
                }

                if (!IdentInfo.IsUnsignedType(srcType) && !IdentInfo.IsIntType(srcType))
                {
                    errorInfo = new ErrorInfo(uid, BlockLogicError.MoveConvertMove);
                    return false;
                }
            }

            // On Plus targets the first matching clause rejects a pair, and any pair that matches
            // no clause is allowed. For example, CHAR to INT is rejected while DINT to SYSTEM_BYTE
            // passes.
            if (IsPlusTarget)
            {
                if (srcType == TypeClass.CHAR_TYPE && destType != TypeClass.BYTE_TYPE)
                {
                    isConvertTypeAvailable = false;
                }
                else if (srcType == TypeClass.TIME_OF_DAY_TYPE && destType != TypeClass.TOD_TYPE)
                {
                    isConvertTypeAvailable = false;
                }
                else if (destType == TypeClass.CHAR_TYPE && srcType != TypeClass.BYTE_TYPE)
                {
                    isConvertTypeAvailable = false;
                }
                else if (destType == TypeClass.TIME_OF_DAY_TYPE && srcType != TypeClass.TOD_TYPE)
                {
                    isConvertTypeAvailable = false;
                }
                else if (destType == TypeClass.SYSTEM_BYTE_TYPE && srcType != TypeClass.DINT_TYPE)
                {
                    isConvertTypeAvailable = false;
                }
                else if (destType == TypeClass.SYSTEM_INT_TYPE && srcType != TypeClass.INT_TYPE)
                {
                    isConvertTypeAvailable = false;
                }
                else if (srcType == TypeClass.SYSTEM_BYTE_TYPE && destType != TypeClass.DINT_TYPE)
                {
                    isConvertTypeAvailable = false;
                }
                else if (srcType == TypeClass.SYSTEM_INT_TYPE && destType != TypeClass.INT_TYPE)
                {
                    isConvertTypeAvailable = false;
                }
                else if (srcType == TypeClass.DATE_TYPE && (destType == TypeClass.DINT_TYPE || destType == TypeClass.INT_TYPE))
                {
                    isConvertTypeAvailable = false;
                }
                else if (destType == TypeClass.DATE_TYPE && (srcType == TypeClass.DINT_TYPE || srcType == TypeClass.INT_TYPE))
                {
                    isConvertTypeAvailable = false;
                }
                else if (srcType == TypeClass.DATE_TIME_TYPE && (destType == TypeClass.DINT_TYPE || destType == TypeClass.INT_TYPE))
                {
                    isConvertTypeAvailable = false;
                }
                else if (destType == TypeClass.DATE_TIME_TYPE && (srcType == TypeClass.DINT_TYPE || srcType == TypeClass.INT_TYPE))
                {
                    isConvertTypeAvailable = false;
                }
                else if (srcType == TypeClass.BLOCK_TYPE && destType != TypeClass.ANY_POINTER_TYPE)
                {
                    isConvertTypeAvailable = false;
                }
                else if (destType == TypeClass.BLOCK_TYPE && srcType != TypeClass.ANY_POINTER_TYPE)
                {
                    isConvertTypeAvailable = false;
                }
            }
            else
            {
                // Non-Plus targets use an allow list: BYTE to TOD or CHAR, TOD to DINT or
                // TIME_OF_DAY, CHAR to BYTE, and TIME_OF_DAY to TOD. Every other source, such as
                // INT, is rejected.
                switch (srcType)
                {
                    default:
                        isConvertTypeAvailable = false;
                        break;
                    case TypeClass.BYTE_TYPE:
                        switch (destType)
                        {
                            default:
                                isConvertTypeAvailable = false;
                                break;
                            case TypeClass.TOD_TYPE:
                            case TypeClass.CHAR_TYPE:
                                break;
                        }
                        break;
                    case TypeClass.TOD_TYPE:
                        switch (destType)
                        {
                            default:
                                isConvertTypeAvailable = false;
                                break;
                            case TypeClass.DINT_TYPE:
                            case TypeClass.TIME_OF_DAY_TYPE:
                                break;
                        }
                        break;
                    case TypeClass.CHAR_TYPE:
                        isConvertTypeAvailable = destType == TypeClass.BYTE_TYPE;
                        break;
                    case TypeClass.TIME_OF_DAY_TYPE:
                        isConvertTypeAvailable = destType == TypeClass.TOD_TYPE;
                        break;
                }
            }

            // If either type is INVALID, no conversion error is raised here; an INVALID pair on a
            // non-Plus target is rejected by the switch and then allowed again at this point.
            if (!isConvertTypeAvailable && (srcType == TypeClass.INVALID_TYPE || destType == TypeClass.INVALID_TYPE))
            {
                isConvertTypeAvailable = true;
            }

            if (!isConvertTypeAvailable)
            {
                // The conversion error names both types through EnumConverter.
                errorInfo = new ErrorInfo(uid, BlockLogicError.TypeConversionNotImplemented, EnumConverter.ToString(srcType), EnumConverter.ToString(destType));
            }

            return isConvertTypeAvailable;
        }

        /// <summary>
        /// Scans the part's connections that have a wire on an OUT pin and returns true at the
        /// first non-constant reference or the first constant that qualifies for part.SrcType. If
        /// no reference passes, it returns false with uid set to the first rejected constant's UId,
        /// or to the part's UId when no reference was found. For example, two unqualified constants
        /// give false and the first constant's UId.
        /// </summary>
        private bool CheckTypesConstantsOnInput(IFLDPart part, out int uid)
        {
            uid = 0;
            foreach (IFLDPartConnection item in part.AccessHelper.GetConnections())
            {
                IFLDReference iFLDReference = null;
                if (item.Wire != null && item.Pin.Dir == PinDirection.OUT)
                {
                    // Only the first reference on each wire is examined.
                    iFLDReference = item.Wire.AccessHelper.GetReferences().FirstOrDefault();
                }

                if (iFLDReference != null)
                {
                    IIdent ident = iFLDReference.Ident;
                    if (ident is IConstant)
                    {
                        TypeClass typeClass = part.SrcType;
                        TypeClass possibleTypeOfConstant = TypeClass.UNDEFINED_TYPE;
                        if (IdentInfo.IsTypeQualifiedConstant((IConstant)ident, typeClass, IsPlusTarget, ref possibleTypeOfConstant))
                        {
                            return true;
                        }

                        // The uid test keeps the first rejected constant's UId rather than the
                        // last.
                        if (uid == 0)
                        {
                            uid = iFLDReference.UId;
                        }

                        continue;
                    }

                    return true;
                }
            }

            if (uid == 0)
            {
                uid = part.UId;
            }

            return false;
        }

        /// <summary>
        /// Validates a label operand in three stages: a null identifier or empty display text gives
        /// the null-identifier error, text that is not a Step7Plus identifier gives
        /// NotAFieldAccess, and otherwise the general CheckIdent decides.
        /// </summary>
        private bool CheckIdentLabel(IFLDBaseReference r)
        {
            if (r.Ident == null || string.IsNullOrEmpty(r.Ident.Display()))
            {
                GenerateErrorNullIdent(r, r.UId);
                return false;
            }

            if (!ParserUtilities.IsStep7PlusIdent(r.Ident.Display()))
            {
                NetCheckErrorLogger.GenerateError(r.UId, BlockLogicError.NotAFieldAccess, r.Ident.Display());
                return false;
            }

            return CheckIdent(r.UId, r.Ident, r.Ident.Display());
        }
    }
}
