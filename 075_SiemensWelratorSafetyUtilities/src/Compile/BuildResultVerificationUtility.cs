/*
 * Fills a reference CPU, named after a failsafe CPU plus "_Ref", with copies of that CPU's safety
 * blocks and checks that the copy is complete. PrepareReferenceBlocks validates its services,
 * finds the reference CPU and gathers the blocks from the source program. Then, while the
 * development settings and the overall signature switcher are active, it cleans the reference
 * CPU's safety content, empties or creates its ReferenceBlocks folder, pastes the blocks there and
 * deletes every other folder. Finally it stores manufacturer-block CRC buffer lengths as an XML
 * attribute on that folder and compares block names. A missing CPU or any name mismatch raises
 * InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Communication;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Utilities.BusinessLogic;
using Siemens.Welrator.Safety.Utilities.Commands;
using Siemens.Welrator.Safety.Utilities.Common;

namespace Siemens.Welrator.Safety.Utilities.Compile
{
    public static class BuildResultVerificationUtility
    {
        /// <summary>
        /// Name of the single direct subfolder of the reference CPU's program block folder that
        /// holds the copies.
        /// </summary>
        private const string ReferenceBlocksGroupName = "ReferenceBlocks";
        /// <summary>
        /// Appended to the source CPU name, for example "PLC_1" gives "PLC_1_Ref".
        /// </summary>
        private const string ReferenceCpuSuffix = "_Ref";

        public static void PrepareReferenceBlocks(IFCpu fCpu,
                                                  IWorkingContext viewWorkingContext,
                                                  ITagService tagService,
                                                  IRuntimegroupBlFactory runtimegroupBlFactory,
                                                  IPlainCodedLinkLogic plainCodedLinkLogic,
                                                  IFailsafeObjectFactory failsafeObjectFactory,
                                                  IFolderService folderService,
                                                  IDevelopmentSettingSwitch developmentSettingSwitch,
                                                  IOverallSignatureEvent overallSignatureEvent,
                                                  IFlexibleF_LinkService flexibleFLinkService)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException("fCpu");
            }
            if (viewWorkingContext == null)
            {
                throw new ArgumentNullException("viewWorkingContext");
            }
            if (tagService == null)
            {
                throw new ArgumentNullException("tagService");
            }
            if (runtimegroupBlFactory == null)
            {
                throw new ArgumentNullException("runtimegroupBlFactory");
            }
            if (plainCodedLinkLogic == null)
            {
                throw new ArgumentNullException("plainCodedLinkLogic");
            }
            if (failsafeObjectFactory == null)
            {
                throw new ArgumentNullException("failsafeObjectFactory");
            }
            if (folderService == null)
            {
                throw new ArgumentNullException("folderService");
            }
            if (developmentSettingSwitch == null)
            {
                throw new ArgumentNullException("developmentSettingSwitch");
            }
            if (overallSignatureEvent == null)
            {
                throw new ArgumentNullException("overallSignatureEvent");
            }
            if (flexibleFLinkService == null)
            {
                throw new ArgumentNullException("flexibleFLinkService");
            }

            IFCpu refFCpu = GetReferenceFCpu(fCpu, failsafeObjectFactory);
            // Collected from the source CPU before anything changes; a block matching both filters
            // appears twice in the list, and the name sets in VerifyReferenceBlocks count it once.
            var refBlocks =
                GetCodedLogicBlocks(fCpu.FailsafeProgram.GetAllFBlocks()).Concat(GetAllFOBs(fCpu.FailsafeProgram.GetAllFBlocks())).ToList();

            // Both settings last only until this using block ends, when the switch disposes their
            // handles.
            using (
                developmentSettingSwitch.EnableSettings(DevelopmentSettings.EnableToEncapsulateSamePLCFBlockUID,
                                                        DevelopmentSettings.
                                                            EnableAdditionalDebugGuardLogic))
            {
                using (new OverallSignatureSwitcher(overallSignatureEvent, new[] { refFCpu, fCpu }))
                {
                    // needed to unlock plain code blocks/groups
                    fCpu.CustomerSpecificSettingsStorage.SetCustomerSpecificSetting(
                        CustomerSpecificSettings.DeactivateOriginChecks);

                    // Only the reference CPU is cleaned; the source blocks stay as collected
                    // above.
                    ProjectUtilities.CleanupSPLContent(refFCpu,
                                                       failsafeObjectFactory,
                                                       tagService,
                                                       runtimegroupBlFactory,
                                                       flexibleFLinkService);

                    IFolder referenceBlocksFolder = GetReferenceBlockFolder(refFCpu.ProgamBlockFolder,
                                                                            failsafeObjectFactory,
                                                                            folderService);
                    // The folder must be emptied first, because any block left from an earlier run
                    // would count as copied in VerifyReferenceBlocks and make it throw.
                    ClearFolder(referenceBlocksFolder, failsafeObjectFactory);

                    // The paste uses the source CPU's core-object context and targets the
                    // reference folder.
                    Commands.CopyCutPasteCommandExecution.CopyAndPasteBlockWithoutCommand(
                        fCpu.ExtractEncapsulatedCoreObject().Context,
                        referenceBlocksFolder,
                        refBlocks.Cast<IFObject>().ToArray());

                    // ToList takes a snapshot of the folders before deleting them, so the live
                    // collection is not changed while it is enumerated; only the ReferenceBlocks
                    // folder survives, and blocks lying directly in the program block folder are
                    // not touched here.
                    refFCpu.ProgamBlockFolder.Folders.Where(t => t != referenceBlocksFolder).ToList().ForEach(t =>
                        {
                            t.Delete();
                        });

                    // The CRC lengths are stored before verification, so they stay on the folder
                    // even when verification throws.
                    StoreLibraryCRCs(fCpu, referenceBlocksFolder);
                    VerifyReferenceBlocks(referenceBlocksFolder, fCpu, refBlocks);
                }
            }
        }

        /// <summary>
        /// Matching names are removed from both sets, which leaves missing names in one set and
        /// extra names in the other. For example, expected {A, B, C} and copied {B, C, D} leave
        /// {A}, so the first exception names A. Expected {A, B} and copied {A, B, D} leave only D,
        /// so the second exception is thrown.
        /// </summary>
        private static void VerifyReferenceBlocks(IFolder referenceBlocksFolder,
                                                  IFCpu targetCpu,
                                                  List<IFBlock> referenceBlocks)
        {
            var referenceBlocksNames = new HashSet<string>(referenceBlocks.Select(t => t.Name));
            var copiedReferenceBlocks = new HashSet<string>(referenceBlocksFolder.AllBlocks.Select(t => t.Name));
            // The loop walks a ToList copy because it removes entries from the set itself.
            foreach (string referenceBlockName in referenceBlocksNames.ToList())
            {
                if (copiedReferenceBlocks.Remove(referenceBlockName))
                {
                    referenceBlocksNames.Remove(referenceBlockName);
                }
            }
            if (referenceBlocksNames.Any())
            {
                throw
                    new
                        InvalidOperationException("There are blocks which are not copied to " +
                                                  referenceBlocksFolder.Cpu.Name + ". " +
                                                  string.Join(",", referenceBlocksNames));
            }
            if (copiedReferenceBlocks.Any())
            {
                throw
                    new
                        InvalidOperationException("There are copied blocks which are not part of " + targetCpu.Name +
                                                  ". " + string.Join(",", copiedReferenceBlocks));
            }
        }

        /// <summary>
        /// Wraps each controller target in the project context and returns the first one whose name
        /// equals the expected name exactly; the collection is disposed on that early return too.
        /// </summary>
        private static IFCpu GetReferenceFCpu(IFCpu fCpu, IFailsafeObjectFactory failsafeObjectFactory)
        {
            string referenceFCpuNane = fCpu.Name + ReferenceCpuSuffix;

            using (ICoreObjectCollection coCollectionCpus = Siemens.Welrator.Safety.Interface.Utilities.CommonUtilities.GetAllCoreObjectsOfType(ControllerTargetData.TypeId,
                                                                                                    fCpu.ExtractEncapsulatedCoreObject().Context,
                                                                                                    false,
                                                                                                    default(CollectionFlag)))
            {
                foreach (ICoreObject coCpuHwSwPair in coCollectionCpus)
                {
                    IFCpu refFCpu = failsafeObjectFactory.Create<IFCpu>(coCpuHwSwPair);
                    if (refFCpu.Name == referenceFCpuNane)
                    {
                        return refFCpu;
                    }
                }
            }

            throw new InvalidOperationException("No cpu found with name " + referenceFCpuNane + "!");
        }

        /// <summary>
        /// Subfolders are deleted first; BlocksDeep is then materialized with ToList, and the
        /// remaining blocks are deleted through the factory in one call.
        /// </summary>
        private static void ClearFolder(IFolder refrenceBlocksFolder,
                                        IFailsafeObjectFactory failsafeObjectFactory)
        {
            refrenceBlocksFolder.Folders.ForEach(new Action<IFolder>[] {t =>
                    {
                        t.Delete();
                    }
                });

            failsafeObjectFactory.Delete<IOfflineBlockBase>(refrenceBlocksFolder.BlocksDeep.ToList());
        }

        /// <summary>
        /// Only direct subfolders are searched; SingleOrDefault throws if two are named
        /// ReferenceBlocks, and a new folder is created and named when none exists.
        /// </summary>
        private static IFolder GetReferenceBlockFolder(IProgramFolder programBlocksFolder,
                                                       IFailsafeObjectFactory failsafeObjectFactory,
                                                       IFolderService folderService)
        {
            IFolder refrenceBlocksFolder = programBlocksFolder.Folders.SingleOrDefault(t => t.Name == ReferenceBlocksGroupName);
            if (refrenceBlocksFolder == null)
            {
                refrenceBlocksFolder =
                    failsafeObjectFactory.Create<IFolder>(
                        folderService.CreateFolder(
                            programBlocksFolder.ExtractEncapsulatedCoreObject()));
                refrenceBlocksFolder.Name = ReferenceBlocksGroupName;
            }
            return refrenceBlocksFolder;
        }

        // blocks that can be copied
        private static IEnumerable<IFBlock> GetAllFOBs(IEnumerable<IFBlock> allFBlocks)
        {
            // A block qualifies by being of block class FB or by belonging to the unknown safety
            // FBs group; either condition alone is enough.
            return
                allFBlocks.Where(
                    t =>
                    t.BlockType == Lang.Types.DOLExternal.TypeSystem.BlockClass.FB ||
                    t.FBlockExtension.Group == BlockGroup.UnknownSafetyFBs);
        }

        // blocks that can not be copied - we recreate them by compiling - basically all library plain coded logic blocks and _Emu
        private static IEnumerable<IFBlock> GetCodedLogicBlocks(IEnumerable<IFBlock> allFBlocks)
        {
            // Every accepted block comes from the core blocks library: F_Blocks without know-how
            // protection, F_EMUL_1001 whatever its role or protection, and designer-defined
            // library blocks.
            return allFBlocks.Where(t =>
                {
                    if ((t.FBlockExtension.Origin == BlockOrigin.CoreBlocksLibrary && t.FBlockExtension.Role == BlockMainRole.F_Block && !t.FBlockExtension.IsPlainCodeBlockUserKnowHowProtected)
                        || (t.FBlockExtension.BlockName == BlockName.F_EMUL_1001 && t.FBlockExtension.Origin == BlockOrigin.CoreBlocksLibrary))
                        return true;

                    return t.FBlockExtension.Origin == BlockOrigin.CoreBlocksLibrary
                           && t.FBlockExtension.Role == BlockMainRole.F_DesigerDefinedLibrariesBlock;
                });
        }

        /// <summary>
        /// Keys are the names of manufacturer-origin blocks and values are their
        /// BufferLenForCrcCalculation; ToDictionary throws if two such blocks share a name.
        /// </summary>
        private static void StoreLibraryCRCs(IFCpu sourceCpu, IFolder referenceBlocksFolder)
        {
            var libCrcs = new XmlSerializableDictionary<string, int>();
            libCrcs.AddRange(sourceCpu.FailsafeProgram.GetAllFBlocks().Where(t => t.FBlockExtension.Origin == BlockOrigin.Manufacturer).ToDictionary(t => t.Name, t => t.BlockCrc.BufferLenForCrcCalculation));

            IGenericAttributeSet attributeSet = referenceBlocksFolder.ExtractEncapsulatedCoreObject().GetGenericAttributeSet<ICoreExpandoAttributes>(true);

            var sb = new StringBuilder();
            // The writer is disposed before sb is read, so everything it buffered has been flushed
            // into the string.
            using (XmlWriter writer = XmlWriter.Create(sb))
            {
                libCrcs.WriteXml(writer);
            }

            attributeSet.SetAttribute("LibraryCRCs", sb.ToString());
        }
    }
}
