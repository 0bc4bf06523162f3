/*
 * Finds library-derived blocks and instruction proxies whose stored library version the library
 * access no longer accepts as valid, and brings the program back in line. Execute runs both checks
 * only on a full rebuild or when the task-card settings timestamp differs from the one stored in
 * the expando attribute. It checks library elements first, then proxies, and then stores the
 * timestamp. ValidateLibraryElementVersion hands each invalid block to UpdateLibElement, which
 * copies the library version into the PLC and replaces the old block with that copy. Blocks that
 * must be rebuilt go into m_AddedBlockInfos, which Execute returns as added blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.DependencyStructures;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.EnvironmentModifying.RestoreEnvironment
{
    internal sealed class LibraryBlocksUpdaterTask : IGlobalEnvironmentModifyingTask
    {
        #region Construction
        /// <summary>
        /// Every dependency argument is rejected with ArgumentNullException when null; priority is
        /// stored as given.
        /// </summary>
        public LibraryBlocksUpdaterTask(
            TaskPriority priority,
            IBlockInfoFactory blockInfoFactory,
            VelvoTroLibTargetAccess plcLibraryAccess,
            IProgramInformationSourceData programInformationSourceData,
            IGenericAttributeSet iecplExpandoData,
            ICoreObject programBlocksFolder,
            ICoreObject controllerTarget,
            IIdentManagerProgramXRef imXRef,
            VELVOTROLibraryServiceInternal plcLibService)
        {
            if (blockInfoFactory == null) throw new ArgumentNullException(nameof(blockInfoFactory));
            if (plcLibraryAccess == null) throw new ArgumentNullException(nameof(plcLibraryAccess));
            if (programInformationSourceData == null) throw new ArgumentNullException(nameof(programInformationSourceData));
            if (iecplExpandoData == null) throw new ArgumentNullException(nameof(iecplExpandoData));
            if (programBlocksFolder == null) throw new ArgumentNullException(nameof(programBlocksFolder));
            if (imXRef == null) throw new ArgumentNullException(nameof(imXRef));
            if (plcLibService == null) throw new ArgumentNullException(nameof(plcLibService));
            if (controllerTarget == null) throw new ArgumentNullException(nameof(controllerTarget));

            m_BlockInfoFactory    = blockInfoFactory;
            LibAccess             = plcLibraryAccess;
            ProgramInformationSourceData  = programInformationSourceData;
            IECPLExpandoData                  = iecplExpandoData;
            ProgramBlocksFolder   = programBlocksFolder;
            ImXRef                = imXRef;
            PlcLibService         = plcLibService;
            ControllerTarget      = controllerTarget;

            Priority              = priority;
        }
        #endregion

        #region Data
        private readonly IBlockInfoFactory m_BlockInfoFactory;
        /// <summary>
        /// Collects the block infos of blocks flagged for recompilation during one Execute; the
        /// same list is handed to the returned result.
        /// </summary>
        private IList<IBlockInfo> m_AddedBlockInfos = new List<IBlockInfo>();
        private VelvoTroLibTargetAccess LibAccess { get; }
        private IProgramInformationSourceData ProgramInformationSourceData { get; }
        private IGenericAttributeSet IECPLExpandoData { get; }
        private ICoreObject ProgramBlocksFolder { get; }
        private ICoreObject ControllerTarget { get; }
        private IIdentManagerProgramXRef ImXRef { get; }
        private VELVOTROLibraryServiceInternal PlcLibService { get; }
        #endregion

        #region Task Interface
        public TaskPriority Priority { get; }
        public EnvironmentModifyingMakeTaskResult Execute(IReadOnlyBlockContainer blockContainer, IMakeContext context)
        {
            // Cleared first so infos gathered by an earlier Execute are not reported again.
            m_AddedBlockInfos.Clear();
            DateTime settingsModification = ProgramInformationSourceData.LastTaskCardSettingsModification;
            // When the attribute is absent, new DateTime() is used, so the checks run unless the
            // settings timestamp is that same default value.
            DateTime lastIecplModification = IECPLExpandoData.GetAttribute("LastLibVersionChange", new DateTime());
            // Example: stored value differs from the current settings timestamp, so both checks
            // run; the values are equal and RebuildAll is false, so nothing runs and the result
            // carries an empty list.
            if (context.BuildParameter.RebuildAll || lastIecplModification != settingsModification)
            {
                ValidateLibraryElementVersion();
                ValidateInstructionProxyVersion();
                // Written only after both checks finish, so a later make with unchanged settings
                // skips them; if a check throws, the old value stays and the checks run again next
                // time.
                IECPLExpandoData.SetAttribute("LastLibVersionChange", settingsModification);
            }
            // The result always reports success and never aborts the make; the second list is
            // always empty.
            return new EnvironmentModifyingMakeTaskResult(m_AddedBlockInfos, new List<BlockInfoId>()) { Success = true, AbortMake = false };
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Selects instruction proxies that are direct children of the program blocks folder and
        /// have no DerivesTo links, then validates each proxy's version GUID with a null part name.
        /// Every user of an invalid proxy is flagged for make and its block info is recorded.
        /// </summary>
        private void ValidateInstructionProxyVersion()
        {
            string query =
                "USING Siemens.Automation.ObjectFrame " +
                " USING Siemens.Simatic.Lang.Model.Blocks" +
                " USING Siemens.Simatic.Lang.Model.Idents" +
                " USING Siemens.Simatic.Lang.Model.Structures" +
                " USING Siemens.Simatic.Lang.Model.OOP " +
                "SELECT proxy.ID, proxy.IGenericInterfaceData.Version " +

                "FROM OBJECTS (" + ProgramBlocksFolder.GetObjectType().FullName + ") folder, folder->" +
                "Children<IECPLInstructionProxyData> proxy " +

                "WHERE NOT HASLINKS(proxy, DerivesTo)";

            IQueryExpression queryExp = ControllerTarget.Context.CreateQuery(query);
            using (IResultReader reader = ControllerTarget.Context.ExecuteValueQuery(queryExp, new ICoreObject[] { ProgramBlocksFolder }, GenericAccessMode.Read, ReaderBehavior.Value))
            {
                while (reader.Read())
                {
                    // Reader columns follow the SELECT order: 0 is the proxy ID, 1 is the
                    // interface version GUID.
                    PlcLibElementVersionId versionId = new PlcLibElementVersionId((Guid)reader[1]);
                    ValidationResult validationResult  = LibAccess.IsValid(versionId, null);
                    if (validationResult != ValidationResult.Valid)
                    {
                        ObjectId id = (ObjectId)reader[0];
                        ICoreObject ioProxy = ControllerTarget.Context.LookupInstance(id);

                        // No de-duplication is done, so a block that uses several invalid proxies
                        // is added once per proxy.
                        IList<ICoreObject> usageUsers = ImXRef.DetermineUsagesOfInstructionProxy(ioProxy).ToList();
                        foreach (ICoreObject usageUser in usageUsers)
                        {
                            MakeUtilities.SetMakeBlock(usageUser, true);
                            IBlockInfo blockInfo = m_BlockInfoFactory.CreateBlockInfo(IecplUtilities.GetIECPLObject(usageUser));
                            m_AddedBlockInfos.Add(blockInfo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Selects the code blocks, user types and block templates belonging to the controller
        /// target whose VersionId is set, validates each against the library by version and
        /// original part name, and replaces the invalid ones.
        /// </summary>
        private void ValidateLibraryElementVersion()
        {
            string query =
                "USING Siemens.Automation.ObjectFrame " +
                " USING Siemens.Simatic.Lang.Model.Blocks" +
                " USING Siemens.Simatic.Lang.Model.Idents" +
                " USING Siemens.Simatic.Lang.Model.Structures" +
                " USING Siemens.Simatic.Lang.Model.OOP " +
                "SELECT block.ID, block.ICoreTypeObjectAttributes.VersionId, block.IGeneralBlockSourceData.OriginalPartName " +

                "FROM OBJECTS (" + ControllerTarget.GetObjectType().FullName + ") target, target->" +
                "SWObjectsBelongingToMe<CodeBlockData, UserTypeData, FunctionBlockTemplateData> block " +

                "WHERE block.ICoreTypeObjectAttributes.VersionId <> $emptyGuid";

            IQueryExpression queryExp = ControllerTarget.Context.CreateQuery(query);
            // Binding Guid.Empty to $emptyGuid drops blocks that carry no library version.
            queryExp.Parameters["emptyGuid"].Value = Guid.Empty;
            using (IResultReader reader = ControllerTarget.Context.ExecuteValueQuery(queryExp, new ICoreObject[] { ControllerTarget }, GenericAccessMode.Read, ReaderBehavior.Value))
            {
                while (reader.Read())
                {
                    PlcLibElementVersionId versionId = new PlcLibElementVersionId((Guid)reader[1]);
                    // The part name is used both for validation and for the lookup in
                    // UpdateLibElement, so both refer to the same concrete part.
                    string partName = (string)reader[2];

                    ValidationResult validationResult  = LibAccess.IsValid(versionId, partName);
                    if (validationResult != ValidationResult.Valid)
                    {
                        ObjectId id = (ObjectId)reader[0];
                        ICoreObject libElement = ControllerTarget.Context.LookupInstance(id);
                        UpdateLibElement(libElement, versionId, partName);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the library version described by versionId and partName into the PLC and swaps it
        /// in for libElement, carrying over name, number, fail-safe channel links and symbol checks
        /// where they apply.
        /// </summary>
        private void UpdateLibElement(ICoreObject libElement, PlcLibElementVersionId versionId, string partName)
        {
            // Name, type, number and proxy link are read first because the element is deleted once
            // its copy is made.
            string libElementName = libElement.GetName();
            IGeneralBlockSourceData blockSourceData = libElement.GetAttributeSet<IGeneralBlockSourceData>();
            BlockClass blockType = blockSourceData.BlockType.ToBlockClass();
            int number = blockSourceData.Number;

            // The proxy this block derives from is kept for the symbol-information check after the
            // block is gone.
            ICoreObject proxy = libElement.GetLinkedObject(CoreObject.IsDerivedFrom);
            ICoreObject[] linkedLinkInfos = null;
            IFailSafe failSafe = libElement.TryGetAttributeSet<IFailSafe>();
            bool isFailSafe = failSafe != null && failSafe.IsFailSafe;
            // Blocks are kept until the copy exists, and the F-channel info links of fail-safe
            // blocks are saved so they can be moved across.
            if (isFailSafe)
            {
                linkedLinkInfos = libElement.GetLinkedObjects("ChannelFunctionBlockToFChannelInfos", GetLinkedObjectsFlags.RelationSideB).ToArray();
            }

            // Asks for exactly the stored version, narrowed to the block's concrete part, with
            // automatic update allowed during the copy.
            LookupCriteria lookupCriteria = new LookupExactVersion(versionId).WithConcretePartName(partName);

            // If the copy fails or returns null, the block stays as it was.
            IIECPLObject objectToBeUpdated = LibAccess.CopyToPlc(lookupCriteria, LookupOption.AllowAutoUpdate)?.ConcretePart;

            // If the copy resolves to the same core object, nothing is deleted, because the old
            // and new block are one object.
            if (objectToBeUpdated != null && objectToBeUpdated.CoreObject != libElement)
            {
                libElement.Delete();
                if (isFailSafe)
                {
                    // Each saved F-channel info is linked to the copy under the same relation name
                    // it was read from.
                    foreach (var linkedLinkInfo in linkedLinkInfos)
                    {
                        objectToBeUpdated.CoreObject.AddLink("ChannelFunctionBlockToFChannelInfos", linkedLinkInfo);
                    }
                }
                else
                {
                    // Only non-fail-safe blocks get the symbol check; if PlcLibraryInfo is null,
                    // the new GUID string is null and ValidateSymbolInformation returns at once.
                    ValidateSymbolInformation(objectToBeUpdated.CoreObject, proxy, versionId.ToString(), objectToBeUpdated.PlcLibraryInfo?.VersionGuid.ToString());
                }

                // Name and number are carried over only when the block class is unchanged;
                // otherwise the copy keeps its own.
                if (objectToBeUpdated.Blocktype == blockType)
                {
                    objectToBeUpdated.CoreObject.SetName(libElementName);
                    // Example: the old DB had number 5 and the copied library DB has 12, both of
                    // class Data, so SetNumber(5) is called; FBs or FCs with a different number
                    // keep the copy's number.
                    if (objectToBeUpdated is ICodeBlock
                        && number != objectToBeUpdated.Number
                        && (objectToBeUpdated.Blocktype == BlockClass.Data || objectToBeUpdated.Blocktype == BlockClass.Array))
                    {
                        // if the number of the lib block is different, we must renumber the DB in the program
                        objectToBeUpdated.SetNumber(number);
                    }
                }
            }
        }

        /// <summary>
        /// Compares symbol information between the old and new library version GUIDs and, on any
        /// change, raises the make level of every block that uses the linked proxy.
        /// </summary>
        private void ValidateSymbolInformation(ICoreObject libElement, ICoreObject linkedProxy, string oldVersionGuid, string newVersionGuid)
        {
            if (libElement != null && linkedProxy != null && libElement.IsCodeBlockData())
            {
                // Returns without work when either GUID string is null or empty, or when both
                // match ignoring case, so "AB12" and "ab12" count as the same version.
                if (oldVersionGuid.IsNullOrEmpty() || newVersionGuid.IsNullOrEmpty() || oldVersionGuid.Equals(newVersionGuid, StringComparison.InvariantCultureIgnoreCase))
                    return;

                // Any result other than NoNeed is treated as a change that requires the users to
                // be rebuilt.
                IdentModified checkResult = PLCLibrarySymbolInformation.CheckSymbolInformationValues(ControllerTarget, PlcLibService, oldVersionGuid, newVersionGuid);
                if (checkResult != IdentModified.NoNeed)
                {
                    // This does not indicate a modification of the library element itself but rather a modification of what it virtually links to.
                    // This is usually the result of a change of the symbol information and effectively the same as a lib block modification.
                    IIdentManagerProgramXRef imxref = linkedProxy.DlcLocater().GetCommonService<IIdentManagerProgramXRef>();
                    foreach (var usageUser in imxref.DetermineUsagesOfInstructionProxy(linkedProxy))
                    {
                        // Users get MakeLevel.ModifiedIoProxy rather than the plain SetMakeBlock
                        // flag used for invalid proxies.
                        MakeUtilities.SetMakeLevel(usageUser, MakeLevel.ModifiedIoProxy, true);
                        IBlockInfo blockInfo = m_BlockInfoFactory.CreateBlockInfo(IecplUtilities.GetIECPLObject(usageUser));
                        m_AddedBlockInfos.Add(blockInfo);
                    }
                }
            }
        }

        #endregion
    }
}
