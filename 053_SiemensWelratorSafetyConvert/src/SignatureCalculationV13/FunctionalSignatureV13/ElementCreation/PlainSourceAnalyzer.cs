/*
 * Builds the functional-element tree of the whole failsafe program from plain source, one runtime
 * group at a time. For each group it builds the plain tree and adds every code block with its
 * instructions and propagation signature. It also collects the I/O modules and data blocks those
 * blocks use. Library blocks called explicitly or implicitly are gathered in sets that are cleared
 * at the start of each group. After the code blocks, the explicitly called PLSB library blocks are
 * added, and then the implicit lists are filtered against the explicit set. Finally the tree is
 * resolved once for the whole program, and an exception is thrown if it is inconsistent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.PP;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ProtectionSignature;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.PSScope;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal class PlainSourceAnalyzer : SourceAnalyzerBase, ISourceAnalyzer
    {
        private readonly IPlainInstructionsListBuilder m_InstructionListBuilder;                 // Builds a plain instructionsList
        private readonly ITreeBuilder m_TreeBuilder;                                             // builds a plain source tree

        /// <summary>
        /// Computes the propagation system signature assigned to each added code block element.
        /// </summary>
        private readonly IPlainPropagationCalculator m_PlainPropagationCalculator;
        /// <summary>
        /// Decides which referenced data blocks count as access to the system concept; those are
        /// not added to the tree.
        /// </summary>
        private readonly IFunctionalSignatureSystemConcept m_PlainFunctionalSignatureSystemConcept;

        /// <summary>
        /// Source of library element info, used to tell whether a plain library block was formerly
        /// a PLSB.
        /// </summary>
        private readonly ILibraryKnowHowPlus m_LibraryKnowHowPlus;

        /// <summary>
        /// Holds every code block counted as called explicitly in the current runtime group,
        /// whether or not it was added to the tree. The implicit lists are filtered against it.
        /// </summary>
        private HashSet<IFBlock> m_AllExplicitlyCalledCodeBlocks;        // User used code blocks
        /// <summary>
        /// Plain library blocks found while scanning code blocks that pass the PLSB test; added to
        /// the tree after all code blocks.
        /// </summary>
        private HashSet<IFPlainBlock> m_ExplicitlyCalledLibBlocksFormerlyKnownAsPLSB;

        /// <summary>
        /// Creates the set on first access, so callers never see null.
        /// </summary>
        private HashSet<IFBlock> AllExplicitlyCalledCodeBlocks
        {
            get
            {
                return m_AllExplicitlyCalledCodeBlocks ?? (m_AllExplicitlyCalledCodeBlocks = new HashSet<IFBlock>());
            }
        }

        private HashSet<IFPlainBlock> ExplicitlyCalledLibBlocksFormerlyKnownAsPLSB
        {
            get
            {
                return m_ExplicitlyCalledLibBlocksFormerlyKnownAsPLSB ?? (m_ExplicitlyCalledLibBlocksFormerlyKnownAsPLSB = new HashSet<IFPlainBlock>());
            }
        }

        public PlainSourceAnalyzer(
            ITreeBuilder treeBuilder,
            IFETreeCreator treeCreator,
            IPlainInstructionsListBuilder instructionsListBuilder,
            IFCpu fCpu,
            IPlainPropagationCalculator plainPropagationCalculator,
            IFunctionalSignatureSystemConcept plainFunctionalSignatureSystemConcept,
            ISystemCodeStructureTreeCreator systemCodeStructureTreeCreator,
            ILibraryKnowHowPlus libraryKnowHowPlus)
            : base(treeCreator, fCpu, systemCodeStructureTreeCreator)
        {
            if (treeBuilder == null)
            {
                throw new ArgumentNullException("treeBuilder");
            }
            if (treeCreator == null)
            {
                throw new ArgumentNullException("treeCreator");
            }
            if (instructionsListBuilder == null)
            {
                throw new ArgumentNullException("instructionsListBuilder");
            }
            if (plainPropagationCalculator == null)
            {
                throw new ArgumentNullException("plainPropagationCalculator");
            }
            if (plainFunctionalSignatureSystemConcept == null)
            {
                throw new ArgumentNullException("plainFunctionalSignatureSystemConcept");
            }
            if (libraryKnowHowPlus == null)
            {
                throw new ArgumentNullException("libraryKnowHowPlus");
            }

            m_TreeBuilder = treeBuilder;
            m_InstructionListBuilder = instructionsListBuilder;
            m_PlainPropagationCalculator = plainPropagationCalculator;
            m_PlainFunctionalSignatureSystemConcept = plainFunctionalSignatureSystemConcept;
            m_LibraryKnowHowPlus = libraryKnowHowPlus;
        }

        /// <summary>
        /// Order matters: the program is initialized first, then every runtime group is added, then
        /// Resolve runs once before the finished tree is requested. A failed request throws with
        /// the ProgramTreeIsInconsistent message rather than returning null.
        /// </summary>
        public IFProgramFETree AnalyzeAndTransformSource()
        {
            TreeCreator.InitializeFProgram(m_FCpu.FailsafeProgram);

            foreach (var rtg in m_FCpu.FailsafeProgram.Runtimegroups)
            {
                AnalyzeAndTransformRuntimegroup(rtg);
            }

            TreeCreator.Resolve();

            IFProgramFETree fProgramFeTree;
            if (!TreeCreator.GetFProgramFETree(out fProgramFeTree))
            {
                throw new FunctionalSignatureCalculationException(ProgramTreeIsInconsistent);
            }

            return fProgramFeTree;
        }

        /// <summary>
        /// Analyzes a runtime group based on the plain Source.
        /// 
        /// Code blocks in the program and ioModules are added to the tree of functional elements and the dictionaries are filled.
        /// </summary>
        /// <param name="rtg">Runtimegroup with plain source blocks from EngLdr</param>
        private void AnalyzeAndTransformRuntimegroup(IFRuntimegroup rtg)
        {
            // These sets are instance state reused for every runtime group; clearing them keeps
            // one group's blocks from filtering or leaking into the next.
            ImplicitlyCalledLibBlocks.Clear();
            AllExplicitlyCalledCodeBlocks.Clear();
            ExplicitlyCalledLibBlocksFormerlyKnownAsPLSB.Clear();

            TreeCreator.AddRuntimegroup(rtg);
            // Keyed by module id and shared by all code blocks of this group, so each block's used
            // modules are added to one collection.
            var usedFModules = new SortedKeyDictionary<string, IFModule>();

            var plainTree = m_TreeBuilder.GetPlainTree(rtg);
            IFInstanceDataBlock systemAckOpInstance;
            string systemAckOpInstanceName;
            // Leaves the instance null and the name empty unless the CPU allows safety mode to be
            // disabled and the frame logic has a system acknowledgement instance.
            TryGetSystemAckOpInstance(plainTree, out systemAckOpInstance, out systemAckOpInstanceName);

            // The plain tree must also implement IBlockReferenceResolver, otherwise this cast
            // throws InvalidCastException.
            var blockReferenceResolver = (IBlockReferenceResolver)plainTree;

            foreach (var plainBlockContent in plainTree.GetAllCodeBlocksAndSystemPlains())
            {
                AddCodeBlock(plainBlockContent, usedFModules, blockReferenceResolver);

                // If the acknowledgement instance's function block is itself one of the code
                // blocks (matched by name), it is cleared so it is not added again as a library
                // block below. The null test short-circuits, so Equals is only called when a name
                // was set.
                if (systemAckOpInstance != null && systemAckOpInstanceName.Equals(plainBlockContent.PlainName))
                {
                    systemAckOpInstance = null;
                    systemAckOpInstanceName = null;
                }
            }

            // Must run after all code blocks: the PLSB set is filled during AddCodeBlock. This
            // step also adds library blocks to AllExplicitlyCalledCodeBlocks and their sub-blocks
            // to ImplicitlyCalledLibBlocks, so it has to come before the implicit lists are
            // filtered.
            HandleSystemAckOpFormerlyKnownAsPLSBIfPossible(systemAckOpInstance);
            HandleExplicitlyCalledLibBlocksFormerlyKnownAsPLSB(blockReferenceResolver);

            HandleImplicitlyCalledLibBlocks();
            HandleImplicitlyCalledKHPBlocks();

            // Modules are added only when any exist, but the I/O wiring signature tree is built
            // even for an empty collection.
            if (usedFModules.Any())
            {
                TreeCreator.AddIoModules(usedFModules);
            }

            // The group's safety main caller is cast to an organisation block; any other type
            // throws.
            TreeCreator.AddIoWiringsSignatureTree(m_SystemCodeStructureTreeCreator, usedFModules, (IFOrganisationBlock)rtg.MainBlocks.SafetyMainCaller);
        }

        /// <summary>
        /// Queues the acknowledgement function block's extension only when all of these hold: the
        /// instance is set, its function block resolves, the block has an extension, and the
        /// extension is a plain library block. AddLibBlockFormerlyKnownAsPLSB then applies the PLSB
        /// test.
        /// </summary>
        private void HandleSystemAckOpFormerlyKnownAsPLSBIfPossible(IFInstanceDataBlock systemAckOpInstance)
        {
            IFFunctionBlock systemAckFb;
            if (systemAckOpInstance != null && systemAckOpInstance.TryGetFunctionBlock(out systemAckFb) && systemAckFb.HasBlockExtension)
            {
                var libraryBlock = systemAckFb.FBlockExtension as IFPlainLibraryBlock;
                if (libraryBlock != null)
                {
                    AddLibBlockFormerlyKnownAsPLSB(libraryBlock);
                }
            }
        }

        private void TryGetSystemAckOpInstance(IPlainTree plainTree, out IFInstanceDataBlock systemAckOpInstance, out string systemAckOpInstanceName)
        {
            systemAckOpInstance = null;
            systemAckOpInstanceName = string.Empty;

            var runtimegroup = plainTree.Runtimegroup;
            var cpu = runtimegroup.FCpu;

            if (cpu.HasFProgramSettings && cpu.FProgramSettings.SafetyModeCanBeDisabled)
            {
                var frameLogicBlocks = runtimegroup.FrameLogicBlocks;
                if (frameLogicBlocks.HasSystemAckOpInstance)
                {
                    systemAckOpInstance = frameLogicBlocks.SystemAckOpInstance;
                    systemAckOpInstanceName = systemAckOpInstance.FunctionBlock.BlockAbsoluteName;
                }
            }
        }

        /// <summary>
        /// Adds information of the code block to the tree and dictionaries. Also subFunction blocks are analyzed.
        /// </summary>
        /// <param name="plainBlockContent">Code block and its instructions</param>
        /// <param name="usedFModules">All used fModules in this runtime group</param>
        /// <param name="blockReferenceResolver">Resolver</param>
        private void AddCodeBlock(IPlainSourceBlockContent plainBlockContent, SortedKeyDictionary<string, IFModule> usedFModules, IBlockReferenceResolver blockReferenceResolver)
        {
            IFBlock fBlock;

            // Library blocks skip the protection check and are always analysed.
            if (!(plainBlockContent.FPlainSourceBlock is IFLibraryBlock))
            {

                // A protected and locked user block is only recorded as explicitly called. It gets
                // no instructions, no tree element, no module or data block scan and no PLSB scan.
                if (plainBlockContent.FPlainSourceBlock.FBlock.FBlockExtension.IsPlainCodeBlockUserKnowHowProtectedAndLocked)
                {
                    fBlock = plainBlockContent.FPlainSourceBlock.FBlock;
                    AllExplicitlyCalledCodeBlocks.Add(fBlock);
                    return;
                }
            }

            // Order matters: the tree element must exist before its propagation signature is set
            // and before modules and data blocks are read from it.
            var instructions = m_InstructionListBuilder.BuildInstructions(plainBlockContent);
            var codeBlockFe = TreeCreator.AddCodeBlock(plainBlockContent.FPlainSourceBlock, instructions);
            codeBlockFe.PropagationSystemSignature = m_PlainPropagationCalculator.Calculate(plainBlockContent);
            CheckForUsedIoModules(codeBlockFe, usedFModules);
            HandleReferencedDataBlocks(codeBlockFe);

            // Recorded so the implicit library and KHP lists can drop this block later.
            AllExplicitlyCalledCodeBlocks.Add(plainBlockContent.FPlainSourceBlock.FBlock);

            AddLibBlocksFormerlyKnownAsPLSB(plainBlockContent, blockReferenceResolver);
        }

        /// <summary>
        /// Follows only direct references and queues the called block of each contained library
        /// instruction when that block is a library block.
        /// </summary>
        private void AddCalledSubBlocksOfLibBlock(IFBlock block, IBlockReferenceResolver blockReferenceResolver)
        {
            var blockReferences = blockReferenceResolver.GetBlockReferencesFor(block, BlockReferenceType.Direct);

            foreach (var reference in blockReferences.AllContainedLibraryInstructions)
            {
                if (reference.CalledBlock is IFLibraryBlock)
                {
                    ImplicitlyCalledLibBlocks.Add(reference.CalledBlock.FBlock);
                }
            }
        }

        /// <summary>
        /// Scans the direct library instructions of the block and offers every derived plain block
        /// of each one as a PLSB candidate.
        /// </summary>
        private void AddLibBlocksFormerlyKnownAsPLSB(IPlainSourceBlockContent plainBlockContent, IBlockReferenceResolver blockReferenceResolver)
        {
            var blocks = blockReferenceResolver.GetBlockReferencesFor(plainBlockContent.FPlainSourceBlock.FBlock, BlockReferenceType.Direct);

            foreach (var lib in blocks.AllLibraryInstructions)
            {
                foreach (var derivedBlock in lib.DerivedFPlainBlocks)
                {
                    AddLibBlockFormerlyKnownAsPLSB(derivedBlock);
                }
            }
        }

        /// <summary>
        /// Both tests must pass; the set ignores a block that is offered twice.
        /// </summary>
        private void AddLibBlockFormerlyKnownAsPLSB(IFPlainBlock potentialLibBlockFormerlyKnownAsPLSB)
        {
            if (potentialLibBlockFormerlyKnownAsPLSB is IFPlainLibraryBlock && WasFormerlyPLSB(potentialLibBlockFormerlyKnownAsPLSB))
            {
                ExplicitlyCalledLibBlocksFormerlyKnownAsPLSB.Add(potentialLibBlockFormerlyKnownAsPLSB);
            }
        }

        /// <summary>
        /// Returns false when no library element info is found for the block.
        /// </summary>
        private bool WasFormerlyPLSB(IFPlainBlock block)
        {
            ILibElementInfo libElementInfo;
            return m_LibraryKnowHowPlus.TryGetLibElementInfo(block.FBlock, out libElementInfo, false) && libElementInfo.IsFPlainLibrarySourceBlock;
        }

        /// <summary>
        /// Adds all referenced data blocks in code blocks and local instanceDb in function blocks
        /// </summary>
        /// <param name="codeBlockFe">Functional element of the analyzed code block</param>
        private void HandleReferencedDataBlocks(ICodeBlockFunctionalElement codeBlockFe)
        {
            // First adds the block's own instance data blocks, then the data blocks named by its
            // interface references.
            HandleDirectInstanceDataBlocks(codeBlockFe.FBlock);

            if (codeBlockFe.HasInterfaceRefs)
            {
                foreach (var entry in codeBlockFe.InterfaceRefsEnumerable)
                {
                    var dbAccessor = entry as IDataBlockAccessor;
                    if (dbAccessor != null && dbAccessor.UsesDataBlock)
                    {
                        GetAndAddDataBlock(dbAccessor.DataBlockName);
                    }
                }
            }
        }

        private void HandleDirectInstanceDataBlocks(IFBlock fBlock)
        {
            var fb = fBlock as IFFunctionBlock;
            if (fb != null)
            {
                // Only instance data blocks marked UsedInFProgram are added.
                foreach (var entry in fb.InstanceDataBlocks)
                {
                    if (entry.UsedInFProgram)
                    {
                        TreeCreator.AddDataBlock(entry);
                    }
                }
            }
        }

        private void GetAndAddDataBlock(string dataBlockName)
        {
            // Names that do not resolve to a data block are skipped, as are data blocks that
            // access the system concept.
            var dataBlock = GetExistingBlockByName(dataBlockName) as IFDataBlock;
            if (dataBlock != null)
            {
                if (!m_PlainFunctionalSignatureSystemConcept.IsAccessToSystemConcept(dataBlock))
                {
                    TreeCreator.AddDataBlock(dataBlock);
                }
            }
        }

        /// <summary>
        /// Checks if the code block references a tip module (out/in) and adds it to the dictionary.
        /// </summary>
        /// <param name="codeBlockFe">Current code block element</param>
        /// <param name="usedFModules">Dictionary where to add the used tip modules</param>
        private void CheckForUsedIoModules(ICodeBlockFunctionalElement codeBlockFe, SortedKeyDictionary<string, IFModule> usedFModules)
        {
            // Elements that do not implement IIOModuleUsage, or report no module use, add nothing.
            var fModules = codeBlockFe as IIOModuleUsage;
            if (fModules != null && fModules.UsesFModule)
            {
                foreach (var entry in fModules.UsedFModules)
                {
                    // Each module is keyed by its ModuleId in the dictionary shared across the
                    // group.
                    usedFModules.Add(entry.ModuleInformation.ModuleId, entry);
                }
            }
        }

        private void HandleImplicitlyCalledLibBlocks()
        {
            // Implicitly called library blocks can also be called explicitly by the user
            foreach (var lib in ImplicitlyCalledLibBlocks.ToArray())
            {
                if (AllExplicitlyCalledCodeBlocks.Contains(lib))
                {
                    ImplicitlyCalledLibBlocks.Remove(lib);
                }
            }

            // Passes the filtered set, after all explicit blocks of the group have been recorded.
            TreeCreator.AddImplicitlyCalledLibBlocks(ImplicitlyCalledLibBlocks);
        }

        private void HandleImplicitlyCalledKHPBlocks()
        {
            // Implicitly called library blocks can also be called explicitly by the user
            foreach (var kHpBlock in ImplicitlyCalledKHPBlocks.ToArray())
            {
                // Same filter as for library blocks, applied to the KHP set against the same
                // explicit set.
                if (AllExplicitlyCalledCodeBlocks.Contains(kHpBlock))
                {
                    ImplicitlyCalledKHPBlocks.Remove(kHpBlock);
                }
            }

            TreeCreator.AddImplicitlyCalledKHPBlocks(ImplicitlyCalledKHPBlocks);
        }

        private void HandleExplicitlyCalledLibBlocksFormerlyKnownAsPLSB(IBlockReferenceResolver blockReferenceResolver)
        {
            // The Contains test skips PLSB library blocks already recorded explicitly, for example
            // ones that were analysed as code blocks. This keeps each block from being added
            // twice.
            foreach (var libFormerlyKnownAsPLSB in ExplicitlyCalledLibBlocksFormerlyKnownAsPLSB)
            {
                if (!AllExplicitlyCalledCodeBlocks.Contains(libFormerlyKnownAsPLSB.FBlock))
                {
                    // Assumes every set entry is also an IFLibraryBlock, otherwise the cast
                    // throws.
                    TreeCreator.AddLibBlock((IFLibraryBlock)libFormerlyKnownAsPLSB);
                    // Marked explicit right away, so the later filter removes this block from the
                    // implicit library list.
                    AllExplicitlyCalledCodeBlocks.Add(libFormerlyKnownAsPLSB.FBlock);
                    AddCalledSubBlocksOfLibBlock(libFormerlyKnownAsPLSB.FBlock, blockReferenceResolver);
                    // Hands the current implicit set to the tree creator after this block's
                    // sub-blocks are queued; the set is not yet filtered at this point.
                    TreeCreator.AddImplicitlyCalledLibBlocks(ImplicitlyCalledLibBlocks);
                }
            }
        }
    }
}
