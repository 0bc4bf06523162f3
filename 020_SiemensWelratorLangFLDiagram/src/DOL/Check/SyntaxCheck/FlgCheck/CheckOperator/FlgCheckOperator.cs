/*
 * Checks one operand pin of a gate in three stages that Check runs in a fixed order. The first
 * stage resolves or creates the pin's ident according to the pin's syntax-check reason and
 * computes the conversion type. The second validates the block interface and instruction found in
 * the possible-pin-types result. The third applies rules that depend on the gate type. Most work
 * is delegated to the IFlgNetCheckForCheckOperator passed in, and the forwarding members bind the
 * stored pin, parser and result to those calls. OperandInfo is shared state: the first stage sets
 * it and the second reads its IdentType and ActualUId, so the stages cannot be reordered.
 */
#region using

using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.PossiblePinTypes;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.ErrorLogger;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;

#endregion

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.FlgCheck.CheckOperator
{
    internal class FlgCheckOperator
    {
        /// <summary>
        /// Every dependency except xrefLocation is checked for null and throws
        /// ArgumentNullException. xrefLocation is stored as given and serves as the starting
        /// location in CheckBasedOnSyntaxCheckReason.
        /// </summary>
        public FlgCheckOperator(IFlgNetCheckForCheckOperator flgNetCheckForCheckOperator, IFlgCheckOperand checkPin, IParserInternal parser, CrossRefLocation xrefLocation, IPossiblePinTypesResult result)
        {
            CheckPin = checkPin ?? throw new System.ArgumentNullException(nameof(checkPin));
            Parser = parser ?? throw new System.ArgumentNullException(nameof(parser));
            XRefLocation = xrefLocation;
            Result = result ?? throw new System.ArgumentNullException(nameof(result));
            FlgNetCheckForCheckOperator = flgNetCheckForCheckOperator ?? throw new System.ArgumentNullException(nameof(flgNetCheckForCheckOperator));

        }

        private IFlgCheckOperand CheckPin { get; }
        private IParserInternal Parser { get; }
        private CrossRefLocation XRefLocation { get; }
        private IPossiblePinTypesResult Result { get; }
        private IFlgNetCheckForCheckOperator FlgNetCheckForCheckOperator { get; }
        /// <summary>
        /// Valid only during one Check call. Check resets it to null, CheckBasedOnSyntaxCheckReason
        /// assigns it, and CheckInterfaceProvidingIdents reads it.
        /// </summary>
        private OperandInfo OperandInfo { get; set; }

        #region Forwarded methods
        private INetCheckErrorLogger NetCheckErrorLogger => FlgNetCheckForCheckOperator.NetCheckErrorLogger;
        private IIdentManager IdentManager => FlgNetCheckForCheckOperator.IdentManager;
        private IBlock Parent => FlgNetCheckForCheckOperator.Parent;
        private ISyntaxCheckInternal SyntaxChecker => FlgNetCheckForCheckOperator.SyntaxChecker;
        private IIdentInfo IdentInfo => FlgNetCheckForCheckOperator.IdentInfo;
        private ICompileUnit CompileUnit => FlgNetCheckForCheckOperator.CompileUnit;

        private IIdent GetIdentStandard()
        {
            return FlgNetCheckForCheckOperator.GetIdentStandard(CheckPin);
        }
        private IIdent CreateIdentStandard(CrossRefLocation xrefLocation, TypeClass expectedType, IIdent ident)
        {
            return FlgNetCheckForCheckOperator.CreateIdentStandard(Parser, CheckPin, xrefLocation, expectedType, ident);
        }
        /// <summary>
        /// True only when no ident was resolved, an instruction exists, and both the pin text and
        /// the instruction's display equal "PID" ignoring case. In the User branch, this skips
        /// building operand info and the parameter/instance check there.
        /// </summary>
        private bool PidInstruction(IIdent ident, IInstruction instruction, string checkPinText)
        {
            return ident == null && instruction != null && string.Equals(checkPinText, "PID", System.StringComparison.InvariantCultureIgnoreCase) &&
                string.Equals(instruction.Display(), "PID", System.StringComparison.InvariantCultureIgnoreCase);
        }
        private OperandInfo GetNewOperandInfo(IIdent ident, CrossRefLocation xrefLocation)
        {
            return FlgNetCheckForCheckOperator.GetNewOperandInfo(CheckPin, ident, xrefLocation, Result);
        }
        private ConversionType CheckParameterOrInstance(CrossRefLocation xrefLocation)
        {
            return FlgNetCheckForCheckOperator.CheckParameterOrInstance(CheckPin, OperandInfo, xrefLocation, Result);
        }
        private void PrepareCheckPin(IIdent ident)
        {
            FlgNetCheckForCheckOperator.PrepareCheckPin(CheckPin, ident);
        }
        private bool CheckEnEnoPins(bool useEN, bool useENO)
        {
            return FlgNetCheckForCheckOperator.CheckEnEnoPins(Result.Instruction, useEN, useENO);
        }
        private System.IDisposable ReplaceErrorLoggerWithDummyErrorLogger()
        {
            return FlgNetCheckForCheckOperator.ReplaceErrorLoggerWithDummyErrorLogger();
        }
        /// <summary>
        /// The nested usings dispose in reverse order, on return or on exception. The parser's
        /// feedback context is restored first, and then the logger replacement is undone. Errors
        /// raised while creating the ident are therefore neither logged nor reported to the
        /// feedback context.
        /// </summary>
        private IIdent CreateIdentStandardWithoutErrorLogging(CrossRefLocation xrefLocation, TypeClass expectedType, IIdent ident)
        {
            using(ReplaceErrorLoggerWithDummyErrorLogger())
            {
                using (RemoveFeedbackContextFromParser())
                {
                    return CreateIdentStandard(xrefLocation, expectedType, ident);
                }
            }
        }
        /// <summary>
        /// The returned object restores the captured original context when disposed. Until it is
        /// disposed, the parser keeps a null FeedbackContext.
        /// </summary>
        private System.IDisposable RemoveFeedbackContextFromParser()
        {
            var parser = Parser;
            var origFeedbackContext = parser.FeedbackContext;
            parser.FeedbackContext = null;
            return OnDispose.Invoke(() => parser.FeedbackContext = origFeedbackContext);
        }
        private bool CheckSwitchPart(
            Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.IFLDSwitchGate switchGate,
            int switchUid,
            int card,
            TypeClass type,
            IDictionary<string, string> operationNameToOperation,
            bool logCriticalErrorsOnly,
            int maxOperandForJL
        )
        {
            return FlgNetCheckForCheckOperator.CheckSwitchPart(switchGate, switchUid, card, type, operationNameToOperation, logCriticalErrorsOnly, maxOperandForJL);
        }
        private bool CheckAssignmentAttempt(IFLGBoxInternal flgBoxInternal)
        {
            var typeString = flgBoxInternal.GetTypes()?.FirstOrDefault()?.Type;
            // The TryParse result is ignored. A missing or unparseable type string leaves
            // typeClass at the enum's default value, and that value is then passed to the type
            // check.
            System.Enum.TryParse(typeString, out TypeClass typeClass);

            return FlgNetCheckForCheckOperator.CheckAssignmentAttemptType(flgBoxInternal.UId, flgBoxInternal.GateName, typeClass);
        }
        /// <summary>
        /// Returns false only when the whole chain resolves: the pin's ident is a code block
        /// operand, the owning gate is a call reference with block interface info, and a type
        /// operand is found. In addition, either the 0x80000000 bit of the type operand's
        /// IdentState is set or its BlockType differs from the interface's. In that case blockName
        /// is set to the type operand's display text for the error message; otherwise the method
        /// returns true and blockName stays null.
        /// </summary>
        private bool CheckBlockTypeStillMatches(out string blockName)
        {
            blockName = null;
            var blockchanged = true;
            if (IdentManager.Get(CheckPin.RefId) is ICodeBlockOperand)
            {
                if (CheckPin.Operand.OwningGate is IFLGCallReference flgCallReference)
                {
                    var blkInfo = IdentManager.Get(flgCallReference.RefId) as Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IBlockInterfaceInfoInternal;
                    if (blkInfo != null)
                    {
                        var typeOp = IdentManager.Get(blkInfo.TypeOperandRefId) as ITypeOperand;
                        if (typeOp != null)
                        {
                            if (((long)typeOp.IdentState & 0x80000000L) != 0L ||
                                typeOp.BlockType != blkInfo.BlockType)
                            {
                                blockName = typeOp.Display();
                                blockchanged = false;
                            }
                        }
                    }
                }
            }
            return blockchanged;
        }

        /// <summary>
        /// Uses the same lookup chain as CheckBlockTypeStillMatches and returns true when any link
        /// is missing. Otherwise it copies the interface's validity onto the call reference,
        /// writing only on change. It logs any ident error from the syntax checker and returns the
        /// interface's own validity, whether or not an error was logged.
        /// </summary>
        private bool CheckBlockInterfaceValid()
        {
            if (IdentManager.Get(CheckPin.RefId) is ICodeBlockOperand)
            {
                if (CheckPin.Operand.OwningGate is IFLGCallReference flgCallReference)
                {
                    if (IdentManager.Get(flgCallReference.RefId) is IBlockInterfaceInfo blockInterfaceInfo)
                    {
                        var isValid = blockInterfaceInfo.IsValid();
                        if (isValid != flgCallReference.IsValid)
                        {
                            flgCallReference.IsValid = isValid;
                        }
                        if (!SyntaxChecker.CheckIsIdentValid(flgCallReference.UId, blockInterfaceInfo, out ErrorInfo errorInfo))
                        {
                            NetCheckErrorLogger.GenerateError(errorInfo);
                        }
                        return isValid;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// False when the owning gate is not an IFLGPolymorphicElement. In that case
        /// CheckInterfaceProvidingIdents logs the coil-only error for any instruction on such a
        /// gate.
        /// </summary>
        protected bool CheckEnEnoPins()
        {
            return CheckPin.Operand.OwningGate is IFLGPolymorphicElement polymorphicElement
                && CheckEnEnoPins(polymorphicElement.UseEN, polymorphicElement.UseENO);
        }
        #endregion Forwarded methods

        /// <summary>
        /// The conversion type stays None unless CheckParameterOrInstance runs. That happens in the
        /// User branch for non-empty, non-type-name text that is not a PID case, and in the Recheck
        /// branch when an ident exists. Any other reason only receives the fallback operand info at
        /// the end.
        /// </summary>
        private ConversionType CheckBasedOnSyntaxCheckReason()
        {
            ConversionType conversionType = ConversionType.None;
            var ident = GetIdentStandard();
            var xrefLocation = XRefLocation;
            switch (CheckPin.Reason)
            {
                case FlgSyntaxCheckReason.User:
                    {
                        if (ident == null)
                        {
                            var component = (IFLGLogicPLInternal)CheckPin.Operand.Component;
                            var text = CheckPin.Text;
                            // A null text gives false here, because null?.Length > 0 compares a
                            // null int? and yields false, so null and "" are treated alike.
                            var trimmedText = text?.Length > 0;
                            var knownType = component.IsKnownTypeName(text);
                            if (trimmedText && !knownType)
                            {
                                // Rebuilds the location under the operand's own positive UId and
                                // copies every other field. For example, a location with UId 5 and
                                // an operand with UId 9 becomes UId 9 with the same net, line and
                                // name.
                                if (CheckPin.Operand.UId > 0 && xrefLocation.UId != CheckPin.Operand.UId)
                                {
                                    xrefLocation = new CrossRefLocation()
                                    {
                                        UId = CheckPin.Operand.UId,
                                        AccessKind = xrefLocation.AccessKind,
                                        LineNo = xrefLocation.LineNo,
                                        Name = xrefLocation.Name,
                                        NetId = xrefLocation.NetId,
                                        OperationId = xrefLocation.OperationId,
                                        Hidden = xrefLocation.Hidden
                                    };
                                }
                                // A location recorded on the owning gate's ident for this compile
                                // unit and operand UId replaces the one built above.
                                if (CheckPin.Operand.RefId > 0)
                                {
                                    var identOfOwningGate = IdentManager.Get(CheckPin.Operand.RefId);
                                    if (IdentInfo.TryGetXRefLocationFromIdent(
                                        identOfOwningGate,
                                        CompileUnit.RefID,
                                        CheckPin.Operand.UId,
                                        out CrossRefLocation tmpCrossRefLocation)
                                    )
                                    {
                                        xrefLocation = tmpCrossRefLocation;
                                    }
                                }

                                ident = CreateIdentStandardWithoutErrorLogging(xrefLocation, Result.ExpectedType, ident);

                                var isPidInstruction = PidInstruction(ident, Result.Instruction, CheckPin.Text);

                                // The new ident has the instruction's name, ignoring case, but a
                                // different RefId; for example "Abc" against "ABC". The location
                                // just added to the new ident is deleted, and the instruction
                                // ident is used instead, so the reference is attached to the
                                // instruction.
                                if (ident != null && Result.Instruction != null
                                    && ident.RefId != Result.Instruction.RefId
                                    && string.Equals(ident.Display(), Result.Instruction.Display(), System.StringComparison.InvariantCultureIgnoreCase))
                                {
                                    ident.DeleteLocation(xrefLocation.NetId, xrefLocation.UId);
                                    ident = Result.Instruction;
                                }
                                else if (ident != null && Result.TypeOperand != null
                                    && CheckPin.Operand.OwningGate is IFLGCallReference
                                    && ident.RefId != Result.TypeOperand.RefId
                                    && string.Equals(ident.Display(), Result.TypeOperand.Display(), System.StringComparison.InvariantCultureIgnoreCase))
                                {
                                    ident.DeleteLocation(xrefLocation.NetId, xrefLocation.UId);
                                    ident = Result.TypeOperand;
                                }

                                if (!isPidInstruction)
                                {
                                    OperandInfo = GetNewOperandInfo(ident, xrefLocation);
                                    conversionType = CheckParameterOrInstance(xrefLocation);
                                }
                            }
                            else
                            {
                                // Reached when the text is empty or is a known type name. A
                                // dynamic box whose operand has a negative UId takes its ident
                                // from the box's RefId.
                                if (CheckPin.Operand.UId < 0
                                    && CheckPin.Operand.OwningGate is IFLGDynamicBox dynamicBox)
                                {
                                    ident = IdentManager.Get(dynamicBox.RefId);
                                }
                                // With still no ident, the operand's absolute address is copied to
                                // the pin.
                                if (ident == null && !string.IsNullOrEmpty(CheckPin.Operand.Absolute))
                                {
                                    CheckPin.Absolute = CheckPin.Operand.Absolute;
                                }
                            }
                        }
                        else
                        {
                            // The ident is already resolved, so only the pin is prepared and the
                            // conversion type stays None.
                            PrepareCheckPin(ident);
                        }
                    }
                    break;
                case FlgSyntaxCheckReason.Recheck:
                    {
                        // A recheck refreshes the pin's absolute address and symbol from the
                        // operand; empty values leave the pin's current ones in place.
                        if (!string.IsNullOrEmpty(CheckPin.Operand.Absolute))
                        {
                            CheckPin.Absolute = CheckPin.Operand.Absolute;
                        }
                        if (!string.IsNullOrEmpty(CheckPin.Operand.Symbol))
                        {
                            CheckPin.Symbol = CheckPin.Operand.Symbol;
                        }
                        if (ident != null)
                        {
                            OperandInfo = GetNewOperandInfo(ident, xrefLocation);
                            conversionType = CheckParameterOrInstance(xrefLocation);
                        }
                    }
                    break;
            }
            // Covers the paths that skipped GetNewOperandInfo: PID, empty or type-name text, an
            // already resolved ident, a recheck without an ident, and any other reason.
            if (OperandInfo == null)
            {
                OperandInfo = GetNewOperandInfo(ident, xrefLocation);
            }
            return conversionType;
        }
        /// <summary>
        /// isNodeValid is three-valued: null means neither a block interface nor an instruction is
        /// present, and the dynamic box's validity is then left untouched. When both are present,
        /// the instruction checks overwrite the interface result, because that branch sets true
        /// again.
        /// </summary>
        private void CheckInterfaceProvidingIdents()
        {
            bool? isNodeValid = null;

            if (Result.BlockInterfaceInfo != null)
            {
                isNodeValid = true;

                // Only block-call ident types get the type-match and interface-validity checks;
                // any other ident type leaves the node valid.
                if (OperandInfo.IdentType == TypeClass.BLOCKCALL ||
                    OperandInfo.IdentType == TypeClass.DYNTYPEDBLOCKCALL)
                {
                    // A type mismatch is reported, and the interface validity check is skipped.
                    if (CheckBlockTypeStillMatches(out var blockName))
                    {
                        isNodeValid = CheckBlockInterfaceValid();
                    }
                    else
                    {
                        NetCheckErrorLogger.GenerateError(CheckPin.Operand.UId, BlockLogicError.NETWORK_CHECK_TYPE_NOT_MATCHING_TO_BLOCK, blockName);
                        isNodeValid = false;
                    }
                }
            }
            
            if(Result.Instruction != null)
            {
                isNodeValid = true;

                // The EN/ENO check runs only after the instruction ident passes, so at most one
                // error is logged for the instruction.
                if (!SyntaxChecker.CheckIsInstructionIdentValid(OperandInfo.ActualUId, Result.Instruction, out ErrorInfo errorInfo))
                {
                    NetCheckErrorLogger.GenerateError(errorInfo);
                    isNodeValid = false;
                }
                else if (!CheckEnEnoPins())
                {
                    NetCheckErrorLogger.GenerateError(Result.ActualUid, BlockLogicError.LAD_SPECIAL_INSTRUCTION_IS_ONLY_ALLOWED_AS_COIL,
                        Result.Instruction.Display().ToUpperInvariant());
                    isNodeValid = false;
                }

            }

            if(isNodeValid != null)
            {
                // Only a dynamic box owning the pin receives the result, and it is written only
                // when it differs.
                if (CheckPin?.Operand?.OwningGate is IFLGDynamicBox dynamicBox && dynamicBox.IsValid != isNodeValid)
                {
                    dynamicBox.IsValid = isNodeValid.Value;
                }
            }
           
        }
        /// <summary>
        /// Assignment attempts set the box's overall validity from the type check. Switch gates
        /// gather cardinality, operations, operand limit and type for CheckSwitchPart and then
        /// return. Put and get gates reject a negated first output on a variant type.
        /// </summary>
        private void CheckBasedOnGateType()
        {
            var gateType = Result.Gate.Type;

            if (gateType == Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.AssignmentAttempt)
            {
                var flgBoxInternalAA = (IFLGBoxInternal)CheckPin.Operand.OwningGate;
                //Check the whole Box conditions and overall IsValid
                flgBoxInternalAA.IsValid = CheckAssignmentAttempt(flgBoxInternalAA);
            }
            else
            {

                if (gateType == Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.SwitchGate)
                {
                    var flgBoxInternalSwitch = CheckPin.Operand.OwningGate as IFLGBoxInternal;
                    // A box with no cardinalities gives 0.
                    var card = flgBoxInternalSwitch.GetCardinalities()?.FirstOrDefault()?.Value ?? 0;
                    // No operations gives an empty dictionary. Two operations with the same name
                    // would make ToDictionary throw ArgumentException.
                    var operationNameToOperation = flgBoxInternalSwitch.GetOperations()?.ToDictionary(a => a.Name, a => a.Operation) ?? new Dictionary<string, string>();
                    // Falls back to 32 when the compile attributes are not IMDDPlusServiceCompile.
                    int maxOperandForJL = (Parent.PLC.MDD.CompileAttributes as IMDDPlusServiceCompile)?.MaxOperandForJL ?? 32;
                    var typeString = flgBoxInternalSwitch.GetTypes()?.FirstOrDefault()?.Type;
                    // A missing type is replaced by "UNKNOWN", which parses back to
                    // TypeClass.UNKNOWN.
                    if (typeString == null)
                    {
                        typeString = TypeClass.UNKNOWN.ToString();
                    }

                    // This Enum.TryParse overload is case-sensitive, so a type string that matches
                    // no member name exactly also ends up as UNKNOWN.
                    if (!System.Enum.TryParse(typeString, out TypeClass resultType))
                    {
                        resultType = TypeClass.UNKNOWN;
                    }

                    // Errors are logged at all severities, because logCriticalErrorsOnly is false.
                    // The returned result is discarded.
                    CheckSwitchPart((Result.Gate as Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.IFLDSwitchGate), Result.ActualUid, card, resultType, operationNameToOperation, false, maxOperandForJL);
                    return;
                }
                if (gateType == Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.PutGate
                    || gateType == Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.GetGate)
                {
                    var box = CheckPin.Operand.OwningGate as IFLGBoxInternal;
                    var typeStr = box.GetTypes()?.FirstOrDefault()?.Type;
                    // Only the first output pin is considered for the negation rule.
                    var pin = box.Outputs?.FirstOrDefault();
                    // Negation for variant type is not allowed
                    if (pin?.IsNegated == true &&
                        string.Equals(typeStr, "variant", System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        NetCheckErrorLogger.GenerateError(box.UId, BlockLogicError.LAD_NOT_ALLOWED_WITH_VARIANT);
                    }
                }
            }
        }

        /// <summary>
        /// Resetting OperandInfo first keeps a previous call's operand info from reaching the
        /// interface checks.
        /// </summary>
        public ConversionType Check()
        {
            OperandInfo = null;
            var conversionType = CheckBasedOnSyntaxCheckReason();
            CheckInterfaceProvidingIdents();
            CheckBasedOnGateType();

            return conversionType;
        }
    }
}
