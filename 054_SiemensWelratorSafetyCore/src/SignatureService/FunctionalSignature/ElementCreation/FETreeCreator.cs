namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
    using Siemens.Welrator.Safety.Interface.Common.Idents;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
    using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
    using Siemens.Welrator.Safety.Interface.FOM.Supplements.F_Cover;
    using Siemens.Welrator.Safety.Interface.TreeBuilder;

    /// <summary>
    /// Implements creation of elements and associations of the functional signature tree.<br/>
    /// </summary>
    /// <remarks>
    /// <b>Aware: </b>Cannot be used multithreaded.
    /// </remarks>
    internal class FETreeCreator : IFETreeCreator
    {
        /// <summary>
        /// The creator is a state machine: Uninitialized, then FProgramInitialized by
        /// InitializeFProgram, then RuntimegroupAdded and FobAdded for each runtimegroup, and
        /// finally Resolved. Every public add method checks the state before it touches the tree.
        /// </summary>
        private readonly IFunctionalSignatureBlFactory m_FunctionalSignatureBlFactory;
        private readonly IDependencyResolution m_DependencyResolution;
        private readonly IBlockParser m_BlockParser;
        /// <summary>
        /// Stays null until InitializeFProgram runs. GetFProgramFETree can therefore hand out null,
        /// or a tree that is only partly built, whenever it returns false.
        /// </summary>
        private IFProgramFETree m_FProgramFETree;
        /// <summary>
        /// Points at the runtimegroup added most recently. Communications, modules and runtimegroup
        /// system blocks are always attached here, so they have to be added before the next
        /// runtimegroup begins.
        /// </summary>
        private IRuntimegroupFETree m_CurrentRuntimegroupFETree;
        private CreationState m_InternalState;

        /// <summary>
        /// Gets the current fob functional element of the runtimegroup.
        /// </summary>
        protected IFobFunctionalElement CurrentFob { get; private set; }

        /// <summary>
        /// Gets the functional element factory.
        /// </summary>
        protected IFunctionalElementFactory FunctionalElementFactory { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FETreeCreator"/> class.
        /// </summary>
        /// <param name="functionalSignatureBlFactory">Holds the bl factory.</param>
        /// <param name="feFactory">The functional element factory.</param>
        /// <param name="dependencyResolution">The dependency resolution.</param>
        /// <param name="blockParser">The block content parser.</param>
        public FETreeCreator(
            IFunctionalSignatureBlFactory functionalSignatureBlFactory,
            IFunctionalElementFactory feFactory,
            IDependencyResolution dependencyResolution,
            IBlockParser blockParser)
        {
            if (functionalSignatureBlFactory == null)
            {
                throw new ArgumentNullException(nameof(functionalSignatureBlFactory));
            }

            if (feFactory == null)
            {
                throw new ArgumentNullException(nameof(feFactory));
            }

            if (dependencyResolution == null)
            {
                throw new ArgumentNullException(nameof(dependencyResolution));
            }

            if (blockParser == null)
            {
                throw new ArgumentNullException(nameof(blockParser));
            }

            m_FunctionalSignatureBlFactory = functionalSignatureBlFactory;
            FunctionalElementFactory = feFactory;
            m_DependencyResolution = dependencyResolution;
            m_BlockParser = blockParser;

            // Only this state lets InitializeFProgram proceed, so each instance can build exactly
            // one F-program tree.
            m_InternalState = CreationState.Uninitialized;
        }

        #region Implementation of IFETreeCreator

        /// <summary>
        /// Gets the signature tree of an F-program.
        /// </summary>
        /// <param name="fProgramFeTree">Receives the F-program signature tree.</param>
        /// <returns><c>true</c> if inner state is valid (tree signature is resolved), otherwise <c>false</c>.</returns>
        public bool GetFProgramFETree(out IFProgramFETree fProgramFeTree)
        {
            // The out value is set even when the method returns false, so callers must check the
            // result before using the tree.
            fProgramFeTree = m_FProgramFETree;

            if (m_InternalState == CreationState.Resolved)
            {
                return true;
            }

            return false;
        }

        public virtual void InitializeFProgram(IFProgram fProgram)
        {
            // A second InitializeFProgram call throws, because the state has already moved past
            // Uninitialized.
            CheckForUninitializedState();

            m_FProgramFETree = (IFProgramFETree)FunctionalElementFactory.GetFProgramFunctionalElement();
            // The state is set before the global system blocks are added. Those blocks go into
            // m_FProgramFETree, which has to exist at that point.
            m_InternalState = CreationState.FProgramInitialized;
            HandleGlobalSystemBlocks(fProgram);
        }

        public IRuntimegroupFETree AddRuntimegroup(IFRuntimegroup fRuntimegroup)
        {
            // A new runtimegroup may follow the program initialisation or a previous runtimegroup.
            // Once Resolve has run, no more runtimegroups can be added.
            if (m_InternalState != CreationState.RuntimegroupAdded && m_InternalState != CreationState.FProgramInitialized && m_InternalState != CreationState.FobAdded)
            {
                throw new FunctionalSignatureCalculationException("Invalid state '" + Enum.GetName(typeof(CreationState), m_InternalState) + "' in tree creation while trying to add a runtimegroup.");
            }

            CreateRuntimegroupFETree((IContainerFunctionalElement)m_FProgramFETree, fRuntimegroup);
            m_InternalState = CreationState.RuntimegroupAdded;
            // The runtimegroup system blocks go into m_CurrentRuntimegroupFETree, so they must be
            // handled after CreateRuntimegroupFETree has replaced it.
            HandleRuntimegroupSystemBlocks(fRuntimegroup);
            // The number of user plain blocks referenced by the main safety block is only a
            // capacity hint for the FOB. A wrong value costs performance but does not change the
            // tree.
            AddFOrganisationBlock(fRuntimegroup.MainBlocks.SafetyMainCaller as IFOrganisationBlock, fRuntimegroup.MainBlocks.MainSafetyBlock.UsedReferences(BlockReferenceType.Call, false).AllUserPlainBlocks.Count());
            return m_CurrentRuntimegroupFETree;
        }

        private void AddFOrganisationBlock(IFOrganisationBlock fobBlock, int estimatedCountOfChildrenBlocks)
        {
            // The FOB needs a current runtimegroup. After this call the state is FobAdded, which
            // unlocks the block and communication add methods.
            CheckFobNotAddedState();

            CreateFOrganisationBlock(m_CurrentRuntimegroupFETree, fobBlock, estimatedCountOfChildrenBlocks);
            m_InternalState = CreationState.FobAdded;
        }

        /// <summary>
        /// Adds an <see cref="ICodeBlockFunctionalElement"/>.
        /// </summary>
        /// <param name="sourceBlock">Holds the <see cref="IFBlockExtension"/>.</param>
        /// <param name="instructions">The instructions.</param>
        public virtual ICodeBlockFunctionalElement AddCodeBlock(IFBlockExtension sourceBlock, IEnumerable<ISourceElement> instructions)
        {
            CheckForFobAdded();

            return CreateCodeBlockFunctionalElement(CurrentFob, sourceBlock, instructions);
        }

        public void AddFCommunications(IFRuntimegroup runtimegroup, IEnumerable<IFCommunication> fCommunications)
        {
            CheckForFobAdded();

            // Communications and modules may only be attached to the runtimegroup that is
            // currently open. Any other runtimegroup is rejected instead of being filed under the
            // wrong parent.
            if (!runtimegroup.Equals(m_CurrentRuntimegroupFETree.Runtimegroup))
            {
                throw new ArgumentOutOfRangeException(nameof(runtimegroup));
            }

            // Each communication produces its own element. The list is not deduplicated here, so
            // passing the same communication twice adds it twice.
            foreach (var fCommunication in fCommunications)
            {
                CreateFCommunicationFunctionalElement(m_CurrentRuntimegroupFETree.FCommunications, fCommunication, runtimegroup);
            }
        }

        public void AddFModules(IFRuntimegroup runtimegroup, IEnumerable<IFModule> fModules)
        {
            CheckForFobAdded();

            if (!runtimegroup.Equals(m_CurrentRuntimegroupFETree.Runtimegroup))
            {
                throw new ArgumentOutOfRangeException(nameof(runtimegroup));
            }

            foreach (var fModule in fModules)
            {
                CreateFModuleDriverInitializationFunctionalElement(
                    m_CurrentRuntimegroupFETree.FModuleInitializations,
                    fModule,
                    runtimegroup);
            }
        }

        private void CreateFCommunicationFunctionalElement(
            IContainerFunctionalElement parentElement,
            IFCommunication communication,
            IFRuntimegroup runtimegroup)
        {
            IFunctionalElement fModFe = FunctionalElementFactory.GetFCommunicationFunctionalElement(parentElement, communication, runtimegroup);
            parentElement.AddChildElement(fModFe);
        }

        /// <summary>
        /// Adds a user know how protected block beneath the 'current' fob.
        /// </summary>
        /// <param name="fBlock">The block used by the current Fob.</param>
        /// <param name="usedFModules">All <see cref="IFModule"/>s which are used by the code inside the block.</param>
        /// <param name="usedCommunications">All <see cref="IFCommunication"/>s which are used by the code inside the block.</param>
        /// <returns>The created know how protected functional element.</returns>
        public IFunctionalElement AddUserKnowHowProtectedBlock(
            IFBlock fBlock,
            IEnumerable<IFModule> usedFModules,
            IEnumerable<IFCommunication> usedCommunications)
        {
            CheckForFobAdded();

            var knowHowProtectedFe = (IUserKnowHowProtectedBlockFunctionalElement)CreateUserKnowHowProtectedBlockFunctionalElement(CurrentFob, fBlock, usedFModules, usedCommunications);

            // After the element is created, each functional signature stored in the protected
            // block's dedicated reference list is turned into a restored reference element, so
            // that dependency resolution can see the interface.
            foreach (var funcSigEl in knowHowProtectedFe.GetKnowHowProtectedFunctionalSignature().Data.DedicatedReferenceList.FunctionalSignatures)
            {
                knowHowProtectedFe.AddStoredInterfaceRef(FunctionalElementFactory.GetRestoredReferenceObjectFunctionalElement(knowHowProtectedFe, funcSigEl));
            }

            return knowHowProtectedFe;
        }

        private IFunctionalElement CreateUserKnowHowProtectedBlockFunctionalElement(
            IFobFunctionalElement currentFob,
            IFBlock fBlock,
            IEnumerable<IFModule> usedFModules,
            IEnumerable<IFCommunication> usedCommunications)
        {
            IFunctionalElement newFunctionalElement = FunctionalElementFactory.GetUserKnowHowCodeBlockFunctionalElement(
                currentFob, fBlock, usedFModules, usedCommunications);

            currentFob.AddChildElement(newFunctionalElement);

            return newFunctionalElement;
        }

        /// <summary>
        /// Adds a lib block to the FProgram.
        /// </summary>
        /// <param name="sourceBlock">Holds the <see cref="IFLibraryBlock"/>.</param>
        public virtual void AddLibBlock(IFLibraryBlock sourceBlock)
        {
            // This is the same check as CheckForFobAdded, written out inline.
            if (m_InternalState != CreationState.FobAdded)
            {
                throw new FunctionalSignatureCalculationException("Invalid state '" + Enum.GetName(typeof(CreationState), m_InternalState) + "' in tree creation while trying to add a block.");
            }

            CreateLibraryCodeBlockFunctionalElement(CurrentFob, sourceBlock);
        }

        /// <summary>
        /// Adds a data block to the FProgram.
        /// </summary>
        /// <param name="dataBlock">Holds the <see cref="IFDataBlock"/>.</param>
        public virtual void AddDataBlock(IFDataBlock dataBlock)
        {
            if (m_InternalState != CreationState.FobAdded)
            {
                throw new FunctionalSignatureCalculationException("Invalid state '" + Enum.GetName(typeof(CreationState), m_InternalState) + "' in tree creation while trying to add a block.");
            }

            CreateDataBlockFunctionalElement(CurrentFob, dataBlock);
        }

        /// <summary>
        /// Adds all io modules which are used by the given blocks.
        /// </summary>
        /// <param name="usedIoModules">Holds the io <see cref="IFModule"/>s.</param>
        public virtual void AddIoModules(IEnumerable<IFModule> usedIoModules)
        {
            // Several modules can share one wiring block. The set makes sure each block is added
            // to the program tree only once.
            var usedIoWiringsBlocks = new HashSet<IFBlock>();

            foreach (var ioModule in usedIoModules)
            {
                // Every module passed in must provide an ICoverModule driver concept, because its
                // inner schemata are read directly.
                foreach (var driverConceptSchema in ioModule.GetDriverConceptModule<ICoverModule>().InnerSchemata)
                {
                    if (!usedIoWiringsBlocks.Contains(driverConceptSchema.Block))
                    {
                        usedIoWiringsBlocks.Add(driverConceptSchema.Block);
                    }
                }
            }

            // IO-wiring blocks are attached to the program tree, not to a runtimegroup, so they
            // are shared by all runtimegroups.
            foreach (var usedIoWiringsBlock in usedIoWiringsBlocks)
            {
                // Core block in FProgram only
                CreateSystemCodeBlockFunctionalElement(m_FProgramFETree, usedIoWiringsBlock);
            }
        }

        private void CreateFModuleDriverInitializationFunctionalElement(
            IContainerFunctionalElement parentElement,
            IFModule module,
            IFRuntimegroup runtimegroup)
        {
            IFunctionalElement fModFe = FunctionalElementFactory.GetFModuleDriverInitializationFunctionalElement(parentElement, module, runtimegroup);
            parentElement.AddChildElement(fModFe);
        }

        /// <summary>
        /// Adds a tree of the data flow graph of the IO-wirings (FRT-based).
        /// </summary>
        /// <param name="systemCodeStructureTreeCreator">The system code structure (data flow graph) tree creator.</param>
        /// <param name="usedModulesOfRtg">Holds the FModules used in the runtime group, where key is the module name.</param>
        /// <param name="usedCommunications">Holds the Fcoms for communication, where key is the communication name.</param>
        /// <param name="safetyMainCaller">Represents the main caller for safety blocks.</param>
        /// <param name="plainTree">Plain tree of the corresponding runtimegroup containing all main safety blocks.</param>
        public void AddIoWiringsSignatureTree(
            ISystemCodeStructureTreeCreator systemCodeStructureTreeCreator,
            SortedKeyDictionary<string, IFModule> usedModulesOfRtg,
            SortedKeyDictionary<string, IFCommunication> usedCommunications,
            IFOrganisationBlock safetyMainCaller,
            IPlainTree plainTree)
        {
            // The IO wirings are built below the program-level IoWirings element. No creation
            // state is checked here.
            systemCodeStructureTreeCreator.GetSystemCodeStructureFETree(
                m_FProgramFETree.IoWirings,
                usedModulesOfRtg,
                usedCommunications,
                safetyMainCaller,
                plainTree);
        }

        /// <summary>
        /// Adds a tree of the data flow graph of the IO-wirings (FOB-based).
        /// </summary>
        /// <param name="systemCodeStructureTreeCreator">The system code structure (data flow graph) tree creator.</param>
        /// <param name="usedIoModules">Holds the FModules used in the FOB.</param>
        /// <param name="usedCommunications">Holds the Fcoms for communication.</param>
        /// <param name="fob">The owner FOB of the two previous parameters.</param>
        public void AddIoWiringsSignatureTree(
            ISystemCodeStructureTreeCreator systemCodeStructureTreeCreator,
            IEnumerable<IFModule> usedIoModules,
            IEnumerable<IFCommunication> usedCommunications,
            IFOrganisationBlock fob)
        {
            systemCodeStructureTreeCreator.GetSystemCodeStructureFETree(
                m_FProgramFETree.IoWirings,
                usedIoModules,
                usedCommunications,
                fob,
                null);
        }

        /// <summary>
        /// Prepares the tree for signature calculation by resolving the accesses to data blocks and cross references for block calls and references.
        /// </summary>
        public void Resolve()
        {
            // Resolve needs at least one runtimegroup. After it runs, the state is Resolved and
            // every add method rejects further input.
            if (m_InternalState != CreationState.RuntimegroupAdded && m_InternalState != CreationState.FobAdded)
            {
                throw new FunctionalSignatureCalculationException("Invalid state '" + Enum.GetName(typeof(CreationState), m_InternalState) + "' in tree creation while trying to resolve dependencies.");
            }

            m_DependencyResolution.ResolveDependencies(m_FProgramFETree);
            m_InternalState = CreationState.Resolved;
        }

        #endregion

        #region Tree creation methods

        /// <summary>
        /// Creates the F-runtimegroup signature tree.
        /// </summary>
        /// <param name="parentElement">The parent signature element.</param>
        /// <param name="runtimegroup">Holds an <see cref="IFRuntimegroup"/>.</param>
        private void CreateRuntimegroupFETree(IContainerFunctionalElement parentElement, IFRuntimegroup runtimegroup)
        {
            // Create a runtimegroup functional element
            m_CurrentRuntimegroupFETree = (IRuntimegroupFETree)FunctionalElementFactory.GetRuntimegroupFunctionalElement(parentElement, runtimegroup);

            // Add functional element as child to tree
            m_FProgramFETree.AddRuntimegroupFETree(m_CurrentRuntimegroupFETree);
        }

        /// <summary>
        /// Creates the FOB of this runtimegroup.
        /// </summary>
        /// <param name="parentElement">The parent signature element.</param>
        /// <param name="fobBlock">The FOB block.</param>
        /// <param name="estimatedCountOfChildrenBlocks">The estimated count of child blocks.
        /// If the estimation is wrong or 0, only the performance is negatively affected.</param>
        private void CreateFOrganisationBlock(IContainerFunctionalElement parentElement, IFOrganisationBlock fobBlock, int estimatedCountOfChildrenBlocks)
        {
            // Create a FOB functional element and add it as child to runtimegroup
            CurrentFob = (IFobFunctionalElement)FunctionalElementFactory.GetFOrganisationBlockFunctionalElement(parentElement, fobBlock, estimatedCountOfChildrenBlocks);
            // The factory receives the parent element, but the FOB is attached to the current
            // runtimegroup. The two are the same only because AddFOrganisationBlock passes
            // m_CurrentRuntimegroupFETree.
            m_CurrentRuntimegroupFETree.AddFOrganisationBlock(CurrentFob);
        }

        /// <summary>
        /// Adds an <see cref="ICodeBlockFunctionalElement"/> to a given <see cref="IContainerFunctionalElement"/>.
        /// </summary>
        /// <param name="parentElement">Holds the parent <see cref="IContainerFunctionalElement"/></param>
        /// <param name="sourceBlock">Holds the <see cref="IFBlockExtension"/>.</param>
        /// <param name="instructions">Holds the instructions.</param>
        private ICodeBlockFunctionalElement CreateCodeBlockFunctionalElement(
            IContainerFunctionalElement parentElement,
            IFBlockExtension sourceBlock,
            IEnumerable<ISourceElement> instructions)
        {
            // This enumerates the instructions once just to count them, and ParseInstructions
            // enumerates them again. A lazy sequence is therefore evaluated twice.
            int codeBlockInstructionsEstimation = instructions.Count();
            var codeBlockFe = (ICodeBlockFunctionalElement)FunctionalElementFactory.GetCodeBlockFunctionalElement(
                parentElement, sourceBlock, codeBlockInstructionsEstimation);

            // The instructions are parsed before the element is added to its parent, so the parent
            // only ever holds a fully parsed code block.
            m_BlockParser.ParseInstructions(codeBlockFe, instructions);

            parentElement.AddChildElement(codeBlockFe);
            return codeBlockFe;
        }

        private void CreateDataBlockFunctionalElement(IContainerFunctionalElement parentElement, IFDataBlock dataBlock)
        {
            // Data blocks are looked up by name, so a data block that is already present under
            // this parent is silently skipped rather than duplicated.
            if (parentElement.GetChildElementByIdentifier(dataBlock.Name) == null)
            {
                var dataBlockFe = FunctionalElementFactory.GetDataBlockFunctionalElement(parentElement, dataBlock);
                parentElement.AddChildElement(dataBlockFe);
            }
        }

        private void CreateLibraryCodeBlockFunctionalElement(IContainerFunctionalElement parentElement, IFLibraryBlock sourceBlock)
        {
            var libraryBlockFe = FunctionalElementFactory.GetLibraryCodeBlockFunctionalElement(parentElement, sourceBlock);
            parentElement.AddChildElement(libraryBlockFe);
        }

        /// <summary>
        /// Creates the corresponding <see cref="ISystemDataBlockFunctionalElement"/> and adds it to the given
        /// <see cref="ISystemBlocksHandler"/> wrapped within a <see cref="SystemBlocksHandler"/>.
        /// </summary>
        private void CreateSystemDataBlockFunctionalElement(ISystemBlocksOwner systemBlocksOwner, IFDataBlock dataBlock)
        {
            IFunctionalElement fe = FunctionalElementFactory.GetSystemDataBlockFunctionalElement(systemBlocksOwner.SystemBlocksHandler, dataBlock);
            ((ISystemBlocksHandler)systemBlocksOwner.SystemBlocksHandler).AddSystemBlockElement(fe);
        }

        /// <summary>
        /// Creates the corresponding <see cref="ISystemCodeBlockFunctionalElement"/> and adds it to the given
        /// <see cref="ISystemBlocksHandler"/> wrapped within a <see cref="SystemBlocksHandler"/>.
        /// </summary>
        private void CreateSystemCodeBlockFunctionalElement(ISystemBlocksOwner systemBlocksOwner, IFBlock sourceBlock)
        {
            // System blocks are identified through a surrogate ident. The runtimegroup is passed
            // as null because these blocks do not belong to a specific runtimegroup.
            IIdentWrapper identWrapper = m_FunctionalSignatureBlFactory.GetIdentWrapperFactory().GetIdentWrapperSurrogateForSystemBlock(sourceBlock);

            // core blocks aren't linked to a specific runtimegroup, so runtimegroup can be null
            IFunctionalElement fe = FunctionalElementFactory.GetSystemCodeBlockFunctionalElement(
                systemBlocksOwner.SystemBlocksHandler,
                m_FunctionalSignatureBlFactory.GetIdentDataAccessFactory().GetIdentDataAccess(identWrapper, null));

            ((ISystemBlocksHandler)systemBlocksOwner.SystemBlocksHandler).AddSystemBlockElement(fe);
        }
        #endregion

        /// <summary>
        /// Checks which global blocks are set and creates their system-block functional element.
        /// </summary>
        /// <param name="fProgram">Holds the <see cref="IFProgram"/>.</param>
        protected virtual void HandleGlobalSystemBlocks([SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "No functionality change intended.")] IFProgram fProgram)
        {
            if (fProgram.ControlBlocks.HasControl1Schema)
            {
                // Each global control or frame-logic block is added only when its Has flag is set.
                // Absent blocks leave no element in the tree.
                AddSystemBlock(m_FProgramFETree, fProgram.ControlBlocks.Control1Schema);
            }

            if (fProgram.ControlBlocks.HasControl2Schema)
            {
                AddSystemBlock(m_FProgramFETree, fProgram.ControlBlocks.Control2Schema);
            }

            if (fProgram.ControlBlocks.HasControlDSchema)
            {
                AddSystemBlock(m_FProgramFETree, fProgram.ControlBlocks.ControlDSchema);
            }

            if (fProgram.FrameLogicBlocks.HasFEtLISchema)
            {
                AddSystemBlock(m_FProgramFETree, fProgram.FrameLogicBlocks.FEtLISchema);
            }
        }

        /// <summary>
        /// Checks which runtimegroup specific blocks are set and creates their system-block functional element.
        /// </summary>
        /// <param name="fRuntimegroup">Holds the <see cref="IFRuntimegroup"/>.</param>
        protected virtual void HandleRuntimegroupSystemBlocks([SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "No functionality change intended.")] IFRuntimegroup fRuntimegroup)
        {
            if (fRuntimegroup.ControlBlocks.HasControl1Instance)
            {
                AddSystemBlock(m_CurrentRuntimegroupFETree, fRuntimegroup.ControlBlocks.Control1Instance);
            }

            if (fRuntimegroup.ControlBlocks.HasControl2Instance)
            {
                AddSystemBlock(m_CurrentRuntimegroupFETree, fRuntimegroup.ControlBlocks.Control2Instance);
            }

            if (fRuntimegroup.ControlBlocks.HasControlDInstance)
            {
                AddSystemBlock(m_CurrentRuntimegroupFETree, fRuntimegroup.ControlBlocks.ControlDInstance);
            }
        }

        /// <summary>
        /// Creates the <para>ISystemBlockFunctionalElement</para> for the given <paramref name="block"/> and adds it to the <para>ISystemBlocksOwner</para>.
        /// </summary>
        /// <param name="block">Holds the <see cref="IFBlock"/> to add.</param>
        public void AddRuntimegroupSystemBlock(IFBlock block)
        {
            // This uses the current runtimegroup and does not check the state. Calling it before
            // AddRuntimegroup passes a null owner.
            AddSystemBlock(m_CurrentRuntimegroupFETree, block);
        }

        private void AddSystemBlock(ISystemBlocksOwner systemBlocksOwner, IFBlock block)
        {
            // Data blocks become system data block elements. Every other block type becomes a
            // system code block element.
            if (block is IFDataBlock dataBlock)
            {
                CreateSystemDataBlockFunctionalElement(systemBlocksOwner, dataBlock);
            }
            else
            {
                CreateSystemCodeBlockFunctionalElement(systemBlocksOwner, block);
            }
        }

        /// <summary>
        /// Checks whether the current state of the builder equals <see cref="CreationState.FobAdded"/>. 
        /// If it is not, a <see cref="FunctionalSignatureCalculationException"/> is thrown.
        /// </summary>
        /// <exception cref="FunctionalSignatureCalculationException">Is thrown if the state isn't <see cref="CreationState.FobAdded"/>.</exception>
        protected void CheckForFobAdded()
        {
            if (m_InternalState != CreationState.FobAdded)
            {
                throw new FunctionalSignatureCalculationException("Invalid state '" + Enum.GetName(typeof(CreationState), m_InternalState) + "' in tree creation while trying to add a block.");
            }
        }

        /// <summary>
        /// Checks whether the current state of the builder is one of <see cref="CreationState.RuntimegroupAdded"/> or <see cref="CreationState.FobAdded"/>. 
        /// The method throws a <see cref="FunctionalSignatureCalculationException"/> if the state does not fit.
        /// </summary>
        /// <exception cref="FunctionalSignatureCalculationException">Is thrown if the state is not one of <see cref="CreationState.RuntimegroupAdded"/> or <see cref="CreationState.FobAdded"/>.</exception>
        private void CheckFobNotAddedState()
        {
            if (m_InternalState != CreationState.RuntimegroupAdded && m_InternalState != CreationState.FobAdded)
            {
                throw new FunctionalSignatureCalculationException("Invalid state '" + Enum.GetName(typeof(CreationState), m_InternalState) + "' in tree creation while trying to add a fob.");
            }
        }

        private void CheckForUninitializedState()
        {
            if (m_InternalState != CreationState.Uninitialized)
            {
                throw new FunctionalSignatureCalculationException("Invalid state '" + Enum.GetName(typeof(CreationState), m_InternalState) + "' in tree creation while trying to initialize a FProgram.");
            }
        }
    }
}
