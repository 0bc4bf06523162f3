/*
 * Compiles one ladder or function-diagram compile unit and keeps its stored XML in step with
 * renamed identifiers. Attach must succeed first, because it checks the unit's language and
 * context, fixes the target type and stores the unit and its ident manager, which every other
 * member reads. Compile clears the unit's statement compiler, then sends it down the classic (MC7)
 * or the plus (MC7Plus) path and keeps the resulting bytes. Classic debug information is shared
 * through StaticPayLoadCache, keyed by the unit's parent block: PreCompile and PostCompile work on
 * the entry per unit, and IntegrateDebugInformation or CompileAborted end it for the block. The
 * update, call-update and upload members all rewrite the XML through UpdateXml.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.Translator;
using Siemens.Welrator.Lang.FLDiagram.DOL.Text;
using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Ident.IdentData;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.TextLad;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using IErrorLogger = Siemens.Welrator.PlcLanguages.BlockLogic.IErrorLogger;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.BlockLogic.DebugInfo;

namespace Siemens.Welrator.Lang.FLDiagram.UnitCompiler
{
    /// <summary>
    /// Implements the general unit-compiler contract and also exposes its state and XML update to
    /// the call-update and upload-from-online helpers it creates.
    /// </summary>
    internal class FLDUnitCompilerImpl : IUnitCompiler, IUnitCompilerClassic, IIFRManager, IFLDUnitCompilerForUploadFromOnline, IFLDUnitCompilerForCallUpdate
    {
        #region private fields

        /// <summary>
        /// Source of the DLC resolver, which supplies the unit-compiler services and the text LAD
        /// support, and is handed to the conversion and upload helpers.
        /// </summary>
        private readonly IWorkingContext m_WorkingContext;
        /// <summary>
        /// Set by Attach; for the Zen variants it holds plain LAD or FBD rather than the unit's own
        /// language.
        /// </summary>
        private ProgrammingLanguage m_Language;
        private string m_Context = "";
        /// <summary>
        /// Null until a compile has set it, and reset to null at the start of every Compile.
        /// </summary>
        private byte[] m_Compilation;
        /// <summary>
        /// Chosen by Attach from the parent block and the language; CompileToTargetArchitecture
        /// switches on it.
        /// </summary>
        private TargetType m_CompilationTarget;
        /// <summary>
        /// Filled lazily by the UnitCompilerServices property; do not read the field directly.
        /// </summary>
        private IUnitCompilerServices m_UnitCompilerServices = null;
        #endregion

        public FLDUnitCompilerImpl(IWorkingContext workingContext)
        {
            this.m_WorkingContext = workingContext;
        }

        #region Private Properties
        /// <summary>
        /// Stays null until Attach succeeds, so members that reach Parent or XML need Attach first.
        /// </summary>
        private ICompileUnit CompileUnit { get; set; }
        private IIdentManager IdentManager { get; set; }
        #endregion

        #region Private Properties
        /// <summary>
        /// Created on first access from the block-logic extraction DLC and reused for the life of
        /// this instance.
        /// </summary>
        private IUnitCompilerServices UnitCompilerServices => this.m_UnitCompilerServices ?? (this.m_UnitCompilerServices = this.m_WorkingContext.DlcResolver.Get<IBlockLogicExtractionInterface>().CreateIUnitCompilerServices());
        #endregion

        #region IUnitCompiler

        /// <summary>
        /// Gives an empty array instead of null when no compile has produced MC7.
        /// </summary>
        byte[] IUnitCompiler.Compilation => this.m_Compilation ?? new byte[0];

        string IUnitCompiler.Context => this.m_Context;

        ProgrammingLanguage IUnitCompiler.Language => this.m_Language;

        /// <summary>
        /// Returns false, without replacing the stored unit, when the language cannot be resolved
        /// or the context is not one of the six supported ones.
        /// </summary>
        bool IUnitCompiler.Attach(ICompileUnit compileUnit)
        {
            if (compileUnit == null)
            {
                throw new ArgumentNullException(nameof(compileUnit));
            }

            // If they are the same, we already know that the language (LAD/FBD) and the context (Plain, Transition, Interlock, ...) are both valid
            if (this.CompileUnit == compileUnit)
            {
                // Same unit again: only the target type is recomputed, because it is derived from
                // the parent at the time of the call.
                this.m_CompilationTarget = CompilerSettingsFLD.GetTargetType(compileUnit.Parent, this.m_Language);
                return true;
            }

            // Check whether the language of the compile unit is LAD/FBD and derive the language of the compile unit accordingly.
            // No further use of CompileUnit.ProgrammingLanguage is required.
            switch (compileUnit.ProgrammingLanguage)
            {
                case ProgrammingLanguage.FBD:
                case ProgrammingLanguage.LAD:
                case ProgrammingLanguage.FBD_Plus:
                case ProgrammingLanguage.LAD_Plus:
                case ProgrammingLanguage.FBD_Plus2:
                case ProgrammingLanguage.LAD_Plus2:
                    this.m_Language = compileUnit.ProgrammingLanguage;
                    break;
                // Zen variants are mapped to classic LAD or FBD; for example ZenLAD_2 is stored as
                // LAD, so the target-type lookup sees LAD.
                case ProgrammingLanguage.ZenLAD:
                case ProgrammingLanguage.ZenLAD_2:
                    this.m_Language = ProgrammingLanguage.LAD;
                    break;
                case ProgrammingLanguage.ZenFBD:
                case ProgrammingLanguage.ZenFBD_2:
                    this.m_Language = ProgrammingLanguage.FBD;
                    break;
                default:
                    // Other languages are resolved through the unit's language service; the direct
                    // cast throws InvalidCastException if the unit is not an
                    // ILanguageServiceProvider.
                    var languageService = ((ILanguageServiceProvider)compileUnit).GetLanguageService(typeof(IProgrammingLanguageService)) as IProgrammingLanguageService;
                    if (languageService == null)
                    {
                        return false;
                    }

                    var language = languageService.GetCompileUnitBasedOnLanguage(compileUnit);
                    if (language == ProgrammingLanguage.None)
                    {
                        return false;
                    }

                    this.m_Language = language;

                    break;
            }

            // Check whether the context of the compileUnit is a valid LAD context type and, if yes, set it as the compile unit's context. Terminate otherwise.
            this.m_Context = compileUnit.ProgrammingContext;
            // The context check compares exact strings, so any other value, including different
            // casing, rejects the unit.
            switch (this.m_Context)
            {
                case "Plain":
                case "Transition":
                case "Supervision":
                case "Interlock":
                case "PreOperation":
                case "PostOperation":
                    break;
                default:
                    return false;
            }

            this.m_CompilationTarget = CompilerSettingsFLD.GetTargetType(compileUnit.Parent, this.m_Language);

            // The unit and ident manager are stored only after both checks have passed.
            this.CompileUnit = compileUnit;
            this.IdentManager = ((IIECPLObject)compileUnit.Parent).IdentManager as IIdentManager;

            return true;
        }

        /// <summary>
        /// Returns false for a locked unit or a unit without a compiler; a NetException is logged
        /// and also turns into false.
        /// </summary>
        bool IUnitCompiler.Compile()
        {
            try
            {
                // Cleared first so that a failed compile never leaves the bytes of an earlier run
                // behind.
                this.m_Compilation = null;

                if (this.IsCompileUnitLocked())
                {
                    return false;
                }

                var baseStatementListCompiler = this.CompilePrepare();
                if (baseStatementListCompiler == null)
                {
                    return false;
                }

                var success = this.CompileToTargetArchitecture(baseStatementListCompiler);
                // The compiler's MC7 is kept even when success is false.
                this.m_Compilation = baseStatementListCompiler.MC7;
                return success;
            }
            catch (NetException)
            {
                this.CompileUnit.LogMessage(
                    "FeedbackBlocklogic",
                    "BL_COMPILE_FAILED",
                    default(Siemens.Automation.CommonServices.DisplayStrategy),
                    0,
                    null);
                return false;
            }
        }

        /// <summary>
        /// Cancels the block-level debug creator, drops its cache entry and resets this unit's
        /// debug information, so a later compile starts fresh.
        /// </summary>
        void IUnitCompiler.CompileAborted()
        {

            if (StaticPayLoadCache.GetValue(this.CompileUnit.Parent) is IDebugBlockInformationCreator creator)
            {
                creator.Abort();
            }

            StaticPayLoadCache.DeleteKey(this.CompileUnit.Parent);
            ((IDebugInfoXmlAccess)this.CompileUnit.DebugUnitInformation)?.Reset();
        }

        /// <summary>
        /// When the prepared compiler does not implement the interface the target needs, the unit's
        /// own AWL or Plus compiler is taken instead.
        /// </summary>
        private bool CompileToTargetArchitecture(IBaseStatementListCompiler baseStatementListCompiler)
        {
            switch (this.m_CompilationTarget)
            {
                case TargetType.MC7:
                    return this.CompileToClassicTargetArchitecture(baseStatementListCompiler as IAwlStatementCompiler ?? this.CompileUnit.GetAwlCompiler());
                case TargetType.MC7Plus:
                    return this.CompileToPlusTargetArchitecture(baseStatementListCompiler as IPlusStatementCompiler ?? this.CompileUnit.GetPlusCompiler());
                default:
                    throw new NetException($"Unknown compilation target '{this.m_CompilationTarget}' for compile unit Ref ID {this.CompileUnit.RefID}");
            }
        }

        /// <summary>
        /// There is no try/finally, so if the helper throws, PostCompile does not run for this
        /// unit.
        /// </summary>
        private bool CompileToClassicTargetArchitecture(IAwlStatementCompiler awlStatementListCompiler)
        {
            PreCompile(out IDebugUnitInformationCreator debugInfo);
            var result = FLDUnitCompilerImplHelper.InternalCompileToClassicTarget(awlStatementListCompiler, this.CompileUnit, debugInfo);
            this.PostCompile();
            return result;
        }

        /// <summary>
        /// Instance form of the static overload below, for the attached unit.
        /// </summary>
        internal void PreCompile(out IDebugUnitInformationCreator debugUnitInformationCreator)
        {
            PreCompile(this.CompileUnit, out debugUnitInformationCreator);
        }

        /// <summary>
        /// Resets the unit's debug information, then looks up the per-unit creator by RefID; the
        /// out value stays null when the parent has no block creator in the cache or no entry for
        /// this RefID.
        /// </summary>
        internal static void PreCompile(ICompileUnit compileUnit, out IDebugUnitInformationCreator debugUnitInformationCreator)
        {
            debugUnitInformationCreator = null;
            ((IDebugInfoXmlAccess)compileUnit.DebugUnitInformation)?.Reset();
            if (StaticPayLoadCache.GetValue(compileUnit.Parent) is IDebugBlockInformationCreator creator)
            {
                creator.DebugUnitInformationCreators.TryGetValue(compileUnit.RefID, out debugUnitInformationCreator);
            }
        }

        /// <summary>
        /// Runs the block creator's per-unit follow-up steps; does nothing when the cache holds no
        /// creator for the parent.
        /// </summary>
        private void PostCompile()
        {
            (StaticPayLoadCache.GetValue(this.CompileUnit.Parent) as IDebugBlockInformationCreator)?.DoPostUnitCompileProcedures(this.CompileUnit);
        }

        /// <summary>
        /// Needs both the debug-info compiler service and the debug operand reader from the
        /// parent's compile context; if either is missing, it returns false without compiling.
        /// </summary>
        private bool CompileToPlusTargetArchitecture(IPlusStatementCompiler statementListCompiler)
        {
            var compileContext = InternalUtilities.GetLanguageService<ICompileContext>((IIECPLObject)this.CompileUnit.Parent);
            var debugInfoCompilerService = compileContext?.GetService<IDebugInfoCompilerService>();
            if (debugInfoCompilerService == null)
            {
                return false;
            }

            var debugOperandReader = compileContext.GetService<Siemens.Welrator.Lang.FLDiagram.DebugInfo.IDebugOperandReader>();

            if (debugOperandReader == null)
            {
                return false;
            }

            return FLDUnitCompilerImplHelper.InternalCompileToPlusTarget(statementListCompiler, this.CompileUnit, debugInfoCompilerService.GetDebugInfoCreator(), debugOperandReader);
        }

        /// <summary>
        /// Builds an LAD text export of the unit; it returns null when the DLC, the supporter or
        /// the export is unavailable or fails.
        /// </summary>
        public string SyntacticalText
        {
            get
            {
                var textLadSupportDlc = m_WorkingContext?.DlcResolver?.Get<ITextLadSupportDlc>();
                var textLadSupporter = textLadSupportDlc?.GetNewTextLadSupporter(CompileUnit);
                if (textLadSupporter != null)
                {
                    if (textLadSupporter.TryExport(out var textLadText).Success)
                    {
                        var result = new System.Text.StringBuilder();

                        // Prepend version information.
                        result.AppendLine("NETWORK {lang := " + nameof(ProgrammingLanguage.LAD) + "}");

                        // Prepend title.
                        result.AppendLine("TITLE = " + this.CompileUnit.Title);

                        var lineSeparatedComment = this.CompileUnit.Comment;
                        if (!string.IsNullOrEmpty(lineSeparatedComment))
                        {
                            // The comment is split into lines and each line becomes its own "//"
                            // comment before the exported body.
                            var sep = new NewLine();
                            foreach (var s in sep.Split(lineSeparatedComment))
                            {
                                result.AppendLine("//" + s);
                            }
                        }
                        result.Append(textLadText);
                        return result.ToString();
                    }
                }

                return null;
            }
        }

        public string SyntacticalTextAbsolute => throw new NotImplementedException("SyntacticalTextAbsolute");

        /// <summary>
        /// A new converter is built for every call, with this instance's working context and ident
        /// manager.
        /// </summary>
        bool IUnitCompiler.ConvertTo(ProgrammingLanguage convertToLanguage)
        {
            var converter = new CompileUnitLanguageConvert(this.CompileUnit, this.m_WorkingContext, this.IdentManager, null);
            return converter.ConvertTo(convertToLanguage);
        }

        /// <summary>
        /// The invalid-ident list is ignored and no work is done.
        /// </summary>
        UpdateForEditToken IUnitCompiler.PrepareForEdit(IList<IdentCheckResult> invalidIdents)
        {
            // Do nothing for FLD, because it takes to long and requires locks in the ident manager
            // which leads to a significant drop in performance if the ident manager is not in protected
            // mode when such a method is called.
            return UpdateForEditToken.Default;
        }

        /// <summary>
        /// Only a classic block creator receives the offsets and lengths; the cache entry is
        /// removed whenever any creator exists, and the result is always true.
        /// </summary>
        bool IUnitCompilerClassic.IntegrateDebugInformation(ICompileUnit[] compileUnits, int[] mc7OffsetOfCompileUnit, int[] mc7LengthOfCompileUnit, int mc7OffsetOfLastStatement, int mc7LengthOfLastStatement)
        {
            var creator = StaticPayLoadCache.GetValue(this.CompileUnit.Parent) as IDebugBlockInformationCreator;
            if (creator is IDebugBlockInformationCreatorClassic classicCreator)
            {
                classicCreator.DoPostBlockCompileProcedures(compileUnits, mc7OffsetOfCompileUnit, mc7LengthOfCompileUnit, mc7OffsetOfLastStatement, mc7LengthOfLastStatement);
            }

            if (creator != null)
            {
                StaticPayLoadCache.DeleteKey(this.CompileUnit.Parent);
            }

            return true;
        }

        /// <summary>
        /// The token is ignored; it returns false for a locked unit, otherwise whether the XML was
        /// rewritten.
        /// </summary>
        bool IUnitCompiler.UpdateForEdit(OperandUpdateInfo[] changedIdents, UpdateForEditToken updateForEditToken)
        {
            if (this.IsCompileUnitLocked())
            {
                return false;
            }

            this.UpdateCompileUnitXmlToMergedIdents(changedIdents, out var anythingChanged);

            return anythingChanged;
        }

        /// <summary>
        /// Each call-update member creates a new CompileUnitCallUpdate around this instance, so no
        /// helper state survives between calls.
        /// </summary>
        bool IUnitCompiler.UpdateMake(OperandUpdateInfo[] updateInfos, bool updateCalls)
        {
            return this.GetNewCompileUnitCallUpdate().UpdateMake(updateInfos, updateCalls, true);
        }

        /// <summary>
        /// Null or empty input and an empty unit are both accepted without work; the XML is written
        /// back only when UpdateXml reports a change, and the result is always true.
        /// </summary>
        bool IUnitCompiler.Update(OperandUpdateInfo[] updateInfos)
        {
            if (updateInfos == null || updateInfos.Length == 0)
            {
                return true;
            }

            if (!this.CompileUnit.IsEmpty)
            {
                var xmlDocument = this.CompileUnit.XmlDocument;
                // Passes false, so instruction parts are not refreshed on this path.
                if (this.UpdateXml(xmlDocument, updateInfos, false))
                {
                    this.CompileUnit.XmlDocument = xmlDocument;
                }
            }
            return true;
        }

        bool IUnitCompiler.UpdateAllCalls(CallUpdateType callUpdateType, IUpdateAllCallsStructure updateAllCallsStructure, out bool modified)
        {
            return this.GetNewCompileUnitCallUpdate().UpdateAllCalls(callUpdateType, updateAllCallsStructure, out modified);
        }

        bool IUnitCompiler.UpdateCall(CallUpdateType pCallUpdateType, int uid, ref string xml, bool keepOldAndForce, IUIdProvider uIDProvider)
        {
            return this.GetNewCompileUnitCallUpdate().UpdateCall(pCallUpdateType, uid, ref xml, keepOldAndForce, uIDProvider);
        }

        CallUpdateType IUnitCompiler.GetCallUpdateType(int uid)
        {
            return this.GetNewCompileUnitCallUpdate().GetCallUpdateType(uid);
        }

        #endregion

        /// <summary>
        /// The default of true is what UpdateForEdit uses, so edits also refresh instruction parts
        /// whose identifiers were deleted.
        /// </summary>
        private void UpdateCompileUnitXmlToMergedIdents(ICollection<OperandUpdateInfo> changedIdents, out bool anythingChanged, bool updateImplementationDetailsOfIInstructionCalls = true)
        {
            if (changedIdents == null)
            {
                anythingChanged = false;
                return;
            }
            if (changedIdents.Count == 0)
            {
                anythingChanged = false;
                return;
            }
            // Checked only after the empty-input exits, so null or empty input succeeds even
            // before Attach.
            if (this.CompileUnit == null)
            {
                throw new NetException("CompileUnit is null");
            }
            var xmlDocument = this.CompileUnit.XmlDocument;

            anythingChanged = this.UpdateXml(xmlDocument, changedIdents, updateImplementationDetailsOfIInstructionCalls);
            if (!anythingChanged)
            {
                return;
            }

            // Written back only on change, so unchanged units are not touched.
            this.CompileUnit.XmlDocument = xmlDocument;
        }

        /// <summary>
        /// Parses the XML into a new net under read registration of the ident manager; it returns
        /// false on a parse error or when the check result is null or fails.
        /// </summary>
        protected bool CheckXRefConsistencyInternal(System.Xml.XmlDocument xmlDoc)
        {
            using (((IBaseIdentManager)(IIdentManager)((IIECPLObject)CompileUnit.Parent).IdentManager).Register(IdentManagerRegisterMode.Read))
            {
                IFLDNet net = new Net(CompileUnit, ProgrammingLanguage.None, null, null);
                if (net.Serialization.TryReadXml(xmlDoc).Error)
                {
                    return false;
                }

                var checkResult = Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck.FLD.FLDXRefCheckExtensionForFldNet.CheckXRefForFLDNet(net, null);
                return checkResult != null && checkResult.Success;
            }
        }

        /// <summary>
        /// Returns null when the unit has no compiler, which makes Compile return false.
        /// </summary>
        protected IBaseStatementListCompiler CompilePrepare()
        {
            IBaseStatementListCompiler statementListCompiler = CompileUnit.GetCompiler();
            if (statementListCompiler != null)
            {
                statementListCompiler.ClearMC7();
                statementListCompiler.ClearStatements();
                // For a plus compiler the unit's AWL compiler is cleared as well, so neither keeps
                // statements from an earlier compile.
                if (statementListCompiler is IPlusStatementCompiler)
                {
                    CompileUnit.GetAwlCompiler().ClearStatements();
                }
            }

            return statementListCompiler;
        }

        /// <summary>
        /// Delegates to a new upload helper that is built with this instance as its callback.
        /// </summary>
        bool IIFRManager.SetIFR(string netXml, string debugInfoXml, IList<OperandUpdateInfo> mergedIdents)
        {
            return this.GetNewCompileUnitUploadFromOnline().SetIFR(netXml, debugInfoXml, mergedIdents);
        }

        /// <summary>
        /// Writes the raw net XML and then the debug-information XML as sibling nodes, each only
        /// when it is non-empty.
        /// </summary>
        void IIFRManager.WriteIFR(System.Xml.XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException(nameof(writer));
            }

            var xmlBlob = ((ICompileUnitInternal)this.CompileUnit).RawData;
            if (xmlBlob.Length > 0)
            {
                using (var reader = xmlBlob.GetXmlReader())
                {
                    // MoveToContent skips any declaration, so only the root element is copied;
                    // false means default attributes are not written.
                    reader.MoveToContent();
                    writer.WriteNode(reader, false);
                }
            }

            if (this.CompileUnit.DebugUnitInformation != null && !((IDebugInfoXmlAccess)this.CompileUnit.DebugUnitInformation).IsEmpty)
            {
                using (var reader = ((IDebugInfoXmlAccess)this.CompileUnit.DebugUnitInformation).ReadFromXmlReader())
                {
                    reader.MoveToContent();
                    writer.WriteNode(reader, false);
                }
            }
        }

        private CompileUnitUploadFromOnline GetNewCompileUnitUploadFromOnline()
        {
            return new CompileUnitUploadFromOnline(this.CompileUnit, this.m_WorkingContext, this.IdentManager, this);
        }

        private CompileUnitCallUpdate GetNewCompileUnitCallUpdate()
        {
            return new CompileUnitCallUpdate(this);
        }

        /// <summary>
        /// Returns whether any ref-ID rewrite or call-part reference update reported a change.
        /// </summary>
        protected bool UpdateXml(System.Xml.XmlDocument xmlDocument, IEnumerable<OperandUpdateInfo> operandUpdateInfos, bool updateImplementationDetailsOfIInstructionCalls = true)
        {
            // Materialised once because the updates are iterated several times: in the rewrite,
            // the location adaptation and the nested Any.
            var saveValues = operandUpdateInfos.ToList();
            var anythingChanged = false;
            // The result of the first rewrite is kept as a starting value; later call-part
            // rewrites combine with it.
            anythingChanged = UnitCompilerServices.ReplaceOldRefIdInXml(xmlDocument, saveValues);
                // Update instances and edges in the FB
                using (((IBaseIdentManager)((IIECPLObject)this.CompileUnit.Parent).IdentManager).Register(IdentManagerRegisterMode.Read))
                {
                    // If the XML cannot be parsed into a net, only the result of the first rewrite
                    // is returned.
                    IFLDNet net = new Net(this.CompileUnit, ProgrammingLanguage.None, null, null);
                    if (net.Serialization.TryReadXml(xmlDocument).Success)
                    {
                        DOL.FldNetUpdate.NetWrapper.Interface.IFLDNetUpdateNet bNetUpdate = new DOL.FldNetUpdate.NetWrapper.Implementation.FLDNetUpdateNet(net);
                        // A failed location adaptation throws instead of returning, so callers
                        // never see a partly adapted net reported as a normal result.
                        if (!bNetUpdate.AdaptXRefLocations(saveValues))
                        {
                            throw new DOL.FldNetUpdate.NetUpdateException("Update location did not work for FLD IIdentXRefLocations.");
                        }

                        if (updateImplementationDetailsOfIInstructionCalls)
                        {
                            // Selects instruction parts whose interface RefId matches an update
                            // with NewRefId at most zero; for example OldRefId 17 with NewRefId 0
                            // refreshes the part whose RefId is 17.
                            foreach (var part in net.Parts.Values.Where(fldPart => fldPart.AsInstructionPart != null).Select(
                                         fldPart =>
                                             fldPart.AsInstructionPart).Where(
                                         @_ => saveValues.Any(
                                             updateInfo =>
                                                 updateInfo.NewRefId <= 0 && updateInfo.OldRefId == @_.GenericInterface.RefId)))
                            {
                                part.UpdateImplementationDetailsOfIInstruction();
                            }
                        }

                        // Only call parts whose block-interface info is invalid while their
                        // instance is still valid are revisited.
                        foreach (var callPart in net.Parts.Values.Where(part => part.AsCallPart != null).Select(part => part.AsCallPart).Where(part => FLDUnitCompilerImplHelper.IsInvalidBlockInterfaceInfo(part) && FLDUnitCompilerImplHelper.IsValidInstance(part)))
                        {
                            var newIdentInfo = FLDUnitCompilerImplHelper.GetCallPartNewIdentInfo(this.CompileUnit, callPart.DataBlock.Ident, callPart.BlockIF, callPart.UId, callPart.CodeBlock.UId);

                            // A call part without new ident info is skipped, so later call parts
                            // in the same net are still updated.
                            if (newIdentInfo == null)
                            {
                                continue;
                            }

                            // When both the type operand and the interface info are invalid, the
                            // locations are deleted and the method returns at once, so later call
                            // parts in the net are not processed.
                            if (!newIdentInfo.TypeOperand.IsValid() && !newIdentInfo.BlockInterfaceInfo.IsValid())
                            {
                                FLDUnitCompilerImplHelper.DeleteCallPartIdentInfoXRefLocations(newIdentInfo);
                                return anythingChanged;
                            }

                            // Uses the data block's UId to find the instance that is removed when
                            // the interface type is an FC.
                            TextLadCompilerServices.Instance.RemoveInstanceIfBLockInterfaceTypeIsFC(newIdentInfo.BlockInterfaceInfo, xmlDocument, callPart.DataBlock.UId);

                            // The code-block and data-block operands of this call part are turned
                            // into extra update infos and rewritten like the first pass.
                            var callPartOperandUpdateInfos = FLDUnitCompilerImplHelper.GetCodeBlockAndDataBlockOperandInfosToUpdate(callPart, newIdentInfo);
                            anythingChanged |= UnitCompilerServices.ReplaceOldRefIdInXml(xmlDocument, callPartOperandUpdateInfos);

                            // This result is combined with the earlier ones, so the returned flag
                            // reports any change made while processing the call parts.
                            anythingChanged |= net.NetUpdate.UpdateCodeBlockAndBlockInterfaceReference(callPart, newIdentInfo);
                        }
                    }
                }

            return anythingChanged;
        }

        /// <summary>
        /// These members give CompileUnitCallUpdate the state of the attached unit.
        /// </summary>
        IIdentManager IFLDUnitCompilerForCallUpdate.IdentManager => this.IdentManager;

        /// <summary>
        /// Direct cast: throws InvalidCastException if the parent is not an ICodeBlock.
        /// </summary>
        ICodeBlock IFLDUnitCompilerForCallUpdate.CodeBlock => (ICodeBlock)this.CompileUnit.Parent;

        ICompileUnit IFLDUnitCompilerForCallUpdate.CompileUnit => this.CompileUnit;

        bool IFLDUnitCompilerForCallUpdate.IsCompileUnitLocked()
        {
            return this.IsCompileUnitLocked();
        }

        /// <summary>
        /// A unit counts as locked only when its parent is know-how protected and its protection
        /// service does not report it as unlocked.
        /// </summary>
        protected bool IsCompileUnitLocked()
        {
            return IsClosedKHPBlock(CompileUnit);
        }

        /// <summary>
        /// Throws ArgumentNullException before Attach and ArgumentException when the unit has no
        /// parent.
        /// </summary>
        private static bool IsClosedKHPBlock(ICompileUnit compileUnit)
        {
            if (compileUnit == null)
            {
                throw new ArgumentNullException(nameof(compileUnit));
            }

            if (compileUnit.Parent == null)
            {
                throw new ArgumentException("compileUnit.Parent is null", nameof(compileUnit));
            }

            return ((IIECPLObject)compileUnit.Parent).IsKnowHowProtected
                   && !((IIecplObjectProtection)((ILanguageServiceProvider)compileUnit.Parent).GetLanguageService(typeof(IIecplObjectProtection))).IsUnlocked;
        }

        void IFLDUnitCompilerForCallUpdate.LogMessage(string serviceId, string messageId, Siemens.Automation.CommonServices.DisplayStrategy displayStrategy, int uid, params object[] messageArguments)
        {
            this.CompileUnit.LogMessage(
                serviceId,
                messageId,
                displayStrategy,
                uid,
                messageArguments);
        }

        /// <summary>
        /// Creates a fresh net for the attached unit with the given feedback context on every call.
        /// </summary>
        IFLDNet IFLDUnitCompilerForCallUpdate.GetNewFLDNet(Siemens.Automation.CommonServices.IFeedbackContext compileFeedbackContext, IErrorLogger errorLogger)
        {
            return new Net(this.CompileUnit, ProgrammingLanguage.None, compileFeedbackContext, null);
        }

        /// <summary>
        /// Call updates pass false, so instruction parts are not refreshed on this path.
        /// </summary>
        bool IFLDUnitCompilerForCallUpdate.UpdateXml(System.Xml.XmlDocument xmlDocument, IEnumerable<OperandUpdateInfo> operandUpdateInfos)
        {
            return this.UpdateXml(xmlDocument, operandUpdateInfos, false);
        }

        /// <summary>
        /// Always accepts the IFR text and leaves it unchanged.
        /// </summary>
        bool IFLDUnitCompilerForUploadFromOnline.CheckIFR(ref string ifrXml)
        {
            // check is not needed for FLD
            return true;
        }

        /// <summary>
        /// Upload also passes false for instruction-part refreshing.
        /// </summary>
        bool IFLDUnitCompilerForUploadFromOnline.UpdateXml(System.Xml.XmlDocument xmlDocument, IEnumerable<OperandUpdateInfo> operandUpdateInfos)
        {
            return this.UpdateXml(xmlDocument, operandUpdateInfos, false);
        }

        /// <summary>
        /// Delegates to the lazily created unit-compiler services.
        /// </summary>
        bool IFLDUnitCompilerForUploadFromOnline.MergedIdentListContainsRefIdChanges(IList<OperandUpdateInfo> mergedIdents)
        {
            return this.UnitCompilerServices.MergedIdentListContainsRefIdChanges(mergedIdents);
        }
    }
}
