/*
 * Runs after an Openness import to finish each imported root object, and only when the engineering
 * state reports external application mode outside migration mode. Watch and force tables,
 * recognised by their runtime type name, have the add-default-empty-line command run on them and
 * are then disposed. Other roots are resolved to a core object and, where possible, a code block.
 * Code blocks in languages accepted by OpnsStaticHelper2.IsGraph, and BRIVOBEX code blocks, are
 * rejected by a UserException when their compile units break the rules. Code blocks, data blocks
 * and user types get multilingual comment ids and a comment sanity check, and ProDiag instance
 * supervisions are then finalised for tag tables and data blocks.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness {
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.Extensions;
    using Siemens.Automation.Basics.Browsing;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.DataExchange.Import;
    using Siemens.Automation.DomainModel;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.BusinessLogic;
    using Siemens.Automation.Openness.ObjectModel;
    using Siemens.Automation.Openness.ObjectModel.DataExchange;
    using Siemens.Automation.Openness.State;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Lang.Openness.ProDiag;
    using Siemens.Welrator.Lang.ProDiagSv.DOLInternal;
    using Siemens.Welrator.Lang.SharedServices.FeatureToggles;
    using Siemens.Welrator.PlcLanguages.Opns;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
    using System;
    using System.Linq;
    using Siemens.Welrator.Lang.ResourceHandling.DOLInternal;
    using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

    internal partial class OpnsImportFinalizer: DlcBase, IImportFinalize {

        /// <summary>
        /// Compared with the exact, case-sensitive full name of each root object's runtime type in
        /// Process. A match sends the object to VATImportFinalizer instead of the block checks.
        /// </summary>
        internal const string WatchTable_Name = @"Siemens.Simatic.PlcLanguages.VatService.Openness.Browsing.BrowsableWatchTable";
        internal const string ForceTable_Name = @"Siemens.Simatic.PlcLanguages.VatService.Openness.Browsing.BrowsableForceTable";
        /// <summary>
        /// c_S7BlockComment and c_S7NetworkComment hold the same keys that SetMLCIdForBlockComment
        /// and SetMLCIdForNetworkComment pass to the mlc mapper as literals.
        /// </summary>
        private const string c_S7Networktitle = "S7_NetworkTitle";
        private const string c_S7NetworkComment = "S7_NetworkComment";
        private const string c_S7BlockTitle="S7_BlockTitle";
        private const string c_S7BlockComment="S7_BlockComment";

        /// <summary>
        /// Add Default Empty Line command being used to empty the VAT table at the time of import finalize.
        /// </summary>
        internal const string CommandAddNewEmptyLineCommandId = @"IECPL.VatService.AddDefaultEmptyLine";

        /// <summary>
        /// Created on first use by IsInMigrationMode or IsExternalApplicationMode and then shared,
        /// so one engineering state instance answers both checks.
        /// </summary>
        private IEngineeringState m_EngineeringState = null;
        private IIecplFacade m_IecplUtilitiesFacade = null;

        #region Command Processor
        /// <summary>
        /// Looked up from the working context on every access, so VATImportFinalizer may resolve it
        /// several times. A null result makes VATImportFinalizer do nothing with the item.
        /// </summary>
        private ICommandProcessor CommandProcessor {
            get {
                return WorkingContextExtensionFacade.Instance.GetCommonService<ICommandProcessor>(WorkingContext);
            }
        }
        #endregion

        #region Iecpl Utilities Facade
        /// <summary>
        /// Caches the utilities facade singleton on first access. Process uses it to turn a core
        /// object into its business logic block.
        /// </summary>
        private IIecplFacade IecplUtilitiesFacade {
            get {
                if (m_IecplUtilitiesFacade == null) {
                    m_IecplUtilitiesFacade = Siemens.Welrator.PlcLanguages.Utilities.IecplUtilitiesFacade.Instance;
                }
                return m_IecplUtilitiesFacade;
            }
        }
        #endregion

        #region IImportFinalize Members

        int IImportFinalize.Priority {
            get {
                return 100000;
            }
        }

        /// <summary>
        /// Apply post-import tasks/finalize task on imported file.
        /// </summary>
        /// <exception cref="UserException">Thrown when the command fails</exception>
        private void VATImportFinalizer(IWorkingContext workingContext, IBrowsable Item) {

            // Both arguments are checked before any command is built. Item must also implement
            // IVarTableOpnsSupport, because it is cast to that interface for its working context
            // and for disposal, and a failed cast throws InvalidCastException.
            if (null == workingContext) {
                throw new ArgumentNullException(@"workingContext");
            }

            if (null == Item) {
                throw new ArgumentNullException(@"Item");
            }

            // Passed empty, so the command runs with no parameter overrides. The item itself is
            // the only command argument.
            NameObjectCollection overrideParameters = new NameObjectCollection();
            //Call AddDefaultEmptyLine Command
            if (null != CommandProcessor) {

                //create command from name 
                ICommand createdCommand = CommandProcessor.CreateCommand(CommandAddNewEmptyLineCommandId,
                                                                            new object[] { Item },
                                                                            overrideParameters);

                // set working context to exported root object (required for resolving ICommandResolver)
                createdCommand.WorkingContext = ((IVarTableOpnsSupport)Item).WorkingContext;

                //execute command
                CommandResult execCommandResult = CommandProcessor.Execute(createdCommand).CommandResult;

                // throw an exception for fail
                if (execCommandResult.ReturnCode == CommandReturnCodes.Error || (execCommandResult.Exception != null)) {
                    ((IVarTableOpnsSupport)Item).Dispose();
                    // Either an Error return code or any exception on the result counts as
                    // failure. The item is disposed before the exception is raised, so it is
                    // disposed once on both paths. The command's exception text, or empty text
                    // when there is none, becomes the feedback argument.
                    throw new Siemens.Automation.CommonServices.UserException("FeedbackOpenness", "Openness_FeedBack_ImportFinalizerError", 
                                                                                                    new MultilingualText(execCommandResult.Exception?.ToString() ?? string.Empty));
                }

                //dispose the item
                ((IVarTableOpnsSupport)Item).Dispose();
            }
        }


        void IImportFinalize.Process() {
            // Both flags come from the same cached engineering state.
            if (IsInMigrationMode() == true || IsExternalApplicationMode() == false) {
                return;
            }

            // The import state supplies the root objects of the import. They are finalised one by
            // one, and any UserException thrown below stops the loop, so later roots are left
            // unprocessed.
            IImportState importState = WorkingContextExtensionFacade.Instance.LoadDlc<IImportState>(WorkingContext,
                                                                                                    @"Siemens.Automation.Openness.ObjectModel.DataExchange.ImportState");

            foreach (IBrowsable rootImportedObject in importState.RootObjects) {

                ICodeBlock imported = null;
                // Holds the core object when the root already is one. Otherwise it is filled in
                // below, and it stays available to the ProDiag step even for var tables.
                ICoreObject coreObject = (rootImportedObject as ICoreObject);
                bool isVarTable = false;

                if (rootImportedObject != null) {

                    //WatchTable and ForceTable
                    if ((rootImportedObject.GetType().FullName == WatchTable_Name)
                    || (rootImportedObject.GetType().FullName == ForceTable_Name)) {
                        VATImportFinalizer(WorkingContext, rootImportedObject);
                        // Var tables skip the block checks, comment ids and sanity check, but
                        // still reach the ProDiag step below.
                        isVarTable = true;
                    }
                }

                if (!isVarTable) {
                    // The root is not a core object: take the core object from its business logic
                    // wrapper, and treat the root itself as the code block when it is one.
                    if (coreObject == null) {
                        IBusinessLogicObject businessLogicObject = (rootImportedObject as IIECPLObject);
                        if (null != businessLogicObject) {
                            coreObject = businessLogicObject.CoreObject;
                        }
                        imported = (rootImportedObject as ICodeBlock);
                    } else {
                        // The root is a core object: ask the facade for its business logic block.
                        // The as cast leaves imported null when that block is not an ICodeBlock.
                        imported = IecplUtilitiesFacade.GetBusinessLogicBlock(coreObject) as ICodeBlock;
                    }

                    if (imported != null) {

                        if (OpnsStaticHelper2.IsGraph(imported.Language)) {
                            // Rejected when there are no compile units, or only one and it is
                            // empty. For example, a block with two compile units passes even if
                            // both are empty.
                            if (!imported.HasCompileUnits
                            || imported.CompileUnits.Count == 0
                            || ((imported.CompileUnits.Count == 1)
                            && imported.CompileUnits[0].IsEmpty)) {
                                throw new UserException("FeedbackOpenness", "Openness_FeedBack_EmptyGraphCompileUnit");
                            }
                        }

                        // An BRIVOBEX block must have exactly one compile unit: more than one is
                        // rejected first, then none.
                        if (imported.Language == ProgrammingLanguage.BRIVOBEX) {
                            if (imported.HasCompileUnits
                            && imported.CompileUnits.Count > 1) {
                                throw new UserException("FeedbackOpenness", "Opns_FBk_NotSupportedMultipleCompileUnit", 
                                                        new MultilingualText(ProgrammingLanguage.BRIVOBEX.ToString()));
                            }

                            if (!imported.HasCompileUnits
                            || imported.CompileUnits.Count == 0) {
                                throw new UserException("FeedbackOpenness", "Opns_FBk_BRIVOBEXNeedsCompileUnit",
                                                        new MultilingualText(ProgrammingLanguage.BRIVOBEX.ToString()));
                            }

                        }
                    }

                    #region check ML consistency
                    if (coreObject != null) {
                        // All three kinds get the sanity check. Only code blocks in LAD or ST, and
                        // only with the CICD Step2 feature on, first get multilingual comment ids,
                        // so those ids are set before the check runs.
                        if (coreObject.IsTypeOf(CodeBlockData.FullName) || coreObject.IsTypeOf(DataBlockData.FullName) || coreObject.IsTypeOf(UserTypeData.FullName)) {
                            if (FeatureCICD.IsFeatureEnabled(SubFeatureCICD.Step2)) {
                                if (coreObject.IsTypeOf(CodeBlockData.FullName)) {
                                    if ((imported != null) && ((imported.Language == ProgrammingLanguage.LAD) || (imported.Language == ProgrammingLanguage.ST))) {
                                        this.SetMLCIdForBlockComment(coreObject);
                                        this.SetMLCIdForNetworkComment(imported);
                                    }
                                }
                            }

                            // Runs for every code block, data block and user type, whatever their
                            // language or feature state.
                            CheckRepairCommentsUtil.CheckStringSanityForProgramObject(coreObject, true);
                        }
                    }
                    #endregion

                    #region Finish Migration
                    if (OpnsSystemExportImportHelper.IsSystemExportImportExe(WorkingContext) && OpnsSystemExportImportHelper.TimestampLocker != null) {

                        OpnsSystemExportImportHelper.TimestampLocker.Dispose();
                        OpnsSystemExportImportHelper.TimestampLocker = null;
                    }
                    #endregion
                }

                #region ProDiag supervisions

                // Runs for every root, var tables included, but only when instance supervision
                // recreation is enabled.
                if (FeatureProDiag.IsInstSupervisionRecreationEnabled() && rootImportedObject != null) {

                    if (coreObject == null) {
                        // Roots that were not core objects get their core object here. For var
                        // tables, this step takes over from the block branch above, which was
                        // skipped.
                        coreObject = (rootImportedObject as IBusinessLogicObject)?.CoreObject;
                    }

                    if (coreObject != null
                        && ProDiagFeatureSetProvider.IsProDiagAvailableOnTarget(coreObject)) {
                        // Only tag tables and data blocks on targets that offer ProDiag have their
                        // instance supervisions finalised. This is done through a handling object
                        // that the factory creates for that core object.
                        if (coreObject.IsTypeOf(EAMTZTagTableData.FullName) || coreObject.IsTypeOf(DataBlockData.FullName)) {
                            IOpnsSupervisionHandlingFactory opnsSupervisionHandlingFactory = WorkingContext.DlcResolver.Get<IOpnsSupervisionHandlingFactory>();
                            IOpnsSupervisionHandling supervisionHandling = opnsSupervisionHandlingFactory.CreateOpnsSupervisionHandling(coreObject);
                            supervisionHandling.FinalizeInstanceSupervisionImport(coreObject);
                        }
                    }
                }

                #endregion
            }
        }
        #endregion

        /// <summary>
        /// Virtual so that a subclass can supply the mode; the default reads the cached engineering
        /// state.
        /// </summary>
        protected virtual bool IsInMigrationMode() {

            if (m_EngineeringState == null) {
                m_EngineeringState = StateFactory.CreateEngineeringStateInstance(WorkingContext, true);
            }

            return m_EngineeringState.MigrationMode;
        }

        protected virtual bool IsExternalApplicationMode() {

            if (m_EngineeringState == null) {
                m_EngineeringState = StateFactory.CreateEngineeringStateInstance(WorkingContext, true);
            }

            return m_EngineeringState.ExternalApplicationMode;
        }

        /// <summary>
        /// Gives the imported block's comment its multilingual text id, as a language convert does,
        /// where the comment has text in some culture.
        /// </summary>
        private void SetMLCIdForBlockComment(ICoreObject coreObject) {
            // The comment is null when the block has no IGeneralBlockSourceData attribute set. An
            // id is created only when at least one culture holds text that is not empty or
            // whitespace, so an all-blank comment gets none.
            ICoreText comment = (coreObject.TryGetAttributeSet(typeof(IGeneralBlockSourceData)) as IGeneralBlockSourceData)?.Comment;
            if (comment != null && comment.GetAllCultures().Any(culture => !string.IsNullOrWhiteSpace(comment[culture]))) {
                // Does nothing when no mlc mapper is available.
                GetMlcMapper(coreObject)?.Create("S7_BlockComment", MlcContextType.Block);
            }
        }

        /// <summary>
        /// Gives each network comment of the imported block that has text in some culture its
        /// multilingual text id, by the network's compile unit.
        /// </summary>
        private void SetMLCIdForNetworkComment(ICodeBlock codeBlock) {
            // One mapper serves every compile unit; without one, no network gets an id.
            IMlcMapper mlcMapper = GetMlcMapper(codeBlock.CoreObject);
            if (mlcMapper == null) {
                return;
            }
            foreach (ICompileUnit unit in codeBlock.CompileUnits) {
                // Each compile unit is checked on its own. A unit whose comment dictionary is
                // missing or holds only blank texts is skipped, and every other unit gets an id
                // keyed by its RefID.
                if (unit.CommentDictionary != null && unit.CommentDictionary.Values.Any(text => !string.IsNullOrWhiteSpace(text))) {
                    mlcMapper.Create("S7_NetworkComment", unit.RefID, MlcContextType.CompileUnit);
                }
            }
        }

        /// <summary>
        /// Null when the working context has no mlc environment.
        /// </summary>
        private IMlcMapper GetMlcMapper(ICoreObject coreObject) {
            return WorkingContext.DlcResolver.Get<IMlcEnvironmentFactory>()?.GetMlcMapper(WorkingContext, coreObject);
        }
    }
}
