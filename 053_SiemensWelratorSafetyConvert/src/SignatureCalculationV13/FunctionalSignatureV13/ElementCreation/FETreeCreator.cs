/*
 * Builds the functional-element tree of a safety program through a fixed sequence of calls,
 * guarded by a state field that rejects calls made out of order. The caller initializes the
 * program once, then for each runtimegroup adds the group, which also adds its organisation block,
 * and then adds that group's code, library and data blocks. Finally the caller resolves
 * dependencies across the whole tree. System blocks go to the system-block handler of either the
 * program tree or the current runtimegroup tree. Blocks added after a runtimegroup always attach
 * to the most recently added group and its organisation block.
 */
using System;
using System.Linq;

using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using DriverConcepts = global::Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;
using F_Cover = global::Siemens.Welrator.Safety.Interface.FOM.Supplements.F_Cover;


namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
	internal sealed class FETreeCreator : IFETreeCreator
	{
		private readonly IFunctionalSignatureBlFactory m_FunctionalSignatureBlFactory;
		private readonly IFunctionalElementFactory m_FeFactory;
		private readonly DependencyResolution.IDependencyResolution m_DependencyResolution;
		private readonly IBlockParser m_BlockParser;
		private IFProgramFETree m_FProgramFETree;
		/// <summary>
		/// Points to the runtimegroup added most recently. Runtimegroup system blocks and
		/// implicitly called library blocks attach here, and each AddRuntimegroup call replaces it.
		/// </summary>
		private IRuntimegroupFETree m_CurrentRuntimegroupFETree;
		/// <summary>
		/// Holds the organisation-block element of the current runtimegroup, which is the parent of
		/// every code, library and data block added by the public Add methods.
		/// </summary>
		private IFobFunctionalElement CurrentFob { get; set; }

		/// <summary>
		/// Moves through the states Uninitialized, FProgramInitialized, RuntimegroupAdded, FobAdded
		/// and Resolved. After AddRuntimegroup returns, the state is FobAdded, because adding the
		/// group also adds its organisation block.
		/// </summary>
		private CreationState m_InternalState = CreationState.Uninitialized;

		public FETreeCreator(
			IFunctionalSignatureBlFactory functionalSignatureBlFactory,
			IFunctionalElementFactory feFactory,
			DependencyResolution.IDependencyResolution dependencyResolution,
			IBlockParser blockParser)
		{
			if (functionalSignatureBlFactory == null) throw new ArgumentNullException("functionalSignatureBlFactory");
			if (feFactory == null) throw new ArgumentNullException("feFactory");
			if (dependencyResolution == null) throw new ArgumentNullException("dependencyResolution");
			if (blockParser == null) throw new ArgumentNullException("blockParser");
			m_FunctionalSignatureBlFactory = functionalSignatureBlFactory;
			m_FeFactory = feFactory;
			m_DependencyResolution = dependencyResolution;
			m_BlockParser = blockParser;
		}

		/// <summary>
		/// The out value is set even when the tree is not resolved, so it may be an unresolved tree
		/// or null. Only the return value says whether the tree is complete.
		/// </summary>
		public bool GetFProgramFETree(out IFProgramFETree fProgramFeTree)
		{
			fProgramFeTree = m_FProgramFETree;
			if (m_InternalState == CreationState.Resolved)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Allowed only once, from Uninitialized. The program element must exist before
		/// HandleGlobalSystemBlocks, because that method adds its blocks to it.
		/// </summary>
		public void InitializeFProgram(IFProgram fProgram)
		{
			CheckForUninitializedState();

			m_FProgramFETree = (IFProgramFETree)m_FeFactory.GetFProgramFunctionalElement();
			m_InternalState = CreationState.FProgramInitialized;
			HandleGlobalSystemBlocks(fProgram);
		}

		/// <summary>
		/// May be called right after initialization or after an earlier group's blocks. Calling it
		/// again starts a new group and leaves the previous group's tree in place.
		/// </summary>
		public void AddRuntimegroup(IFRuntimegroup fRuntimegroup)
		{
			if (m_InternalState != CreationState.RuntimegroupAdded &&
				m_InternalState != CreationState.FProgramInitialized &&
				m_InternalState != CreationState.FobAdded)
				throw new FunctionalSignatureCalculationException("Invalid state '" + Enum.GetName(typeof(CreationState), m_InternalState) + "' in tree creation while trying to add a runtimegroup.");

			CreateRuntimegroupFETree((IContainerFunctionalElement)m_FProgramFETree, fRuntimegroup);
			// The state must be set before AddFOrganisationBlock runs. From FProgramInitialized
			// its state check would otherwise throw.
			m_InternalState = CreationState.RuntimegroupAdded;
			HandleRuntimegroupSystemBlocks(fRuntimegroup);
			// The estimate passed on is the number of user plain blocks called by the main safety
			// block. For example, a main block that calls five user blocks gives 5.
			AddFOrganisationBlock(fRuntimegroup.MainBlocks.SafetyMainCaller as IFOrganisationBlock, fRuntimegroup.MainBlocks.MainSafetyBlock.UsedReferences(BlockReferenceType.Call, false).AllUserPlainBlocks.Count());
		}

		private void AddFOrganisationBlock(IFOrganisationBlock fobBlock, int estimatedCountOfChildrenBlocks)
		{
			CheckFobNotAddedState();
			CreateFOrganisationBlock(m_CurrentRuntimegroupFETree, fobBlock, estimatedCountOfChildrenBlocks);
			m_InternalState = CreationState.FobAdded;
		}

		/// <summary>
		/// The instructions are enumerated twice, once to count them and once to parse them, so the
		/// sequence must support being enumerated again.
		/// </summary>
		public ICodeBlockFunctionalElement AddCodeBlock(IFBlockExtension sourceBlock, System.Collections.Generic.IEnumerable<ISourceElement> instructions)
		{
			CheckForFobAdded();
			return CreateCodeBlockFunctionalElement(CurrentFob, sourceBlock, instructions);
		}

		public void AddLibBlock(IFLibraryBlock sourceBlock)
		{
			if (m_InternalState != CreationState.FobAdded)
				throw new FunctionalSignatureCalculationException("Invalid state '" + Enum.GetName(typeof(CreationState), m_InternalState) + "' in tree creation while trying to add a block.");

			CreateLibraryCodeBlockFunctionalElement(CurrentFob, sourceBlock);
		}

		public void AddDataBlock(IFDataBlock dataBlock)
		{
			if (m_InternalState != CreationState.FobAdded)
				throw new FunctionalSignatureCalculationException("Invalid state '" + Enum.GetName(typeof(CreationState), m_InternalState) + "' in tree creation while trying to add a block.");

			CreateDataBlockFunctionalElement(CurrentFob, dataBlock);
		}

		/// <summary>
		/// Performs no state check of its own and attaches everything to the program tree. It
		/// therefore needs InitializeFProgram to have run first.
		/// </summary>
		public void AddIoModules(System.Collections.Generic.IEnumerable<IFModule> usedIoModules)
		{
			var alreadyAddedBlocks = new System.Collections.Generic.HashSet<IFBlock>();

			foreach (var module in usedIoModules)
			{
				// Each module's cover schemata are gathered into one set, so a block shared by
				// several modules becomes a single system code block. The user-relevant instance
				// data block, however, is added once per module that has one.
				var coverFeature = module.GetDriverConceptModule<DriverConcepts.F_COVER.ICoverModule>();

				foreach (F_Cover.ICoverConceptSchema schema in coverFeature.InnerSchemata)
				{
					if (!alreadyAddedBlocks.Contains(schema.Block))
						alreadyAddedBlocks.Add(schema.Block);
				}

				if (coverFeature.HasUserRelevantInstance)
				{
					CreateModuleDriverSystemDataBlockFunctionalElement(m_FProgramFETree, coverFeature.UserRelevantInstance.Block);
				}
			}

			// System code blocks are created only after all modules have been scanned, so each
			// distinct schema block is added exactly once.
			foreach (var fBlock in alreadyAddedBlocks)
			{
				CreateSystemCodeBlockFunctionalElement(m_FProgramFETree, fBlock);
			}
		}

		/// <summary>
		/// Builds the I/O wiring subtree into the program tree's IoWirings node by delegating to
		/// the given creator.
		/// </summary>
		public void AddIoWiringsSignatureTree(ISystemCodeStructureTreeCreator systemCodeStructureTreeCreator, System.Collections.Generic.IEnumerable<IFModule> usedIoModules, IFOrganisationBlock fob)
		{
			systemCodeStructureTreeCreator.GetSystemCodeStructureFETree(m_FProgramFETree.IoWirings, usedIoModules, fob);
		}

		public void AddImplicitlyCalledLibBlocks(System.Collections.Generic.IEnumerable<IFBlock> implicitlyCalledLibBlocks)
		{
			// Implicitly called library blocks become system blocks of the current runtimegroup,
			// not children of its organisation block.
			implicitlyCalledLibBlocks.ForEach(t => AddSystemBlock(m_CurrentRuntimegroupFETree, t));
		}

		public void AddImplicitlyCalledKHPBlocks(System.Collections.Generic.IEnumerable<IFBlock> implicitlyCalledKHPBlocks)
		{
			// Only blocks whose extension is a library block are added, as children of the current
			// organisation block. All other blocks are skipped silently. AddLibBlock requires the
			// FobAdded state.
			foreach (var fBlock in implicitlyCalledKHPBlocks)
			{
				var fLibraryBlock = fBlock.FBlockExtension as IFLibraryBlock;
				if (fLibraryBlock != null)
					AddLibBlock(fLibraryBlock);
			}
		}

		/// <summary>
		/// Needs at least one runtimegroup to have been added. After this call, every Add method
		/// that checks state rejects further blocks, and GetFProgramFETree reports success.
		/// </summary>
		public void Resolve()
		{
			if (m_InternalState != CreationState.RuntimegroupAdded &&
				m_InternalState != CreationState.FobAdded)
				throw new FunctionalSignatureCalculationException("Invalid state '" + Enum.GetName(typeof(CreationState), m_InternalState) + "' in tree creation while trying to resolve dependencies.");

			m_DependencyResolution.ResolveDependencies(m_FProgramFETree);
			m_InternalState = CreationState.Resolved;
		}

		private void CreateRuntimegroupFETree(IContainerFunctionalElement parentElement, IFRuntimegroup runtimegroup)
		{
			m_CurrentRuntimegroupFETree = (IRuntimegroupFETree)m_FeFactory.GetRuntimegroupFunctionalElement(parentElement, runtimegroup);
			m_FProgramFETree.AddRuntimegroupFETree(m_CurrentRuntimegroupFETree);
		}

		private void CreateFOrganisationBlock(IContainerFunctionalElement parentElement, IFOrganisationBlock fobBlock, int estimatedCountOfChildrenBlocks)
		{
			CurrentFob = (IFobFunctionalElement)m_FeFactory.GetFOrganisationBlockFunctionalElement(parentElement, fobBlock, estimatedCountOfChildrenBlocks);
			m_CurrentRuntimegroupFETree.AddFOrganisationBlock(CurrentFob);
		}

		/// <summary>
		/// The factory receives the instruction count, the parser then fills the new element from
		/// the instructions, and only after that is the element attached to its parent.
		/// </summary>
		private ICodeBlockFunctionalElement CreateCodeBlockFunctionalElement(IContainerFunctionalElement parentElement, IFBlockExtension sourceBlock, System.Collections.Generic.IEnumerable<ISourceElement> instructions)
		{
			var codeBlockFunctionalElement = m_FeFactory.GetCodeBlockFunctionalElement(parentElement, sourceBlock, instructions.Count());
			m_BlockParser.ParseInstructions(codeBlockFunctionalElement, instructions);
			parentElement.AddChildElement(codeBlockFunctionalElement);
			return codeBlockFunctionalElement;
		}

		private void CreateDataBlockFunctionalElement(IContainerFunctionalElement parentElement, IFDataBlock dataBlock)
		{
			// A data block whose name already exists among the parent's children is ignored. The
			// first block added under a name wins, and later duplicates are dropped.
			if (parentElement.GetChildElementByIdentifier(dataBlock.Name) == null)
			{
				var dataBlockFunctionalElement = m_FeFactory.GetDataBlockFunctionalElement(parentElement, dataBlock);
				parentElement.AddChildElement(dataBlockFunctionalElement);
			}
		}
		
		private void CreateLibraryCodeBlockFunctionalElement(IContainerFunctionalElement parentElement, IFLibraryBlock sourceBlock)
		{
			var libraryCodeBlockFunctionalElement = m_FeFactory.GetLibraryCodeBlockFunctionalElement(parentElement, sourceBlock);
			parentElement.AddChildElement(libraryCodeBlockFunctionalElement);
		}

		private void CreateSystemDataBlockFunctionalElement(ISystemBlocksOwner systemBlocksOwner, IFDataBlock dataBlock)
		{
			var systemBlockElement = m_FeFactory.GetSystemDataBlockFunctionalElement(systemBlocksOwner.SystemBlocksHandler, dataBlock);
			((ISystemBlocksHandler)systemBlocksOwner.SystemBlocksHandler).AddSystemBlockElement(systemBlockElement);
		}

		private void CreateModuleDriverSystemDataBlockFunctionalElement(ISystemBlocksOwner systemBlocksOwner, IFDataBlock dataBlock)
		{
			var systemBlockElement = m_FeFactory.GetModuleDriverSystemDataBlockFunctionalElement(systemBlocksOwner.SystemBlocksHandler, dataBlock);
			((ISystemBlocksHandler)systemBlocksOwner.SystemBlocksHandler).AddSystemBlockElement(systemBlockElement);
		}

		private void CreateSystemCodeBlockFunctionalElement(ISystemBlocksOwner systemBlocksOwner, IFBlock sourceBlock)
		{
			// A system code block is identified through a surrogate ident wrapper made from the
			// block. That wrapper is then wrapped in ident data access, with null as the second
			// argument.
			var surrogateIdentWrapper = m_FunctionalSignatureBlFactory.GetIdentWrapperFactory().GetIdentWrapperSurrogateForSystemBlock(sourceBlock);
			var systemBlockElement = m_FeFactory.GetSystemCodeBlockFunctionalElement(systemBlocksOwner.SystemBlocksHandler,
				m_FunctionalSignatureBlFactory.GetIdentDataAccessFactory().GetIdentDataAccess(surrogateIdentWrapper, null));
			((ISystemBlocksHandler)systemBlocksOwner.SystemBlocksHandler).AddSystemBlockElement(systemBlockElement);
		}

		/// <summary>
		/// Program-wide system blocks: up to four control and frame-logic schemas are each added
		/// only when present.
		/// </summary>
		private void HandleGlobalSystemBlocks(IFProgram fProgram)
		{
			if (fProgram.ControlBlocks.HasControl1Schema)
			{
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
		/// Runtimegroup-level counterparts: up to three control instances of the group are each
		/// added to the current runtimegroup tree when present.
		/// </summary>
		private void HandleRuntimegroupSystemBlocks(IFRuntimegroup fRuntimegroup)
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
		/// Data blocks become system data-block elements. Every other block becomes a system
		/// code-block element identified through a surrogate ident.
		/// </summary>
		private void AddSystemBlock(ISystemBlocksOwner systemBlocksOwner, IFBlock block)
		{
			var fDataBlock = block as IFDataBlock;
			if (fDataBlock != null)
			{
				CreateSystemDataBlockFunctionalElement(systemBlocksOwner, fDataBlock);
			}
			else
			{
				CreateSystemCodeBlockFunctionalElement(systemBlocksOwner, block);
			}
		}

		private void CheckForFobAdded()
		{
			if (m_InternalState != CreationState.FobAdded)
				throw new FunctionalSignatureCalculationException("Invalid state '" + Enum.GetName(typeof(CreationState), m_InternalState) + "' in tree creation while trying to add a block.");
		}

		private void CheckFobNotAddedState()
		{
			if (m_InternalState != CreationState.RuntimegroupAdded && m_InternalState != CreationState.FobAdded)
				throw new FunctionalSignatureCalculationException("Invalid state '" + Enum.GetName(typeof(CreationState), m_InternalState) + "' in tree creation while trying to add a fob.");
		}

		private void CheckForUninitializedState()
		{
			if (m_InternalState != CreationState.Uninitialized)
				throw new FunctionalSignatureCalculationException("Invalid state '" + Enum.GetName(typeof(CreationState), m_InternalState) + "' in tree creation while trying to initialize a FProgram.");
		}
	}
}
