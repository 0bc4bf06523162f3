/*
 * Looks up blocks of a fail-safe CPU's program: standard FB, FC and OB blocks that safety code may
 * call, candidate main safety blocks, fail-safe blocks of one type, instance data blocks of a
 * function block, and communication data blocks for a runtime group. Each lookup walks the CPU's
 * program block folder, filters by block type, language, interface, origin and know-how
 * protection, and returns the matches keyed by block name, so two blocks with the same name make
 * Dictionary.Add throw. Whether a fail-safe block may be chosen depends on which runtime group, if
 * any, already names it as its main safety block. Apart from the two injected services the class
 * keeps no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame.NameService;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;

using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
namespace Siemens.Welrator.Safety.Core
{
    [DlcServiceId("Siemens.Welrator.Safety.Core.BlocksFinder")]
    internal class BlocksFinder : IBlocksFinder
    {
        /// <summary>
        /// Used only by IsBlockNameUnique.
        /// </summary>
        private readonly IBlockService m_BlockService;

        /// <summary>
        /// Used only by GetInstanceName, which creates one specific service instance per call and
        /// unregisters it right away.
        /// </summary>
        private readonly IMDDServiceFactory m_MDDServiceFactory;

        /// <summary>
        /// Stores both services as given; neither is checked for null here, so a null service only
        /// fails when the method that uses it runs.
        /// </summary>
        internal BlocksFinder(IBlockService blockService, IMDDServiceFactory mddServiceFactory)
        {
            m_BlockService = blockService;
            m_MDDServiceFactory = mddServiceFactory;
        }

        public string GetInstanceName(IFCpu cpu, string obSubtype)
        {
            if (cpu == null)
                throw new ArgumentNullException("cpu");

            if (obSubtype == null)
                throw new ArgumentNullException("obSubtype");

            int instanceId;
            // The instance id comes back through the out parameter and is needed to unregister the
            // instance on the next line; OBTypes is read before that happens.
            IMDDServiceOBTypes obTypes = m_MDDServiceFactory.CreateSpecificMDDServiceInstance(cpu.ExtractEncapsulatedCoreObject(), out instanceId).OBTypes;
            m_MDDServiceFactory.UnRegisterSpecificMDDServiceInstance(instanceId);

            if (obTypes == null)
                return null;

            string obType = null;
            // Only the text after the first dot is used as the OB type key, and only when the dot
            // is not the first character. For example, "A.B" looks up "B". With no dot, or a
            // leading dot, obType stays null.
            int separator = obSubtype.IndexOf('.');
            if (separator > 0)
                obType = obSubtype.Substring(separator + 1);

            // A type that is not found gives null through the null-conditional operator instead of
            // throwing.
            return obTypes[obType]?.InstanceName;
        }

        /// <summary>
        /// For a non-classic CPU all three partial dictionaries are empty, so the result is empty.
        /// The keys cannot clash between the three lists, because each is filtered from the same
        /// name-keyed candidate set.
        /// </summary>
        public Dictionary<string, IStandardBlock> FindAllValidStandardBlocks(IFCpu cpu)
        {
            var blockDictionaryList = new List<Dictionary<string, IStandardBlock>>();

            // Each call rebuilds the full candidate set through FindValidStandardBlksForSafetyCall
            // and then keeps one block class.
            blockDictionaryList.Add(FindStandardBlocksByType(cpu, BlockClass.FB));
            blockDictionaryList.Add(FindStandardBlocksByType(cpu, BlockClass.FC));
            blockDictionaryList.Add(FindStandardBlocksByType(cpu, BlockClass.OB));

            Dictionary<string, IStandardBlock> standardBlockDictionary = new Dictionary<string, IStandardBlock>();
            foreach (Dictionary<string, IStandardBlock> dict in blockDictionaryList)
            {
                foreach (var blockCandidate in dict)
                {
                    // Blocks whose language is DB or UDT are dropped even when their block class
                    // is FB, FC or OB.
                    if(blockCandidate.Value.Language != ProgrammingLanguage.DB && blockCandidate.Value.Language != ProgrammingLanguage.UDT)
                    {
                        standardBlockDictionary.Add(blockCandidate.Key, blockCandidate.Value);
                    }
                }
            }
            return standardBlockDictionary;
        }

        /// <summary>
        /// Accepts only FB, FC and OB; any other BlockClass value ends in the
        /// InvalidOperationException below.
        /// </summary>
        public Dictionary<string, IStandardBlock> FindStandardBlocksByType(IFCpu cpu, BlockClass blockType)
        {
            switch (blockType)
            {
                case BlockClass.FB:
                    return GetStandardBlocksWithType(BlockClass.FB, cpu);
                case BlockClass.FC:
                    return GetStandardBlocksWithType(BlockClass.FC, cpu);
                case BlockClass.OB:
                    return GetStandardBlocksWithType(BlockClass.OB, cpu);
            }

            throw new InvalidOperationException("There is no method which matches the given block type.");
        }

        /// <summary>
        /// A null cpu gives an empty dictionary instead of an exception, unlike most public methods
        /// here.
        /// </summary>
        public Dictionary<string, IFBlock> FindAllValidMainSafetyBlocks(IFCpu cpu, IFRuntimegroup activeRuntimegroup)
        {
            var backlist = new Dictionary<string, IFBlock>();

            if (null != cpu)
            {
                foreach (IOfflineBlockBase dlcblock in cpu.ProgamBlockFolder.BlocksDeep)
                {
                    if (dlcblock is IFBlock)
                    {
                        IFBlock block = dlcblock as IFBlock;
                        // Candidates must be user blocks of type FB or FC, use BRIVOBEX, LAD, FBD or
                        // their F variants, have an empty interface, and be either unassigned or
                        // already the main safety block of the active runtime group.
                        if (BlockIsDescendantOfProgramBlocksFolder(block) &&
                            BlockIsMainsafetyCompatible(block) &&
                            BlockIsSelectableMainsafety(block, activeRuntimegroup))
                        {
                            string blockName = block.Name;
                            // Keyed by block name; a second block with the same name would make
                            // Add throw ArgumentException.
                            backlist.Add(blockName, block);
                        }
                    }
                }
            }

            return backlist;
        }

        /// <summary>
        /// Unlike FindAllValidMainSafetyBlocks, this checks neither language nor interface. It only
        /// excludes system library blocks, matches the block class and applies the runtime group
        /// selection rule. A null cpu yields no blocks, because the private iterator skips the
        /// folder walk.
        /// </summary>
        public Dictionary<string, IFBlock> FindFailsafeBlocksByType(IFCpu cpu, BlockClass blockType, IFRuntimegroup activeRuntimegroup)
        {
            var blockDictionary = new Dictionary<string, IFBlock>();

            foreach (IFBlock block in FindFailsafeBlocksByType(cpu, blockType))
            {
                if (BlockIsSelectableMainsafety(block, activeRuntimegroup))
                {
                    string blockName = block.Name;
                    blockDictionary.Add(blockName, block);
                }
            }

            return blockDictionary;
        }

        /// <summary>
        /// Returns every instance data block of the function block, keyed by BlockName, except the
        /// main safety instance data block of the given runtime group. When
        /// excludeRtgInstanceDataBlock is null nothing is excluded.
        /// </summary>
        public Dictionary<string, IFBlock> FindValidIDBBlocks(IFFunctionBlock functionBlock, IFRuntimegroup excludeRtgInstanceDataBlock)
        {
            if (functionBlock == null)
                throw new ArgumentNullException("functionBlock");

            var blocks = new Dictionary<string, IFBlock>();

            IEnumerable<IFInstanceDataBlock> idbCollection = functionBlock.InstanceDataBlocks;
            if (null != idbCollection && idbCollection.Any())
            {
                // Each element is cast to IFBlock, so an instance data block that does not
                // implement IFBlock throws InvalidCastException. Duplicate block names make Add
                // throw.
                idbCollection.ForEach(t => blocks.Add(t.BlockName, (IFBlock)t));

                IFInstanceDataBlock mainSafetyIdb;
                if (excludeRtgInstanceDataBlock != null &&
                    excludeRtgInstanceDataBlock.MainBlocks.TryGetMainSafetyIDBBlock(out mainSafetyIdb))
                {
                    // Rebuilds the dictionary without the entry whose value equals the excluded
                    // block. At most that one entry is removed, because the dictionary keys are
                    // unique names.
                    blocks = blocks.Where(t => !t.Value.Equals(mainSafetyIdb)).ToDictionary(t => t.Key, t => t.Value);
                }
            }

            return blocks;
        }

        public IFBlock GetMainSafety(IFCpu cpu, IFRuntimegroup runtimegroup)
        {
            if (cpu == null)
                throw new ArgumentNullException("cpu");

            if (runtimegroup == null)
                throw new ArgumentNullException("runtimegroup");

            // Returns null when the CPU is not valid, even if the runtime group has a main safety
            // block.
            if (cpu.IsValid && runtimegroup.MainBlocks.HasMainSafetyBlock)
            {
                return runtimegroup.MainBlocks.MainSafetyBlock;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Keeps shared data blocks whose origin is Ensemble. Those whose extension is not an
        /// IFPlainRtgComDB are kept unconditionally. Plain runtime group communication blocks are
        /// kept only when they are linked to the active runtime group.
        /// </summary>
        public IList<IFSharedDataBlock> FindAllValidCommunicationBlocks(IFCpu cpu, IFRuntimegroup activeRuntimegroup)
        {
            if (cpu == null)
                throw new ArgumentNullException("cpu");

            if (activeRuntimegroup == null)
                throw new ArgumentNullException("activeRuntimegroup");

            List<IFSharedDataBlock> comDBs = new List<IFSharedDataBlock>();

            foreach (IOfflineBlockBase block in cpu.ProgamBlockFolder.BlocksDeep)
            {
                var comDB = block as IFSharedDataBlock;
                if (comDB == null ||
                    comDB.FBlockExtension.Origin != BlockOrigin.Ensemble)
                {
                    continue;
                }

                var plainComDB = comDB.FBlockExtension as IFPlainRtgComDB;
                if (plainComDB == null)
                {
                    comDBs.Add(comDB);
                    continue;
                }

                if (plainComDB.HasRuntimegroupCommunication &&
                    plainComDB.RuntimegroupCommunication.Runtimegroup.RuntimegroupID == activeRuntimegroup.RuntimegroupID)
                {
                    comDBs.Add(comDB);
                }
            }

            return comDBs;
        }

        /// <summary>
        /// Reports whether a valid FB or FC is already the main safety block of some runtime group
        /// in its CPU's fail-safe program, and outputs the first such group. Null, invalid or other
        /// block classes return false with a null group.
        /// </summary>
        private bool TryGetMainsafetyEvidence(IFBlock block, out IFRuntimegroup runtimegroup)
        {
            runtimegroup = null;
            if (null == block)
                return false;

            if (!block.IsValid)
                return false;

            if (block.BlockType == BlockClass.FB || block.BlockType == BlockClass.FC)
            {
                runtimegroup = block.FCpu.FailsafeProgram.Runtimegroups
                    .FirstOrDefault(x => x.MainBlocks.HasMainSafetyBlock && x.MainBlocks.MainSafetyBlock.Equals(block));
                return (null != runtimegroup);
            }

            return false;
        }

        /// <summary>
        /// Narrows the shared candidate set to one block class and to values that implement
        /// IStandardBlock, keeping the candidate's name key.
        /// </summary>
        private Dictionary<string, IStandardBlock> GetStandardBlocksWithType(BlockClass blockType, IFCpu cpu)
        {
            Dictionary<string, IOfflineBlockBase> candidates = FindValidStandardBlksForSafetyCall(cpu);
            Dictionary<string, IStandardBlock> blocks = new Dictionary<string, IStandardBlock>();

            foreach (KeyValuePair<string, IOfflineBlockBase> entry in candidates)
            {
                if (entry.Value.BlockType == blockType && entry.Value is IStandardBlock)
                {
                    blocks.Add(entry.Key, (IStandardBlock)entry.Value);
                }
            }

            return blocks;
        }

        /// <summary>
        /// Only classic CPUs produce candidates. Any other CPU returns an empty dictionary, so
        /// every standard block query is empty for it.
        /// </summary>
        private Dictionary<string, IOfflineBlockBase> FindValidStandardBlksForSafetyCall(IFCpu cpu)
        {
            Dictionary<string, IOfflineBlockBase> offlineBlocks = new Dictionary<string, IOfflineBlockBase>();

            if (cpu.TypeInformation.IsClassic)
            {
                IEnumerable<IStandardBlock> blocks = cpu.ProgamBlockFolder.StandardBlocksDeep;
                foreach (IStandardBlock block in blocks)
                {
                    bool isValidBlock = false;

                    var blockEncapsulation = block.ExtractEncapsulatedBlock<IBlock>();
                    // Blocks that cannot be unwrapped, or whose inner block is know-how protected,
                    // are never candidates.
                    if (blockEncapsulation != null &&
                        !blockEncapsulation.IsKnowHowProtected)
                    {
                        if (block.BlockType == BlockClass.FB ||
                            block.BlockType == BlockClass.FC)
                        {
                            isValidBlock = true;
                        }
                        else if (block.BlockType == BlockClass.OB &&
                            (block.BlockNumber == 1 ||
                             block.BlockNumber / 10 == 3))
                        {
                            isValidBlock = true;
                        }
                    }

                    if(isValidBlock)
                    { 
                        // Keyed by name, so two standard blocks with the same name make Add throw.
                        offlineBlocks.Add(block.Name, block);
                    }
                }
            }

            return offlineBlocks;
        }

        /// <summary>
        /// A lazy iterator: the folder is enumerated only while the caller consumes results, and a
        /// null cpu yields nothing.
        /// </summary>
        private IEnumerable<IFBlock> FindFailsafeBlocksByType(IFCpu cpu, BlockClass blockType)
        {
            if (cpu != null)
            {
                System.Collections.Generic.IEnumerable<IOfflineBlockBase> offlineBlocks = cpu.ProgamBlockFolder.BlocksDeep;
                foreach (IOfflineBlockBase block in offlineBlocks)
                {
                    IFBlock fBlock = block as IFBlock;
                    if (null == fBlock) continue;
                    if (BlockIsDescendantOfProgramBlocksFolder(fBlock) &&
                        fBlock.BlockType == blockType)
                    {
                        yield return fBlock;
                    }
                }
            }
        }

        private bool BlockHasCompatibleLanguage(IOfflineBlockBase block)
        {
            if (null == block)
                return false;

            var blockLanguage = block.Language;

            // Exactly five languages are accepted; every other language, including any other F
            // variant, returns false.
            if (blockLanguage == ProgrammingLanguage.BRIVOBEX ||
                blockLanguage == ProgrammingLanguage.LAD ||
                blockLanguage == ProgrammingLanguage.FBD ||
                blockLanguage == ProgrammingLanguage.LAD_F ||
                blockLanguage == ProgrammingLanguage.FBD_F)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only the Inputs and Outputs sections are checked. The block qualifies when neither
        /// section has children, whether or not it exists; other interface sections do not matter.
        /// A missing interface returns false.
        /// </summary>
        private bool BlockHasMainsafetyCompatibleInterface(IOfflineBlockBase block)
        {
            if (null == block)
                return false;

            var blockInterface = block.BlockInterface;
            if (null == blockInterface)
                return false;

            var isNotALaddering = blockInterface.HasInputs && blockInterface.Inputs.Children.Any();
            var isNotAnExecution = blockInterface.HasOutputs && blockInterface.Outputs.Children.Any();

            if (!isNotALaddering &&
                !isNotAnExecution)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only FB and FC can be main safety blocks; an OB or DB returns false.
        /// </summary>
        private bool BlockHasMainsafetyCompatibleType(IFBlock fBlock)
        {
            if (null == fBlock)
                return false;

            if (fBlock.BlockType == BlockClass.FB ||
                fBlock.BlockType == BlockClass.FC)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// All three checks must pass; each of them also returns false for a null block.
        /// </summary>
        private bool BlockIsMainsafetyCompatible(IFBlock fBlock)
        {
            if (BlockHasMainsafetyCompatibleType(fBlock) &&
                BlockHasCompatibleLanguage(fBlock) &&
                BlockHasMainsafetyCompatibleInterface(fBlock))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Decision rule: a block not assigned to any runtime group is selectable, and a block
        /// already assigned is selectable only when its group has the same ID as
        /// activeRuntimegroup. On classic CPUs, know-how protected locked library instances are
        /// rejected first. block must be non-null, because block.FCpu is read directly.
        /// </summary>
        private bool BlockIsSelectableMainsafety(IFBlock block, IFRuntimegroup activeRuntimegroup)
        {
            IFRuntimegroup runtimegroup;
            bool hasMainsafetyEvidence = TryGetMainsafetyEvidence(block, out runtimegroup);

            if (block.FCpu.TypeInformation.IsClassic)
            {
                if (IsKnowHowProtectedLibraryType(block))
                    return false;
            }

            bool isSelectableMainsafety = false;
            if (hasMainsafetyEvidence)
            {
                // in context of Rtg blocks
                if (activeRuntimegroup != null && activeRuntimegroup.RuntimegroupID == runtimegroup.RuntimegroupID)
                {
                    isSelectableMainsafety = true;
                }
            }
            else
            {
                isSelectableMainsafety = true;
            }

            return isSelectableMainsafety;
        }

        private bool IsKnowHowProtectedLibraryType(IFBlock block)
        {
            if (block == null)
                throw new ArgumentNullException("block");

            // The && short-circuit means the encapsulated block is only unwrapped for know-how
            // protected blocks.
            return block.IsKnowHowProtected &&
                   block.ExtractEncapsulatedBlock<IBlock>().IsLockedInstanceOfLibraryUserType;
        }

        private bool BlockIsDescendantOfProgramBlocksFolder(IFBlock fBlock)
        {
            // The name aside, this only checks that the block is non-null and does not come from
            // the system library; folder membership is not checked.
            return (null != fBlock && !fBlock.OriginateFromSystemLibrary);
        }
    
        public Boolean IsBlockNameUnique(IFCpu fCpu, string blockName, BlockClass blockType, TRefBehaviour trefBehavior)
        {
            if(fCpu == null)
            {
                throw new ArgumentNullException("fCpu");
            }
            // The BlockClass value is cast straight to ExtendedBlockType, so the two enums must
            // share underlying values for the same block classes.
            return m_BlockService.IsNameUnique(fCpu.ExtractEncapsulatedCoreObject(), blockName, (ExtendedBlockType)blockType, trefBehavior);
        }

        /// <summary>
        /// Tries the template's standard name first, then asks for variant names until the block
        /// service reports one as unique. The loop ends only when the template yields such a name,
        /// and a null cpu throws ArgumentNullException from IsBlockNameUnique.
        /// </summary>
        public string FindUniqueBlockName(BlockNameTemplate template, IFCpu cpu, BlockClass blockType, TRefBehaviour tRefBehavior)
        {
            if(template == null)
            {
                throw new ArgumentNullException("template");
            }
            string nameCandidate = template.GetStandardName();
            while (!IsBlockNameUnique(cpu, nameCandidate, blockType, tRefBehavior))
            {
                nameCandidate = template.GetVariantName();    
            }
            return nameCandidate;
        }
    }
}
