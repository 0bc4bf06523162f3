/*
 * Works out the possible data types for a gate's pins, checks operands that were left empty, and
 * limits how far extensible pins may grow, for the function-diagram net check. The first
 * TryGetPossibleTypes overload asks the instruction's template parameters first and falls back to
 * fixed rules per gate name. The second overload only filters the pin's types by the MDD types.
 * Sanity checks resolve identifications and ref ids through IdentManager and compare context
 * owners with Parent. TemporarySetCompileUnit swaps the shared CompileUnit that GetParser reads,
 * and the short private helpers pass their work on to FLGSyntaxCheck or SyntaxChecker.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Globalization;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame.FastObjectServices;
using Siemens.Automation.ObjectFrame.ObjectDatabase.Enums;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.Lang.ErrorResources.MessageResources;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.LogicGateCheck;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.RuleParser;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.TypeCheckAttribute;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.VariantCompareCheckAttribute;
using Siemens.Welrator.Lang.LanguageProcessor.Exceptions;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.Lang.API.CrossReference;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.FlgCheck.Rule;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.LibElementSpecificSyntaxCheck;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.PossiblePinTypes;
using Siemens.Welrator.Lang.FLDiagram.DOLInterface.FLGraphicEditor;
using Siemens.Welrator.Lang.FLDiagram.DOLServices.API.Dol;
using Siemens.Welrator.Lang.FLDiagram.DOLServices.Common2.ConverterDelegates;
using Siemens.Welrator.Lang.FLDiagram.DOLService.BlockLogic;
using Siemens.Welrator.Lang.Block.Common.Compiler;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLInternal;
using Siemens.Welrator.Lang.CrossReference.SymbolPath.Intf;
using Siemens.Welrator.Lang.FLDiagram.DOLServices.Common2.RuleParser;
using Siemens.Welrator.Lang.Toolbox.Base;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.Config.Common;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLServices.Api;
using Siemens.Welrator.Lang.Types.DOLServices.Common;
using Siemens.Welrator.Lang.Types.DOLServices.FeedbackSupport;
using Path = System.IO.Path;
using TypeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.FlgCheck
{
    internal partial class FlgNetCheck : NetCheckBase, ISyntaxCheckForFLGPossiblePinTypes, IForPossiblePinTypeBase, IFlgNetCheck, IEquationSupport, IAutoModeTypeProvider, CheckOperator.IFlgNetCheckForCheckOperator
    {
        /// <summary>
        /// Gets possible types for declaration treatment of specific pin types
        /// </summary>
        /// <param name="gate">Gate to get possible types for</param>
        /// <param name="refId">Reference id of the instruction, used for template parameters</param>
        /// <param name="otherTypeName">Name of the template parameter of the other pin</param>
        /// <param name="otherType">Current type of the other pin</param>
        /// <param name="allTypes">All types of the pin</param>
        /// <param name="possibleTypes">The possible types, or null if not restricted</param>
        /// <returns>True everytimes</returns>
        bool IFlgNetCheck.TryGetPossibleTypes(string gate, int refId, string otherTypeName, string otherType, string[] allTypes, out string[] possibleTypes)
        {
            // Null means the pin's types are not restricted; it stays null for gates the switch
            // below does not list, and for branches that only break.
            possibleTypes = null;
            // Parent must implement ITargetInfoProvider, or the cast throws; the flag decides
            // several branches below.
            bool isClassicPLC = ((ITargetInfoProvider)Parent).PLC.IsClassicPLC;
            // allTypes is replaced by its MDD-filtered form before any branch reads it, so every
            // fallback that returns or filters allTypes works on the filtered list.
            allTypes = CheckMDDTypes(allTypes);
            // Only a positive ref id tries the template path; an ident that IdentManager cannot
            // resolve falls through to the per-gate rules.
            if (refId > 0)
            {
                var templateInstance = (IInstruction)IdentManager.Get(refId);
                if (templateInstance != null)
                {
                    // Looks for the first type-name template parameter that is not the other pin's
                    // parameter, i.e. the parameter of the pin being asked about; if none matches,
                    // the empty name is still passed on.
                    string templateTypeName = string.Empty;
                    for (int i = 0; i < templateInstance.TemplateParameterInfo.Length; ++i)
                    {
                        if (templateInstance.TemplateParameterInfo[i].Type == TemplateType.IsTypeName && !otherTypeName.Equals(templateInstance.TemplateParameterInfo[i].Name, StringComparison.InvariantCultureIgnoreCase))
                        {
                            templateTypeName = templateInstance.TemplateParameterInfo[i].Name;
                            break;
                        }
                    }
                    // The library element returns the types this parameter may take, given the
                    // other pin's parameter name and current type.
                    IList<ISplSwType> templateDataTypes = templateInstance.LibraryElementServices.GetTemplateParameterTypes(templateTypeName, otherTypeName, otherType, "Siemens.Welrator.IECPL");
                    // Only a non-empty result together with a known other type ends the method
                    // here; otherwise the per-gate switch below decides.
                    if (templateDataTypes.Count() > 0 && !otherType.Equals("???"))
                    {
                        var dataTypesList = new List<string>();
                        for (int index = 0; index < templateDataTypes.Count(); index++)
                        {
                            // Types of class Unknown are listed as the "???" text rather than by
                            // name, matching the text this method tests for on otherType.
                            if (templateDataTypes[index].TypeClass == TypeClass.Unknown)
                            {
                                dataTypesList.Add("???");
                            }
                            else
                            {
                                dataTypesList.Add(templateDataTypes[index].Name);
                            }
                        }

                        possibleTypes = dataTypesList.ToArray();
                        // For S_CONV, a CHAR source drops WSTRING and a WCHAR source drops STRING,
                        // compared without case; for example a CHAR source with template types
                        // {STRING, WSTRING, INT} gives {STRING, INT}.
                        if (string.Equals(gate, "S_CONV", StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (string.Equals(otherTypeName, "SRC_TYPE", StringComparison.InvariantCultureIgnoreCase) &&
                                string.Equals(otherType, "CHAR", StringComparison.InvariantCultureIgnoreCase))
                            {
                                possibleTypes = possibleTypes.Where(t => !string.Equals(t, "WSTRING", StringComparison.InvariantCultureIgnoreCase)).ToArray();
                            }
                            if (string.Equals(otherTypeName, "SRC_TYPE", StringComparison.InvariantCultureIgnoreCase) &&
                                string.Equals(otherType, "WCHAR", StringComparison.InvariantCultureIgnoreCase))
                            {
                                possibleTypes = possibleTypes.Where(t => !string.Equals(t, "STRING", StringComparison.InvariantCultureIgnoreCase)).ToArray();
                            }
                        }

                        // The template answer wins; the per-gate rules are skipped.
                        return true;
                    }
                }
            }
            // Gate names are compared in upper case, so "convert" and "CONVERT" take the same
            // branch.
            switch (gate.ToUpper(CultureInfo.InvariantCulture))
            {
                case "CONVERT":
                    {
                        // For CONVERT the allowed target depends only on the current type of the
                        // other pin.
                        switch (otherType.ToUpper(CultureInfo.InvariantCulture))
                        {
                            // BCD and word types map to one fixed partner type each: BCD16 to Int,
                            // BCD32 to DInt, DWORD to Real, LWORD to LReal.
                            case "BCD16":
                                possibleTypes = new[] { "Int" };
                                break;
                            case "BCD32":
                                possibleTypes = new[] { "DInt" };
                                break;
                            case "DWORD":
                                possibleTypes = new[] { "Real" };
                                break;
                            case "LWORD":
                                possibleTypes = new[] { "LReal" };
                                break;
                            // INT and DINT use the same helper call as the default branch.
                            case "INT":
                            case "DINT":
                                {
                                    possibleTypes = GetPossibleTypeForConvert(otherType, otherTypeName, allTypes, isClassicPLC);
                                    break;
                                }
                            // With the other pin untyped, every MDD-filtered type stays allowed.
                            case "???":
                                {
                                    possibleTypes = allTypes;
                                    break;
                                }
                            case "REAL":
                                {
                                    // A classic PLC allows only DInt; otherwise the helper is
                                    // called with false, which equals isClassicPLC on that path.
                                    possibleTypes = isClassicPLC ? new[] { "DInt" } : GetPossibleTypeForConvert(otherType, otherTypeName, allTypes, false);
                                    break;
                                }
                            case "DB_ANY":
                                {
                                    possibleTypes = new[] { "UInt" };
                                    break;
                                }
                            default:
                                {
                                    possibleTypes = GetPossibleTypeForConvert(otherType, otherTypeName, allTypes, isClassicPLC);
                                    break;
                                }
                        }
                        break;
                    }
                // Unlike CONVERT, EXPT compares "???" case-sensitively before switching on the
                // upper-case type.
                case "EXPT":
                    if (otherType == "???")
                    {
                        possibleTypes = allTypes;
                    }
                    else
                    {
                        switch (otherType.ToUpperInvariant())
                        {
                            // One floating-point width excludes the other: with allTypes {Real,
                            // LReal, Int} and other type LReal the result is {LReal, Int}, and
                            // with other type Real it is {Real, Int}. Any other type leaves
                            // possibleTypes null.
                            case "LREAL":
                                {
                                    var dataTypesList = new List<string>();
                                    for (int index = 0; index < allTypes.Length; index++)
                                    {
                                        if (allTypes[index].ToUpperInvariant() != "REAL")
                                        {
                                            dataTypesList.Add(allTypes[index]);
                                        }
                                    }

                                    possibleTypes = dataTypesList.ToArray();
                                    break;
                                }
                            case "REAL":
                                {
                                    {
                                        var dataTypesList = new List<string>();
                                        for (int index = 0; index < allTypes.Length; index++)
                                        {
                                            if (allTypes[index].ToUpperInvariant() != "LREAL")
                                            {
                                                dataTypesList.Add(allTypes[index]);
                                            }
                                        }

                                        possibleTypes = dataTypesList.ToArray();
                                        break;
                                    }
                                }
                            default:
                                break;
                        }
                    }
                    break;
                case "SCALE":
                case "NORMALIZE":
                    // Classic PLCs and targets with FullLRealSupport keep possibleTypes null
                    // (unrestricted); other targets get allTypes without LREAL, for example {Int,
                    // Real, LReal} becomes {Int, Real}.
                    if (isClassicPLC || FullLRealSupport)
                    {
                        break;
                    }
                    else
                    {
                        var possibleTypesList = new List<string>();
                        for (int index = 0; index < allTypes.Length; index++)
                        {
                            if (allTypes[index].ToUpperInvariant() != "LREAL")
                            {
                                possibleTypesList.Add(allTypes[index]);
                            }
                        }
                        possibleTypes = possibleTypesList.ToArray();
                        break;
                    }

            }
            // Every path that reaches here returns true; the answer is carried in possibleTypes.
            return true;
        }

        /// <summary>
        /// Filters allTypes by the MDD types when no reference is given
        /// </summary>
        /// <param name="gate">The gate name</param>
        /// <param name="refId">The referenceId</param>
        /// <param name="allTypes">All types of the pin</param>
        /// <param name="possibleTypes">The possible types</param>
        /// <returns>True everytimes</returns>
        bool IFlgNetCheck.TryGetPossibleTypes(string gate, int refId, string[] allTypes, out string[] possibleTypes)
        {
            // MDD filtering applies only when there is no ref id and the list has entries;
            // otherwise allTypes is passed through unchanged, null included.
            if (refId <= 0 && allTypes != null && allTypes.Length > 0)
            {
                possibleTypes =  CheckMDDTypes(allTypes, gate);
            }
            else
            {
                possibleTypes = allTypes;
            }
            return true;
        }

        private IMessageCell CheckEmptyOperand(IFlgCheckOperand checkOperand)
        {
            // The using statement disposes the scope object returned by SetAndResetErrorLogger
            // when the method returns.
            using (SetAndResetErrorLogger())
            {
                IMessageCell messageCell = null;
                ErrorInfo errorInfo = default(ErrorInfo);

                // A library-element-specific check exists only for some pins; its pre-check runs
                // before the required-pin test and its post-check after it, and the ?. calls skip
                // both when it is null.
                LibElementSpecificSyntaxCheckFlg libElementSpecificSyntaxCheckFlg = GetLibElementSpecificSyntaxCheckFlgForEmptyOperand(checkOperand);
                libElementSpecificSyntaxCheckFlg?.RunPreLangSyntaxCheck();

                // Only a required pin with empty text gets a message from this block; an optional
                // empty pin depends on the library-element checks alone.
                if (checkOperand.Operand.Pin.IsRequired && string.IsNullOrEmpty(checkOperand.Text))
                {
                    bool isPlusTarget = IsPlusTarget;

                    // Of the values returned here only operandTypeClass is used below; refId,
                    // operandGuid and operandInterfaceIdent are discarded.
                    DetermineInstanceOnPolymorphicBox(
                        checkOperand.Operand.OwningGate,
                        isPlusTarget,
                        out int refId, out TypeClass operandTypeClass, out Guid operandGuid,
                        out string operandInterfaceIdent);

                    // A String or WString input on a non-plus target reports
                    // PinContentNotSpecified with the pin's raw name. Output and In_out pins,
                    // other types and plus targets report perrid_146_S1V1Id00094 with the operand
                    // text instead.
                    if (!isPlusTarget &&
                        (operandTypeClass == TypeClass.String || operandTypeClass == TypeClass.WString) &&
                        checkOperand.Operand.Pin.Specifier != PinSpecifiers.Output &&
                        checkOperand.Operand.Pin.Specifier != PinSpecifiers.In_out)
                    {
                        errorInfo = new ErrorInfo(
                            checkOperand.Operand.UId,
                            BlockLogicError.PinContentNotSpecified,
                            checkOperand.Operand.Pin.RawName);
                    }
                    else
                    {
                        errorInfo = new ErrorInfo(
                            checkOperand.Operand.UId,
                            BlockLogicError.perrid_146_S1V1Id00094,
                            checkOperand.Text);
                    }

                    messageCell = GenerateSingleMessage(errorInfo, true);

                    // A message marks the operand invalid, but a warning-class message sets it
                    // valid again with Warning set, so a warning does not block the operand.
                    if (messageCell != null)
                    {
                        checkOperand.Valid = false;

                        if (messageCell.FeedbackMessageClass == MessageClass.Warning)
                        {
                            checkOperand.Warning = true;
                            checkOperand.Valid = true;
                        }
                    }
                }

                libElementSpecificSyntaxCheckFlg?.RunPostLangSyntaxCheck();

                // When no message was created here but the operand ended up invalid or warned, for
                // example by the library-element checks, the message is fetched from
                // NetCheckErrorLogger using the operand's validity.
                if (messageCell == null && (!checkOperand.Valid || checkOperand.Warning))
                {
                    messageCell = NetCheckErrorLogger.GetErrorMessage(checkOperand.Valid);
                }

                return messageCell;
            }
        }

        /// <summary>
        /// Returns null unless the owning gate is a dynamic box and the pin specifier is neither
        /// DefinableFlag nor RawNameUnknown; the instance is built with the ident standard of the
        /// operand.
        /// </summary>
        private LibElementSpecificSyntaxCheckFlg GetLibElementSpecificSyntaxCheckFlgForEmptyOperand(IFlgCheckOperand checkOperand)
        {
            LibElementSpecificSyntaxCheckFlg libElementSpecificSyntaxCheckFlg = null;

            if (IsDynamicBox(checkOperand.Operand.OwningGate, out _) &&
                checkOperand.Operand.Pin.Specifier != PinSpecifiers.DefinableFlag &&
                checkOperand.Operand.Pin.Specifier != PinSpecifiers.RawNameUnknown)
            {
                libElementSpecificSyntaxCheckFlg = GetNewLibElementSpecificSyntaxCheckFlgInstance(
                    checkOperand,
                    GetIdentStandard(checkOperand));
            }

            return libElementSpecificSyntaxCheckFlg;
        }

        /// <summary>
        /// Checks whether the cardinality of an extensible pin may change
        /// </summary>
        /// <param name="owner">The gate owning the pin</param>
        /// <param name="name">Name of the pin</param>
        /// <param name="currentValue">Current cardinality</param>
        /// <param name="newValue">Requested cardinality</param>
        /// <param name="canChange">True if possible, else false</param>
        /// <returns>False if an operand ident could not be found, else true</returns>
        bool IFlgNetCheck.TryCanChangeCardinality(IFLGElement owner, string name, int currentValue, int newValue, out bool canChange)
        {
            // no owner specified: extensible
            if (owner == null)
                canChange = true;
            else if (owner.GateName.Equals("MUX", StringComparison.InvariantCultureIgnoreCase))
            {
                // MUX and DEMUX share MAX_MUX_CARDINALITY_COUNT as their limit.
                canChange = CanChangeCardinality_WithDirectionCheck(currentValue, newValue, MAX_MUX_CARDINALITY_COUNT);
            }
            else if (owner.GateName.Equals("DEMUX", StringComparison.InvariantCultureIgnoreCase))
            {
                canChange = CanChangeCardinality_WithDirectionCheck(currentValue, newValue, MAX_MUX_CARDINALITY_COUNT);
            }
            else if (owner.GateName.Equals("JMPLIST", StringComparison.InvariantCultureIgnoreCase))
            {
                // JMPLIST and SWITCH share MaxOperandForJL as their limit.
                canChange = CanChangeCardinality_WithDirectionCheck(currentValue, newValue, MaxOperandForJL);
            }
            else if (owner.GateName.Equals("SWITCH", StringComparison.InvariantCultureIgnoreCase))
            {
                canChange = CanChangeCardinality_WithDirectionCheck(currentValue, newValue, MaxOperandForJL);
            }
            else if (owner.GateName.Equals("MOVE", StringComparison.InvariantCultureIgnoreCase))
            {
                // For MOVE, each Read or Write pin with a resolved operand is checked. A
                // non-extensible type, a string or char ident, or a ref-to access refuses any
                // unchanged or larger cardinality (currentValue <= newValue); a smaller value
                // still goes on to the limit check.
                IFLGPin[] allPins = GetAllPinsFromOwner(owner);
                canChange = true;
                if (allPins != null)
                {
                    for (int i = 0; i < allPins.Length; i++)
                    {
                        IFLGPin pin = allPins[i];

                        if ((pin.Specifier == PinSpecifiers.Read) || (pin.Specifier == PinSpecifiers.Write))
                        {
                            if ((pin.Operand != null) && (pin.Operand.RefId > 0))
                            {
                                IIdent ident = IdentManager.Get(pin.Operand.RefId);

                                // An unresolvable ident returns false at once, while canChange
                                // already holds true from the assignment above.
                                if (ident == null)
                                    return false;

                                TypeClass identTypeClass = IdentInfo.TypeFromIdentForSyntaxCheck(ident, ((ITargetInfoProvider)Parent).PLC.IsPlusPLC, GateCheckExceptionRule.Move);

                                if (IdentInfo.IsNotExtensibleType(ident, identTypeClass) || this.IdentInfo.CheckIsStringChar(ident) || this.IsRefToAccess(ident))
                                {
                                    if (currentValue <= newValue)
                                    {
                                        canChange = false;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                // Only when no pin refused the change does the general extensible-pin limit
                // decide.
                if (canChange)
                {
                    canChange = CanChangeCardinality_WithDirectionCheck(currentValue, newValue, MAX_EXTENSIBLE_PINS_COUNT);
                }
            }
            else
            {
                // Every other gate uses MAX_EXTENSIBLE_PINS_COUNT.
                canChange = CanChangeCardinality_WithDirectionCheck(currentValue, newValue, MAX_EXTENSIBLE_PINS_COUNT);
            }

            // True on every path except an unresolvable ident in the MOVE branch.
            return true;
        }

        private bool SanityCheck(IFlgIdentification supportIdentification)
        {
            // A null identification or a null DataTag throws; any other input returns a bool.
            if (supportIdentification == null)
                throw new ArgumentNullException(nameof(supportIdentification));

            if (supportIdentification.DataTag == null)
                throw new ArgumentException("supportIdentification.DataTag is not of type ICompileUnit", nameof(supportIdentification));

            // The owner is ContextIdentifier if set, otherwise the DataTag's parent; the check
            // fails only when such an owner exists and is not Parent, so a null owner passes.
            IBlock contextOwner = supportIdentification.ContextIdentifier ?? supportIdentification.DataTag.Parent;
            if (contextOwner != null && Parent != contextOwner)
                return false;

            return true;
        }

        private bool SanityCheck(IFlgCheckOperand checkPin)
        {
            if (checkPin == null)
                throw new ArgumentNullException(nameof(checkPin));

            // Collects five ref ids: the pin's own, its operand's, the owning gate's instance
            // operand, the dynamic box's and the operator's. Missing links yield 0 through the
            // null-conditional chain and are skipped in the loop.
            int[] refIds = { checkPin.RefId,
                checkPin.Operand?.RefId ?? 0,
                checkPin.Operand?.OwningGate?.Instance?.Operand?.RefId ?? 0,
                (checkPin.Operand?.OwningGate as IFLGDynamicBox)?.RefId ?? 0,
                checkPin.Operand?.OwningGate?.Operator?.RefId ?? 0
            };

            foreach (int refId in refIds)
            {
                if (refId == 0)
                    continue;
                // The first unresolvable id stops the loop: its text is stored as
                // "Ident(<id>)=null" and the pin's own RefId is cleared to 0, even when the
                // failing id came from the operand or gate.
                if (IdentManager.Get(refId) == null)
                {
                    checkPin.MissingIdentString = "Ident(" + refId + ")=null";
                    checkPin.RefId = 0;
                    return false;
                }
            }

            return true;
        }

        private IErrorLogger GetNewErrorLoggerForFLG()
        {
            // The new logger defers display of its messages and carries the feedback service id
            // and the current FeedbackContext.
            IErrorLogger errorLogger = BlockLogicExtractionInterface.CreateErrorLogger();
            errorLogger.ServicId = "FeedbackBlocklogic";
            errorLogger.ErrorDisplayStrategy = DisplayStrategy.Deferred;
            errorLogger.FeedbackContext = FeedbackContext;
            return errorLogger;
        }

        private PinDirection ConvertXRefAccessKindToPinDirection(CrossRefAccessKind xRefAccessKind, GateCheckExceptionRule gateException)
        {
            // The lambda maps the original access kind, with the symbol-path flag, to a basic or
            // symbol access kind before the conversion to a pin direction.
            return IdentInfoForSyntaxCheck.ConvertXRefAccessKindToPinDirection(xRefAccessKind, gateException,
                (origAccessKind, isSymbolPathRequested) => BlockLogicExtractionInterface.GetBasicOrAndSymbolAccessKind(origAccessKind, isSymbolPathRequested));
        }

        /// <summary>
        /// Sets CompileUnit to the identification's DataTag and returns a disposable that restores
        /// the previous unit. Used in a using block it reverts even on exceptions, and nested calls
        /// restore in reverse order.
        /// </summary>
        private IDisposable TemporarySetCompileUnit(IFlgIdentification supportIdentification)
        {
            ICompileUnit existingCompileUnit = CompileUnit;
            CompileUnit = supportIdentification.DataTag;
            return OnDispose.Invoke(() => CompileUnit = existingCompileUnit);
        }

        private IParserInternal GetParser()
        {
            // The parser is built from the current CompileUnit and mnemonic, so it reflects any
            // swap made by TemporarySetCompileUnit.
            return FLGSyntaxCheck.GetParser(CompileUnit, CurrentMnemonic, null);
        }

        /// <summary>
        /// This and the next wrappers only pass their arguments to FLGSyntaxCheck and return its
        /// result.
        /// </summary>
        private ISplSwType[] GetTypesForVariantCompare(IList<DataTypeConditions> dataTypeConditionsList, ISplSwType[] pinTypeArray)
        {
            return FLGSyntaxCheck.GetTypesForVariantCompare(dataTypeConditionsList, pinTypeArray);
        }

        private bool FindHelpId(List<ErrorInfo> errorInfoList, BlockLogicError feedbackNumber)
        {
            return FLGSyntaxCheck.FindHelpId(errorInfoList, feedbackNumber);
        }

        private bool IsTypeOnCPUSupported(string type)
        {
            return FLGSyntaxCheck.IsTypeOnCPUSupported(type);
        }

        private CharacterRange VariableIndexHighlight(string inputText, string findText, List<CharacterRange> highlightList)
        {
            return FLGSyntaxCheck.VariableIndexHighlight(inputText, findText, highlightList);
        }

        /// <summary>
        /// These wrappers pass their work to SyntaxChecker in the same way.
        /// </summary>
        private ISplSwType[] GetTypesForParameter()
        {
            return SyntaxChecker.GetTypesForParameter();
        }

        private ISplSwType[] GetTypesForVariant(IList<DataTypeConditions> dataTypeConditionsList)
        {
            return SyntaxChecker.GetTypesForVariant(dataTypeConditionsList);
        }

        private ISplSwType[] GetTypesForAny(TypeClass expectedType)
        {
            return SyntaxChecker.GetTypesForAny(expectedType);
        }

        private ISplSwType[] GetMoveTypes(bool isPlusTarget, PinDirection pinDir, GateCheckExceptionRule gateException)
        {
            return SyntaxChecker.GetMoveTypes(isPlusTarget, pinDir, gateException);
        }

        /// <summary>
        /// Create SplType
        /// </summary>
        private static ISplSwType GetSplType(TypeClass type, uint number, string name)
        {
            // Types are created through the compatibility wrapper factory from a type class, a
            // number and a name.
            return SplTypes.GetCompatibilityWrapperFactory().CreateType(type, number, name);
        }

        private static ISplSwType GetSplType(int number, TypeClass type, string name)
        {
            // The number is cast to uint, so in an unchecked context a negative value wraps, e.g.
            // -1 becomes 4294967295.
            return GetSplType(type, (uint)number, name);
        }

        private ISplSwType GetSplTypeReplaceName(ISplSwType splType, string newName)
        {
            // Keeps the type class and Rid of the given type and changes only the name.
            return GetSplType(splType.TypeClass, splType.Rid, newName);
        }

        /// <summary>
        /// Allowed when the new value is within the limit, or when it shrinks even while still
        /// above it. With max 32: current 40 to new 35 gives true, 32 to 33 gives false, and any
        /// new value up to 32 gives true.
        /// </summary>
        private bool CanChangeCardinality_WithDirectionCheck(int currentValue, int newValue, int maxValue)
        {
            if (newValue <= maxValue)
            {
                return true;
            }

            if (newValue < currentValue)
            {
                return true;
            }

            return false;
        }

        private bool CheckTypeOfOperand(OperandInfo operandInfo, out ConversionType conversionType)
        {
            // The full overload's type exception rule is stored on operandInfo.CheckTypeException,
            // so callers that only need the conversion type still record it.
            bool ret = CheckTypeOfOperand(operandInfo, out CheckTypeExceptionRule typeException, out conversionType);
            operandInfo.CheckTypeException = typeException;
            return ret;
        }
    }
}
