/*
 * Static helpers that strip and reshape safety content in a PLC project: they delete cover blocks,
 * runtime groups, F-communications, blocks, folders, tags and UDTs, move a coded block into a new
 * subfolder, and look up project data, the feedback context and controller targets through the
 * working context's DLC manager. CleanupSPLContent is the main cleanup entry point. For a failsafe
 * CPU it removes runtime groups and F-communications first, then runs the standard block, folder,
 * tag and UDT deletion, and clears T-Ref links last. The methods keep no shared state and work
 * only on the objects passed in.
 */
namespace Siemens.Welrator.Safety.Utilities.BusinessLogic
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.CommonServices.Library;
    using Siemens.Automation.DomainServices;
    using Siemens.Automation.DomainServices.FolderService;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.Tfs.Utility;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using Siemens.Welrator.Safety.Common.TestFramework.Utilities;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.Communication;
    using Siemens.Welrator.Safety.Interface.Compiler.CodedLogic;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.Internal;
    using Siemens.Welrator.Safety.Interface.SwUnit;
    using Siemens.Welrator.Safety.Interface.Utilities;
    using Siemens.Welrator.Safety.Utilities.Commands;
    using Siemens.Welrator.Safety.Utilities.Common;
    using Siemens.Welrator.Safety.Utilities.Runtime;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

    public static class ProjectUtilities
    {
        /// <summary>
        /// Returns the TFS server path of the parent of the resolved src folder, or an empty string
        /// when no src folder can be resolved. A src folder without a parent, such as a drive root,
        /// throws instead.
        /// </summary>
        public static string GetCurrentTfsBranch()
        {
            DirectoryInfo srcDir;
            string tfsPath;
            if (PlatformPathResolver.TryResolveSrcFolder(out srcDir))
            {
                if (srcDir.Parent == null)
                {
                    throw new InvalidOperationException(srcDir.FullName + " does not have a parent.");
                }

                using (ITfsFileAccess tfsFileAccess = TfsFileFactory.CreateTfsFileAccess())
                {
                    tfsPath = tfsFileAccess.GetServerPath(srcDir.Parent.FullName);
                }
            }
            else
            {
                return string.Empty;
            }

            return tfsPath;
        }

        /// <summary>
        /// Gets whether we are running in a build environment.
        /// </summary>
        public static bool IsRunningInBuildEnvironment => Siemens.Welrator.Safety.Utilities.Common.EnvironmentVariableUtility.IsEnvironmentVariableActive("IsRunningInBuildEnvironment");

        /// <summary>
        /// Selects every F-block whose extension names it a CoverFB or a CoverAdapter. ToList
        /// materialises the selection before any deletion, so deleting does not change the sequence
        /// still being enumerated.
        /// </summary>
        public static void RemoveCoverBlocks(IFCpu fCpu)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException("fCpu");
            }

            fCpu.FailsafeProgram.GetAllFBlocks().Where((IFBlock t) => t.FBlockExtension.BlockName == FBlockExtensions.BlockName.CoverFB || t.FBlockExtension.BlockName == FBlockExtensions.BlockName.CoverAdapter).ToList().ForEach(delegate (IFBlock t)
            {
                t.Delete();
            });
        }

        /// <summary>
        /// Dispatches on the runtime type. An IFCpu gets the failsafe cleanup, which includes the
        /// standard one; any other CPU gets only the standard block, folder, tag and UDT deletion.
        /// runtimegroupBlFactory and flexibleFLinkService are used only on the failsafe path.
        /// </summary>
        public static void CleanupSPLContent(IUnspecificCpu unspecificCpu, IFailsafeObjectFactory failsafeObjectFactory, ITagService tagService, IRuntimegroupBlFactory runtimegroupBlFactory, IFlexibleF_LinkService flexibleFLinkService)
        {
            if (unspecificCpu is IFCpu fCpu)
            {
                CleanupSPLContentForFailsafePlc(fCpu, failsafeObjectFactory, tagService, runtimegroupBlFactory, flexibleFLinkService);
            }
            else
            {
                CleanupSPLContentForStandardPlc(unspecificCpu, failsafeObjectFactory, tagService);
            }
        }

        /// <summary>
        /// Deletes every safety hosting software unit that the service reports for the CPU's core
        /// object; both arguments must be non-null.
        /// </summary>
        public static void CleanupSafetyUnitEnvironment(IFCpu fCpu, ISafetySwUnitService safetySwUnitSrv)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException("fCpu");
            }

            if (safetySwUnitSrv == null)
            {
                throw new ArgumentNullException("safetySwUnitSrv");
            }

            // The hosting units are copied into a list first, so deleting them does not disturb
            // the enumeration of the service's result.
            foreach (ISwUnit item in safetySwUnitSrv.GetSafetyHostingUnits(((IFObject)fCpu).ExtractEncapsulatedCoreObject()).ToList())
            {
                ((IFObject)item).Delete();
            }
        }

        public static void RemoveTRefLinks(IFCpu fCpu)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException("fCpu");
            }

            // T-Ref expando links are removed only when the CPU's type information reports IsPlus;
            // for other CPUs nothing happens.
            if (fCpu.TypeInformation.IsPlus)
            {
                fCpu.FailsafeProgram.FrameLogicBlocks.RemoveTRefExpandoLinks();
            }
        }

        public static void RemoveAllLibraryElements(IWorkingContext projectWorkingContext)
        {
            if (projectWorkingContext == null)
            {
                throw new ArgumentNullException("projectWorkingContext");
            }

            // The removal runs as a named command through the command processor, with the project
            // data root as its single command object.
            ICommandProcessor commandProcessor = (ICommandProcessor)projectWorkingContext.DlcManager.Load(Dlcs.CommandProcessor);
            ICommand command = commandProcessor.CreateCommand("IECPL.Plugin.RemoveAllLibraryElements");
            command.CommandObjects = new List<ICoreObject> { GetProjectData(projectWorkingContext) };
            commandProcessor.Execute(command);
        }

        public static ICoreObject GetProjectData(IWorkingContext projectWorkingContext)
        {
            if (projectWorkingContext == null)
            {
                throw new ArgumentNullException("projectWorkingContext");
            }

            // Reads the root object registered under "Project" and throws unless it is
            // ProjectData, so callers get either a ProjectData core object or an exception.
            ICoreObject coreObject = ((ICoreContext)projectWorkingContext.DlcManager.Load(Dlcs.CoreContext)).RootObjects["Project"];
            if (!coreObject.IsTypeOf(typeof(Siemens.Automation.DomainModel.ProjectData)))
            {
                throw new InvalidOperationException("ProjectData core object is not of type ProjectData!");
            }

            return coreObject;
        }

        /// <summary>
        /// Loads the feedback service from the working context and returns its default context.
        /// </summary>
        public static IFeedbackContext GetDefaultFeedbackContext(IWorkingContext projectWorkingContext)
        {
            if (projectWorkingContext == null)
            {
                throw new ArgumentNullException("projectWorkingContext");
            }

            return ((IFeedbackService)projectWorkingContext.DlcManager.Load(Dlcs.FeedbackService)).DefaultContext;
        }

        /// <summary>
        /// Reduces the CPU to the target block plus the blocks its interface uses. Returns true
        /// when that used list is non-empty.
        /// </summary>
        public static bool RemoveUnusedBlocksOfCpu(IFCpu fCpu, IFBlock targetBlock, IFailsafeObjectFactory failsafeObjectFactory)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException("fCpu");
            }

            if (targetBlock == null)
            {
                throw new ArgumentNullException("targetBlock");
            }

            List<ICoreObject> usedBlocks = Siemens.Welrator.Lang.PLInternal.BlockInterface.InterfaceModelHelper.EnumerateBlocksUsedInBlockInterface(((IFObject)targetBlock).ExtractEncapsulatedCoreObject(), false, true, true).ToList();
            // The kept set is the used blocks wrapped by the factory plus targetBlock itself.
            // Except removes everything else by default equality, so the wrappers must compare
            // equal to the items GetAllBlocks returns for those blocks to survive.
            List<IOfflineBlockBase> keptBlocks = usedBlocks.Select((ICoreObject t) => failsafeObjectFactory.Create<IOfflineBlockBase>(t)).Concat(new List<IOfflineBlockBase> { targetBlock }).ToList();
            // Single throws unless exactly one runtime group exists; that group is deleted before
            // any block.
            fCpu.FailsafeProgram.Runtimegroups.Single().Delete();
            failsafeObjectFactory.Delete(((ICpuBase)fCpu).GetAllBlocks().Except(keptBlocks));
            // When nothing is used and the target lies anywhere under the program block folder,
            // the folder two levels above the safety compiler blocks folder is deleted as well.
            if (!usedBlocks.Any() && fCpu.ProgamBlockFolder.BlocksDeep.Contains(targetBlock))
            {
                fCpu.ProgamBlockFolder.SafetyCompilerBlocksFolder.ParentFolder.ParentFolder.Delete();
            }

            return usedBlocks.Any();
        }

        /// <summary>
        /// Creates a subfolder under the CPU's program block folder and names it "12001500". It
        /// then unlinks the coded block from its plain block, moves the block into the new folder
        /// and returns the single F-block found there. All arguments must be non-null.
        /// </summary>
        public static IFBlock CreateFolderAndMoveCoded(IFolderService folderService, IDevelopmentSettingSwitchFactory developmentSettingSwitchFactory, IAbstractFailsafeObjectFactory<ICoreObject> failsafeObjectFactory, IFBlock blockToCopy, IPlainCodedLinkLogic plainCodedLinkLogic, IProgrammableDevice fCpu)
        {
            if (folderService == null)
            {
                throw new ArgumentNullException("folderService");
            }

            if (developmentSettingSwitchFactory == null)
            {
                throw new ArgumentNullException("developmentSettingSwitchFactory");
            }

            if (failsafeObjectFactory == null)
            {
                throw new ArgumentNullException("failsafeObjectFactory");
            }

            if (fCpu == null)
            {
                throw new ArgumentNullException("fCpu");
            }

            if (blockToCopy == null)
            {
                throw new ArgumentNullException("blockToCopy");
            }

            if (plainCodedLinkLogic == null)
            {
                throw new ArgumentNullException("plainCodedLinkLogic");
            }

            ICoreObject coreObject = ((IFObject)fCpu.ProgamBlockFolder).ExtractEncapsulatedCoreObject();
            IFolder folder = failsafeObjectFactory.Create<IFolder>(folderService.CreateFolderByTypeName(coreObject, "ProgramBlocksFolder.Subfolder"));
            folder.Name = "12001500";
            // Code comparison for compilation is disabled only for the lifetime of this using
            // scope, which covers both the link removal and the move; disposing the switcher ends
            // it.
            using (developmentSettingSwitchFactory.CreateDevelopmentSettingSwitcher().EnableSettings(new DevelopmentSettings[1] { DevelopmentSettings.F13Test_DisableCodeComparisonForCompilation }))
            {
                FBlockExtensions.IFCodedBlock fBlockExtension = blockToCopy.GetFBlockExtension<FBlockExtensions.IFCodedBlock>();
                plainCodedLinkLogic.RemovePlainToCodedAlwaysCopyLink(fBlockExtension.PlainBlock);
                CopyCutPasteCommandExecution.MoveBlockWithoutCommand(folder, blockToCopy);
            }

            // Single throws unless the new folder ends up holding exactly one F-block.
            return folder.AllBlocks.OfType<IFBlock>().Single();
        }

        /// <summary>
        /// Enumerate all F-Targets (F-CPU, F-RT or F-Target)
        /// </summary>
        /// <param name="projectWorkingContext">The project working context</param>
        /// <returns>Enumerator with all F-Targets.</returns>
        public static IEnumerable<ICoreObject> GetControllerTargets(IWorkingContext projectWorkingContext, ControllerTargetScope targetScope)
        {
            // Collects every S7ControllerTargetData object in the project persistence, then
            // filters by scope.
            IEnumerable<ICoreObject> fTargets = ModelUtilities.GetObjectsOfType(projectWorkingContext.GetProjectPersistence(), typeof(Siemens.Welrator.HwConfiguration.Model.S7ControllerTargetData));

            List<ICoreObject> retVal = new List<ICoreObject>();
            // An object in a library is kept when the Library bit is set, any other when the
            // Project bit is set. All keeps both kinds, and a value with neither bit keeps none.
            retVal.AddRange(fTargets.Where((ICoreObject x) => x.IsInLibrary() ? targetScope.HasFlag(ControllerTargetScope.Library) : targetScope.HasFlag(ControllerTargetScope.Project)));

            return retVal;
        }

        public static void MoveLegacyProgramToSafetyHostingUnit(ISwUnit safetyUnit)
        {
            if (safetyUnit == null)
            {
                throw new ArgumentNullException("safetyUnit");
            }

            Siemens.Welrator.Lang.ProgUnit.DOLInternal.UnitCopyAndMoveHelper.TryMoveLegacyProgramToSwUnit(((IFObject)safetyUnit).ExtractEncapsulatedCoreObject(), true);
        }

        public static bool CanMoveLegacyProgramToSafetyHostingUnit(IUnspecificCpu unspecificCpu)
        {
            if (unspecificCpu == null)
            {
                throw new ArgumentNullException("unspecificCpu");
            }

            IList<Siemens.Welrator.Lang.ProgUnit.DOLExternal.ISwUnitCodeElement> unitCodeElements;
            IList<Siemens.Automation.DomainServices.IBLTag> tags;
            // Returns true when the restriction check reports no unresolvable software-unit
            // restrictions; the offending code elements and tags it reports through its out
            // parameters are discarded.
            return !Siemens.Welrator.Lang.ProgUnit.DOLInternal.UnitCopyAndMoveHelper.CheckLegacyProgramForUnresolvableSwUnitRestrictions(((IFObject)unspecificCpu).ExtractEncapsulatedCoreObject(), out unitCodeElements, out tags);
        }

        /// <summary>
        /// Removes each runtime group through the manager, iterating over a copy so that removals
        /// do not alter the live collection during the loop.
        /// </summary>
        private static void RemoveRuntimeroups(IFCpu fCpu, IRuntimegroupManager runtimegroupManager)
        {
            fCpu.FailsafeProgram.Runtimegroups.ToList().ForEach(delegate (IFRuntimegroup t)
            {
                runtimegroupManager.RemoveRuntimegroup(t);
            });
        }

        private static void DeleteAllBlocks(IUnspecificCpu unspecifcCpu, IFailsafeObjectFactory failsafeObjectFactory)
        {
            // Deletes every block of the CPU with a single factory call.
            failsafeObjectFactory.Delete(((ICpuBase)unspecifcCpu).GetAllBlocks());
        }

        private static void DeleteAllTags(IUnspecificCpu unspecifcCpu, ITagService tagService)
        {
            // Finds the controller target tags of the CPU, casts each one to IBLTag and deletes it
            // through its domain grid object interface. Cast throws if any tag is not an IBLTag.
            tagService.FindControllerTargetTags(((IFObject)unspecifcCpu).ExtractEncapsulatedCoreObject()).Cast<Siemens.Automation.DomainServices.IBLTag>().ToList().ForEach(delegate (Siemens.Automation.DomainServices.IBLTag t)
            {
                ((Siemens.Automation.DomainServices.IDomainGridObject)t).Delete();
            });
        }

        private static void CleanupSPLContentForStandardPlc(IUnspecificCpu unspecifcCpu, IFailsafeObjectFactory failsafeObjectFactory, ITagService tagService)
        {
            // Blocks are deleted first, then subfolders, then tags, and finally the UDTs that are
            // not know-how protected.
            DeleteAllBlocks(unspecifcCpu, failsafeObjectFactory);
            DeleteAllFolders(unspecifcCpu, failsafeObjectFactory);
            DeleteAllTags(unspecifcCpu, tagService);
            RemoveAllUdts(unspecifcCpu, failsafeObjectFactory);
        }

        private static void DeleteAllFolders(IUnspecificCpu unspecifcCpu, IFailsafeObjectFactory failsafeObjectFactory)
        {
            // Deletes every subfolder at any depth under the program block folder; the root folder
            // itself is not part of the sequence.
            failsafeObjectFactory.Delete(GetAllFolders(unspecifcCpu.ProgamBlockFolder));
        }

        /// <summary>
        /// Yields the folders lazily in depth-first preorder, each child before its own
        /// descendants. For a root holding A and D, with B inside A and C inside B, the order is A,
        /// B, C, D.
        /// </summary>
        private static IEnumerable<IFolder> GetAllFolders(IFolder folder)
        {
            foreach (IFolder folder2 in folder.Folders)
            {
                yield return folder2;
                foreach (IFolder allFolder in GetAllFolders(folder2))
                {
                    yield return allFolder;
                }
            }
        }

        private static void CleanupSPLContentForFailsafePlc(IFCpu fCpu, IFailsafeObjectFactory failsafeObjectFactory, ITagService tagService, IRuntimegroupBlFactory runtimegroupBlFactory, IFlexibleF_LinkService flexibleFLinkService)
        {
            // Runtime groups are removed through a manager created for this CPU, and
            // F-communications are removed before the standard deletion, which reuses this CPU as
            // the unspecific CPU.
            RemoveRuntimeroups(fCpu, runtimegroupBlFactory.CreateRuntimegroupManager(fCpu));
            RemoveFCommuncations(fCpu, flexibleFLinkService);
            CleanupSPLContentForStandardPlc(fCpu, failsafeObjectFactory, tagService);
            RemoveTRefLinks(fCpu);
        }

        private static void RemoveFCommuncations(IFCpu fCpu, IFlexibleF_LinkService flexibleFLinkService)
        {
            // Iterates over a copy of the F-communications, so the link service can remove each
            // one without changing the collection being walked.
            fCpu.FCommunications.ToList().ForEach(delegate (IFCommunication t)
            {
                flexibleFLinkService.Remove(t);
            });
        }

        private static void RemoveAllUdts(IUnspecificCpu unspecifcCpu, IFailsafeObjectFactory failsafeObjectFactory)
        {
            failsafeObjectFactory.Delete(GetAllUdtsForExportImport(unspecifcCpu, failsafeObjectFactory));
        }

        private static IEnumerable<IUdt> GetAllUdtsForExportImport(IUnspecificCpu unspecifcCpu, IFailsafeObjectFactory failsafeObjectFactory)
        {
            // Queries all UDTs of the CPU with the second query argument false, skips know-how
            // protected ones so they survive the cleanup, and wraps the rest as IUdt. The query is
            // lazy and runs only when the sequence is enumerated.
            return new Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals.UdtQueries().GetQueryForAllUdts(((IFObject)unspecifcCpu).ExtractEncapsulatedCoreObject(), false).Where((ICoreObject t) => !IsKnowHowProtected(t)).Select((ICoreObject t) => failsafeObjectFactory.Create<IUdt>(t));
        }

        private static bool IsKnowHowProtected(ICoreObject coreObject)
        {
            // Reads the know-how protection flag from the object's core attributes.
            return coreObject.GetCoreAttributes().IsKnowHowProtected;
        }
    }
}
