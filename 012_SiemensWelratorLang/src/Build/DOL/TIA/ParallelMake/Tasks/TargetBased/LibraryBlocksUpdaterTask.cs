using System;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.DependencyStructures;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Automation.DomainModel;
using BlockInfo = Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection.BlockInfo;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.TargetBased
{
    /// <summary>
    /// Updates library blocks if their version id does not exist in the library anymore.
    /// Version id can be removed because of several reasons, e.g. if the library has been changed permanently or if the current plc library 
    /// the compile is executed on is a copy of the original library made for read-only mode.
    /// </summary>
    internal sealed class LibraryBlocksUpdaterTask : ITargetBasedMakePreparationTask
    {
        private VELVOTROInfo PlcInfo { get; }
        private VelvoTroLibTargetAccess LibAccess { get; }
        private ICoreContext CoreContext { get; }
        private bool RebuildAll { get; }

        public LibraryBlocksUpdaterTask(VELVOTROInfo plcInfo, bool rebuildAll = false)
        {
            PlcInfo = plcInfo ?? throw new ArgumentNullException(nameof(plcInfo));
            LibAccess = plcInfo.PlcLibrary;
            CoreContext = plcInfo.ControllerTarget?.Context;
            RebuildAll = rebuildAll;
        }

        /// <summary>
        /// Shares priority 1 with ValidateOnCompileTask.
        /// </summary>
        public int Priority => 1;

        public MakeTaskResult Init(IMakeContext context)
        {
            return new MakeTaskResult { Success = true, AbortMake = false };
        }

        public MakeTaskResult Execute(IBlockContainer blockContainer, IMakeContext context)
        {
            var programInfo = PlcInfo.ProgramInfo;
            // The library check only reruns when task card settings changed since the last
            // recorded run, unless a rebuild of everything is requested.
            var currentTaskCardVersion = programInfo.GetAttributeSet<IProgramInformationSourceData>().LastTaskCardSettingsModification;
            var programExpandoData = programInfo.GetIECPLExpandoData();
            var lastVersionId = programExpandoData.GetAttribute("LastLibVersionChange", default(DateTime));
            if (RebuildAll || lastVersionId != currentTaskCardVersion)
            {
                // Library elements are refreshed before proxies are checked, so proxy usages are
                // evaluated against the updated blocks.
                ValidateLibraryElementVersion(blockContainer);
                ValidateInstructionProxyVersion(blockContainer);
                // Stored only after both checks complete; an exception leaves the old value so the
                // next make repeats the check.
                programExpandoData.SetAttribute("LastLibVersionChange", currentTaskCardVersion);
            }
            return new MakeTaskResult { Success = true, AbortMake = false };
        }

        /// <summary>
        /// Instruction proxies have their own version id's which are compared against information in the library.
        /// When version id from library and instruction proxy do not match then all usages of it are marked to be compiled.
        /// </summary>
        private void ValidateInstructionProxyVersion(IBlockContainer blockContainer)
        {
            var progBlocks = PlcInfo.ProgramBlocksFolder;
            // Selects only proxies without DerivesTo links, with their version ids.
            var query =
                "USING Siemens.Automation.ObjectFrame " +
                " USING Siemens.Simatic.Lang.Model.Blocks " +
                "USING Siemens.Simatic.Lang.Model.Idents " +
                "USING Siemens.Simatic.Lang.Model.Structures " +
                "USING Siemens.Simatic.Lang.Model.OOP " +
                $"SELECT proxy.ID, proxy.IGenericInterfaceData.Version " +
                $"FROM OBJECTS ({progBlocks.GetObjectType().FullName}) folder, folder->Children<IECPLInstructionProxyData> proxy " +
                $"WHERE NOT HASLINKS(proxy, DerivesTo)";

            var queryExpression = CoreContext.CreateQuery(query);
            using (var reader = CoreContext.ExecuteValueQuery(queryExpression, new[] { progBlocks },
                GenericAccessMode.Read, ReaderBehavior.ForwardOnly))
            {
                while (reader.Read())
                {
                    // Column order follows the SELECT: 0 is the object id, 1 the version guid.
                    var version = new PlcLibElementVersionId((Guid)reader[1]);
                    var validationResult = LibAccess.IsValid(version, null);
                    if (validationResult != ValidationResult.Valid)
                    {
                        ObjectId objId = (ObjectId)reader[0];
                        var instProxyData = (CoreContext.LookupInstance(objId));

                        var identManagerProgramXRef = PlcInfo.Services.Get<IIdentManagerProgramXRef>();
                        // Every block calling the invalid proxy is flagged for make and added to
                        // this run.
                        foreach (var callingCoreObject in identManagerProgramXRef.DetermineUsagesOfInstructionProxy(instProxyData))
                        {
                            callingCoreObject.SetMakeBlock();

                            var blockInfo = new BlockInfo(IecplUtilities.GetIECPLObject(callingCoreObject));
                            blockContainer.AddBlock(blockInfo, false, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Validate that the library element version still exists in the versioned Plc Library.
        /// If not the library element is updated.
        /// </summary>
        private void ValidateLibraryElementVersion(IBlockContainer blockContainer)
        {
            var controllerTarget = PlcInfo.ControllerTarget;
            var query =
                "USING Siemens.Automation.ObjectFrame " +
                " USING Siemens.Simatic.Lang.Model.Blocks " +
                "USING Siemens.Simatic.Lang.Model.Idents " +
                "USING Siemens.Simatic.Lang.Model.Structures " +
                "USING Siemens.Simatic.Lang.Model.OOP " +
                $"SELECT block.ID, block.ICoreTypeObjectAttributes.VersionId, block.IGeneralBlockSourceData.OriginalPartName " +
                $"FROM OBJECTS ({controllerTarget.GetObjectType().FullName}) target, target->SWObjectsBelongingToMe<CodeBlockData, UserTypeData, FunctionBlockTemplateData> block " +
                $"WHERE block.ICoreTypeObjectAttributes.VersionId <> $emptyGuid";

            var queryExpression = CoreContext.CreateQuery(query);
            // Bound as a parameter because the query text refers to $emptyGuid.
            queryExpression.Parameters["emptyGuid"].Value = Guid.Empty;
            using (var reader = CoreContext.ExecuteValueQuery(queryExpression, new[] { controllerTarget },
                GenericAccessMode.Read, ReaderBehavior.ForwardOnly))
            {
                while (reader.Read())
                {
                    var version = new PlcLibElementVersionId((Guid)reader[1]);
                    // Version and part name together identify the element in the library.
                    var partName = (string)reader[2];
                    var validationResult = LibAccess.IsValid(version, partName);
                    if (validationResult != ValidationResult.Valid)
                    {
                        ObjectId objId = (ObjectId)reader[0];
                        var libElement = (CoreContext.LookupInstance(objId));

                        UpdateLibElement(blockContainer, libElement, version, partName);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces a program element whose library version is gone with a fresh copy, keeping its
        /// name and, for OBs and FCs, its number.
        /// </summary>
        private void UpdateLibElement(IBlockContainer blockContainer, ICoreObject libElement, PlcLibElementVersionId versionId, string partName)
        {
            // Determine information about the plc program element we are deleting
            var elementName = libElement.GetName();
            // Name, type, number and derivation link are captured before the element may be
            // deleted below.
            var attrSet = libElement.GetAttributeSet<IGeneralBlockSourceData>();
            BlockClass blockType = attrSet.BlockType.ToBlockClass();
            int blockNumber = attrSet.Number;
            var linkedCoreObject = libElement.GetLinkedObject(CoreObject.IsDerivedFrom);
            ICoreObject[] channelInfos = null;

            var failSafe = libElement.TryGetAttributeSet<IFailSafe>();
            var isFailSafe = (failSafe != null) && failSafe.IsFailSafe;
            // Elements stay until the copy succeeds; the F-channel links of fail-safe ones must be
            // moved over.
            if (isFailSafe)
            {
                channelInfos = libElement.GetLinkedObjects("ChannelFunctionBlockToFChannelInfos").ToArray();
            }

            // copy the referenced versioned library element to the plc
            var lookupCriteria = new LookupExactVersion(versionId).WithConcretePartName(partName);
            PlcLanguages.BlockLogic.IIECPLObject copiedPlcLibElement = LibAccess.CopyToPlc(lookupCriteria, LookupContext.Import)?.ConcretePart;
            // The copy may fail or return the same object; then nothing else changes.
            if (copiedPlcLibElement != null && copiedPlcLibElement.CoreObject != libElement)
            {
                // remove the plc source element from the program structure as its copy replaces it
                libElement.Delete();
                if (isFailSafe)
                {
                    foreach (var channelInfo in channelInfos)
                    {
                        copiedPlcLibElement.CoreObject.AddLink("ChannelFunctionBlockToFChannelInfos", channelInfo);
                    }
                }
                else
                {
                    // Fail-safe elements skip the symbol check.
                    ValidateSymbolInformation(blockContainer, copiedPlcLibElement.CoreObject, linkedCoreObject, versionId.ToString(), copiedPlcLibElement.PlcLibraryInfo?.VersionGuid.ToString());
                }

                // A different block type means the copy is left under its own name and number.
                if (copiedPlcLibElement.Blocktype != blockType)
                {
                    // a function block of channel type was mapped to a function block
                    // as we don't want to lose our name we invalidate the just copied plc library element
                    return;
                }

                // if the name is the same this is a no-op
                copiedPlcLibElement.CoreObject.SetName(elementName);

                // Restore the original block number (only for code blocks)
                if (copiedPlcLibElement is ICodeBlock && blockNumber != copiedPlcLibElement.Number)
                {
                    // To not break Profinet IDs we restore the block number only for OBs (or functions/function blocks which may be used as program call).
                    if (copiedPlcLibElement.Blocktype == BlockClass.OB ||
                        copiedPlcLibElement.Blocktype == BlockClass.FC)
                    {
                        copiedPlcLibElement.SetNumber(blockNumber);
                    }
                }
            }
        }

        private void ValidateSymbolInformation(IBlockContainer blockContainer, ICoreObject libElement, ICoreObject linkedProxy, string oldVersionGuid, string newVersionGuid)
        {
            // Only code blocks that derive from a proxy are checked; missing version strings or
            // equal guids mean nothing to do.
            if (libElement != null && linkedProxy != null && libElement.IsCodeBlockData())
            {
                if (oldVersionGuid.IsNullOrEmpty() || newVersionGuid.IsNullOrEmpty())
                {
                    // library is used in read-only access
                    return;
                }

                // Case is ignored because both values are guid strings.
                if (oldVersionGuid.Equals(newVersionGuid, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Blocks are identical
                    return;
                }

                var identModified = PlcLanguages.PLInternal.PLCLibrarySymbolInformation.CheckSymbolInformationValues(
                        PlcInfo.ControllerTarget,
                        PlcInfo.Services.Get<PlcLanguages.PLInternal.VELVOTROLibraryServiceInternal>(),
                        oldVersionGuid,
                        newVersionGuid);

                if (identModified != IdentManager.DOLExternal.Workflow.IdentModified.No)
                {
                    var xrefManager = linkedProxy.DlcLocater().GetCommonService<IIdentManagerProgramXRef>();
                    foreach (var callingCoreObject in xrefManager.DetermineUsagesOfInstructionProxy(linkedProxy))
                    {
                        // Callers get only symbolic recompile, not a full body compile.
                        callingCoreObject.SetMakeLevel(Model.Structures.MakeLevel.SymbolicInformation);
                        var blockInfo = new BlockInfo(IecplUtilities.GetIECPLObject(callingCoreObject));
                        blockContainer.AddBlock(blockInfo, false, true);
                    }
                }
            }
        }
    }
}
