/*
 * Handles the SwTarget.InitializeIncompleteTarget command, which brings controller target objects
 * into a usable state. Execute resolves each command object to a core object and skips anything
 * that is not a supported, edition-valid controller target. For each remaining target it refreshes
 * the target info cache and the persistent MDD cache from a newly created offline data provider,
 * then makes sure the IECPL system folders exist. For offline targets whose program blocks folder
 * has no program information object yet, it creates that object, updates the version package, may
 * copy OB 1 from the PLC library and registers download and upload load types. IsResponsible and
 * UpdateCommandUI limit the command to project-scope controller targets, and the folder and
 * load-type services are resolved lazily from the working context.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Compile;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.SwTarget.Core.Internal.CommonServices.Meta;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.Lang.SwTarget.Core.DOL
{
    /// <summary>
    /// Reacts to a single command id: Execute returns NOP for any other id, and IsResponsible and
    /// UpdateCommandUI report false or disabled for it.
    /// </summary>
    internal sealed class InitializeIncompleteTargetHandling : ICommandTarget
    {
        #region constants
        /// <summary>
        /// Compared with ICommand.CommandID by string equality in Execute, IsResponsible and
        /// UpdateCommandUI, and used as a switch case in GetUndoBehavior.
        /// </summary>
        internal const String g_InitializeIncompleteObjectCommandID = "SwTarget.InitializeIncompleteTarget";
        #endregion

        #region members
        private IFolderService m_FolderService;
        private ICompileLoadTypeService m_CompileLoadTypeService;
        #endregion

        #region ctor
        public InitializeIncompleteTargetHandling(IWorkingContext workingContext)
        {
            WorkingContext = workingContext;
        }
        #endregion

        #region getter services
        private IWorkingContext WorkingContext { get; }

        [SuppressMessage("Microsoft.Usage", "CA1807:AvoidUnnecessaryStringCreation", MessageId = "Siemens.Automation.DomainServices.FolderService.IFolderService",
            Justification = "the usage of the string is to get services from the DLC, therefore the string for resource should be the service name itself")]
        private IFolderService FolderService
        {
            // Resolved from the DLC resolver on first access and cached in m_FolderService, so
            // later reads reuse the same instance.
            get { return m_FolderService ?? (m_FolderService = WorkingContext.DlcResolver.Get<IFolderService>()); }
        }

        [SuppressMessage("Microsoft.Usage", "CA1807:AvoidUnnecessaryStringCreation", MessageId = "Siemens.Automation.DomainServices.CompileLoadTypeService",
            Justification = "the usage of the string literal is to identify the service name, we want no dependency to the internal product DLL")]
        private ICompileLoadTypeService CompileLoadTypeService
        {
            // Loaded by a service-name string through the extension facade and cached. A null
            // result is not cached, so the load is retried on the next access.
            get { return m_CompileLoadTypeService ?? (m_CompileLoadTypeService = WorkingContextExtensionFacade.Instance.LoadDlc<ICompileLoadTypeService>(WorkingContext, "Siemens.Automation.DomainServices.CompileLoadTypeService")); }
        }
        #endregion

        #region interface implementations

        #region ICommandTarget Members

        /// <summary>
        /// Always returns null, so no macro is produced for any command.
        /// </summary>
        public string CreateMacro(ICommand command)
        {
            return null;
        }

        /// <summary>
        /// Processes the command objects in order. An exception from folder or program information
        /// creation propagates out and stops the remaining objects. The returned instance is the
        /// ERROR-coded result created below, and its ReturnValue holds the last OB 1 copy result if
        /// one was made.
        /// </summary>
        public CommandResult Execute(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            // A foreign command id is not an error: NOP signals that nothing was done.
            if (command.CommandID != g_InitializeIncompleteObjectCommandID)
            {
                return new CommandResult(CommandReturnCodes.NOP);
            }

            // Starts as ERROR and is returned unchanged by the early exits below, so an empty
            // object list or disabled undo/redo yields ERROR.
            CommandResult commandResult = new CommandResult(CommandReturnCodes.ERROR);

            if (command.CommandObjects == null || command.CommandObjects.Count == 0)
            {
                return commandResult;
            }

            // not possible during engineering (if undo/redo are disabled) since 
            // then SPL should present a corresponding info as it isn't allowed to 'change' targets
            var hwcnBasics = WorkingContextExtensionFacade.Instance.GetCommonService<IHwcnBasicsFacade>(WorkingContext);
            // This is a bitwise test, so any state that includes the UndoRedoDisabled flag aborts
            // before any target is touched. For example, UndoRedoDisabled combined with
            // RunningInTools still returns ERROR.
            if ((hwcnBasics.EngineeringSystemState & EngineeringSystemStates.UndoRedoDisabled) > 0)
            {
                return commandResult;
            }

            // Only these three flags survive the mask below, and the result is compared with
            // UnQualified. OB 1 is copied into a fresh program blocks folder only when they match.
            EngineeringSystemStates allowedStates = EngineeringSystemStates.RunningInTools | EngineeringSystemStates.UseInIxsaLor | EngineeringSystemStates.UsedAsMain;
            // specially handle states where we are may be in a state where two targets were created (loaded from source control where the source in particualar lacked SPL system folders) or jobs that affect offline targets on the external side (such as copy & paste on external level and vc rollback)
            bool isOfflineTargetHandling = (hwcnBasics.EngineeringSystemState & allowedStates) == EngineeringSystemStates.UnQualified;
            IDlcManager dlcManager = WorkingContext.DlcManager;
            // Loaded once outside the loop and reused to refresh the persistent cache for every
            // target that passes the checks.
            var mddPersistentCacheLoader = dlcManager.LoadByDlcId<IMddPersistentCache>(DlcIds.Iecpl.BlockLogic.MddPersistentCache);

            // The flags check below stops the loop once the result code carries both the SUCCESS
            // and ERROR bits. A code with only one of them keeps processing.
            foreach (object obj in command.CommandObjects)
            {
                // we want to initialize the complete target; even if code compile failed, therefore skip if error
                if ((commandResult.ReturnCode & (CommandReturnCodes.SUCCESS | CommandReturnCodes.ERROR)) ==
                    (CommandReturnCodes.SUCCESS | CommandReturnCodes.ERROR))
                {
                    break;
                }

                // Each command object is cast to DomainEntityId, its data string is parsed as an
                // ObjectId, and the id is looked up in the current project context. An object of
                // another type makes the cast throw InvalidCastException.
                ObjectId controllerTargetObjectId = ObjectId.Parse(((DomainEntityId)obj).GetData());
                ICoreObject coreObject = WorkingContext.DlcResolver.Get<ICorePersistence>().ProjectContext.
                    LookupInstance(controllerTargetObjectId);

                // only handle an ICoreObject which is a ControllerTarget object
                if (coreObject == null || !coreObject.IsTypeOf(ControllerTargetData.FullName))
                {
                    // Ids that resolve to nothing, or to non-controller objects, are skipped
                    // without changing the result.
                    continue;
                }

                var swTarget = (ITargetInfoContainerInternal)IecplUtilities.GetTargetInfo(coreObject);
                // Called before the support check, so it runs for every controller target,
                // including ones skipped just below.
                swTarget.RemoveAllFoldersAndDisableSplIfPlcIsRedundant();

                if (!TargetCanBeInitialized(swTarget))
                {
                    continue;
                }

                // load from source control
                ITargetInfoDataProvider newTargetInfoDataProvider = 
                    dlcManager.LoadByDlcId<IOfflineTargetInfoDataProviderFactory>(DlcIds.Iecpl.BlockLogic.OfflineTargetInfoDataProviderFactory)
                    .CreateTargetInfoDataProvider(coreObject);
                // The steps run in a fixed order: first the target info cache is replaced with the
                // new provider, then the persistent MDD cache is updated, and then the system
                // folders are created.
                dlcManager.LoadByDlcId<ITargetInfoCacheInternal>(DlcIds.Iecpl.BlockLogic.TargetInfoCache).UpdateData(
                    coreObject, newTargetInfoDataProvider);
                mddPersistentCacheLoader.UpdatePersistentCache_OfChangedTarget(coreObject);

                //create needed system folders
                InitializeIecplSystemfolders(coreObject);

                // Only offline targets get a program information object, OB 1 and load-type
                // registration. Other environments stop after folder creation.
                if (swTarget.Environment == TargetEnvironment.Offline)
                {
                    // InitializeIecplSystemfolders checks this folder only when
                    // ProgramBlocksFolder is defined in meta. Here it is required unconditionally
                    // for offline targets, and a null result throws.
                    var programBlocksFolder = FolderService.GetAppropriateFolder(
                        coreObject, CodeBlockData.FullName, true, false);
                    if (programBlocksFolder == null)
                    {
                        throw new BlockLogicException("Fatal error: System folder program blocks is missing!");
                    }

                    // The remaining setup runs only when TryGetLinkedObjects, called with the
                    // CheckCorruption flag, returns null for the folder's program information
                    // relation.
                    if (programBlocksFolder.TryGetLinkedObjects(
                            ProgramInformationSourceData.InRelations.FolderData2ProgramInformationSourceData,
                            GetLinkedObjectsFlags.CheckCorruption) == null)
                    {
                        if (ProgramInformationSourceData.CreateInstance(programBlocksFolder.Context, programBlocksFolder) ==
                            null)
                        {
                            throw new BlockLogicException("Couldn't create program information object");
                        }

                        // new program folder -> VersionPackageIsValid then.
                        swTarget.UpdateVersionPackage();

                        // Read once and used to choose the load type string below.
                        bool isClassicPlc = swTarget.IsClassicPLC;

                        // create OB 1
                        if (isOfflineTargetHandling)
                        {
                            // Asks the PLC library to copy organization block 1 into the program
                            // blocks folder with NumberAfterCopy set to 1. The copy result is kept
                            // as the command's ReturnValue.
                            var command2 = new LookupOrganizationBlock(1)
                            {
                                NumberAfterCopy = 1,
                                ParentFolder = programBlocksFolder
                            };
                            commandResult.ReturnValue = swTarget.PlcLibrary.CopyToPlc(command2, null);
                        }

                        // Classic PLCs register S7BLOCK and others register PLUSBLOCK, for both
                        // download and upload. For example, IsClassicPLC true registers S7BLOCK
                        // twice.
                        string blockType = isClassicPlc ? "S7BLOCK" : "PLUSBLOCK";
                        CompileLoadTypeService.RegisterLoadType4Download(coreObject, blockType);
                        CompileLoadTypeService.RegisterLoadType4Upload(coreObject, blockType);
                    }
                }
            }

            return commandResult;
        }

        /// <summary>
        /// Both checks must pass. An unsupported target is rejected without consulting the edition
        /// check.
        /// </summary>
        private static bool TargetCanBeInitialized(ITargetInfoContainerInternal swTarget)
        {
            if (!swTarget.CheckIsSupported())
            {
                return false;
            }
            return InternalUtilities.IsTargetValidInCurrentEdition(swTarget);
        }

        /// <summary>
        /// Supplies no texts: all three outputs are always null.
        /// </summary>
        public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            simpleDescription = null;
            detailedDescription = null;
            tooltipText = null;
        }

        /// <summary>
        /// Both switch branches return Ignored, so the result does not depend on the command id.
        /// Only a null command throws.
        /// </summary>
        public TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            switch (command.CommandID)
            {
                case g_InitializeIncompleteObjectCommandID:
                    return TargetUndoBehavior.Ignored;
                default:
                    return TargetUndoBehavior.Ignored;
            }
        }

        /// <summary>
        /// Stricter than UpdateCommandUI: there must be exactly one command object, and it must be
        /// an ICoreObject in project scope and of controller target type. For example, two valid
        /// targets give false here, while UpdateCommandUI enables the command for them.
        /// </summary>
        public bool IsResponsible(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            if (command.CommandID == g_InitializeIncompleteObjectCommandID && command.CommandObjects != null && command.CommandObjects.Count == 1 )
            {
                ICoreObject coreObject = command.CommandObjects[0] as ICoreObject;
                if (coreObject != null)
                {
                    if (IsScopeProject(coreObject))
                    {
                        return coreObject.IsTypeOf(ControllerTargetData.FullName);
                    }
                }
            }

            return false;
        }

        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            if (updateUI == null)
            {
                throw new ArgumentNullException("updateUI");
            }
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // Disabled by default and enabled as soon as one command object qualifies. After the
            // null checks the method always returns true.
            updateUI.Enabled = false;

            if (command.CommandID == g_InitializeIncompleteObjectCommandID && command.CommandObjects != null && command.CommandObjects.Count > 0)
            {
                foreach (object obj in command.CommandObjects)
                {
                    ICoreObject commandCoreObject = obj as ICoreObject;
                    if (commandCoreObject != null && IsScopeProject(commandCoreObject) && commandCoreObject.IsTypeOf(ControllerTargetData.FullName))
                    {
                        updateUI.Enabled = true;
                        break;
                    }
                }
            }
            return true;
        }

        #endregion
        #endregion

        #region private methods

        /// <summary>
        /// Thin wrapper over the facade singleton, so IsResponsible and UpdateCommandUI share the
        /// same scope test.
        /// </summary>
        private static bool IsScopeProject(ICoreObject coreObject)
        {
            return IecplUtilitiesFacade.Instance.IsScopeProject(coreObject);
        }

        /// <summary>
        /// Folders are handled in a fixed order: program blocks, technological objects, external
        /// sources, PLC data types, watch tables. Each is checked only if its name is defined in
        /// the folder meta. If GetAppropriateFolder returns null for a defined folder,
        /// BlockLogicException is thrown and Execute stops for all remaining command objects.
        /// </summary>
        private void InitializeIecplSystemfolders(ICoreObject target)
        {
            // program blocks
            if (FolderService.IsDefinedInMeta("ProgramBlocksFolder"))
            {
                if (FolderService.GetAppropriateFolder(target, CodeBlockData.FullName, true, false) == null)
                {
                    throw new BlockLogicException("Couldn't create system folder for program blocks");
                }
            }

            // technological objects
            if (FolderService.IsDefinedInMeta("TechnologicalParamFolder"))
            {
                // Technological objects also need type information and at least one creatable core
                // folder on this target. A missing type throws, while an uncreatable folder is
                // skipped without error.
                IObjectTypeInfo typeInfo = target.Context.Meta.GetObjectType(TechnologicalFeatureData.TypeId);
                if (typeInfo == null)
                {
                    throw new BlockLogicException("Couldn't load type information");
                }
                if (CanCreateFolderForElementTypeOnTarget(typeInfo, target))
                {
                    if (FolderService.GetAppropriateFolder(target, TechnologicalFeatureData.FullName, true, false) == null)
                    {
                        throw new BlockLogicException("Couldn't create system folder for technological objects");
                    }
                }
            }

            // External sources
            if (FolderService.IsDefinedInMeta("ExternalSourceFolder"))
            {
                if (FolderService.GetAppropriateFolder(target, ExternalSourceData.FullName, true, false) == null)
                {
                    throw new BlockLogicException("Couldn't create system folder for external sources");
                }
            }

            // PLC data types
            if (FolderService.IsDefinedInMeta("ControllerDataTypeFolder"))
            {
                if (FolderService.GetAppropriateFolder(target, UserTypeData.FullName, true, false) == null)
                {
                    throw new BlockLogicException("Couldn't create system folder for external sources");
                }
            }

            // Watchtables
            if (FolderService.IsDefinedInMeta("WatchtablesFolder"))
            {
                if (FolderService.GetAppropriateFolder(target, VarTableData.FullName, true, false) == null)
                {
                    throw new BlockLogicException("Couldn't create system folder for external sources");
                }
            }
        }
      
        /// <summary>
        /// Resolves the element type to its core folder meta names and returns true if the folder
        /// service can create any of them on the target. An empty resolution yields false, and the
        /// out metaName is discarded.
        /// </summary>
        private bool CanCreateFolderForElementTypeOnTarget(IObjectTypeInfo elementType, ICoreObject target)
        {
            String metaName;
            return FolderService.FolderServiceMeta.ResolveElementType2CoreFolders(elementType, out metaName).Any(c => FolderService.CanCreateFolder(target, c));
        }

        #endregion
    }
}
