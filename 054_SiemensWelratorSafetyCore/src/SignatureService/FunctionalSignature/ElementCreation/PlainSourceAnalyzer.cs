/*
 * Builds the functional element tree for the CPU's whole failsafe program.
 * AnalyzeAndTransformSource first records the state that IsTreeUpToDate compares against later,
 * then sets up the tree creator and tells extension plugins that tree creation starts. It then
 * processes every runtime group: its system acknowledgment block, every code block and system
 * plain of the group's plain tree, and the I/O modules, wirings, communications and F-modules
 * those blocks use. Two dictionaries kept for the whole instance carry communications and modules
 * across groups, so one added for an earlier group is not added again for a later one. Finally
 * plugins see the unresolved tree, the creator resolves it, and the tree is returned.
 */
using ICommunicationUsage = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.ICommunicationUsage;
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Entities;
    using FunctionalSignature.Entities;
    using FunctionalSignature.Entities.Components;
    using Extension;
    using Factories;
    using Interface.FOM;
    using Interface.FOM.FBlockExtensions;
    using Interface.TreeBuilder;
    using ProtectionSignature;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
    using IBlockFunctionalElement = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.IBlockFunctionalElement;
    using ICodeBlockFunctionalElement = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.ICodeBlockFunctionalElement;
    using IFProgramFETree = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.IFProgramFETree;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;

    internal class PlainSourceAnalyzer : SourceAnalyzerBase, ISourceAnalyzer, IPlainSourceAnalyzer
    {
        private readonly Interface.TreeBuilder.ITreeBuilder m_TreeBuilder;
        private readonly IPlainInstructionsListBuilder m_InstructionListBuilder;
        private readonly IPlainPropagationCalculator m_PlainPropagationCalculator;
        private readonly IFunctionalSignatureSystemConcept m_PlainFunctionalSignatureSystemConcept;
        /// <summary>
        /// Captured at the start of AnalyzeAndTransformSource and queried by IsTreeUpToDate.
        /// </summary>
        private readonly IPlainTreeIsUpToDateCheck m_PlainTreeIsUpToDateCheck;

        /// <summary>
        /// The pairs of communications used by a RTG and the RTG of this communications are stored
        /// This central store is needed to skip communications that are already used by blocks of
        /// another <see cref="IFRuntimegroup"/>.
        /// </summary>
        private readonly SortedKeyDictionary<string, Tuple<IFRuntimegroup, IFCommunication>> m_UsedCommunicationsOfRtg =
            new SortedKeyDictionary<string, Tuple<IFRuntimegroup, IFCommunication>>();

        /// <summary>
        /// The pairs of used FModules by a rtg and the rtg where the module comes from are stored.
        /// This central store is needed to remove modules which are already referenced in cycleProgram blocks of
        /// another rtg.
        /// </summary>
        private readonly SortedKeyDictionary<string, Tuple<IFRuntimegroup, IFModule>> m_AlreadyIntegratedUsedFModulesOfRtg =
            new SortedKeyDictionary<string, Tuple<IFRuntimegroup, IFModule>>();

        public PlainSourceAnalyzer(IFunctionalSignatureBlFactory functionalSignatureBlFactory, Interface.TreeBuilder.ITreeBuilder treeBuilder,
            IFETreeCreator treeCreator, IPlainInstructionsListBuilder instructionsListBuilder, IFCpu fCpu, IPlainPropagationCalculator plainPropagationCalculator,
            IFunctionalSignatureSystemConcept plainFunctionalSignatureSystemConcept,
            ISystemCodeStructureTreeCreator systemCodeStructureTreeCreator,
            IPlainTreeIsUpToDateCheck plainTreeIsUpToDateCheck,
            IEnumerable<IFunctionalSignatureExtensionPlugin> functionalSignatureExtensionPlugins)
            : base(functionalSignatureBlFactory, treeCreator, fCpu, systemCodeStructureTreeCreator, functionalSignatureExtensionPlugins)
        {
            // Each dependency is null-checked with a throw expression; the base-class arguments
            // are passed on unchanged.
            m_TreeBuilder = treeBuilder ?? throw new ArgumentNullException(nameof(treeBuilder));
            m_InstructionListBuilder = instructionsListBuilder ?? throw new ArgumentNullException(nameof(instructionsListBuilder));
            m_PlainPropagationCalculator = plainPropagationCalculator ?? throw new ArgumentNullException(nameof(plainPropagationCalculator));
            m_PlainFunctionalSignatureSystemConcept = plainFunctionalSignatureSystemConcept ?? throw new ArgumentNullException(nameof(plainFunctionalSignatureSystemConcept));
            m_PlainTreeIsUpToDateCheck = plainTreeIsUpToDateCheck ?? throw new ArgumentNullException(nameof(plainTreeIsUpToDateCheck));
        }

        public IFProgramFETree AnalyzeAndTransformSource()
        {
            // The state is taken before building, so a later up-to-date check compares against the
            // program as it was when this tree was made.
            m_PlainTreeIsUpToDateCheck.SetCurrentState(m_FCpu.FailsafeProgram);
            // The F-program must be initialized before any runtime group, block or module is
            // added.
            TreeCreator.InitializeFProgram(m_FCpu.FailsafeProgram);

            // Plugins get a context whose source tree provider is null at this point.
            NotifyExtensionsAboutStartTreeCreation();

            foreach (var rtg in m_FCpu.FailsafeProgram.Runtimegroups)
            {
                // Each runtime group must actually be an IFRuntimegroup, or the cast throws
                // InvalidCastException.
                AnalyzeAndTransformRuntimegroup((IFRuntimegroup)rtg);
            }

            // Runs after all groups are added but before Resolve, so plugins see the unresolved
            // tree.
            NotifyExtensionsAboutFeTreeCreated();

            TreeCreator.Resolve();
            // A false result after Resolve means the tree could not be built consistently, and no
            // tree is returned.
            if (!TreeCreator.GetFProgramFETree(out IFProgramFETree programFeTree))
            {
                throw new FunctionalSignatureCalculationException(ProgramTreeIsInconsistent);
            }

            return programFeTree;
        }

        /// <summary>
        /// Per group the order is: register the group, add the system acknowledgment block, add
        /// code blocks while collecting their modules and communications, then add modules,
        /// wirings, new communications and F-modules.
        /// </summary>
        private void AnalyzeAndTransformRuntimegroup(IFRuntimegroup rtg)
        {
            TreeCreator.AddRuntimegroup(rtg);
            HandleSystemAckOp(rtg);
            // These per-group collections are keyed by module id and communication name; a key
            // that is used twice within one group is recorded once.
            var usedFModulesOfRtg = new SortedKeyDictionary<string, IFModule>();
            var usedCommunicationsOfRtg = new SortedKeyDictionary<string, IFCommunication>();
            IPlainTree plainTree = m_TreeBuilder.GetPlainTree(rtg);
            // Code blocks and system plains both go through AddCodeBlock.
            IEnumerable<IPlainSourceBlockContent> blockContents = plainTree.GetAllCodeBlocksAndSystemPlains();

            foreach (var content in blockContents)
            {
                AddCodeBlock(content, usedFModulesOfRtg, usedCommunicationsOfRtg);
            }

            // Every module of this group is added as an I/O module, with no check against earlier
            // groups.
            TreeCreator.AddIoModules(usedFModulesOfRtg);
            // The wiring tree gets all collected modules and communications of the group,
            // including communications already taken by an earlier group.
            TreeCreator.AddIoWiringsSignatureTree(m_SystemCodeStructureTreeCreator, usedFModulesOfRtg, usedCommunicationsOfRtg, rtg.MainBlocks.SafetyMainCaller as IFOrganisationBlock, plainTree);
            // Enumerating the dictionary gives the stored communications, so each one's name is
            // tested. For example, if group A used C1 and C2 and group B uses C2 and C3, B keeps
            // only C3. ToList fixes the set before the store below changes, so the tree creator
            // and the loop see the same items.
            var nonAlreadyUsedCommunications = usedCommunicationsOfRtg.Where(z => !m_UsedCommunicationsOfRtg.ContainsKey(z.CommunicationName)).ToList();
            TreeCreator.AddFCommunications(rtg, nonAlreadyUsedCommunications);

            foreach (var fCommunication in nonAlreadyUsedCommunications)
            {
                // Records which group first claimed each communication name; later groups skip
                // that name.
                m_UsedCommunicationsOfRtg.Add(fCommunication.CommunicationName, new Tuple<IFRuntimegroup, IFCommunication>(rtg, fCommunication));
            }

            AddFModulesOfRtg(rtg, usedFModulesOfRtg);
        }

        /// <summary>
        /// The tree is fetched before Resolve and the success flag is ignored. The context's source
        /// tree provider covers the plain trees of all runtime groups. Every notificator of every
        /// plain extension of every plugin is called.
        /// </summary>
        private void NotifyExtensionsAboutFeTreeCreated()
        {
            TreeCreator.GetFProgramFETree(out IFProgramFETree unresolvedFProgramFeTree);
            IFunctionalSignatureExtensionContext extensionContext = new FunctionalSignatureExtensionContext(m_FunctionalSignatureBlFactory, new SourceTreeProvider(m_TreeBuilder.GetPlainTrees(m_FCpu.FailsafeProgram.Runtimegroups)));
            m_FunctionalSignatureExtensionPlugins.ForEach(p => { p.PlainFunctionalSignatureExtension.ForEach(e => { e.SourceAnalyzerNotificators.ForEach(n => {
                n.OnFunctionalElementTreeCreated(unresolvedFProgramFeTree, extensionContext); }); }); });
        }

        /// <summary>
        /// Uses the plugins' plain system signature extensions, which is a different list from the
        /// one notified once the tree is created.
        /// </summary>
        private void NotifyExtensionsAboutStartTreeCreation()
        {
            IFunctionalSignatureExtensionContext extensionContext = new FunctionalSignatureExtensionContext(m_FunctionalSignatureBlFactory, null);
            m_FunctionalSignatureExtensionPlugins.ForEach(p => { p.PlainSystemSignatureExtensions.ForEach(n => { n.OnStartTreeCreation(extensionContext); }); });
        }

        /// <summary>
        /// Fills the per-group dictionaries through the Check methods. Protected blocks and
        /// ordinary blocks take separate paths.
        /// </summary>
        private void AddCodeBlock(IPlainSourceBlockContent plainBlockContent, SortedKeyDictionary<string, IFModule> usedFModules,
            SortedKeyDictionary<string, IFCommunication> usedCommunications)
        {
            // Library blocks always take the normal path. Other blocks that are know-how protected
            // and locked get no instruction list; they are added as a whole instead.
            if (!(plainBlockContent.FPlainSourceBlock is IFLibraryBlock) && plainBlockContent.FPlainSourceBlock.FBlock.FBlockExtension.IsPlainCodeBlockUserKnowHowProtectedAndLocked)
            {
                Interface.FOM.IFBlock kOwHowBlock = plainBlockContent.FPlainSourceBlock.FBlock;

                // The modules come from the FModule of each used-module entry in every net, and
                // the communications come straight from each net's list.
                IBlockFunctionalElement functionalElement = (IBlockFunctionalElement)TreeCreator.AddUserKnowHowProtectedBlock(kOwHowBlock, plainBlockContent.Nets
                    .SelectMany(t => t.UsedFModules).Select(t => t.FModule), plainBlockContent.Nets.SelectMany(t => t.UsedFCommunications));

                CheckForUsedIoModules(functionalElement, usedFModules);
                CheckForUsedCommunications(functionalElement, usedCommunications);
                // For protected blocks, data blocks come from the block's data-block access
                // references instead of from interface references.
                AddReferencedDataBlocksForUserKnowHowProtectedBlocks((IFCodeBlock)functionalElement.FBlock);

                // Returning here skips building instructions and the propagation signature for
                // protected blocks.
                return;
            }

            // The instruction list and the propagation signature are both derived from the same
            // block content.
            IEnumerable<ISourceElement> nodeInfos = m_InstructionListBuilder.BuildInstructions(plainBlockContent);
            ICodeBlockFunctionalElement codeBlockFe = TreeCreator.AddCodeBlock(plainBlockContent.FPlainSourceBlock, nodeInfos);
            codeBlockFe.PropagationSystemSignature = m_PlainPropagationCalculator.Calculate(plainBlockContent);

            CheckForUsedIoModules(codeBlockFe, usedFModules);
            CheckForUsedCommunications(codeBlockFe, usedCommunications);

            HandleReferencedDataBlocks(codeBlockFe);
        }

        private void HandleReferencedDataBlocks(ICodeBlockFunctionalElement codeBlockFe)
        {
            // Instance data blocks are handled first and do not depend on interface references.
            HandleDirectInstanceDataBlocks(codeBlockFe.FBlock);

            // Without interface references, only the instance data blocks are added.
            if (!codeBlockFe.HasInterfaceRefs)
            {
                return;
            }

            foreach (IFunctionalElement node in codeBlockFe.InterfaceRefsEnumerable)
            {
                // Only references that access a data block by name add a block; other element
                // kinds are skipped.
                if (node is IDataBlockAccessor dataBlockAccessor)
                {
                    if (dataBlockAccessor.UsesDataBlock)
                    {
                        GetAndAddDataBlock(dataBlockAccessor.DataBlockName);
                    }
                }
            }
        }

        /// <summary>
        /// Blocks that are not function blocks add nothing here. Only instance data blocks marked
        /// as used in the F-program are added.
        /// </summary>
        private void HandleDirectInstanceDataBlocks(Interface.FOM.IFBlock fBlock)
        {
            if (fBlock is IFFunctionBlock fb)
            {
                foreach (IFInstanceDataBlock idb in fb.InstanceDataBlocks)
                {
                    if (idb.UsedInFProgram)
                    {
                        TreeCreator.AddDataBlock(idb);
                    }
                }
            }
        }

        private void HandleSystemAckOp(IFRuntimegroup fRuntimegroup)
        {
            // The && order means SystemAckOpInstance is read only when the group reports having
            // that instance. The block is added only when safety mode can be disabled and the
            // function block can be fetched.
            if (fRuntimegroup.FCpu.FProgramSettings.SafetyModeCanBeDisabled &&
                fRuntimegroup.FrameLogicBlocks.HasSystemAckOpInstance &&
                fRuntimegroup.FrameLogicBlocks.SystemAckOpInstance.TryGetFunctionBlock(out IFFunctionBlock statusAckFb))
            {
                TreeCreator.AddRuntimegroupSystemBlock(statusAckFb);
            }
        }

        private void GetAndAddDataBlock(string dataBlockName)
        {
            // If the name finds no block, or a block that is not a data block, `as` yields null
            // and nothing is added.
            Interface.FOM.IFDataBlock db = GetExistingBlockByName(dataBlockName) as IFDataBlock;
            // Data blocks that access the system concept are left out of the tree.
            if (db != null && !m_PlainFunctionalSignatureSystemConcept.IsAccessToSystemConcept(db))
            {
                TreeCreator.AddDataBlock(db);
            }
        }

        private void CheckForUsedIoModules(IBlockFunctionalElement codeBlockFe, SortedKeyDictionary<string, IFModule> usedFModules)
        {
            // Elements that don't implement IIOModuleUsage, or that report no module use, add
            // nothing.
            if (!(codeBlockFe is IIOModuleUsage ioModuleUsage && ioModuleUsage.UsesFModule))
            {
                return;
            }

            foreach (IFModule f in ioModuleUsage.UsedFModules)
            {
                // A module id reported by several blocks of the same runtime group is recorded once.
                usedFModules.Add(f.ModuleInformation.ModuleId, f);
            }
        }

        private void CheckForUsedCommunications(IBlockFunctionalElement codeBlockFe, SortedKeyDictionary<string, IFCommunication> usedCommunications)
        {
            // Elements that don't implement ICommunicationUsage, or that report no communication
            // use, add nothing.
            if (!(codeBlockFe is ICommunicationUsage communicationUsage && communicationUsage.UsesCommunications))
            {
                return;
            }

            foreach (IFCommunication communication in communicationUsage.UsedFCommunications)
            {
                // The communication name is the key, the same key the cross-group store uses in
                // AnalyzeAndTransformRuntimegroup.
                usedCommunications.Add(communication.CommunicationName, communication);
            }
        }

        private void AddFModulesOfRtg(IFRuntimegroup rtg, SortedKeyDictionary<string, IFModule> usedFModulesOfRtg)
        {
            // Below the minimum safety system version no F-modules are added, and the cross-group
            // module store stays unchanged for this group.
            if (!rtg.FCpu.FProgramSettings.IsSafetySystemVersionAtLeast(FunctionalSignature.Constants.MinimumVersionToIncludeFModuleInitDataOnSignature))
            {
                return;
            }

            // Same filter as for communications, keyed by module id: if group A used modules 1 and
            // 2 and group B uses 2 and 3, B adds only 3. ToList fixes the list before the store is
            // updated.
            var nonAlreadyIntegratedUsedFModules = usedFModulesOfRtg.Where(z => !m_AlreadyIntegratedUsedFModulesOfRtg.ContainsKey(z.ModuleInformation.ModuleId)).ToList();
            TreeCreator.AddFModules(rtg, nonAlreadyIntegratedUsedFModules);

            foreach (IFModule f in nonAlreadyIntegratedUsedFModules)
            {
                m_AlreadyIntegratedUsedFModulesOfRtg.Add(f.ModuleInformation.ModuleId, new Tuple<IFRuntimegroup, IFModule>(rtg, f));
            }
        }

        private void AddReferencedDataBlocksForUserKnowHowProtectedBlocks(IFCodeBlock codeBlock)
        {
            // Only data block accesses are taken, and every referenced block is accepted by the
            // filter.
            AddReferencedDataBlocksForUserKnowHowProtectedBlocks(codeBlock, codeBlock.UsedReferences(BlockReferenceType.DataBlockAccess, false), fb => true);
        }

        /// <summary>
        /// Relies on the checker's state; it returns false until AnalyzeAndTransformSource has
        /// called SetCurrentState.
        /// </summary>
        public bool IsTreeUpToDate(IFProgram fProgram)
        {
            return m_PlainTreeIsUpToDateCheck.IsTreeUpToDate(fProgram);
        }
    }
}
