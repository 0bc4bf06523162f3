/*
 * Checks the operands typed into the boxes of a function-block diagram network during syntax
 * checking. It validates instance operands on block calls, including polymorphic boxes whose real
 * FB or SFB is taken from the instruction usage, and filters the candidate types a convert pin may
 * take. It builds or re-reads the ident for a pin, logs parser and check errors through
 * NetCheckErrorLogger, and moves cross-reference locations when a parsed constant replaces a
 * previous ident. The members share the check's IdentManager, IdentInfo and CompileUnit. Pin type
 * results come from FLGPossiblePinTypes before the expected cross-reference location is derived
 * from them.
 */
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.PossiblePinTypes;
using Siemens.Welrator.Lang.FLDiagram.DOL.XRefLocationExpected;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.VatService;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.FlgCheck
{
    internal partial class FlgNetCheck : NetCheckBase, ISyntaxCheckForFLGPossiblePinTypes, IForPossiblePinTypeBase, IFlgNetCheck, IEquationSupport, IAutoModeTypeProvider, CheckOperator.IFlgNetCheckForCheckOperator
    {
        /// <summary>
        /// Rejects moving a non-DB ident into a pin whose original type is ANYDB unless the ident's
        /// own type is DANY or ANYDB; pinTypeArray must have at least one element because its first
        /// name goes into the message, and result is only ever set to false so a caller's earlier
        /// failure is kept.
        /// </summary>
        private void CheckDbAnyOnMove(IIdent ident, ISplSwType[] pinTypeArray, int uid, TypeClass identType, ISplSwType originalPinType, ref bool result, out Siemens.Welrator.PlcLanguages.PLInterface.ErrorInfo errorInfo)
        {
            // The default ErrorInfo is returned whenever no error is found, so callers should test
            // result rather than errorInfo.
            errorInfo = default(Welrator.PlcLanguages.PLInterface.ErrorInfo);

            // All three conditions must hold: a DB block ident, or an ident already typed as DANY
            // or ANYDB, passes even when the pin expects ANYDB.
            if (originalPinType.TypeClass == TypeClass.ANYDBType && !(ident is IDBBlock) &&
                identType != TypeClass.DANYType && identType != TypeClass.ANYDBType)
            {
                // The error carries the first pin type name and the ident's type name for display,
                // and uid ties it to the faulty operand.
                errorInfo = new Welrator.PlcLanguages.PLInterface.ErrorInfo(uid, BlockLogicError.FLGCHERR_waz_assignment, pinTypeArray[0].Name, IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident));
                result = false;
            }
        }

        /// <summary>
        /// Compares the instance operand on a call pin with the block the box calls, returning
        /// false after logging an error when they do not match; ignoreSectionCheck is whatever
        /// CheckInstanceOnCall reports, or false on the early return.
        /// </summary>
        private bool CheckTypeOfBlock(OperandInfo operandInfo, IFlgCheckOperand checkPin, out bool ignoreSectionCheck)
        {
            // The ident is later cast to IOperand, so it must be non-null and implement IOperand
            // or the cast or the Type access throws.
            IIdent ident = operandInfo.Ident;
            bool isPlusTarget = operandInfo.PossiblePinTypesResult.IsPlusTarget;

            bool result = true;
            ignoreSectionCheck = false;

            // These defaults (VOID, -1, empty guid, empty name) are what CheckInstanceOnCall
            // receives when the box is neither a code block call nor a polymorphic box.
            TypeClass identType = TypeClass.VOID;
            int identBlockNumber = -1;
            Guid identVersionGuid = Guid.Empty;
            string identName = string.Empty;

            // The called block is found through the operator's RefId; "as" yields null both when
            // nothing is registered and when the ident is not a code block operand.
            ICodeBlockOperand codeBlockOperand = IdentManager.Get(checkPin.Operand.OwningGate.Operator.RefId) as ICodeBlockOperand;
            // Only a box with no code block operand that is a dynamic box counts as polymorphic,
            // so a resolved code block always takes precedence.
            bool isPolymorphicBox = codeBlockOperand == null && checkPin.Operand.OwningGate is IFLGDynamicBox;

            //The general method relies on information of the adapted FBD program
            //if the box is outdated in FBD then the next compile will fix that such that this method will be able to check some stuff
            if (codeBlockOperand != null)
            {
                // Block number and name come from the operand's type, while the version guid stays
                // empty for ordinary code block calls.
                identType = codeBlockOperand.Type.TypeClass;
                identBlockNumber = (int)codeBlockOperand.Type.Rid;
                identName = codeBlockOperand.Type.Name;
            }
            else if (isPolymorphicBox)
            {
                // For polymorphic boxes the called block's number, type, version and name are
                // looked up through the instruction usage at this location.
                ISplSwType[] typesForTypeCheck = DetermineInstanceOnPolymorphicBox(checkPin.Operand.OwningGate, isPlusTarget, out identBlockNumber, out identType, out identVersionGuid, out identName);

                // These three values are exactly what DetermineInstanceOnPolymorphicBox leaves
                // when it finds no code object, so a box with no resolvable implementation is
                // accepted without checks.
                if (typesForTypeCheck.Length == 0 && identBlockNumber == 0 && identType == TypeClass.VOID)
                {
                    //the default environment should not be checked -> should be deep within the library itself
                    return true;
                }
            }

            //The instance should be the same now
            TypeClass instanceType = ((IOperand)ident).Type.TypeClass;
            // The instance side is read from the ident's own type so both sides can be compared
            // field by field, for example block type, number, guid and name.
            int instanceBlockNumber = (int)((IOperand)ident).Type.Rid;
            Guid instanceVersionGuid = IdentInfo.GetVersionGuidFromIdent(ident);
            string instanceName = ((IOperand)ident).Type.Name;

            Welrator.PlcLanguages.PLInterface.ErrorInfo errorInfo;
            // The polymorphic flag and target kind are passed through so CheckInstanceOnCall can
            // apply box-specific rules; it also decides whether the later section check is
            // skipped.
            if (!SyntaxChecker.CheckInstanceOnCall(checkPin.Operand.UId, isPolymorphicBox, ident, isPlusTarget, identType, identBlockNumber, identVersionGuid, identName, instanceType, instanceBlockNumber, instanceVersionGuid, instanceName, out ignoreSectionCheck, out errorInfo))
            {
                // Only one error is logged per call, and result turns false without stopping the
                // caller.
                NetCheckErrorLogger.GenerateError(errorInfo);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Filters allTypes down to the types a convert may use against otherType, keeping
        /// allTypes' order and any duplicates; for otherType "INT", name "DestType", classic target
        /// and allTypes {INT, DINT, SINT, BCD16, DB_ANY} the result is {SINT, BCD16}, and on a
        /// non-classic target it is {INT, DINT, SINT, BCD16}.
        /// </summary>
        private string[] GetPossibleTypeForConvert(string otherType, string otherTypeName, string[] allTypes, bool isClassicTarget)
        {
            List<string> possibleTypeNames = new List<string>();

            //types should only be SIGNED or UNSIGNED
            for (int typeIdx = 0; typeIdx < allTypes.Length; typeIdx++)
            {
                string possibleType = allTypes[typeIdx];
                // A candidate equal to otherType is kept only if it is one of the listed integer
                // types; any other identical type, such as REAL against REAL, is dropped because
                // the switch has no default.
                if (possibleType.Equals(otherType, StringComparison.InvariantCultureIgnoreCase))
                {
                    //if the other types are directly connected they have to be the same
                    switch (otherType.ToUpper(System.Globalization.CultureInfo.InvariantCulture))
                    {
                        case "USINT":
                        case "UDINT":
                        case "ULINT":
                        case "UINT":
                            possibleTypeNames.Add(possibleType);
                            break;
                        case "SINT":
                        case "DINT":
                        case "LINT":
                        case "INT":
                            // On a classic target a signed integer cannot be converted to itself,
                            // while unsigned ones always can.
                            if (isClassicTarget)
                            {
                                break;
                            }
                            possibleTypeNames.Add(possibleType);
                            break;
                    }
                }
                else if (!possibleType.Equals("DB_ANY", StringComparison.InvariantCultureIgnoreCase) || otherType.Equals("UInt", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Upper-casing with the invariant culture makes every case label match
                    // regardless of how the type names are written.
                    switch (otherType.ToUpper(System.Globalization.CultureInfo.InvariantCulture))
                    {
                        case "INT":
                            if (isClassicTarget)
                            {
                                // On classic targets the DestType pin additionally rules out INT's
                                // wider neighbours DINT, so INT against DINT is excluded there but
                                // allowed on the other INT pins.
                                if (otherTypeName.ToUpper(System.Globalization.CultureInfo.InvariantCulture) == "DESTTYPE")
                                {
                                    if (possibleType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) != "BCD32" &&
                                        possibleType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) != "REAL" &&
                                        possibleType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) != "DINT" &&
                                        possibleType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) != "DWORD" &&
                                        possibleType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) != "LWORD" &&
                                        possibleType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) != "INT")
                                    {
                                        possibleTypeNames.Add(possibleType);
                                    }
                                }
                                else if (possibleType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) != "BCD32" &&
                                    possibleType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) != "REAL" &&
                                    possibleType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) != "DWORD" &&
                                    possibleType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) != "LWORD" &&
                                    possibleType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) != "INT")
                                {
                                    possibleTypeNames.Add(possibleType);
                                }
                            }
                            else
                            {
                                // Outside classic targets INT keeps REAL and INT and excludes only
                                // BCD32, DWORD and LWORD.
                                if (possibleType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) != "BCD32" &&
                                    possibleType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) != "DWORD" &&
                                    possibleType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) != "LWORD")
                                {
                                    possibleTypeNames.Add(possibleType);
                                }
                            }
                            break;
                        case "DINT":
                            if (isClassicTarget)
                            {
                                // The DINT rules mirror the INT ones, with the SrcType pin on
                                // classic targets also excluding INT, and BCD16 taking BCD32's
                                // place in every list.
                                if (otherTypeName.ToUpper(System.Globalization.CultureInfo.InvariantCulture) == "SRCTYPE")
                                {
                                    if (possibleType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) != "BCD16" &&
                                        possibleType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) != "DINT" &&
                                        possibleType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) != "DWORD" &&
                                        possibleType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) != "LWORD" &&
                                        possibleType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) != "INT")
                                    {
                                        possibleTypeNames.Add(possibleType);
                                    }
                                }
                                else if (possibleType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) != "BCD16" &&
                                    possibleType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) != "DWORD" &&
                                    possibleType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) != "LWORD" &&
                                    possibleType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) != "DINT")
                                {
                                    possibleTypeNames.Add(possibleType);
                                }
                            }
                            else
                            {
                                // Non-classic DINT also allows DINT itself, since only BCD16,
                                // DWORD and LWORD are removed.
                                if (possibleType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) != "BCD16" &&
                                    possibleType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) != "DWORD" &&
                                    possibleType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) != "LWORD")
                                {
                                    possibleTypeNames.Add(possibleType);
                                }
                            }
                            break;
                        case "CHAR":
                        case "WCHAR":
                            // Character types exclude every BCD, DWORD, LWORD and floating-point
                            // candidate, so e.g. CHAR against {INT, REAL, BYTE} keeps INT and
                            // BYTE.
                            if (possibleType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) != "BCD16" &&
                                possibleType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) != "BCD32" &&
                                possibleType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) != "DWORD" &&
                                possibleType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) != "LWORD" &&
                                possibleType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) != "REAL" &&
                                possibleType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) != "LREAL")
                            {
                                possibleTypeNames.Add(possibleType);
                            }
                            break;
                        case "REAL":
                            // REAL keeps DWORD but drops LWORD, while LREAL below keeps LWORD but
                            // drops DWORD.
                            if (possibleType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) != "BCD16" &&
                                possibleType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) != "BCD32" &&
                                possibleType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) != "LWORD" &&
                                possibleType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) != "CHAR" &&
                                possibleType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) != "WCHAR")
                            {
                                possibleTypeNames.Add(possibleType);
                            }
                            break;
                        case "LREAL":
                            if (possibleType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) != "BCD16" &&
                                possibleType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) != "BCD32" &&
                                possibleType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) != "DWORD" &&
                                possibleType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) != "CHAR" &&
                                possibleType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) != "WCHAR")
                            {
                                possibleTypeNames.Add(possibleType);
                            }
                            break;
                        default:
                            // Every other otherType, including UInt with a DB_ANY candidate,
                            // removes only the BCD types, DWORD and LWORD.
                            if (possibleType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) != "BCD16" &&
                                possibleType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) != "DWORD" &&
                                possibleType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) != "LWORD" &&
                                possibleType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) != "BCD32")
                            {
                                possibleTypeNames.Add(possibleType);
                            }
                            break;
                    }
                }
            }
            return possibleTypeNames.ToArray();
        }

        /// <summary>
        /// Computes the possible pin types for checkPin and, from that result, where its
        /// cross-reference should be recorded.
        /// </summary>
        private IPossiblePinTypesResult GetPinType(IFlgCheckOperand checkPin, out CrossRefLocation xrefLocation)
        {
            // A missing CompileUnit yields a support RefId of 0 instead of an exception.
            IPossiblePinTypesResult result = new FLGPossiblePinTypes(this).GetPinType(checkPin, CompileUnit?.RefID ?? 0);

            xrefLocation = GetExpectedXRefLocation(result);

            return result;
        }

        /// <summary>
        /// Builds an FLGXRefLocationCreator for the result's support RefId and asks it for the
        /// location; overrideOperandIdent, when given, is passed on so the location can be built
        /// for a different ident.
        /// </summary>
        private CrossRefLocation GetExpectedXRefLocation(IPossiblePinTypesResult result, IIdent overrideOperandIdent = null)
        {
            // The delegate lets the creator request symbol-path location updates for a called
            // instruction from the block logic extraction interface against this CompileUnit.
            FLGXRefLocationCreator creator = new FLGXRefLocationCreator(IdentInfo, IdentManager, result.SupportRefId, CompileUnit, delegate (IInstruction instruction, IBlockInterfaceInfo calleeblockInterfaceInfo)
            {
                return BlockLogicExtractionInterface.CreateIIdentXRefLocationUpdateForSymbolPathRequested(CompileUnit, instruction, calleeblockInterfaceInfo);
            });
            // The cast requires every result passed here to also implement
            // IPossiblePinTypesResultForFLGXRefCreator, otherwise it throws.
            return creator.GetNewXRefLocation((IPossiblePinTypesResultForFLGXRefCreator)result, overrideOperandIdent);
        }

        private ISplSwType[] DetermineInstanceOnPolymorphicBox(IFLGElement owner, bool isPlusTarget, out int blockNr, out TypeClass blockType, out Guid blockVersionGuid, out string blockName)
        {
            // Unlike GetPinType this reads CompileUnit.RefID directly, so CompileUnit must be set
            // here.
            return DetermineInstanceOnPolymorphicBox(this.IdentManager, owner, CompileUnit.RefID, isPlusTarget, out blockNr, out blockType, out blockVersionGuid, out blockName);
        }

        /// <summary>
        /// Resolves the FB or SFB behind a polymorphic box and returns the two types its instance
        /// pin may take; the out values describe the resolved block and keep their defaults (0,
        /// VOID, empty guid, empty name) when nothing is found.
        /// </summary>
        public static ISplSwType[] DetermineInstanceOnPolymorphicBox(IIdentManager identManager, IFLGElement owner, int supportRefId, bool isPlusTarget, out int blockNr, out TypeClass blockType, out Guid blockVersionGuid, out string blockName)
        {
            blockNr = 0;
            blockType = TypeClass.VOID;
            blockVersionGuid = Guid.Empty;
            blockName = string.Empty;
            IFLGDynamicBox polymorphicOwner = owner as IFLGDynamicBox;

            // The empty array is returned when the owner is not a dynamic box, its RefId is not an
            // instruction, no usage or code object exists, or the block type is neither FB nor
            // SFB.
            ISplSwType[] typeArray = new ISplSwType[0];
            if (polymorphicOwner != null)
            {
                IInstruction instruction = identManager.Get(polymorphicOwner.RefId) as IInstruction;

                if (instruction != null)
                {
                    // The usage is looked up per support RefId and box UId, so the same
                    // instruction can resolve to different implementations at different locations.
                    var usage = instruction.GetInstructionUsageForLocation(supportRefId, polymorphicOwner.UId);

                    Welrator.PlcLanguages.BlockLogic.IIECPLObject codeObject = usage?.InstructionImplementation.GetCodeBlock("Siemens.Simatic.IECPL", false);
                    if (codeObject != null)
                    {
                        // These out values are filled as soon as a code object exists, even when
                        // the switch below leaves the array empty for other block types.
                        blockNr = (int)codeObject.RId;
                        blockType = TypeSystemUtilities.BlockType2OperandType(codeObject.Blocktype, false);
                        blockVersionGuid = codeObject.PlcLibraryInfo?.VersionGuid ?? Guid.Empty;
                        blockName = codeObject.Name;

                        // Slot 0 holds the DB type (DB_ANY on plus targets, Block_DB otherwise)
                        // and slot 1 the multi-instance type built from the code object's Number
                        // rather than its RId.
                        switch (blockType)
                        {
                            case TypeClass.BlockFBType:
                                typeArray = new ISplSwType[2];
                                if (isPlusTarget)
                                {
                                    typeArray.SetValue(GetSplType(0, TypeClass.DANYType, "DB_ANY"), 0);
                                }
                                else
                                {
                                    typeArray.SetValue(GetSplType(0, TypeClass.ANYDBType, "Block_DB"), 0);
                                }
                                typeArray.SetValue(GetSplType(codeObject.Number, TypeClass.FBType, "Multi_FB"), 1);
                                break;
                            case TypeClass.BlockSFBType:
                                typeArray = new ISplSwType[2];
                                if (isPlusTarget)
                                {
                                    typeArray.SetValue(GetSplType(0, TypeClass.DANYType, "DB_ANY"), 0);
                                }
                                else
                                {
                                    typeArray.SetValue(GetSplType(0, TypeClass.ANYDBType, "Block_DB"), 0);
                                }
                                typeArray.SetValue(GetSplType(codeObject.Number, TypeClass.SFBType, "Multi_SFB"), 1);
                                break;
                        }
                    }
                }
            }
            return typeArray;
        }

        /// <summary>
        /// Returns the owner's inputs followed by its outputs in their original order; owner and
        /// both arrays must be non-null.
        /// </summary>
        public IFLGPin[] GetAllPinsFromOwner(IFLGElement owner)
        {
            List<IFLGPin> pins = new List<IFLGPin>();
            for (int idx = 0; idx < owner.Inputs.Length; idx++)
            {
                pins.Add(owner.Inputs[idx]);
            }
            for (int idx = 0; idx < owner.Outputs.Length; idx++)
            {
                pins.Add(owner.Outputs[idx]);
            }
            return pins.ToArray();
        }

        /// <summary>
        /// Reports whether the element is a dynamic box and gives its RefId, or -1 when it is not.
        /// </summary>
        public bool IsDynamicBox(IFLGElement owner, out int refId)
        {
            refId = -1;
            IFLGDynamicBox polymorphicOwner = owner as IFLGDynamicBox;

            if (polymorphicOwner != null)
            {
                refId = polymorphicOwner.RefId;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reuses the already known ident only when a pin is rechecked with a non-zero RefId;
        /// user-entered text and first checks get null so the ident is created from text instead.
        /// </summary>
        private IIdent GetIdentStandard(IFlgCheckOperand checkPin)
        {
            IIdent ident = null;
            if (checkPin != null && checkPin.RefId != 0 && checkPin.Reason == FlgSyntaxCheckReason.Recheck)
            {
                ident = IdentManager.Get(checkPin.RefId);
            }
            return ident;
        }

        /// <summary>
        /// Parses the pin text into an ident only for user input when no ident exists yet; every
        /// other call returns the given ident unchanged, and the result may be null after an error
        /// has been logged.
        /// </summary>
        private IIdent CreateIdentStandard(IParserInternal parser, IFlgCheckOperand checkPin, CrossRefLocation xrefLocation, TypeClass expectedType, IIdent ident)
        {
            if (ident == null && checkPin.Reason == FlgSyntaxCheckReason.User)
            {
                // An input string that fails the basic check stops here and null is returned,
                // since ident is null on this path.
                if (!CheckInputString(checkPin.Text, checkPin.Operand.UId))
                {
                    return ident;
                }

                string instruction = checkPin.Text;
                // A direct parse is tried first; if it fails the text is preprocessed by
                // ParseInputFLG and parsed again, and instruction then holds the preprocessed text
                // used in error messages.
                bool parsed = TryTextToParse(checkPin.Text, parser, xrefLocation, expectedType, out ident);

                if (!parsed)
                {
                    instruction = ParseInputFLG(checkPin.Text, expectedType, false, false);
                    parsed = parser.Operand(instruction, out ident, out _, xrefLocation, expectedType, true);
                }
                if (parsed && ident != null)
                {
                    // Alarm-typed pins are resolved against the owning gate's instance operand
                    // RefId, or 0 when the gate has no instance operand.
                    if (HWOperandTypeMapping.IsAlarmType(expectedType))
                    {
                        int supportRefId = 0;

                        if (checkPin.Operand.OwningGate.Instance != null && checkPin.Operand.OwningGate.Instance.Operand != null)
                        {
                            supportRefId = checkPin.Operand.OwningGate.Instance.Operand.RefId;
                        }

                        ident = SyntaxChecker.CheckAlarmIdent(ident, supportRefId, xrefLocation, checkPin.Operand.Pin.RawName, expectedType);
                    }
                }
                // Errors are handled only when both parse attempts failed with no ident and the
                // parser left a message to report.
                if (!parsed && ident == null && parser.FeedbackContext != null && parser.FeedbackContext.LastMessage != null)
                {
                    // A message already shown to the user is replaced by a generic faulty-operand
                    // error, so it is not displayed twice.
                    if (parser.FeedbackContext.LastMessage.AlreadyDisplayed)
                    {
                        NetCheckErrorLogger.GenerateError(checkPin.Operand.UId, BlockLogicError.Line_operand_faulty, instruction);
                    }
                    else
                    {
                        //copy the error message into error logger and delete selected message from context
                        //violation should have an entry if there was one
                        NetCheckErrorLogger.AddParserErrorMessage(parser.FeedbackContext.LastMessage, checkPin.Operand.UId);
                    }

                        // The parser's message number decides whether the method returns now or
                        // goes on to the constant check below; numbers without a case fall through
                        // to it.
                        switch (parser.FeedbackContext.LastMessage.MessageNumber)
                        {
                            case 4302:
                                //this is a clear error even in MC7
                                return ident;
                            case 4311:
                            case 4342:
                            case 4509:
                            case 4515:
                                //already displayed
                                if (ident == null)
                                {
                                    return ident;
                                }
                                break;
                            case 4306:
                                // In the Safety PLC scope this message does not end the check, so
                                // the text is still tried as a constant.
                                if (Parent.PLC.PlcScope != Welrator.PlcLanguages.BlockLogic.PlcScope.Safety)
                                {
                                    //not a standard error -> the check continues
                                    return ident;
                                }
                                break;
                            //this errors are not correct -> string or variable address is not a global ident -> needs to be checked in a later check
                            case 4312:
                                if (ident == null)
                                {
                                    //if the expected type is a date a tod is parsed
                                    if (expectedType == TypeClass.DATEType)
                                    {
                                        // For DATE pins the parser's message is cleared from the
                                        // logger and replaced with an operand-not-found error,
                                        // then null is returned.
                                        NetCheckErrorLogger.ClearMessageFromErrorLogger(0);
                                        NetCheckErrorLogger.GenerateError(checkPin.Operand.UId, BlockLogicError.FLGCHERR_op_not_found, instruction);
                                        return ident;
                                    }

                                    switch (expectedType)
                                    {
                                        case TypeClass.REAL:
                                        case TypeClass.LREAL:
                                            //bo global ident could be found which is correct as no such thing exist
                                            return ident;
                                        default:
                                            // Other expected types fall through so the text can
                                            // still be read as a constant of that type.
                                            if (IdentInfo.IsUnorderedType(expectedType) || expectedType == TypeClass.VOID || expectedType == TypeClass.ANYSOFTType)
                                            {
                                                return ident;
                                            }
                                            break;
                                    }
                                }
                                break;
                        }
                }

                // Constants, a missing ident and invalid stub idents are all passed to the
                // constant check, so an ident the parser produced can still be replaced by a typed
                // constant.
                if (ident == null || ident is IConstant || (!ident.IsValid() && ((long)ident.IdentState & (long)IdentStates.Stub) != 0))
                {
                    //additional syntax check on constants
                    IConstant constant = null;
                    // The VAT scanner is only loaded when the pin text needs a constant format for
                    // the expected type.
                    if (IsFormatOfConstRequired(ident, expectedType, checkPin.Text))
                    {
                        CrossRefLocation constLocation = new CrossRefLocation();
                        bool success = false;
                        // The scanner is loaded by name through the DlcManager and disposed by the
                        // using block once parsing ends, and it shares this check's IdentManager
                        // and feedback context.
                        using (IVatSyntaxCheck scanner = (IVatSyntaxCheck)WorkingContext.DlcManager.Load("PlcLanguages.BlockLogic.VatSyntaxCheck"))
                        {
                            scanner.IdentManager = IdentManager;
                            scanner.FeedbackContext = FeedbackContext;

                            Format format = GetFormat(expectedType);
                            // The scanner records its own cross-reference into the temporary
                            // constLocation, which is removed again after a successful parse.
                            success = scanner.ParseValue(checkPin.Text, format, expectedType, out constant, constLocation);
                        }
                        if (success && constant != null)
                        {
                            //when other things are connected which should be fine because user cannot influence it an const are deleted
                            if (ident != null && constant.RefId != ident.RefId)
                            {
                                IdentManager.DeleteLocation(xrefLocation, ident.RefId);
                            }

                            ident = constant;
                            ident.AddLocation(xrefLocation);
                            // The pin location is moved onto the constant before the scanner's
                            // temporary location is deleted from it, and the logger is then
                            // cleared with argument 0.
                            IdentManager.DeleteLocation(constLocation, ident.RefId);
                            NetCheckErrorLogger.ClearMessageFromErrorLogger(0);
                        }
                        else
                        {
                            //constant parsing failed -> error message remains
                            NetCheckErrorLogger.ClearMessageFromErrorLogger(1);
                        }
                    }
                }
            }
            return ident;
        }
    }
}
