using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.DependencyStructures;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.ProgUnit;
using Siemens.Welrator.Lang.PLInternal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Implementation of IECPLSystemfolderService
    /// </summary>
    internal sealed class IECPLSystemfolderService : DlcBase, IIECPLSystemfolderServiceInternal, IIECPLSystemfolderIdentifier
    {
        /// <summary>
        /// Subtype of the system blocks root folder below program blocks. It is also the cache key
        /// suffix for that folder and the suffix matched against a folder's browsable type name to
        /// refuse deleting it.
        /// </summary>
        private const string s_SystemblockFolder = "SystemBlocksFolder";

        /// <summary>
        /// Resolved from the working context on every access rather than stored.
        /// </summary>
        private IFolderService FolderService
        {
            get { return WorkingContext.GetCommonService<IFolderService>(); }
        }

        /// <summary>
        /// Explicit interface members such as GetFolderId and GetFolderFromId can only be called
        /// through the interface type, so this exposes the same instance as that interface for the
        /// cleanup helpers.
        /// </summary>
        private IIECPLSystemfolderIdentifier IecplSystemfolderIdentifier
        {
            get { return this; }
        }

        /// <summary>
        /// Fetched from the working context on first use and kept in m_ProgXRef for later calls.
        /// </summary>
        private Lang.IdentManager.DOLInternal.DependencyStructures.IIdentManagerProgramXRef ProgramXRefViaIdents =>
            m_ProgXRef
            ?? (m_ProgXRef = WorkingContext.GetCommonService<Lang.IdentManager.DOLInternal.DependencyStructures.IIdentManagerProgramXRef>());

        private Lang.IdentManager.DOLInternal.DependencyStructures.IIdentManagerProgramXRef m_ProgXRef;

        /// <summary>
        /// Like the two helpers below, this is created on first access with the shared cross
        /// reference and this instance as folder identifier, then reused for the lifetime of the
        /// service.
        /// </summary>
        private ProgramResourcesFolderCleanUp ProgramResourcesFolderCleanUp
            => m_ProgramResourcesFolderCleanUp
            ?? (m_ProgramResourcesFolderCleanUp = new ProgramResourcesFolderCleanUp(ProgramXRefViaIdents, IecplSystemfolderIdentifier));

        private SystemDatatypeFolderCleanUp SystemDatatypeFolderCleanUp
            => m_SystemDatatypeFolderCleanUp
            ?? (m_SystemDatatypeFolderCleanUp = new SystemDatatypeFolderCleanUp(ProgramXRefViaIdents, IecplSystemfolderIdentifier));

        private PlcDatatypeFolderCleanUp PlcDatatypeFolderCleanUp
            => m_PlcDatatypeFolderCleanUp
            ?? (m_PlcDatatypeFolderCleanUp = new PlcDatatypeFolderCleanUp(ProgramXRefViaIdents, IecplSystemfolderIdentifier));

        private PlcDatatypeFolderCleanUp m_PlcDatatypeFolderCleanUp;
        private SystemDatatypeFolderCleanUp m_SystemDatatypeFolderCleanUp;
        private ProgramResourcesFolderCleanUp m_ProgramResourcesFolderCleanUp;

        /// <see cref="IIECPLSystemfolderService.IsApplicationResourcefolder"/>
        public bool IsApplicationResourcefolder(ICoreObject folderObject)
        {
            // Null objects and objects that are not folders are never application resource
            // folders.
            if (folderObject == null || !folderObject.IsTypeOf(FolderData.FullName))
            {
                return false;
            }

            var folderName = folderObject.GetName();
            // Compares the folder's name, whereas IsSystemfolder compares the subtype attribute;
            // exactly these six identifiers count as application resource folders.
            if (folderName == (string)IECPLSystemfolderIdentifiers.FunctionChartFolder ||
                folderName == (string)IECPLSystemfolderIdentifiers.ProgramResourcesFolder || 
                folderName == (string)IECPLSystemfolderIdentifiers.SystemDataTypeFolder || 
                folderName == (string)IECPLSystemfolderIdentifiers.ReportSystemErrorFolder ||
                folderName == (string)IECPLSystemfolderIdentifiers.SafetyResourcesFolder ||
                folderName == (string)IECPLSystemfolderIdentifiers.WebServerFolder)
            {
                return true;
            }
            return false;
        }

        /// <see cref="IIECPLSystemfolderService.IsSystemfolder"/>
        public static bool IsSystemfolder(ICoreObject folderObject)
        {
            if (!(folderObject.IsTypeOf(FolderData.FullName)))
            {
                return false;
            }
            // Only the three root folders, recognised by their subtype attribute, count as system
            // folders here; folders nested below the system blocks folder do not.
            string subType = folderObject.GetCoreAttributes().Subtype;
            if ((subType == (string)IECPLSystemfolderIdentifiers.ProgramBlocksFolder) ||
                (subType == (string)IECPLSystemfolderIdentifiers.TechnologicalParamFolder) ||
                (subType == (string)IECPLSystemfolderIdentifiers.ControllerDataTypeFolder))
            {
                return true;
            }
            return false;
        }

        /// <see cref="IIECPLSystemfolderService.DeleteUnusedSystemfolderElements(ICoreObject, string, bool)"/>
        void IIECPLSystemfolderService.DeleteUnusedSystemfolderElements(ICoreObject scope, string subtypeIdentifier, bool deleteSystemfolder)
        {
            // A null scope and a null or empty identifier are both rejected, each with
            // ArgumentNullException.
            if (scope == null)
            {
                throw new ArgumentNullException("scope");
            }

            if (String.IsNullOrEmpty(subtypeIdentifier))
            {
                throw new ArgumentNullException("subtypeIdentifier");
            }

            // If the target holds objects flagged as not supported after an upload, nothing is
            // deleted at all.
            var targetInfo = IecplUtilities.GetTargetInfo(scope);
            if (targetInfo.ContainsNotSupportedAfterUploadObjects())
            {
                return;
            }

            // Unused elements of the named system folder go first, with user instance DBs
            // included, then unused system data types; the proxy pass comes last, so it sees the
            // links that remain after both deletions.
            DeleteUnusedSystemfolderElements(scope, subtypeIdentifier, true, deleteSystemfolder);
            DeleteUnusedSystemLibraryAndUserTypes(scope, deleteSystemfolder);
            // Proxies are cleaned in the ControllerTarget from the target info rather than in the
            // scope object passed in.
            CleanupInstructionProxies(targetInfo.ControllerTarget);
        }

        /// <see cref="IIECPLSystemfolderService.DeleteUnusedSystemfolderElements(ICoreObject, string)" />
        public void DeleteUnusedSystemfolderElements(ICoreObject controllerTarget, string folderIdentifiers)
        {
            ((IIECPLSystemfolderService)this).DeleteUnusedSystemfolderElements(controllerTarget, folderIdentifiers, true);
        }

        /// <see cref="IIECPLSystemfolderService.CleanupInstructionProxies" />
        public void CleanupInstructionProxies(ICoreObject targetScope)
        {
            // GetProgramBlocksFolder throws instead of returning null, so a missing program blocks
            // folder surfaces here as an exception.
            ICoreObject programBlocksFolder = GetProgramBlocksFolder(targetScope);
            // Proxies are collected first and deleted in one call after the enumeration ends, so
            // the linked objects are not changed while they are being enumerated.
            var unusedProxies = new List<ICoreObject>(16);

            foreach (var item in programBlocksFolder.EnumerateLinkedObjects(IECPLInstructionProxyData.InRelations.Folder2IECPLInstructionProxyData))
            {
                // A proxy counts as unused only when no instruction links to it and nothing
                // derives from it; either link keeps it.
                if (!item.HasLinks(IECPLInstructionProxyData.InstructionToInstrProxyInverse) &&
                    !item.HasLinks(IECPLInstructionProxyData.DerivesTo))
                {
                    unusedProxies.Add(item);
                }
            }

            programBlocksFolder.Context.DeleteObjects(unusedProxies.ToArray());
        }

        /// <see cref="IIECPLSystemfolderService.GetSystemblocksRootfolder(ICoreObject)" />
        public ICoreObject GetSystemblocksRootfolder(ICoreObject controllerTarget)
        {
            // Checked here because the internal getter reads the target's Id for the cache key and
            // checks its type.
            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }

            return GetSystemblocksRootfolderInternal(controllerTarget);
        }

        /// <see cref="IIECPLSystemfolderService.GetSystemfolder(ICoreObject, string)" />
        public ICoreObject GetSystemfolder(ICoreObject controllerTarget, string folderIdentifiers)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }

            // Empty identifiers are rejected before any cache key is built from them.
            if (String.IsNullOrEmpty(folderIdentifiers))
            {
                throw new ArgumentException("Didn't expect folder identifiers to be empty of null");
            }

            return GetSystemfolderInternal(controllerTarget, folderIdentifiers);
        }

        /// <summary>
        /// Deletes a system folder.
        /// Note: the following does not apply to the following system folders
        ///        - ProgramBlocksFolder
        ///        - TechnologicalParamFolder
        ///        - ControllerDataTypeFolder
        /// </summary>
        /// <param name="controllerTarget">Controller target / systemblocks folder / ...</param>
        /// <param name="folderIdentifiers">the folder identifiers of the system folder</param>
        /// <param name="flags">to control the deletion (see DeletionFlags)</param>
        void IIECPLSystemfolderService.DeleteSystemfolder(ICoreObject controllerTarget, string folderIdentifiers, DeletionFlags flags)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }

            // Card reader slots and base units are accepted alongside controller targets.
            if (!controllerTarget.IsTypeOf(ControllerTargetData.FullName) &&
                !controllerTarget.IsTypeOf(CardReaderSlotData.FullName) &&
                !controllerTarget.IsTypeOf(BaseUnitData.FullName)
                )
            {
                throw new InvalidOperationException("Parameter controllerTarget has wrong type: Expected type ControllerTargetData/CardReaderSoltData/BaseUnitData");
            }

            if (String.IsNullOrEmpty(folderIdentifiers))
            {
                throw new ArgumentException("Didn't expect folder identifiers to be empty of null");
            }

            ICoreObject systemFolder = null;
            // A single identifier selects a folder by its kind, while several parts form a path
            // below the system blocks folder.
            string[] subFolders = folderIdentifiers.Split(IECPLInstructionUtilityUnit.Semicolon);
            if (subFolders.Length == 1)
            {
                string subfolderId = subFolders[0];
                switch (subfolderId)
                {
                    // The three root folders are permanent, so a request to delete one throws
                    // rather than doing nothing.
                    case (string)IECPLSystemfolderIdentifiers.ProgramBlocksFolder:
                    case (string)IECPLSystemfolderIdentifiers.TechnologicalParamFolder:
                    case (string)IECPLSystemfolderIdentifiers.ControllerDataTypeFolder:
                        throw new InvalidOperationException("It is not allowed to delete system folder " + subFolders[0]);
                    case (string)IECPLSystemfolderIdentifiers.SystemDataTypeFolder:
                        // The system data type folder lives under PLC data types, not under the
                        // system blocks folder. The PLC data types folder is requested without
                        // creation, so this throws if that folder does not exist.
                        systemFolder = LookupSystemfolder(GetPLCDatatypesFolder(controllerTarget, false),
                                                          (string)IECPLSystemfolderIdentifiers.SystemDataTypeFolder);
                        break;
                    default:
                        {
                            // Any other single identifier is looked up directly below the existing
                            // system blocks folder; if that root folder is missing, nothing is
                            // deleted.
                            ICoreObject systemblocksFolder = LookupSystemfolder(GetProgramBlocksFolder(controllerTarget), s_SystemblockFolder);
                            if (systemblocksFolder != null)
                            {
                                systemFolder = LookupSystemfolder(systemblocksFolder, subFolders[0]);
                            }
                        }
                        break;
                }
            }
            else
            {
                var systemblocksFolder1 = LookupSystemfolder(GetProgramBlocksFolder(controllerTarget), s_SystemblockFolder);
                if (systemblocksFolder1 != null)
                {
                    // Each part of the path is matched under the folder found for the previous
                    // part, and any missing step yields null.
                    systemFolder = LookupSystemfolder(systemblocksFolder1, subFolders);
                }
            }

            // A folder that was never found is not treated as an error; the call simply has no
            // effect.
            if (systemFolder != null)
            {
                DeleteSystemfolder(systemFolder, flags);
            }
        }

        /// <see cref="IIECPLSystemfolderIdentifier.GetFolderId( Siemens.Automation.ObjectFrame.ICoreObject, bool)"/>
        byte IIECPLSystemfolderIdentifier.GetFolderId(ICoreObject folderInstance, bool throwOnError)
        {
            // The subtype is treated as an enum member name. Enum.IsDefined matches names exactly
            // and case-sensitively, so a subtype of WebServerFolder maps to
            // SystemfolderId.WebServerFolder, while an unknown or differently cased subtype stays
            // Undefined.
            string subtype = folderInstance.GetCoreAttributes().Subtype;

            SystemfolderId folderId = SystemfolderId.Undefined;
            if (Enum.IsDefined(typeof(SystemfolderId), subtype))
            {
                folderId = (SystemfolderId)Enum.Parse(typeof(SystemfolderId), subtype);
            }

            // When throwOnError is false, an unknown subtype is returned as the byte value of
            // Undefined instead of throwing.
            if (throwOnError && (folderId == SystemfolderId.Undefined))
            {
                throw new BlockLogicException("Unknown system folder type " + subtype);
            }
            return (byte)folderId;
        }


        /// <see cref="IIECPLSystemfolderIdentifier.GetFolderFromId(Siemens.Automation.ObjectFrame.ICoreObject, SystemfolderId, bool)"/>
        ICoreObject IIECPLSystemfolderIdentifier.GetFolderFromId(ICoreObject controllerTarget, SystemfolderId folderId, bool throwOnError)
        {
            // Root folders map to their own getters. The five resource folders go through
            // GetSystemfolder with the enum name as identifier, which reverses the name parsing in
            // GetFolderId.
            switch (folderId)
            {
                case SystemfolderId.ProgramBlocksFolder:
                    return GetProgramBlocksFolder(controllerTarget);
                case SystemfolderId.TechnologicalParamFolder:
                    return GetTechnologicalObjectsFolder(controllerTarget);
                case SystemfolderId.ControllerDataTypeFolder:
                    return GetPLCDatatypesFolder(controllerTarget, false);
                case SystemfolderId.ProgramResourcesFolder:
                case SystemfolderId.SafetyResourcesFolder:
                case SystemfolderId.ReportSystemErrorFolder:
                case SystemfolderId.FunctionChartFolder:
                case SystemfolderId.WebServerFolder:
                    return GetSystemfolder(controllerTarget, folderId.ToString());
            }

            // Undefined and any value not listed above reach this point.
            if (throwOnError)
            {
                throw new BlockLogicException("Unknown system folder type");
            }

            return null;
        }

        //Get PLC data type system folder.
        private ICoreObject GetPLCDatatypesSystemFolder(ICoreObject controllerTarget)
        {
            // This is reached from GetSystemfolderInternal after that method's own type check, so
            // the target has to pass both checks.
            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }

            if (!controllerTarget.IsTypeOf(ControllerTargetData.FullName) &&
                !controllerTarget.IsTypeOf(CardReaderSlotData.FullName))
            {
                throw new InvalidOperationException("Parameter controllerTarget has wrong type: Expected type ControllerTargetData/CardReaderSlotData");
            }

            // Unlike the deletion paths, this requests the PLC data types folder with creation
            // allowed.
            var plcDatatypesFolder = GetPLCDatatypesFolder(controllerTarget, true);
            if (plcDatatypesFolder == null)
            {
                throw new InvalidOperationException("Fatal: Unable to create system blocks folder instance");
            }

            // The folder service resolves the system data type subfolder below PLC data types; a
            // null result is treated as fatal.
            ICoreObject systemPLCDatatypesFolder =
                FolderService.GetAppropriateSubFolder(plcDatatypesFolder,
                                                      (string)
                                                      IECPLSystemfolderIdentifiers.SystemDataTypeFolder);
            if (systemPLCDatatypesFolder == null)
            {
                throw new InvalidOperationException("Fatal: Unable to create system blocks folder instance");
            }
            return systemPLCDatatypesFolder;
        }

        /// <summary>
        /// Implementation of IECPLSystemfolderService.DeleteUnusedSystemfolderElements.
        /// </summary>
        /// <param name="scope">any ICoreobject of object type ControllerTarget</param>
        /// <param name="subtypeIdentifier">any/many of the subfolders defined in IECPLSystemfolderIdentifiers</param>
        /// <param name="deleteUserInstanceDb">true: if system block or data type (in use) is related to user instance db</param>
        private void DeleteUnusedSystemfolderElements(ICoreObject scope, string subtypeIdentifier, bool deleteUserInstanceDb, bool deleteSystemfolder)
        {
            // Only existing folders are looked up, so cleanup never creates the system blocks
            // folder or its subfolders; a missing folder ends the call quietly.
            ICoreObject systemblocksFolder = LookupSystemfolder(GetProgramBlocksFolder(scope), s_SystemblockFolder);
            if (systemblocksFolder == null)
            {
                return;
            }

            // A single part is matched directly below the system blocks folder, and several parts
            // are walked level by level.
            string[] subfolderIdentifers = subtypeIdentifier.Split(IECPLInstructionUtilityUnit.Semicolon);
            if (subfolderIdentifers.Length == 1)
            {
                systemblocksFolder = LookupSystemfolder(systemblocksFolder, subfolderIdentifers[0]);
            }
            else
            {
                systemblocksFolder = LookupSystemfolder(systemblocksFolder, subfolderIdentifers);
            }

            if (systemblocksFolder == null)
            {
                return;
            }

            // The program resources helper decides what is unused. It receives the original
            // identifier string and both flags along with the resolved folder.
            IList<ICoreObject> deletableObjects = ProgramResourcesFolderCleanUp.GetUnusedProgramResourcesFolderElements(scope, subtypeIdentifier, deleteUserInstanceDb, deleteSystemfolder, systemblocksFolder);

            // DeleteObjects is skipped when nothing unused was found.
            if (deletableObjects.Count > 0)
            {
                systemblocksFolder.Context.DeleteObjects(deletableObjects.ToArray());
            }

            // The folder is removed through the interface's delete method, which resolves it again
            // from scope and removes it only if no children are left.
            if (deleteSystemfolder)
            {
                ((IIECPLSystemfolderService)this).DeleteSystemfolder(scope, subtypeIdentifier,
                                                                     DeletionFlags.OnlyIfEmpty);
            }
        }

        private static void DeleteSystemfolder(ICoreObject systemFolder, DeletionFlags flags)
        {
            // The system blocks root, recognised by a browsable type name ending in the root
            // subtype, and the three root folders can never be removed by this method.
            if (((IBrowsable)systemFolder).GetBrowsableType().TypeName.EndsWith(s_SystemblockFolder) ||
                IsSystemfolder(systemFolder))
            {
                throw new ArgumentException("Root system blocks folder or system folder is not allowed to delete explicitly", "systemFolder");
            }

            // With OnlyIfEmpty set, any direct child keeps the folder; aggregations are excluded
            // from the check.
            if ((flags & DeletionFlags.OnlyIfEmpty) > 0)
            {
                using (var linkedObjects =
                    systemFolder.GetLinkedObjects(CoreObject.Children,
                                                  GetLinkedObjectsFlags.BrowseAsParent |
                                                  GetLinkedObjectsFlags.ExcludeAggregations))
                {
                    if (linkedObjects.Count > 0)
                    {
                        return;
                    }
                }
            }

            // The walk goes upward and collects each parent whose only child is the folder
            // collected just before it, so an emptied chain is removed together. For example,
            // deleting Z in X/Y/Z, where X and Y each hold one child and X's parent is a folder
            // that IsSystemfolder accepts, deletes Z, Y and X.
            List<ICoreObject> deletableObjects = new List<ICoreObject> { systemFolder };
            systemFolder = systemFolder.GetParent();
            while (!IsSystemfolder(systemFolder))
            {
                // A child count other than one means other children exist, so that parent and
                // everything above it are kept.
                if (systemFolder.GetLinkCount(CoreObject.Children) != 1)
                {
                    break;
                }

                deletableObjects.Add(systemFolder);
                systemFolder = systemFolder.GetParent();
            }

            // All collected folders are deleted in one call, through the context of the folder
            // where the walk stopped.
            systemFolder.Context.DeleteObjects(deletableObjects.ToArray());
        }

        /// <summary>
        /// Try to find a folder element within the client folder specified by the folderIdentifier
        /// </summary>
        /// <param name="folderParent">the parent folderinstance. Should be client folder type.</param>
        /// <param name="subtypeIdentifier">the folderIdentifier</param>
        internal static ICoreObject LookupSystemfolder(ICoreObject folderParent, string subtypeIdentifier)
        {
            // Builds an object query for FolderData children of folderParent whose Subtype equals
            // the identifier, which is embedded as a quoted literal.
            string queryString =
                    "USING Siemens.Automation.ObjectFrame USING Siemens.Automation.DomainModel " +
                    "SELECT folder.OBJECTS " +
                    "FROM OBJECTS(" + folderParent.GetObjectType().FullName + ") sf, sf->Children<FolderData> folder " +
                    "WHERE folder.ICoreAttributes.Subtype = '" + subtypeIdentifier + "'";

            IQueryExpression queryExpression = folderParent.Context.CreateQuery(queryString);
            // A null collection or zero results give null, and exactly one result is returned;
            // more than one means the identifier is ambiguous, so the method throws.
            using (ICoreObjectCollection linkedObjects = folderParent.Context.GetCoreObjectCollection(queryExpression, new[] { folderParent }, 0))
                if (linkedObjects != null)
                {
                    if (linkedObjects.Count > 1)
                    {
                        throw new InvalidOperationException("There are more than one client folders of type " + subtypeIdentifier);
                    }
                    if (linkedObjects.Count == 1)
                    {
                        return (linkedObjects)[0];
                    }
                }
            return null;
        }

        #region System folder getters

        /// <summary>
        /// getter for ProgramUnits folder
        /// </summary>
        /// <param name="controllerTarget">controller target or card reader or base unit</param>
        private ICoreObject GetProgramUnitsFolder(ICoreObject controllerTarget)
        {
            // Passing false means the folder is only loaded, never created, and a missing folder
            // is fatal.
            var folder = FolderService.GetAppropriateFolder(controllerTarget, UnitData.FullName, false);
            if (folder == null)
            {
                throw new InvalidOperationException("Fatal: Unable to load system folder program units.");
            }
            return folder;
        }

        /// <summary>
        /// getter for ProgramBlocks folder
        /// </summary>
        /// <param name="controllerTarget">controller target or card reader or base unit</param>
        private ICoreObject GetProgramBlocksFolder(ICoreObject controllerTarget)
        {
            // Loaded without creation; every caller in this class relies on a non-null result,
            // because null throws here.
            var folder = FolderService.GetAppropriateFolder(controllerTarget, CodeBlockData.FullName, false);
            if (folder == null)
            {
                throw new InvalidOperationException("Fatal: Unable to load system folder program blocks.");
            }
            return folder;
        }

        private ICoreObject GetTechnologicalObjectsFolder(ICoreObject controllerTarget)
        {
            // TechnologicalObjects folder is located within the target scope of the controller
            controllerTarget = controllerTarget.GetTarget() ?? controllerTarget;

            var folder = FolderService.GetAppropriateFolder(controllerTarget, TechnologicalFeatureData.FullName, false);
            if (folder == null)
            {
                throw new InvalidOperationException("Fatal: Unable to load system folder program blocks.");
            }
            return folder;
        }

        /// <summary>
        /// Getter for PLC Data types folder
        /// </summary>
        /// <param name="controllerTarget">the module</param>
        private ICoreObject GetPLCDatatypesFolder(ICoreObject controllerTarget, bool createIfNotExisting)
        {
            // createIfNotExisting is passed through: with false a missing folder throws, and with
            // true the method throws only if the folder service still returns null.
            var folder = FolderService.GetAppropriateFolder(controllerTarget, UserTypeData.FullName, createIfNotExisting);
            if (folder == null)
            {
                throw new InvalidOperationException("Fatal: Unable to load system folder program blocks.");
            }
            return folder;
        }

        #endregion

        private List<ICoreObject> GetUnusedSystemLibraryTypes(ICoreObject systemFolder)
        {
            List<ICoreObject> unusedBlocks = new List<ICoreObject>();

            // Collects the elements aggregated in this folder that derive from a library type.
            using (var enumerator = RunQuery(
                           "USING Siemens.Automation.DomainModel\r\n                                    " +
                           "USING Siemens.Welrator.Lang.Model.Blocks\r\n                                    " +
                           "USING Siemens.Automation.ObjectFrame\r\n                                    " +
                           "SELECT swObject.OBJECTS\r\n                                    " +
                           "FROM OBJECTS(FolderData) sf,\r\n                                    " +
                           "sf->AggregatedElements<SWObjectData> swObject, swObject->IsDerivedFrom<IECPLLibraryTypeData> targetBlock",
                        systemFolder))
            {
                foreach (ICoreObject buildInSystemElement in enumerator)
                {
                    // The helper returns true for an element that is still needed and otherwise
                    // adds it to unusedBlocks. It also follows blocks whose interfaces use the
                    // type, recursively, and skips anything already in the list.
                    PlcDatatypeFolderCleanUp.CheckForUnusedLibraryTypesForDeletion(buildInSystemElement, systemFolder, unusedBlocks);
                }
            }

            IObjectTypeInfo folderType = systemFolder.Context.Meta.GetObjectType(FolderData.FullName);
            // Subfolders are found through the aggregation relation, and each is searched the same
            // way, so the whole subtree is covered; each recursive call builds its own list, which
            // is appended here.
            using (ICoreObjectCollection linkedFolders = systemFolder.GetLinkedObjects(FolderData.AggregatedElements, folderType, GetLinkedObjectsFlags.ExcludeMovingIsIgnored | GetLinkedObjectsFlags.UseEnvelopeRelation))
            {
                foreach (ICoreObject folder in linkedFolders)
                {
                    unusedBlocks.AddRange(GetUnusedSystemLibraryTypes(folder));
                }
            }

            return unusedBlocks;
        }

        private void DeleteUnusedSystemLibraryAndUserTypes(ICoreObject scope, bool deleteSystemfolder)
        {
            if (scope == null)
            {
                throw new ArgumentNullException("scope");
            }

            // The PLC data types folder must already exist, since it is requested without
            // creation, but a missing system data type folder below it just ends the call.
            var userDatatypesFolder = GetPLCDatatypesFolder(scope, false);
            ICoreObject folder = LookupSystemfolder(userDatatypesFolder,
                                                                   (string)
                                                                   IECPLSystemfolderIdentifiers.SystemDataTypeFolder);
            if (folder == null)
            {
                return;
            }

            List<ICoreObject> objectsForDeletion = GetUnusedElementsForSystemDataTypeFolder(folder);
            if (objectsForDeletion.Count > 0)
            {
                folder.Context.DeleteObjects(objectsForDeletion.ToArray());
            }

            // After its unused contents are gone, the system data type folder itself is removed if
            // nothing remains in it.
            if (deleteSystemfolder)
            {
                ((IIECPLSystemfolderService) this).DeleteSystemfolder(scope,
                    (string) IECPLSystemfolderIdentifiers.SystemDataTypeFolder,
                    DeletionFlags.OnlyIfEmpty);
            }
        }

        private List<ICoreObject> GetUnusedElementsForSystemDataTypeFolder(ICoreObject systemFolder)
        {
            // Only elements aggregated directly in this folder are queried; subfolders are not
            // visited.
            var unusedObjects = new List<ICoreObject>();

            //Collect all SWObjects
            using (var enumerator = RunQuery("USING Siemens.Automation.DomainModel\r\n                                    " +
                                             "USING Siemens.Automation.ObjectFrame\r\n                                    " +
                                             "SELECT swObject.OBJECTS\r\n                                    " +
                                             "FROM OBJECTS(FolderData) sf,\r\n                                    " +
                                             "sf->AggregatedElements<SWObjectData> swObject",
                systemFolder))
            {
                foreach (ICoreObject systemElement in enumerator)
                {
                    // The system data type helper judges each element against the folder, with the
                    // list built so far passed in.
                    SystemDatatypeFolderCleanUp.CheckForUnusedTypesForDeletion(systemElement, systemFolder,
                        unusedObjects);
                }
            }
            return unusedObjects;
        }


        /// <summary>
        /// Returns an enumerator that starts at startObject; the caller owns it and disposes it
        /// with using.
        /// </summary>
        private static IQueryEnumerator RunQuery(string queryString, ICoreObject startObject)
        {
            IQueryExpression queryExpression = startObject.Context.CreateQuery(queryString);
            return startObject.Context.GetQueryEnumerator(queryExpression, new[] { startObject });
        }


        /// <summary>
        /// Wrapper for going down the folder hierarchy
        /// </summary>
        /// <param name="systemFolder">system folder (system folders root)</param>
        /// <param name="identifiers">to identify the folder</param>        
        private static ICoreObject LookupSystemfolder(ICoreObject systemFolder, string[] identifiers)
        {
            // Walks down one level per identifier and stays null once a level is missing. Root
            // folder identifiers are still checked for every remaining part, so they throw even
            // after the walk has yielded null.
            ICoreObject result = systemFolder;
            foreach (string identifier in identifiers)
            {
                if (IECPLSystemfolderIdentifiers.ProgramBlocksFolder.ToString().Equals(identifier) ||
                    IECPLSystemfolderIdentifiers.TechnologicalParamFolder.ToString().Equals(identifier) ||
                    IECPLSystemfolderIdentifiers.ControllerDataTypeFolder.ToString().Equals(identifier))
                {
                    throw new InvalidOperationException("Hierachical folder identifiers are not supported for system folder instances");
                }

                result = result == null ? null : LookupSystemfolder(result, identifier);
            }
            return result;
        }

        private ICoreObject GetSystemblocksRootfolderInternal(ICoreObject controllerTarget)
        {
            ICoreObject folder;
            string folderCacheKey = null;
            // Results are cached per ActionContext root, keyed by the target's Id and the root
            // subtype; with no root there is no cache, and every call resolves the folder again.
            var folderCache = GetFolderCache();
            if (folderCache != null)
            {
                folderCacheKey = CreateFolderCacheKey(controllerTarget, s_SystemblockFolder);
                if (folderCache.TryGetValue(folderCacheKey, out folder))
                {
                    return folder;
                }
            }

            // Only base units and card reader slots pass this check.
            if (!controllerTarget.IsTypeOf(BaseUnitData.FullName) &&
                !controllerTarget.IsTypeOf(CardReaderSlotData.FullName)
                )
            {
                throw new InvalidOperationException("Parameter controllerTarget has wrong type: Expected type ControllerTargetData/CardReaderSlotData");
            }

            ICoreObject programBlocksFolder = GetProgramBlocksFolder(controllerTarget);
            if (programBlocksFolder == null)
            {
                throw new InvalidOperationException("Fatal: Unable to create system blocks folder instance");
            }

            // The folder service resolves the system blocks folder below program blocks; a null
            // result is fatal.
            folder = FolderService.GetAppropriateSubFolder(programBlocksFolder, s_SystemblockFolder);
            if (folder == null)
            {
                throw new InvalidOperationException("Fatal: Unable to create system blocks folder instance");
            }

            // Only a successful result reaches the cache, since every failure throws before this
            // line.
            folderCache?.Add(folderCacheKey, folder);

            return folder;
        }

        private ICoreObject GetSystemfolderInternal(ICoreObject controllerTarget, string folderIdentifiers)
        {
            ICoreObject folder;
            string folderCacheKey = null;
            var folderCache = GetFolderCache();
            if (folderCache != null)
            {
                // The key uses the whole identifier string, so a path and a single identifier are
                // cached under different entries.
                folderCacheKey = CreateFolderCacheKey(controllerTarget, folderIdentifiers);
                if (folderCache.TryGetValue(folderCacheKey, out folder))
                {
                    return folder;
                }
            }

            if (!controllerTarget.IsTypeOf(BaseUnitData.FullName) &&
                !controllerTarget.IsTypeOf(CardReaderSlotData.FullName)
                )
            {
                throw new InvalidOperationException("Parameter controllerTarget has wrong type: Expected type ControllerTargetData/CardReaderSlotData");
            }

            //Check for root standard folders first
            string[] result = folderIdentifiers.Split(IECPLInstructionUtilityUnit.Semicolon);
            // Root folders return directly from their getters and are never stored in the cache.
            if (result.Length == 1)
            {
                string folderId = result[0];
                switch (folderId)
                {
                    case (string)IECPLSystemfolderIdentifiers.ProgramUnitsFolder:
                        return GetProgramUnitsFolder(controllerTarget);
                    case (string)IECPLSystemfolderIdentifiers.ProgramBlocksFolder:
                        return GetProgramBlocksFolder(controllerTarget);
                    case (string)IECPLSystemfolderIdentifiers.TechnologicalParamFolder:
                        return GetTechnologicalObjectsFolder(controllerTarget);
                    case (string)IECPLSystemfolderIdentifiers.ControllerDataTypeFolder:
                        return GetPLCDatatypesFolder(controllerTarget, false);
                    case (string)IECPLSystemfolderIdentifiers.SystemDataTypeFolder:
                        return GetPLCDatatypesSystemFolder(controllerTarget);
                }

                // Any other single identifier is resolved below the system blocks root folder,
                // which is itself cached.
                ICoreObject systemBlocksFolder = GetSystemblocksRootfolder(controllerTarget);
                folder = FolderService.GetAppropriateSubFolder(systemBlocksFolder, result[0]);
            }
            else
            {
                // A path starts at the system blocks root and descends one part at a time; a root
                // folder identifier inside the path throws.
                folder = GetSystemblocksRootfolder(controllerTarget);
                foreach (string identifier in result)
                {
                    if (identifier == (string)IECPLSystemfolderIdentifiers.ProgramUnitsFolder ||
                        identifier == (string)IECPLSystemfolderIdentifiers.ProgramBlocksFolder ||
                        identifier == (string)IECPLSystemfolderIdentifiers.TechnologicalParamFolder ||
                        identifier == (string)IECPLSystemfolderIdentifiers.ControllerDataTypeFolder)
                    {
                        throw new InvalidOperationException(
                            "Hierachical folder identifiers are not supported for system folder instances");
                    }

                    folder = FolderService.GetAppropriateSubFolder(folder, identifier);
                }
            }

            // Stored under the key built above; when there is no cache the null-conditional call
            // does nothing.
            folderCache?.Add(folderCacheKey, folder);

            return folder;
        }

        /// <summary>
        /// For example, a target whose Id prints as 42 asking for WebServerFolder gets the key
        /// 42:WebServerFolder.
        /// </summary>
        private static string CreateFolderCacheKey(ICoreObject scopeObject, string subTypeId)
            => scopeObject.Id + ":" + subTypeId;

        private static FolderCache GetFolderCache()
        {
            // The cache is kept as a service on the ActionContext root and registered on first
            // use, so its entries last as long as that root and are shared by every caller under
            // it.
            var root = ActionContext.Root;
            if (root == null)
                return null;
            
            var folderCache = root.GetService<FolderCache>();
            if (folderCache == null)
                root.AddService(folderCache = new FolderCache());

            return folderCache;
        }

        /// <summary>
        /// Maps keys from CreateFolderCacheKey to the resolved folder objects.
        /// </summary>
        private sealed class FolderCache : PEDictionary<string, ICoreObject>
        {
        }
    }
}
