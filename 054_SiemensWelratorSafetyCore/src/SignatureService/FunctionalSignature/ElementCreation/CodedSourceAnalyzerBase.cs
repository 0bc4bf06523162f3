/*
 * Turns the blocks of a coded source into functional elements of a tree built through TreeCreator,
 * as shared groundwork for analyzers that implement AnalyzeAndTransformSource. Each block goes
 * through AddCodeBlock: a locked, know-how-protected plain block is added from its call
 * references, and any other non-library block gets an instruction list and a propagation
 * signature. Both paths then record the F-modules and F-communications the element uses into three
 * dictionaries that keep growing across calls on the same instance. Referenced data blocks are
 * added last, with plain source DBs resolved to their coded data blocks.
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

    using Factories;

    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
    using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

    using Siemens.Welrator.Safety.Interface.Trees.Coded;

    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ProtectionSignature;
    using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;
    using IBlockFunctionalElement = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.IBlockFunctionalElement;
    using ICodeBlockFunctionalElement = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.ICodeBlockFunctionalElement;
    using IFProgramFETree = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.IFProgramFETree;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;

    internal abstract class CodedSourceAnalyzerBase : SourceAnalyzerBase, ISourceAnalyzer
    {
        /// <summary>
        /// List which is used for all IFCodedBlocks. It must contain the source blocks comment.
        /// Be aware that the instruction should not lost this comment.
        /// </summary>
        protected readonly ICodedInstructionsListBuilder m_InstructionListBuilder;

        /// <summary>
        /// Supplies the callables of each runtime group; its FCpu is also handed to the base
        /// constructor.
        /// </summary>
        protected readonly ICodedTree m_CodedTree;
        /// <summary>
        /// Gives every non-library code block its PropagationSystemSignature from that block's
        /// instruction block.
        /// </summary>
        private readonly ICodedPropagationCalculator m_CodedPropagationCalculator;
        /// <summary>
        /// Data blocks for which IsAccessToSystemConcept is true are never added to the tree by
        /// GetAndAddDataBlock.
        /// </summary>
        private readonly IFunctionalSignatureSystemConcept m_CodedFunctionalSignatureSystemConcept;

        /// <summary>
        /// Analyzes CodedSource and adds all read blocks to the created functional element tree.
        /// </summary>
        /// <returns>Created functional element tree for coded source.</returns>
        public abstract IFProgramFETree AnalyzeAndTransformSource();

        protected SortedKeyDictionary<string, IFModule> UsedIoModules
        {
            // The backing field is protected and already created at construction, so the null
            // check only matters if a derived class sets the field to null; the getter then starts
            // a new empty dictionary.
            get { return m_UsedIoModules  ?? (m_UsedIoModules = new SortedKeyDictionary<string, IFModule>()); }
        }

        protected SortedKeyDictionary<string, Tuple<IFRuntimegroup, IFCommunication>> UsedFCommunications
        {
            get { return m_UsedFCommunications  ?? (m_UsedFCommunications = new SortedKeyDictionary<string, Tuple<IFRuntimegroup, IFCommunication>>()); }
        }

        protected SortedKeyDictionary<string, Tuple<IFRuntimegroup, IFModule>> UsedFModules
        {
            get { return m_UsedFModules  ?? (m_UsedFModules = new SortedKeyDictionary<string, Tuple<IFRuntimegroup, IFModule>>()); }
        }

        /// <summary>
        /// The three dictionaries are filled by CheckForUsedIoModules and
        /// CheckForUsedFCommunications; UsedIoModules and UsedFModules share the module ID as key,
        /// and UsedFModules also keeps the runtime group.
        /// </summary>
        protected SortedKeyDictionary<string, IFModule> m_UsedIoModules = new SortedKeyDictionary<string, IFModule>();
        protected SortedKeyDictionary<string, Tuple<IFRuntimegroup, IFCommunication>> m_UsedFCommunications = new SortedKeyDictionary<string, Tuple<IFRuntimegroup, IFCommunication>>();
        protected SortedKeyDictionary<string, Tuple<IFRuntimegroup, IFModule>> m_UsedFModules = new SortedKeyDictionary<string, Tuple<IFRuntimegroup, IFModule>>();

        protected CodedSourceAnalyzerBase(IFunctionalSignatureBlFactory functionalSignatureBlFactory, IFETreeCreator treeCreator, ICodedInstructionsListBuilder instructionListBuilder, ICodedTree codedTree, ICodedPropagationCalculator codedPropagationCalculator, IFunctionalSignatureSystemConcept codedFunctionalSignatureSystemConcept, ISystemCodeStructureTreeCreator systemCodeStructureTreeCreator, IEnumerable<Extension.IFunctionalSignatureExtensionPlugin> functionalSignatureExtensionPlugins)
            : base(functionalSignatureBlFactory, treeCreator, codedTree?.FCpu, systemCodeStructureTreeCreator, functionalSignatureExtensionPlugins)
        {
            if (instructionListBuilder == null)
            {
                throw new ArgumentNullException("instructionListBuilder");
            }

            if (codedTree == null)
            {
                throw new ArgumentNullException("codedTree");
            }

            if (codedPropagationCalculator == null)
            {
                throw new ArgumentNullException("codedPropagationCalculator");
            }

            if (codedFunctionalSignatureSystemConcept == null)
            {
                throw new ArgumentNullException("codedFunctionalSignatureSystemConcept");
            }

            m_InstructionListBuilder = instructionListBuilder;
            m_CodedTree = codedTree;
            m_CodedPropagationCalculator = codedPropagationCalculator;
            m_CodedFunctionalSignatureSystemConcept = codedFunctionalSignatureSystemConcept;
        }

        protected void AddRuntimeGroup(IFRuntimegroup runtimegroup)
        {
            TreeCreator.AddRuntimegroup(runtimegroup);
        }

        protected void AddCodeBlock(IFSourceBlock sourceBlock, IInstructionBlock instructionBlock, IFRuntimegroup fRuntimegroup)
        {
            // A locked, know-how-protected plain block yields no instructions, so its element is
            // built from the blocks it calls, and no propagation signature is calculated.
            if (sourceBlock.IsPlainCodeBlockUserKnowHowProtectedAndLocked)
            {
                var fBlockReferences = sourceBlock.FBlock.UsedReferences(BlockReferenceType.Call, false);
                // Takes the referenced data blocks used in the F-program whose extension is an
                // IDriverInstance and maps each to the module of its cover driver concept
                // instance; Distinct keeps a module once when several driver instances point to
                // it, and the cast throws InvalidCastException if that instance is not an
                // IDriverConceptInstance<ICoverModule>.
                var ioModules = (from t in (from t in GetUsedInFProgramDataBlocks(fBlockReferences) select t.FBlockExtension).OfType<IDriverInstance>() select ((IDriverConceptInstance<ICoverModule>)t.GetDriverConceptInstance<IDriverCoverInstance>()).Module.Module).Distinct();
                // Same filtering for communication cover instances, giving each F-communication
                // once.
                var communications = (from t in (from t in GetUsedInFProgramDataBlocks(fBlockReferences) select t.FBlockExtension).OfType<ICommunicationCoverInstance>() select t.FCommunication).Distinct();
                var functionalElement = (IBlockFunctionalElement)TreeCreator.AddUserKnowHowProtectedBlock(sourceBlock.FBlock, ioModules, communications);
                CheckForUsedIoModules(functionalElement, fRuntimegroup);
                CheckForUsedFCommunications(functionalElement, fRuntimegroup);

                // The element's FBlock is expected to be a code block; the return skips the
                // instruction path below.
                var codeBlock = (IFCodeBlock)functionalElement.FBlock;
                AddReferencedDataBlocksForUserKnowHowProtectedBlocks(codeBlock, fBlockReferences);
                return;
            }

            ICodeBlockFunctionalElement addedFunctionalElement;
            // The added element is not needed by this overload, so the out value is discarded.
            AddCodeBlock(sourceBlock, instructionBlock, fRuntimegroup, out addedFunctionalElement);
        }

        /// <summary>
        /// A library block is only registered as a library block: the out value is null and no
        /// modules, communications or data blocks are recorded for it, so overriding or calling
        /// code must allow for a null element.
        /// </summary>
        protected virtual void AddCodeBlock(IFBlockExtension sourceBlock, IInstructionBlock instructionBlock, IFRuntimegroup fRuntimegroup, out ICodeBlockFunctionalElement addedFunctionalElement)
        {
            var libBlock = sourceBlock as IFLibraryBlock;
            if (libBlock != null)
            {
                TreeCreator.AddLibBlock(libBlock);
                addedFunctionalElement = null;
                return;
            }

            // The instruction list built here is where the comment of the source block must
            // survive (see m_InstructionListBuilder).
            var functionalElement = TreeCreator.AddCodeBlock(sourceBlock, m_InstructionListBuilder.BuildInstructions(instructionBlock));
            functionalElement.PropagationSystemSignature = m_CodedPropagationCalculator.Calculate(instructionBlock);

            CheckForUsedIoModules(functionalElement, fRuntimegroup);
            CheckForUsedFCommunications(functionalElement, fRuntimegroup);
            // Runs after the element exists because the interface references read from it decide
            // which data blocks are added.
            HandleReferencedDataBlocks(functionalElement);
            addedFunctionalElement = functionalElement;
        }

        protected virtual IEnumerable<IInstructionBlock> GetAllUsedInstructionBlocksOfRuntimeGroup(IFRuntimegroup runtimegroup)
        {
            IList<IInstructionBlock> instructionBlocks = new List<IInstructionBlock>();
            // Only callables used in the F-program and actually called start the search; their
            // callees are then taken without this filter.
            GetAllUsedInstructionBlocks(m_CodedTree.GetAllCallablesOf(runtimegroup).Where(t => t.UsedInFProgram && t.IsCalled), instructionBlocks);

            // A block reached from several callables is in the list once per path, so Distinct
            // returns it once (by the equality of IInstructionBlock).
            return instructionBlocks.Distinct();
        }

        /// <summary>
        /// First adds the function block's own instance DBs, then every data block named by an
        /// interface reference that uses one.
        /// </summary>
        private void HandleReferencedDataBlocks(ICodeBlockFunctionalElement codeBlockFe)
        {
            HandleDirectInstanceDataBlocks(codeBlockFe.FBlock);

            if (codeBlockFe.HasInterfaceRefs)
            {
                foreach (var interfaceRef in codeBlockFe.InterfaceRefsEnumerable)
                {
                    var dataBlockAccessor = interfaceRef as IDataBlockAccessor;
                    if (dataBlockAccessor != null && dataBlockAccessor.UsesDataBlock)
                    {
                        GetAndAddDataBlock(dataBlockAccessor.DataBlockName);
                    }
                }
            }
        }

        private void HandleDirectInstanceDataBlocks(IFBlock fBlock)
        {
            // Instance DBs are taken only when the coded function block's plain counterpart is
            // itself a function block (see PlainIsFb), and only those used in the F-program.
            var functionBlock = fBlock as IFFunctionBlock;
            if (functionBlock != null && PlainIsFb(functionBlock))
            {
                foreach (var instanceDataBlock in (functionBlock).InstanceDataBlocks)
                {
                    if (instanceDataBlock.UsedInFProgram)
                    {
                        AddInstanceDataBlock(instanceDataBlock);
                    }
                }
            }
        }

        private void GetAndAddDataBlock(string dataBlockName)
        {
            // An unknown name or a non-data block gives nothing to add, so the name is silently
            // skipped.
            var existingBlock = this.GetExistingBlockByName(dataBlockName);

            var dataBlock = existingBlock as IFDataBlock;
            if (dataBlock != null && !m_CodedFunctionalSignatureSystemConcept.IsAccessToSystemConcept(dataBlock))
            {
                // The shared and instance checks run one after the other, so a block matching
                // neither type is looked up but not added.
                if (dataBlock is IFSharedDataBlock
                    || dataBlock is IFUdtFDataBlock)
                {
                    AddSharedDataBlock(dataBlock);
                }

                var instanceDataBlock = dataBlock as IFInstanceDataBlock;
                if (instanceDataBlock != null)
                {
                    AddInstanceDataBlock(instanceDataBlock);
                }
            }
        }

        private void AddInstanceDataBlock(IFInstanceDataBlock dataBlock)
        {
            // A plain source instance DB is replaced by the data block of its coded block; if it
            // has no coded block, nothing is added.
            if (dataBlock.FBlockExtension is IFPlainSourceInstanceDb)
            {
                var sourceDb = dataBlock.GetFBlockExtension<IFPlainSourceInstanceDb>();
                if (sourceDb.HasCodedBlock)
                {
                    TreeCreator.AddDataBlock(sourceDb.CodedBlock.DataBlock);
                }
            }
            else
            {
                TreeCreator.AddDataBlock(dataBlock);
            }
        }

        private void AddSharedDataBlock(IFDataBlock dataBlock)
        {
            // Same replacement as for instance DBs: a plain source DB adds its coded block's data
            // block, or nothing when it has none.
            if (dataBlock.FBlockExtension is IFPlainSourceDb)
            {
                var sourceDb = dataBlock.GetFBlockExtension<IFPlainSourceDb>();
                if (sourceDb.HasCodedBlock)
                {
                    TreeCreator.AddDataBlock(sourceDb.CodedBlock.DataBlock);
                }
            }
            else
            {
                TreeCreator.AddDataBlock(dataBlock);
            }
        }

        private void CheckForUsedIoModules(IBlockFunctionalElement codeBlockFe, IFRuntimegroup fRuntimegroup)
        {
            var ioModuleUsage = codeBlockFe as IIOModuleUsage;
            // Only elements that implement IIOModuleUsage and report UsesFModule contribute
            // modules.
            if (ioModuleUsage != null && ioModuleUsage.UsesFModule)
            {
                foreach (var fModule in ioModuleUsage.UsedFModules)
                {
                    // Keyed by module ID; SortedKeyDictionary.Add keeps the first entry of an
                    // F-module already recorded by an earlier code block or runtime group.
                    UsedIoModules.Add(fModule.ModuleInformation.ModuleId, fModule);
                    // The runtime group stored next to the module is the one passed in for the
                    // code block that uses it.
                    UsedFModules.Add(fModule.ModuleInformation.ModuleId, new Tuple<IFRuntimegroup, IFModule>(fRuntimegroup, fModule));
                }
            }
        }

        private void CheckForUsedFCommunications(IBlockFunctionalElement codeBlockFe, IFRuntimegroup runtimegroup)
        {
            var communicationUsage = codeBlockFe as ICommunicationUsage;
            if (communicationUsage != null && communicationUsage.UsesCommunications)
            {
                // Each item is an IFCommunication; its CommunicationName is the key, so two usages
                // of one name share a key.
                foreach (var communicationName in communicationUsage.UsedFCommunications)
                {
                    UsedFCommunications.Add(communicationName.CommunicationName, new Tuple<IFRuntimegroup, IFCommunication>(runtimegroup, communicationName));
                }
            }
        }

        private void GetAllUsedInstructionBlocks(IEnumerable<ICallable> callablesAssignedToRuntimeGroup, IList<IInstructionBlock> instructionBlocks)
        {
            foreach (var callable in callablesAssignedToRuntimeGroup)
            {
                // Callables without a code block are skipped, and their callees are not searched
                // either.
                if (callable.HasCodeBlock)
                {
                    instructionBlocks.Add(callable.CodeBlock);
                    AddCalledBlocks(callable, instructionBlocks);
                }
            }
        }

        private void AddCalledBlocks(ICallable callable, IList<IInstructionBlock> instructionBlocks)
        {
            // ToList takes the deep call references once; only references that resolve to a
            // callable are kept, and their code blocks are added without checking HasCodeBlock.
            var calledCallables = callable.CallContext.CallReferencesDeep.Where(t => t.HasCallable).Select(x => x.Callable).ToList();
            foreach (var calledCallable in calledCallables)
            {
                instructionBlocks.Add(calledCallable.CodeBlock);
            }
        }

        private void AddReferencedDataBlocksForUserKnowHowProtectedBlocks(IFCodeBlock codeBlock, IFBlockReferences fBlockReferences)
        {
            // Passes PlainIsFb as the rule that decides which function blocks count as FBs in the
            // base overload.
            AddReferencedDataBlocksForUserKnowHowProtectedBlocks(codeBlock, fBlockReferences, PlainIsFb);
        }

        private bool PlainIsFb(IFFunctionBlock functionBlock)
        {
            // Returns true only when the coded system block extension has a plain block and that
            // plain block is a function block.
            var codedSystemBlock = functionBlock.GetFBlockExtension<IFCodedSystemBlock>();
            return codedSystemBlock.HasPlainBlock && codedSystemBlock.PlainBlock.FBlock is IFFunctionBlock;
        }
    }
}
