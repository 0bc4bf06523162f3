/*
 * Checks every non-empty FLD compile unit of a code block for instruction usages whose stored
 * template values do not match the template parameters the instruction declares, and can
 * optionally rewrite those values. RunCheckOrRepair keeps an edit-lock registration on the block's
 * ident manager for the whole pass. For each compile unit it first collects mismatches per
 * cross-reference location, then filters them against a net built from the compile unit, then logs
 * each remaining item as an error or a repair. Declared parameters and stored values are both
 * reduced to dictionaries from template type to distinct names and compared in both directions.
 * The net filter runs a syntax check only when a mismatch sits on a net reference, inside a
 * temporary error logger, feedback context and compiler-settings setup that is restored or re-read
 * afterwards.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.AllTemplateValuesDefined
{
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.Lang.CrossReference.DOLExternal;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Check;
    using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.Logger;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.PLInternal;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using Siemens.Welrator.Lang.FLDiagram.DOL.CompileCache.Network;
    #region Using Directives

    using System;

    using Siemens.Welrator.Lang.Toolbox;
    using ChecksFlag = Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings.ChecksFlags;

    #endregion

    /// <summary>
    /// Created per code block with the logger, repair mode and compile-unit collection;
    /// RunCheckOrRepair is its only public method.
    /// </summary>
    internal class CheckAllTemplateValuesDefined
    {
        /// <summary>
        /// Receives one error or repair entry per reported instruction usage from
        /// CheckInstructionItems.
        /// </summary>
        private readonly IFLDCheckAndRepairLogger m_ICheckAndRepairLogger;
        /// <summary>
        /// When true, CheckInstructionItems rewrites mismatched template values before comparing
        /// again; when false the pass only reports.
        /// </summary>
        private readonly bool m_Repair;
        private readonly ICompileUnitCollection m_CompileUnitCollection;
        /// <summary>
        /// Taken from the parent block; supplies the instructions to inspect and is registered for
        /// edit lock during the whole pass.
        /// </summary>
        private readonly IIdentManagerExternal m_IdentManager;
        /// <summary>
        /// The compile-unit collection's parent cast to a code block; used for block details in
        /// messages, compiler settings and the feedback context.
        /// </summary>
        private readonly ICodeBlock m_Parent;
        /// <summary>
        /// Only when true does the syntax check prepare FLD compiler settings before checking the
        /// net.
        /// </summary>
        private readonly bool m_BlockNeedsToBeCompiled;
        /// <summary>
        /// Supplies a cached network per compile unit; when it has none, a new net is built from
        /// the compile unit's XML.
        /// </summary>
        private readonly IActionContext m_CheckAndRepairContext;

        /// <summary>
        /// Throws ArgumentNullException for a null logger, collection or context; the parent block
        /// and its ident manager are resolved here once, so the collection's parent must already be
        /// a code block when the object is created.
        /// </summary>
        public CheckAllTemplateValuesDefined(IFLDCheckAndRepairLogger checkAndRepairLogger, bool repair, ICompileUnitCollection compileUnitCollection, bool blockNeedsToBeCompiled, IActionContext checkAndRepairContext)
        {
            if (checkAndRepairLogger == null)
            {
                throw new System.ArgumentNullException("checkAndRepairLogger");
            }

            if (compileUnitCollection == null)
            {
                throw new System.ArgumentNullException("compileUnitCollection");
            }

            if (checkAndRepairContext == null)
            {
                throw new System.ArgumentNullException("checkAndRepairContext");
            }

            
            m_ICheckAndRepairLogger = checkAndRepairLogger;
            m_Repair = repair;
            m_CompileUnitCollection = compileUnitCollection;
            // An explicit cast, so a parent that is not an ICodeBlock throws InvalidCastException
            // here, and a null parent fails on the next line.
            m_Parent = (ICodeBlock)compileUnitCollection.Parent;
            m_IdentManager = m_Parent.IdentManager;
            m_BlockNeedsToBeCompiled = blockNeedsToBeCompiled;
            m_CheckAndRepairContext = checkAndRepairContext;
            
        }

        /// <summary>
        /// Collects mismatches per compile unit, drops those on net references that the syntax
        /// check marks as erroneous, and hands the rest to CheckInstructionItems; outcomes go to
        /// the logger and the returned value is true in every case.
        /// </summary>
        public bool RunCheckOrRepair()
        {
            bool result = true;

            // The registration is disposed only after all compile units are processed, so every
            // repair made by TryToRepair happens while it is active.
            using (m_IdentManager.Register(IdentManagerRegisterMode.ForEditLock))
            {
                foreach (ICompileUnit compileUnit in GetAllNotEmptyFLDCompileUnits())
                {
                    IList<InstructionItemData> instructionItems = GetAllInstructionItemsWithIncompleteTemplateValues(compileUnit);
                    // Compile units without mismatches skip net construction and the syntax check
                    // entirely.
                    if (instructionItems.Count > 0)
                    {
                        IList<InstructionItemData> issuesToFix = GetInstructionCallsAndORefs(compileUnit, instructionItems);
                        CheckInstructionItems(compileUnit, issuesToFix);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Walks every instruction ident of the block and, for each of its cross-reference
        /// locations in this compile unit, compares declared template parameters with the values
        /// stored at that location; each mismatching location becomes one item carrying both
        /// dictionaries and the detailed differences.
        /// </summary>
        private IList<InstructionItemData> GetAllInstructionItemsWithIncompleteTemplateValues(ICompileUnit compileUnit)
        {
            IList<InstructionItemData> instructionItemsToCheck = new List<InstructionItemData>();
            // Queried anew for each compile unit; only locations whose NetId equals this unit's
            // RefID are inspected below.
            var instructionIdentifiers = GetAllInstructionIdents();
            foreach (IInstruction instructionInCU in instructionIdentifiers)
            {
                // Declared parameters depend only on the instruction, so they are computed once
                // and shared by all of its locations.
                IDictionary<TemplateType, IList<string>> templateVariables = GetTemplateVariables(instructionInCU);
                foreach (var xRefInCU in instructionInCU.Locations.Where(xRef => xRef.NetId == compileUnit.RefID))
                {
                    IDictionary<TemplateType, IList<string>> templateValues = GetTemplateValues(xRefInCU, instructionInCU);

                    IList<TemplateVariableInfo> detailedResult;
                    if (!DoAllTemplateValuesExist(templateVariables, templateValues, out detailedResult))
                    {
                        instructionItemsToCheck.Add(new InstructionItemData()
                        {
                            InstructionInCU = instructionInCU,
                            XRefInCU = xRefInCU,
                            DetailedResult = detailedResult,
                            TemplateValues = templateValues,
                            TemplateVariables = templateVariables
                        });
                    }
                }
            }

            return instructionItemsToCheck;
        }

        /// <summary>
        /// Keeps every issue except those located on a net reference whose UId the syntax check
        /// reports with an error; issues on parts or on UIds found in neither map are kept. As a
        /// side effect the passed list ends up empty, since each branch removes the issue from it.
        /// </summary>
        private IList<InstructionItemData> GetInstructionCallsAndORefs(ICompileUnit compileUnit, IList<InstructionItemData> issues)
        {
            IList<InstructionItemData> instructionCalls = new List<InstructionItemData>();
            IFLDNet net;
            // A cached network is preferred; otherwise a new FBD net is created for the compile
            // unit and filled from its XML.
            IFLDCompileCacheForNetwork networkCache = m_CheckAndRepairContext.GetConsistencyCheckNetworkCache(compileUnit);
            if (networkCache != null)
            {
                net = networkCache.GetOrCreateNetAndReadXMLAndCopy(null, null);
            }
            else
            {
                net = new Net(compileUnit, ProgrammingLanguage.FBD, null, null);
                net.Serialization.ReadXmlFromCompileUnit();
            }

            IList<int> netUIdsWithError = null;
            // Iterates over a copy because the loop removes items from issues, and removing from
            // the list being enumerated would throw.
            foreach (InstructionItemData issue in issues.ToList())
            {
                int xRefUid = issue.XRefInCU.UId;
                if (net.Parts.ContainsKey(xRefUid))
                {
                    instructionCalls.Add(issue);
                    issues.Remove(issue);
                    continue;
                }

                // Example: issues on UId 5, a part, and on UIds 9 and 12, references where only 9
                // has a syntax error, keep 5 and 12, with the syntax check run a single time.
                if (net.References.ContainsKey(xRefUid))
                {
                    issues.Remove(issue);

                    // To protect performance we just check once
                    if (netUIdsWithError == null)
                    {
                        netUIdsWithError = GetUIdsWithError(compileUnit, net);
                    }

                    if (!netUIdsWithError.Contains(issue.XRefInCU.UId))
                    {
                        instructionCalls.Add(issue);
                    }

                    continue;
                }

                instructionCalls.Add(issue);
                issues.Remove(issue);
            }

            return instructionCalls;
        }

        /// <summary>
        /// Runs the net's check in a prepared environment and returns each UId that received an
        /// Error or InternalError message, without duplicates; other message classes are ignored,
        /// and an empty list means no such errors were reported.
        /// </summary>
        private IList<int> GetUIdsWithError(ICompileUnit compileUnit, IFLDNet net)
        {
            IErrorLogger errorLoggerInternal;
            using (ProvideSyntaxCheckEnvironment(net, out errorLoggerInternal))
            {
                IList<int> netUIdsWithError = new List<int>();

                // The logger was reset just before, so only events produced by this check are
                // read.
                net.NetCheck.Check();
                if (errorLoggerInternal.EventArgs != null && errorLoggerInternal.EventArgs.Count > 0)
                {
                    foreach (var eventArg in errorLoggerInternal.EventArgs)
                    {
                        var messageClass = eventArg.Message.CollectFeedbackMessageClass;
                        if (messageClass == Siemens.Automation.CommonServices.MessageClass.Error || messageClass == Siemens.Automation.CommonServices.MessageClass.InternalError)
                        {
                            if (netUIdsWithError.Contains(eventArg.UId) == false)
                            {
                                netUIdsWithError.Add(eventArg.UId);
                            }
                        }
                    }
                }

                // Returning inside the using block disposes the environment after the list is
                // built, restoring the logger's feedback context and re-reading compiler settings
                // when they were prepared.
                return netUIdsWithError;
            }
        }

        /// <summary>
        /// Sets up the error logger first and the compiler settings second, and returns one
        /// disposable that undoes them in the same order; the null-conditional calls cover the case
        /// where no compiler settings were needed.
        /// </summary>
        private IDisposable ProvideSyntaxCheckEnvironment(IFLDNet net, out IErrorLogger errorLoggerInternal)
        {
            IDisposable resetErrorLogger = ResetErrorLoggerAndEnsureTemporaryFeedbackContext(net, out errorLoggerInternal);
            IDisposable ensureCompilerSettings = EnsureCompilerSettingsExist(net);

            return OnDispose.Invoke(() =>
            {
                resetErrorLogger?.Dispose();
                ensureCompilerSettings?.Dispose();
            });
        }

        /// <summary>
        /// Hands the net's error logger to the caller, clears its events and its feedback context,
        /// and wraps the logger in an EnsureFeedbackContextExists for the parent block; disposing
        /// puts the previous feedback context back before disposing that helper.
        /// </summary>
        private IDisposable ResetErrorLoggerAndEnsureTemporaryFeedbackContext(IFLDNet net, out IErrorLogger errorLoggerInternal)
        {
            IErrorLogger errorLogger = errorLoggerInternal = net.Dependency.ErrorLogger;
            errorLogger.Reset();

            var oldFeedbackContext = errorLogger.FeedbackContext;
            errorLogger.FeedbackContext = null;
            
            EnsureFeedbackContextExists ensureFeedbackContext = new EnsureFeedbackContextExists(m_Parent, errorLogger);

            return OnDispose.Invoke(() =>
            {
                errorLogger.FeedbackContext = oldFeedbackContext;
                ensureFeedbackContext.Dispose();
            });
        }

        /// <summary>
        /// Returns null when the block does not need compiling; otherwise returns a disposable that
        /// calls ReadXml on the block's compiler settings when the net's checks flags were invalid,
        /// whether or not SetupFLDCompilerSettings had to run.
        /// </summary>
        private IDisposable EnsureCompilerSettingsExist(IFLDNet net)
        {
            if (m_BlockNeedsToBeCompiled)
            {
                ICompilerSettings compilerSettings = null;
                if (m_Parent != null)
                {
                    compilerSettings = m_Parent.GetCompilerSettings();
                    // When the net already has valid checks flags the settings are left as they
                    // are, and the reference is cleared so the dispose step does nothing.
                    if (CompilerSettingsFLD.GetChecksFlags(net) != ChecksFlag.INVALID_FLAG)
                    {
                        compilerSettings = null; // Do nothing, because setting already defined
                    }
                    else if (!CompilerSettingsFLD.CheckFLDCompilerSettings(compilerSettings))
                    {
                        // Only settings that fail CheckFLDCompilerSettings are changed.
                        CompilerSettingsFLD.SetupFLDCompilerSettings(compilerSettings);
                    }
                }

                return OnDispose.Invoke(() =>
                {
                    if (compilerSettings != null)
                    {
                        compilerSettings.ReadXml();
                    }
                });
            }

            return null;
        }

        /// <summary>
        /// For each kept item builds the diagnostic text from the state found, repairs when in
        /// repair mode, then compares again: a remaining mismatch is logged as an error, a now
        /// complete set as a repair. Without repair mode the values compared are the same
        /// mismatching ones, so every item is logged as an error.
        /// </summary>
        private void CheckInstructionItems(ICompileUnit compileUnit, IList<InstructionItemData> instructionItemsToCheck)
        {
            foreach (var issue in instructionItemsToCheck)
            {
                IDictionary<TemplateType, IList<string>> templateValues = issue.TemplateValues;
                // Built before TryToRepair so the message describes the values as they were found.
                string detailedResultKind = GetDetailedErrorMessage(compileUnit, issue.InstructionInCU, issue.XRefInCU, issue.DetailedResult);

                if (m_Repair)
                {
                    TryToRepair(issue.InstructionInCU, issue.XRefInCU);
                    // Re-read after the repair because TryToRepair writes through the instruction
                    // and does not return the new values.
                    templateValues = GetTemplateValues(issue.XRefInCU, issue.InstructionInCU);
                }

                if (templateValues != null && issue.TemplateVariables != null)
                {
                    if (!DoAllTemplateValuesExist(issue.TemplateVariables, templateValues))
                    {
                        m_ICheckAndRepairLogger.LogCheckAllTemplateValuesDefinedError(detailedResultKind, compileUnit, issue.XRefInCU.UId);
                    }
                    else
                    {
                        m_ICheckAndRepairLogger.LogCheckAllTemplateValuesDefinedRepair(detailedResultKind, compileUnit, issue.XRefInCU.UId);
                    }
                }
            }
        }

        /// <summary>
        /// Composes a text separated by CRLF and tabs with the detected differences, the declared
        /// parameters as type/name, the names currently stored at the location, the instruction,
        /// the compile unit's title and index, and the block's name, type, number and KHP state.
        /// </summary>
        private string GetDetailedErrorMessage(ICompileUnit compileUnit, IInstruction instructionInCU, CrossRefLocation xRefInCU, IList<TemplateVariableInfo> detailedResult)
        {
            string cuTitle = compileUnit.Title;

            return "\r\n" +
                "\tFound details result kind/value type/value name: " + GetOutputStringForDetailedResult(detailedResult) + "\r\n" +
                "\tExpected template variable type/names: " + GetExpectedTemplateVariableNames(instructionInCU) + "\r\n" +
                "\tExisting template variable type/names: " + GetExistingTemplateVariableNames(instructionInCU?.GetInstructionUsageForLocation(xRefInCU.NetId, xRefInCU.UId)?.TemplateValueHandler) + "\r\n" +
                "\tInstruction name: '" + instructionInCU.Display() + "'\r\n" +
                "\tCompileUnit title: '" + cuTitle + "'\r\n" +
                "\tCompileUnit index: '" + m_CompileUnitCollection.IndexOf(compileUnit).ToString() + "'\r\n" +
                "\tBlock: '" + m_Parent.Name + "/" + m_Parent.Blocktype.ToString() + m_Parent.Number.ToString() + "'\r\n" +
                "\t" + string.Format("Is closed KHP Block: '{0}'", m_Parent.IsKnowHowProtected && m_Parent.IsKnowHowProtectionActive()) + "\r\n" +
                "\t" + string.Format("Is KHP Block smaller V13SP1: '{0}'", KhpBlockUtilities.IsSmallerV13SP1KHPBlock(m_Parent)) + "\r\n" +
                "\t";
        }

        /// <summary>
        /// Joins one State/Type/Name entry per difference with commas; null or an empty list gives
        /// an empty string.
        /// </summary>
        private static string GetOutputStringForDetailedResult(IList<TemplateVariableInfo> detailedResult)
        {
            string outputString = string.Empty;
            if (detailedResult != null)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                foreach (TemplateVariableInfo templateVariableInfo in detailedResult)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(", ");
                    }

                    sb.Append(string.Format("State: {0}, Type: {1}, Name: {2}", templateVariableInfo.State, templateVariableInfo.TemplateType, templateVariableInfo.TemplateName));
                }

                outputString = sb.ToString();
            }

            return outputString;
        }

        /// <summary>
        /// Fills detailedResult by running AddMissingTemplateValues in both directions: declared
        /// names absent from the stored values become Missing, and stored names with no declared
        /// parameter become ToMuch. Returns true only when neither direction found anything. Names
        /// are compared case-sensitively. Example: declared {X: [A]} and stored {X: [A, B]} give
        /// one ToMuch entry for B and return false.
        /// </summary>
        private bool DoAllTemplateValuesExist(IDictionary<TemplateType, IList<string>> templateVariables, IDictionary<TemplateType, IList<string>> templateValues, out IList<TemplateVariableInfo> detailedResult)
        {
            detailedResult = new List<TemplateVariableInfo>();
            AddMissingTemplateValues(templateVariables, templateValues, TemplateValueState.Missing, detailedResult);
            AddMissingTemplateValues(templateValues, templateVariables, TemplateValueState.ToMuch, detailedResult);

            return detailedResult.Count == 0;
        }

        /// <summary>
        /// Reports, with the given state, every name in the first dictionary that the second lacks:
        /// all names of a type missing from the second dictionary, otherwise each name not in that
        /// type's list. A null first dictionary adds nothing; the second must not be null, and the
        /// callers here pass dictionaries from GetTemplateVariables or GetTemplateValues.
        /// </summary>
        private static void AddMissingTemplateValues(IDictionary<TemplateType, IList<string>> templateVariables, IDictionary<TemplateType, IList<string>> templateValues, TemplateValueState state, IList<TemplateVariableInfo> detailedResult)
        {
            if (templateVariables != null)
            {
                foreach (KeyValuePair<TemplateType, IList<string>> keyValue in templateVariables)
                {
                    IList<string> templValue;
                    if (!templateValues.TryGetValue(keyValue.Key, out templValue))
                    {
                        foreach (string name in keyValue.Value)
                        {
                            detailedResult.Add(new TemplateVariableInfo(state, keyValue.Key, name));
                        }

                        continue;
                    }

                    foreach (string expectedTemplateName in keyValue.Value)
                    {
                        if (!templValue.Contains(expectedTemplateName))
                        {
                            detailedResult.Add(new TemplateVariableInfo(state, keyValue.Key, expectedTemplateName));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same comparison when only the yes/no answer is needed; the differences are discarded.
        /// </summary>
        private bool DoAllTemplateValuesExist(IDictionary<TemplateType, IList<string>> templateVariables, IDictionary<TemplateType, IList<string>> templateValues)
        {
            IList<TemplateVariableInfo> detailedResult;
            return DoAllTemplateValuesExist(templateVariables, templateValues, out detailedResult);
        }

        /// <summary>
        /// Groups the instruction's declared template parameters by type into lists of distinct
        /// names; a null instruction or a null or empty parameter array yields an empty dictionary.
        /// Example: parameters X/A, X/A, Y/B give {X: [A], Y: [B]}.
        /// </summary>
        private IDictionary<TemplateType, IList<string>> GetTemplateVariables(IInstruction instructionInCU)
        {
            IDictionary<TemplateType, IList<string>> templateVariable = new Dictionary<TemplateType, IList<string>>();
            if (instructionInCU?.TemplateParameterInfo?.Length > 0)
            {
                foreach (TemplateParameter templateParameter in instructionInCU.TemplateParameterInfo)
                {
                    IList<string> types;
                    if (!templateVariable.TryGetValue(templateParameter.Type, out types))
                    {
                        types = new List<string>();
                        templateVariable.Add(templateParameter.Type, types);
                    }

                    if (!types.Contains(templateParameter.Name))
                    {
                        types.Add(templateParameter.Name);
                    }
                }
            }

            return templateVariable;
        }

        /// <summary>
        /// Builds the same type-to-names shape from the values stored for this instruction at the
        /// location's NetId and UId; a missing usage, handler or value list gives an empty
        /// dictionary, and repeated names within a type are kept once.
        /// </summary>
        private IDictionary<TemplateType, IList<string>> GetTemplateValues(CrossRefLocation xRefInCU, IInstruction instruction)
        {
            IList<TemplateValue> templateValues = instruction.GetInstructionUsageForLocation(xRefInCU.NetId, xRefInCU.UId)?.TemplateValueHandler?.GetTemplateValues();
            if (templateValues == null)
            {
                templateValues = new TemplateValue[0];
            }

            IDictionary<TemplateType, IList<string>> templateValue = new Dictionary<TemplateType, IList<string>>();
            foreach (TemplateValue templValue in templateValues)
            {
                IList<string> types;
                if (!templateValue.TryGetValue(templValue.Type, out types))
                {
                    types = new List<string>();
                    templateValue.Add(templValue.Type, types);
                }

                if (!types.Contains(templValue.Name))
                {
                    types.Add(templValue.Name);
                }
            }

            return templateValue;
        }

        /// <summary>
        /// Every ident of type IInstruction known to the block's ident manager, not just those of
        /// one compile unit.
        /// </summary>
        private IEnumerable<IInstruction> GetAllInstructionIdents()
        {
            return m_IdentManager.GetIdentsByType(typeof(IInstruction)).Cast<IInstruction>();
        }

        /// <summary>
        /// Lazily filtered, so the collection is read while RunCheckOrRepair enumerates it under
        /// the edit-lock registration.
        /// </summary>
        private IEnumerable<ICompileUnit> GetAllNotEmptyFLDCompileUnits()
        {
            return m_CompileUnitCollection
                .Where(cu => cu.IsEmpty == false)
                .Where((cu) => CheckLanguageAffected.IsFldProgrammingLanguage(cu));
        }

        /// <summary>
        /// Rebuilds the value list of one usage from the declared parameters: each parameter keeps
        /// the first stored value of the same type whose name matches ignoring case, and a missing
        /// Cardinality parameter gets a value from the library element when it reports the
        /// cardinality as set. Any other missing parameter and every stored value without a
        /// parameter are dropped. The list is written back only when its length differs from the
        /// current count.
        /// </summary>
        private static void TryToRepair(IInstruction instructionInCU, CrossRefLocation xRefInCU)
        {
            int templateValueCount = GetTemplateValueCount(instructionInCU, xRefInCU);
            IList<TemplateValue> templateValues = instructionInCU?.GetInstructionUsageForLocation(xRefInCU.NetId, xRefInCU.UId)?.TemplateValueHandler?.GetTemplateValues() ?? new TemplateValue[0];
            // Falls back to a fixed default selector when the usage has none; the selector is
            // passed to the library queries and to the write-back.
            string privateCompilerSelector = instructionInCU?.GetInstructionUsageForLocation(xRefInCU.NetId, xRefInCU.UId)?.PrivateCompilerSelector?.GetPrivateCompilerSelector() ?? "Siemens.Simatic.IECPL";
            List<TemplateValue> correctTemplateValues = new List<TemplateValue>();

            // Example: declared X/A with stored X/a and X/B keeps X/a only; the count drops from 2
            // to 1, so the list is written. This case-insensitive match differs from the
            // case-sensitive comparison in DoAllTemplateValuesExist.
            foreach (var templateVariable in instructionInCU.TemplateParameterInfo ?? new TemplateParameter[0])
            {
                var templateValueSet = templateValues.Where((tv) => { return tv.Type == templateVariable.Type && string.Equals(tv.Name, templateVariable.Name, System.StringComparison.InvariantCultureIgnoreCase); }).FirstOrDefault();
                if (templateValueSet != null)
                {
                    correctTemplateValues.Add(templateValueSet);
                }
                else if (templateVariable.Type == TemplateType.Cardinality)
                {
                    // This is normally a parameter, which can only be decided at compile time
                    // The only parameter which we could repair is the already setted in case of IsCardinalitySetInPlcArray() function is TRUE,
                    // that means that an actual value of cardinality was returned by the runtime!
                    if (((IInstructionInternal)instructionInCU).LibraryElementServices.IsCardinalitySetInPlcArray(templateVariable.Name, privateCompilerSelector))
                    {
                        // Here we force a repair
                        correctTemplateValues.Add(new TemplateValue(templateVariable.Type, templateVariable.Name, instructionInCU.LibraryElementServices.GetTemplateCardinality(templateVariable.Name, privateCompilerSelector).ToString()));
                    }
                }
            }

            if (templateValueCount != correctTemplateValues.Count)
            {
                instructionInCU.SetTemplateValueCompilerSelectorAndImplementation(xRefInCU.NetId, xRefInCU.UId, correctTemplateValues, privateCompilerSelector);
                templateValueCount = GetTemplateValueCount(instructionInCU, xRefInCU);
            }
        }

        /// <summary>
        /// Zero when the usage, its handler or its value list is missing.
        /// </summary>
        private static int GetTemplateValueCount(IInstruction instructionInCU, CrossRefLocation xRefInCU)
        {
            return instructionInCU?.GetInstructionUsageForLocation(xRefInCU.NetId, xRefInCU.UId)?.TemplateValueHandler?.GetTemplateValues()?.Count ?? 0;
        }

        /// <summary>
        /// Lists the declared parameters as Type/Name joined by commas, duplicates included; empty
        /// when there is no instruction or parameter array.
        /// </summary>
        private static string GetExpectedTemplateVariableNames(IInstruction instructionInCU)
        {
            string detailedResult = string.Empty;
            if (instructionInCU?.TemplateParameterInfo != null)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                foreach (var template in instructionInCU.TemplateParameterInfo)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(", ");
                    }

                    sb.Append(string.Format("{0}/{1}", template.Type, template.Name));
                }

                detailedResult = sb.ToString();
            }

            return detailedResult;
        }

        /// <summary>
        /// Lists only the names of the stored values, without their types, joined by commas; empty
        /// when the handler or its value list is null.
        /// </summary>
        private static string GetExistingTemplateVariableNames(ITemplateValueHandler templateValueHandler)
        {
            string detailedResult = string.Empty;
            if (templateValueHandler?.GetTemplateValues() != null)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                foreach (string templ in templateValueHandler.GetTemplateValues().Select(templ => templ.Name))
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(", ");
                    }

                    sb.Append(templ);
                }

                detailedResult = sb.ToString();
            }

            return detailedResult;
        }
    }
}
