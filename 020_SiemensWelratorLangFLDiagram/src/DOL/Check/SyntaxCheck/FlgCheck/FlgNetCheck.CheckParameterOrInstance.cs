using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.PossiblePinTypes;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.FlgCheck.CheckOperator;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.LibElementSpecificSyntaxCheck;
using Siemens.Automation.Basics.Locking;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.TechnologicalService;
using System.Linq;
using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.BlockHandling.Model.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Safety.Interfaces;
using IDBBlock = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IDBBlock;
using Siemens.Automation.DomainServices.Interfaces;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.FlgCheck
{
    // IFlgNetCheck (TryGetNames with the same signature and the other checks) is built from the fuller copy in
    // ../IFlgNetCheck.cs.
#if REPEAT_OF_IFLGNETCHECK
    interface IFlgNetCheck
    {
        /// <summary>
        /// Try to get symbolic and absolute name from a ident with the given refId.
        /// </summary>
        /// <param name="supportIdentification"></param>
        /// <param name="refId"></param>
        /// <param name="symbolicName"></param>
        /// <param name="absoluteName"></param>
        /// <param name="operandFound"></param>
        /// <returns></returns>
        bool TryGetNames(IFlgIdentification supportIdentification, int refId, out string symbolicName, out string absoluteName, out bool operandFound);
    }
#endif

    /// <summary>
    /// The implementation of the syntax check for FLG editor networks. This class is resposible for the preparing
    /// the environment for the syntax check services.
    /// </summary>
    internal partial class FlgNetCheck : NetCheckBase, ISyntaxCheckForFLGPossiblePinTypes, IForPossiblePinTypeBase, IFlgNetCheck, IEquationSupport, IAutoModeTypeProvider, IFlgNetCheckForCheckOperator
    {
        /// <summary>
        /// Intializes the NetCheckErrorLogger for this NetCheck with the standard and settrees it.
        /// Then return a Disposable so its easy to use in a using block which clears again
        /// the NetCheckErrorLogger at its end.
        /// </summary>
        /// <returns></returns>
        private IDisposable SetAndResetErrorLogger()
        {
            // The logger is installed before any check runs so every GenerateError call in this
            // pass reports to a fresh FLG logger; the disposable returned below must be disposed,
            // otherwise the logger stays attached after the check.
            SetErrorLogger(GetNewErrorLoggerForFLG(), false);
            return OnDispose.Invoke(() =>
            {
                // Resetting to null detaches the logger so that errors raised outside a using
                // block are not recorded against this network.
                SetErrorLogger(null, false);
            });
        }


        /// <summary>
        /// Decides the IEC type check mode, clears the per-pass pin flags and then dispatches by
        /// gate rule and pin specifier; returns the conversion the operand needs, which stays None
        /// for ENO coils and gates without an exception rule.
        /// </summary>
        private ConversionType CheckOperand(IFlgCheckOperand checkPin, IParserInternal parser)
        {
            var conversionType = ConversionType.None;

            // None and Iec force the mode explicitly; any other value falls back to the block's
            // ISEC attribute, and if there is no parent the previous value of IecTypecheckInFLG is
            // kept.
            switch (checkPin.TypeCheckType)
            {
                case TypeCheckType.None:
                    IecTypecheckInFLG = false;
                    break;
                case TypeCheckType.Iec:
                    IecTypecheckInFLG = true;
                    break;

                default:
                    if (Parent != null)
                    {
                        IecTypecheckInFLG = Parent.GetBlockAttribute(Siemens.Welrator.PlcLanguages.PLInterface.BlockAttribute.ISEC);
                    }
                    break;
            }


            //If online deactivate type check! 
            if (Parent.PLC.IsOnline)
            {
                // The online override runs after the switch, so it wins over an explicit Iec
                // setting. Parent is dereferenced here without a null test, even though the
                // default branch above tests it.
                IecTypecheckInFLG = false;
            }

            // NewSymbol and Warning are reset on every pass so flags from an earlier check of the
            // same pin do not survive.
            checkPin.NewSymbol = false;
            checkPin.Warning = false;


            // GetPinType also yields the cross reference location that every branch below needs
            // for the label check or for building the ident.
            var result = GetPinType(checkPin, out var xrefLocation);

            // ENO coils only get the label check and are marked valid before it; no type or gate
            // rule checks run for them.
            if (checkPin.Operand.OwningGate.BaseTypeId == BaseType.EnoCoil)
            {
                checkPin.Valid = true;
                CheckIdentLabel(checkPin, xrefLocation); // nur symbol vorhanden
            }
            else if (result.GateException == GateCheckExceptionRule.None)
            {
                // Valid is set before the label check, so CheckIdentLabel can only clear it, never
                // leave a stale false from an earlier pass.
                checkPin.Valid = true;
                CheckIdentLabel(checkPin, xrefLocation); // standard labelcheck, symbol und absolute
            }
            else if (checkPin.Operand.Pin.Specifier == PinSpecifiers.Operator)
            {
                // Operator pins go to FlgCheckOperator; all other pins on gates with an exception
                // rule go through the parameter or instance path.
                conversionType = CheckOperator(checkPin, parser, xrefLocation, result);
            }
            else
            {
                conversionType = CheckParameterOrInstance(checkPin, parser, xrefLocation, result);
            }


            return conversionType;
        }


        /// <summary>
        /// Checks the operand of a FLG pin.
        /// </summary>
        /// <param name="checkPin">The check pin.</param>
        /// <param name="parser">The parser.</param>
        /// <param name="xrefLocation"></param>
        /// <param name="result"></param>
        private ConversionType CheckParameterOrInstance(IFlgCheckOperand checkPin,
                                                               IParserInternal parser,
                                                               CrossRefLocation xrefLocation, IPossiblePinTypesResult result)
        {
            // The ident found for the pin is passed to CreateIdentStandard, which may return a
            // different ident built with the parser and the expected type; only the returned one
            // is used afterwards.
            var ident = GetIdentStandard(checkPin);

            ident = CreateIdentStandard(parser, checkPin, xrefLocation, result.ExpectedType, ident);

            var operandInfo = GetNewOperandInfo(checkPin, ident, xrefLocation, result);

            return CheckParameterOrInstance(checkPin, operandInfo, xrefLocation, result);
        }

        /// <summary>
        /// Runs the ordered chain of operand checks. Each check can only clear checkPin.Valid, so a
        /// later check never revalidates a pin. Several checks are guarded by checkPin.Valid, which
        /// makes their order matter: moving a check before another changes which errors get
        /// reported. Rechecks of linked pins are queued on the valid, type-error and invalid-ident
        /// paths alike, so neighbours are reevaluated whatever the outcome here.
        /// </summary>
        private ConversionType CheckParameterOrInstance(IFlgCheckOperand checkPin, OperandInfo operandInfo,
                                                               CrossRefLocation xrefLocation, IPossiblePinTypesResult result)
        {
            var conversionType = ConversionType.None;

            //Gültige Ident-Vorlage gefunden mit dem der Ident geprüft werden kann
            if (CheckIdent(operandInfo, checkPin))
            {
                // The pin must be prepared with the ident before the type check so later checks
                // see the resolved symbol and ref id.
                PrepareCheckPin(checkPin, operandInfo.Ident);

                if (CheckTypeOfOperand(operandInfo, out conversionType))
                {
                    // The lib-element check is created once and used twice: the pre check runs
                    // before the language checks and the post check after the fail-safe check,
                    // near the end.
                    LibElementSpecificSyntaxCheckFlg libElementSpecificSyntaxCheck = GetNewLibElementSpecificSyntaxCheckFlgInstance(checkPin, operandInfo?.Ident);
                    libElementSpecificSyntaxCheck?.RunPreLangSyntaxCheck();

                    bool isBlockConstraintFollowUpCheckNecessary = false;
                    // The out flag isBlockConstraintFollowUpCheckNecessary is only set when the
                    // gate has the BlockConstraint rule; otherwise it stays false and is passed to
                    // CheckType below.
                    if (result.GateException == GateCheckExceptionRule.BlockConstraint
                     && !CheckTypeOfBlock(operandInfo, checkPin, out isBlockConstraintFollowUpCheckNecessary))
                    {
                        checkPin.Valid = false;// Block constraint is violated
                    }

                    if (operandInfo.Ident is ICodeBlockOperand)
                    {
                        // The fail-safe classifier is loaded by name at runtime; when it cannot be
                        // loaded, the authorization check is skipped and the pin is not marked
                        // invalid for that reason.
                        var classifierService =
                            WorkingContext.DlcManager.Load(@"Siemens.Welrator.Safety.Tia.FClassifier.FailsafeClassifierService") as IClassifier;
                        if (classifierService != null)
                        {
                            var block = (IBlock)((ICodeBlockOperand)operandInfo.Ident).GetBlockBL();

                            if (block != null)
                            {
                                var flgClassifierResult = classifierService.HasCallerAuthorizationToCall(Parent, block);

                                // An Unreliable result only reports an error and leaves Valid
                                // untouched, unlike the Error result below, which also invalidates
                                // the pin.
                                if (flgClassifierResult == ClassifierResult.Unreliable)
                                {
                                    NetCheckErrorLogger.GenerateError(checkPin.Operand.UId, BlockLogicError.ConnectionNotPossible_BlockFailsafeExecutionRestrictions_Unsafe);
                                }
                                else if (flgClassifierResult == ClassifierResult.Error)
                                {
                                    // The error text depends on whether the called block itself is
                                    // fail-safe; both cases invalidate the pin.
                                    if (operandInfo.Ident.FailSafe)
                                    {
                                        NetCheckErrorLogger.GenerateError(checkPin.Operand.UId,
                                              BlockLogicError.ConnectionNotPossible_BlockFailsafeExecutionRestrictions_CannotBeSupplied);
                                        checkPin.Valid = false;
                                    }
                                    else
                                    {
                                        NetCheckErrorLogger.GenerateError(checkPin.Operand.UId,
                                              BlockLogicError.ConnectionNotPossible_BlockMemoryExecutionRestrictions_CannotBeSupplied);
                                        checkPin.Valid = false;
                                    }
                                }
                            }
                        }
                    }

                    // On this PLC family, simple indirect access into Temp or Local memory is
                    // rejected, and so is an absolute address that carries a concrete data type.
                    if (Parent.PLC.IsPlusPLC)
                    {
                        if (operandInfo.Ident is ISimpleAccess
                            && (operandInfo.IdentRange == OperandRange.Temp
                                || operandInfo.IdentRange == OperandRange.Local))
                        {
                            NetCheckErrorLogger.GenerateError(checkPin.Operand.UId,
                                                              BlockLogicError.IllegalIndirectAddressInMemoryArea,
                                                              Parent.PLC.PlcScope);

                            checkPin.Valid = false;
                        }
                        else if (operandInfo.Ident is IAddress &&
                            operandInfo.IdentType != TypeClass.Void &&
                            operandInfo.IdentType != TypeClass.Unknown)
                        {
                            NetCheckErrorLogger.GenerateError(
                                checkPin.Operand.UId,
                                BlockLogicError.IllegalMemoryAddressForSymbolicRepresentationOfAbsoluteAddress,
                                operandInfo.Ident.Display());
                            checkPin.Valid = false;
                        }
                    }

                    // Runs only while the pin is still valid. A reference operand is reported with
                    // Null as its type in the error text.
                    if (checkPin.Valid && !CheckARefConstantCanBeMoved(operandInfo.PossiblePinTypesResult.InIdentMove, operandInfo.Ident, operandInfo.PossiblePinTypesResult.GateException, operandInfo.PinDirection))
                    {
                        NetCheckErrorLogger.GenerateError(checkPin.Operand.UId, BlockLogicError.MoveOperatorNotBetweenSimpleTypesValueOnly,
                            TypeClass.Null, operandInfo.IdentType == TypeClass.Reference ? TypeClass.Null : operandInfo.IdentType);

                        checkPin.Valid = false;
                    }

                    if (result.GateException == GateCheckExceptionRule.IecCounterTimerBlock)
                    {
                        if (!CheckIecCounterTimerBlock(operandInfo))
                        {
                            checkPin.Valid = false;
                        }
                    }

                    // CheckType runs regardless of Valid so its highlight and conversion are still
                    // produced; a non-None conversion from it replaces the one from
                    // CheckTypeOfOperand.
                    if (!CheckType(operandInfo, isBlockConstraintFollowUpCheckNecessary, out var highlight, out var typeCheckConversionType))
                    {
                        checkPin.Valid = false;
                    }

                    if (typeCheckConversionType != ConversionType.None)
                    {
                        conversionType = typeCheckConversionType;
                    }

                    if (highlight != null && highlight.Length > 0)
                    {
                        checkPin.Highlight = highlight;
                    }

                    if (!CheckPeripherie(operandInfo))
                    {
                        checkPin.Valid = false;
                    }


                    // For set/reset bit fields, the instance ref id is taken only when the
                    // instance operand is in state Ok; otherwise 0 is passed to
                    // CheckSetResetBitField.
                    if (checkPin.Valid && result.GateException == GateCheckExceptionRule.SetResetBitField)
                    {
                        int setRefId = 0;
                        if (checkPin.Operand.OwningGate.Instance.Operand.State == OperandState.Ok)
                        {
                            setRefId = checkPin.Operand.OwningGate.Instance.Operand.RefId;
                        }

                        if (!CheckSetResetBitField(operandInfo, setRefId, out var errorInfo1))
                        {
                            NetCheckErrorLogger.GenerateError(errorInfo1);
                            checkPin.Valid = false;
                        }


                        // An input pin that refers to a different ident than the linked output
                        // must have that output rechecked. A refIdOut of 0 means no linked operand
                        // was found.
                        if (operandInfo.PinDirection != PinDirection.Out)
                        {
                            GetRefIdUidFFromInputPins(checkPin.Operand.OwningGate.Inputs, out int refIdOut, out int uIdOut);

                            if (refIdOut != 0 && refIdOut != operandInfo.Ident.RefId)
                            {
                                checkPin.EnqueueRecheck(uIdOut, result.SupportRefId);
                            }
                        }
                    }

                    if (!CheckGateMovebox(operandInfo))
                    {
                        checkPin.Valid = false;
                    }

                    // Instance and temp-instance DBs are exempt, and so is the string DB type when
                    // the types must be equal. On classic PLCs the rule applies to every pin
                    // direction; on others only to non-output pins.
                    if (result.GateException == GateCheckExceptionRule.MOVEDepOnArrInfCheck
                        && checkPin.Valid && operandInfo.Ident is IDBBlockInternal)
                    {
                        // reference data blocks may not have arrays with unspecified bound (null)
                        var typeOfDb = ((IDBBlock)operandInfo.Ident).TypeOfDB;
                        if (typeOfDb != DatablockType.INSTANCE &&
                            typeOfDb != DatablockType.TEMP_INSTANCE &&
                            !(operandInfo.CheckTypeException == CheckTypeExceptionRule.TypesEqual && typeOfDb == DatablockType.OPNDS_ACCODR_STRING))
                        {
                            if (Parent.PLC.IsClassicPLC || operandInfo.PinDirection != PinDirection.Out)
                            {
                                // The multiplexing error is chosen instead of the array bounds
                                // error when this is a multiple-output move with a non-extensible
                                // type; either way the pin becomes invalid.
                                if (result.IsMultipleOutputMove
                                    && IdentInfo.IsNotExtensibleType(operandInfo.IdentType))
                                {
                                    NetCheckErrorLogger.GenerateError(checkPin.Operand.UId, BlockLogicError.MultiplexingOnlyForStandardTypes);
                                }
                                else
                                {
                                    NetCheckErrorLogger.GenerateError(checkPin.Operand.UId, BlockLogicError.DBArrayWithUnknownBoundaries);
                                }
                                checkPin.Valid = false;
                            }
                        }
                    }

                    if (checkPin.Valid
                        && result.IsMultipleOutputMove
                        && IdentInfo.CheckIsStringChar(operandInfo.Ident))
                    {
                        NetCheckErrorLogger.GenerateError(checkPin.Operand.UId, BlockLogicError.CAnyComp);
                        checkPin.Valid = false;
                    }


                    if (checkPin.Valid
                           && result.GateException == GateCheckExceptionRule.MOVEDepOnArrInfCheck
                           && result.IsMultipleOutputMove)
                    {
                        if (IdentInfo.IsNotExtensibleType(operandInfo.Ident, operandInfo.IdentType))
                        {
                            NetCheckErrorLogger.GenerateError(checkPin.Operand.UId, BlockLogicError.MultiplexingOnlyForStandardTypes);
                            checkPin.Valid = false;
                        }
                        else if (operandInfo.IdentType == TypeClass.Any
                                 && operandInfo.PinDirection == PinDirection.In
                                 && operandInfo.Ident is IDBBlock
                                 && operandInfo.CheckTypeException == CheckTypeExceptionRule.TypesEqual)
                        {
                            // An Any-typed DB input with equal-types rule is invalid as soon as
                            // one possible type is not extensible; the loop stops at the first
                            // such type.
                            for (int i = 0; i < result.PossibleTypes.Length; i++)
                            {
                                if (IdentInfo.IsNotExtensibleType(result.PossibleTypes[i].TypeClass))
                                {
                                    NetCheckErrorLogger.GenerateError(checkPin.Operand.UId, BlockLogicError.MultiplexingOnlyForStandardTypes);
                                    checkPin.Valid = false;
                                    break;
                                }
                            }
                        }
                    }

                    // DB remanence values must match on all pins of such a move unless the operand
                    // type is Any. The cast to IOperand assumes the ident is an operand.
                    if (checkPin.Valid
                        && result.GateException == GateCheckExceptionRule.MOVEDepOnArrInfCheck
                        && !operandInfo.PossiblePinTypesResult.DBRemanenceValuesAreAllEqual
                        && ((IOperand)operandInfo.Ident).Type.TypeClass != TypeClass.Any)
                    {
                        NetCheckErrorLogger.GenerateError(checkPin.Operand.UId, BlockLogicError.MOVEDepLessPlus);
                        checkPin.Valid = false;
                    }


                    if (checkPin.Valid)
                    {
                        if (!CheckStringCharAccess(operandInfo, out var errorInfoStringCharAccess))
                        {
                            // The highlight marks the variable index so the user sees which part
                            // of the string or char access failed.
                            checkPin.Highlight = CreateVariableIndexHighlight(operandInfo.Ident);
                            NetCheckErrorLogger.GenerateError(errorInfoStringCharAccess);
                            checkPin.Valid = false;
                        }
                    }

                    if (checkPin.Valid && !CheckIsIdentArrayElementOrStructMember(operandInfo))
                    {
                        checkPin.Valid = false;
                    }

                    if (checkPin.Valid && !CheckGateFieldRWMember(operandInfo))
                    {
                        checkPin.Valid = false;
                    }

                    if (checkPin.Valid && !CheckGateTimeOnIECTimer(operandInfo))
                        checkPin.Valid = false;


                    // The && binds tighter than ||, so this condition is three alternatives:
                    // output pins of move-like gates with linked outputs, user-edited inputs of
                    // array-dependent moves, and inputs of extensible-vector gates. A uid of 0 and
                    // the pin's own uid are skipped so a pin never queues itself.
                    if (result.RefIDsPinsOutput.Length > 0
                        && (result.GateException == GateCheckExceptionRule.MOVEBox
                          || result.GateException == GateCheckExceptionRule.MOVEDepOnArrInfCheck
                          || result.GateException == GateCheckExceptionRule.ConstantTypeDepPosChk
                          || result.GateException == GateCheckExceptionRule.ARefCompare)
                        && operandInfo.PinDirection == PinDirection.Out
                        || (result.GateException == GateCheckExceptionRule.MOVEDepOnArrInfCheck
                            && operandInfo.PinDirection == PinDirection.In && checkPin.Reason == FlgSyntaxCheckReason.User)
                        || (result.GateException == GateCheckExceptionRule.m_ePinOnlyInExtVectorCheck
                            || result.GateException == GateCheckExceptionRule.m_ePinOnlyAndInExtVectorCheck)
                        && operandInfo.PinDirection == PinDirection.In)
                    {
                        for (int i = 0; i < result.UIdsPinsOutput.Length; i++)
                        {
                            if (result.UIdsPinsOutput[i] != 0 && result.UIdsPinsOutput[i] != checkPin.Operand.UId)
                            {
                                checkPin.EnqueueRecheck(result.UIdsPinsOutput[i], result.SupportRefId);
                            }
                        }
                    }


                    if (result.RefIDsPinsOutput.Length > 0)
                    {
                        if (result.GateException == GateCheckExceptionRule.MOVEBox
                            || result.GateException == GateCheckExceptionRule.MOVEDepOnArrInfCheck)
                        {
                            if (operandInfo.PinDirection == PinDirection.In && checkPin.Reason == FlgSyntaxCheckReason.User)
                            {
                                // Only a user edit on an input queues rechecks here, and only of
                                // linked pins holding constants, because a constant's type depends
                                // on the other pins of the box.
                                for (int i = 0; i < result.RefIDsPinsOutput.Length; i++)
                                {
                                    // Constant Type must be rechecked at Move Boxes
                                    if (result.RefIDsPinsOutput[i] != 0 &&
                                        result.RefIDsPinsOutput[i] != operandInfo.Ident.RefId &&
                                        IdentManager.Get(result.RefIDsPinsOutput[i]) is IConstant)
                                    {
                                        checkPin.EnqueueRecheck(result.UIdsPinsOutput[i], result.SupportRefId);
                                    }
                                }
                            }
                        }
                    }

                    if (result.RefIDsPinsOutput.Length > 0
                        && (result.GateException == GateCheckExceptionRule.IecCounterTimerBlock)
                        && checkPin.Reason == FlgSyntaxCheckReason.User)
                    {
                        // After a user edit on an IEC counter or timer pin, every linked pin with
                        // a different ident is rechecked.
                        for (int i = 0; i < result.RefIDsPinsOutput.Length; i++)
                        {
                            if (result.RefIDsPinsOutput[i] != 0
                                && result.RefIDsPinsOutput[i] != operandInfo.Ident.RefId)
                            {
                                checkPin.EnqueueRecheck(result.UIdsPinsOutput[i], result.SupportRefId);
                            }
                        }
                    }

                    if (!CheckTimerAndCounterNotInGlobalAccess(operandInfo))
                    {
                        checkPin.Valid = false;
                    }

                    if (checkPin.Valid)
                    {
                        // Fail-safe problems may be only warnings: Valid is cleared only when the
                        // list contains an error, but every entry is logged.
                        if (!CheckFailSafeAccess(operandInfo, out ErrorInfo[] errors))
                        {
                            if (ContainsError(errors))
                            {
                                checkPin.Valid = false;
                            }

                            NetCheckErrorLogger.GenerateError(errors?.ToList());
                        }
                    }

                    libElementSpecificSyntaxCheck?.RunPostLangSyntaxCheck();

                    // The offset check runs after the post lib-element check, on still valid pins
                    // only.
                    if (checkPin.Valid && !CheckOffsetOnReferencePin(operandInfo))
                    {
                        checkPin.Valid = false;
                    }
                }
                else
                {
                    // The type check failed; the counter error is reported in addition to the type
                    // error, and the pin is always marked invalid at the end of this branch.
                    if (result.GateException == GateCheckExceptionRule.BlockConstraintCounter)
                    {
                        NetCheckErrorLogger.GenerateError(checkPin.Operand.UId, BlockLogicError.WelratorCounter,
                                                          checkPin.Text);
                    }

                    // Same recheck rule as on the valid path but without the user-edited
                    // array-move case. This loop runs over RefIDsPinsOutput but indexes
                    // UIdsPinsOutput, which assumes both arrays have the same length.
                    if (result.RefIDsPinsOutput.Length > 0
                        && (result.GateException == GateCheckExceptionRule.MOVEBox
                        || result.GateException == GateCheckExceptionRule.MOVEDepOnArrInfCheck
                        || result.GateException == GateCheckExceptionRule.ConstantTypeDepPosChk
                        || result.GateException == GateCheckExceptionRule.ARefCompare)
                        && operandInfo.PinDirection == PinDirection.Out
                        || (result.GateException == GateCheckExceptionRule.m_ePinOnlyInExtVectorCheck
                            || result.GateException == GateCheckExceptionRule.m_ePinOnlyAndInExtVectorCheck)
                        && operandInfo.PinDirection == PinDirection.In)
                    {
                        for (int i = 0; i < result.RefIDsPinsOutput.Length; i++)
                        {
                            if (result.UIdsPinsOutput[i] != 0 && result.UIdsPinsOutput[i] != checkPin.Operand.UId)
                            {
                                checkPin.EnqueueRecheck(result.UIdsPinsOutput[i], result.SupportRefId);
                            }
                        }
                    }

                    checkPin.Valid = false;
                }
            }
            else
            {
                // invalid ident

                if (operandInfo.Ident != null)
                {
                    // The ref id and symbol of an unusable ident are still stored so the pin keeps
                    // showing what was entered.
                    checkPin.RefId = operandInfo.Ident.RefId;
                    checkPin.Symbol = operandInfo.Ident.Display();
                }      
                else
                    checkPin.RefId = 0; // invalid symbol or other error

                if (result.RefIDsPinsOutput.Length > 0
                              && (result.GateException == GateCheckExceptionRule.MOVEBox
                                  || result.GateException == GateCheckExceptionRule.MOVEDepOnArrInfCheck
                                  || result.GateException == GateCheckExceptionRule.ConstantTypeDepPosChk
                                  || result.GateException == GateCheckExceptionRule.ARefCompare)
                                  && operandInfo.PinDirection == PinDirection.Out
                                  || (result.GateException == GateCheckExceptionRule.MOVEDepOnArrInfCheck
                                      && operandInfo.PinDirection == PinDirection.In && checkPin.Reason == FlgSyntaxCheckReason.User)
                                  || (result.GateException == GateCheckExceptionRule.m_ePinOnlyInExtVectorCheck
                                      || result.GateException == GateCheckExceptionRule.m_ePinOnlyAndInExtVectorCheck)
                                  && operandInfo.PinDirection == PinDirection.In)
                {
                    for (int i = 0; i < result.UIdsPinsOutput.Length; i++)
                    {
                        if (result.UIdsPinsOutput[i] != 0 && result.UIdsPinsOutput[i] != checkPin.Operand.UId)
                        {
                            checkPin.EnqueueRecheck(result.UIdsPinsOutput[i], result.SupportRefId);
                        }
                    }
                }
            }

            return conversionType;
        }


        /// <summary>
        /// Creates a <see cref="LibElementSpecificSyntaxCheckFlg"/> object for the given network check.
        /// </summary>
        /// <param name="checkPin">From this check pin we extract all names which are necessary for the syntax check.</param>
        /// <param name="operandIdent">
        /// From this operand we extract all names which are necessary for the syntax check.
        /// If its <em>null</em> we will take all information from the check pin.
        /// </param>
        /// <param name="isEmptyOperand">It should be <em>!true!</em> if the checkpin has no operand.</param>
        /// <returns></returns>
        private LibElementSpecificSyntaxCheckFlg GetNewLibElementSpecificSyntaxCheckFlgInstance(IFlgCheckOperand checkPin, IIdent operandIdent, bool isEmptyOperand = false)
        {
            return new LibElementSpecificSyntaxCheckFlg(checkPin, operandIdent,
                NetCheckErrorLogger, IdentManager,
                GetAndInitNewLibElementSpecificSyntaxCheckInstance, ResolveResultOfLibElementSpecificSyntaxCheck,
                FeedbackContext, isEmptyOperand);
        }

        /// <summary>
        /// Checks the specified  operator check pin.
        /// </summary>
        /// <param name="checkPin">The check pin.</param>
        /// <param name="parser">The parser.</param>
        /// <param name="xrefLocation"></param>
        /// <param name="result"></param>
        private ConversionType CheckOperator(IFlgCheckOperand checkPin, IParserInternal parser, CrossRefLocation xrefLocation,
                                             IPossiblePinTypesResult result)
        {
            var flgCheckOperator = new FlgCheckOperator(this, checkPin, parser, xrefLocation, result);
            return flgCheckOperator.Check();
        }

        private OperandInfo GetNewOperandInfo(IFlgCheckOperand checkPin, IIdent ident, CrossRefLocation xrefLocation, IPossiblePinTypesResult result)
        {
            var ischeck = checkPin.Operand.Pin.Specifier == PinSpecifiers.ei
                                                      && result.GateException != GateCheckExceptionRule.MethodReference;

            var operandInfo = new OperandInfo(possiblePinTypesResult: result,
                                            ident: ident,
                                            isLineInPin: ischeck,
                                            isOperandInstanceDB: IsInstanceDBAccessForFLGSyntaxCheck(xrefLocation.AccessKind),
                                            identInfo: IdentInfo)
            {
                PinName = checkPin.Operand.Pin.FormalName,
                Section = checkPin.Operand.Pin.Section
            };

            UpdateXRefLocation(checkPin, operandInfo);
            return operandInfo;
        }

        /// <summary>
        /// The xref location is only corrected for user-triggered checks on online clones, where
        /// ActualUId &gt; 0, and only when the stored locations differ from the expected one.
        /// </summary>
        private void UpdateXRefLocation(IFlgCheckOperand checkPin, OperandInfo operandInfo)
        {
            var operand = operandInfo.Ident;

            // In the offline scenario the managed stores a superficial copy of the "core" ident, which does not
            // store any xref locations.
            // It is also important that the xref data is not overwritten if we already operate online.
            // Check ActualUId: If > 0, we are operating within the UAConnector scenario, thus working with a online clone
            // (which, in case of an interface symbol passed from the block to its caller, already contains detailed xref data).
            // It's sufficient to check the actual ident reference only - the ident/connector creation step in FLGCOConnector
            // would throw the xref in any case if the in-/outside references are handles the wrong way.            
            if (operand != null && operandInfo.ActualUId > 0 && checkPin.Reason == FlgSyntaxCheckReason.User)
            {
                var expectedLocation = GetExpectedXRefLocation(operandInfo.PossiblePinTypesResult, operand);
                if (!CheckXRefLocation(operand.Locations, expectedLocation))
                {
                    // location needs to be updated
                    operand.UpdateLocation(expectedLocation);
                }
            }
        }

        /// <summary>
        /// Returns false only when the sanity check fails. It returns true even if the ref id is
        /// unknown; operandFound tells the caller whether the names were filled. Both names default
        /// to empty strings.
        /// </summary>
        bool IFlgNetCheck.TryGetNames(IFlgIdentification supportIdentification, int refId, out string symbolicName, out string absoluteName, out bool operandFound)
        {
            operandFound = false;
            absoluteName = string.Empty;
            symbolicName = string.Empty;

            if (!SanityCheck(supportIdentification))
                return false;

            // The compile unit is set for the duration of the lookup so IdentManager resolves the
            // ref id in the context of the given support identification.
            using (TemporarySetCompileUnit(supportIdentification))
            {
                var ident = IdentManager.Get(refId);
                if (ident != null)
                {
                    symbolicName = ident.Display();
                    // A type-safe global access has no absolute name; the name stays empty.
                    if (IsTypeSafeGlobalAccess(ident))
                    {
                        absoluteName = string.Empty;
                    }
                    else if (ident is IOperand)
                    {
                        var operand = ident as IOperand;
                        if (!(operand is IAddress))
                        {
                            // A null constant shows only its symbolic text; other non-address
                            // operands use their absolute display string.
                            if ((ident is IConstant) && (ident.Scope == OperandScope.NullConstant))
                            {
                                absoluteName = String.Empty;
                            }
                            else
                            {
                                absoluteName = operand.AbsDispString;
                            }
                        }
                        else if (ident is IAddress && Parent.PLC.PlcScope != PlcScope.S7_1500)
                        {
                            var storageIdent = IdentManager.Get(((IAddress)ident).WelratorStorageRefID);
                            if (storageIdent != null && storageIdent is ISimaticStorage)
                            {
                                absoluteName = ((ISimaticStorage)storageIdent).AbsDispString;
                            }
                        }
                    }

                    operandFound = true;
                }
                return true;
            }
        }
    }
}
