/*
 * Builds and maintains the system function block of a frame task and one instance data block per
 * runtime group of the make trees, while concrete tasks supply the block name, the library lookup
 * information and the storage through abstract hooks. UpdateFrameBlocks first makes sure the
 * function block exists, fetching it again from the failsafe library when it is missing or its
 * safety version is not valid. Only when a function block is returned does it go on to reuse or
 * create the instance data blocks that reference it. CleanUp removes blocks that are no longer
 * wanted, deleting instance data blocks before the function block.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Siemens.Automation.Basics.Extensions;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.Safety.Common.BlockGeneration;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
    using Siemens.Welrator.Safety.Interface.FailsafeLibrary.Exceptions;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.TreeBuilder;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;

    using DOLExternal = Siemens.Welrator.Lang.Types.DOLExternal;

    #endregion

    /// <summary>
    ///     Base class for code handling the generation for instance data blocks and function blocks.
    /// </summary>
    internal abstract class FrameBlockTaskBase : ProgramTaskBase, IFrameBlockTask
    {
        /// <summary>
        /// Supplies the system block lookup and the safety version check used for the function
        /// block.
        /// </summary>
        private readonly IFailsafeLibraryService m_FailsafeLibraryService;
        /// <summary>
        /// Generates the instance data blocks bound to the function block.
        /// </summary>
        private readonly IBlockGenerationService m_BlockGenerationService;

        protected FrameBlockTaskBase(IFProgram fProgram, IBlockService blockService, IEnumerable<IPlainTree> fMakeTrees, IFailsafeLibraryService failsafeLibraryService, IBlockGenerationService blockGenerationService)
            : base(fProgram, blockService, fMakeTrees)
        {
            this.m_FailsafeLibraryService = failsafeLibraryService ?? throw new ArgumentNullException("failsafeLibraryService");
            this.m_BlockGenerationService = blockGenerationService ?? throw new ArgumentNullException("blockGenerationService");
        }

        /// <inheritdoc />
        public IEnumerable<UsedFrameBlock> UpdateFrameBlocks(ICodedTree codedTree)
        {
            UsedFrameBlock functionBlock;
            // The iterator runs lazily, so nothing is created until the caller enumerates. When
            // BlocksMustBeAvailable is false, no block is yielded and instance data blocks are
            // left untouched.
            if (this.UpdateFunctionBlock(out functionBlock))
            {
                yield return functionBlock;

                //also handle all idbs from the fruntimegroups...
                foreach (var instanceBlock in this.UpdateInstanceDataBlocks())
                    yield return instanceBlock;


            }
        }

        private IEnumerable<UsedFrameBlock> UpdateInstanceDataBlocks()
        {
            // One runtime group is taken per make tree, so one instance block is yielded per tree,
            // reusing a stored block wherever the hook finds one.
            var allRg = FMakeTrees.Select(t => t.Runtimegroup);
            foreach (var rg in allRg)
            {
                IFInstanceDataBlock instanceDataBlock;
                if (!this.TryGetInstanceDataBlock(rg, out instanceDataBlock))
                {
                    instanceDataBlock = this.CreateInstanceDataBlock(rg);
                }
                yield return new UsedFrameInstanceBlock(instanceDataBlock, rg, true, false);
            }
        }

        /// <summary>
        /// Ctreates a new IDB for the runtimegroup and sets the ID for the runtimegroup.
        /// </summary>
        /// <param name="runtimegroup">The runtimegroup the idb should be created for.</param>
        /// <returns>The new created idb.</returns>
        protected virtual IFInstanceDataBlock CreateInstanceDataBlock(IFRuntimegroup runtimegroup)
        {
            var infos = new DbCreationInformation();
            // FunctionBlock must already be set here; it becomes the code block the new instance
            // data block is generated from.
            infos.CodeBlock = this.FunctionBlock;
            var idb = this.m_BlockGenerationService.CreateIdb(infos);
            // Storing the block lets a later TryGetInstanceDataBlock find it instead of creating
            // another.
            SetInstanceDataBlock(runtimegroup, idb);
            return idb;
        }

        private bool UpdateFunctionBlock(out UsedFrameBlock frameBlock)
        {
            frameBlock = null;

            // The order of the || terms matters: the safety version check reads FunctionBlock, and
            // short-circuiting keeps it from running when HasFunctionBlock is false.
            if (!this.HasFunctionBlock || !this.IsSafetySystemVersionValid() || !this.BlocksMustBeAvailable)
            {
                this.CreateFuntionBlock();
            }

            // A null frameBlock makes UpdateFrameBlocks skip the instance data blocks entirely.
            if (this.BlocksMustBeAvailable)
            {
                frameBlock = new UsedFrameBlock(this.FunctionBlock, true, false);
            }

            return frameBlock != null;
        }

        private void DeleteFunctionBlock()
        {
            this.FunctionBlock.Delete();
        }

        /// <inheritdoc />
        public void CleanUp()
        {
            if (this.HasFunctionBlock)
            {
                // An existing function block is removed, its instance data blocks first, when its
                // safety version is no longer valid or the task no longer needs blocks.
                if (!this.IsSafetySystemVersionValid() || !this.BlocksMustBeAvailable)
                {
                    this.DeleteInstanceDataBlocks();
                    this.DeleteFunctionBlock();
                }
            }
            else
            {
                // Without a function block, any instance data blocks still held are deleted.
                this.DeleteInstanceDataBlocks();
            }
        }

        private void DeleteInstanceDataBlocks()
        {
            this.InstanceDataBlocks.ForEach(t => t.Delete());
        }

        private bool IsSafetySystemVersionValid()
        {
            // Only the Valid status counts; every other BlockSafetyVersionStatus is treated as
            // invalid.
            if (this.m_FailsafeLibraryService.CommonServices.IsSafetyVersionValid(this.FunctionBlock)
                == BlockSafetyVersionStatus.Valid)
            {
                return true;
            }

            return false;
        }

        #region Hooks for derivatives
      

        private void CreateFuntionBlock()
        {
            if (!this.BlocksMustBeAvailable)
            {
                return;
            }

            // The number is chosen among free system function block numbers for BlockName before
            // the library is asked for the block.
            var blockNumber = this.GetNextFreeSystemBlockNumber(DOLExternal.TypeSystem.BlockClass.FUNCTION_BLOCK, this.BlockName);
            try
            {
                this.FunctionBlock = (IFFunctionBlock)this.m_FailsafeLibraryService.SystemBlocks.GetSystemBlock(this.GetSystemBlockInformation(blockNumber));
            }
            catch (FailsafeLibraryElementNotFoundException)
            {
                // A missing library element is reported as a user-facing compiler feedback message
                // instead of the library exception.
                throw new FailsafeUserException("Compiler", FeedbackMessage.FM_F_FUNCTION_BLOCK_NOT_FOUND_IN_LIBRARY);
            }
        }

        /// <summary>
        ///     Returns the runtime group control blocks of all failsafe runtime groups in the current failsafe program.
        /// </summary>
        protected IEnumerable<IFRuntimegroupControlBlocks> ControlBlocks
        {
            get
            {
                // This is a lazy projection with one entry per make tree, evaluated again on each
                // enumeration.
                return FMakeTrees.Select(t => t.Runtimegroup.ControlBlocks);
            }
        }

        protected IEnumerable<IFRuntimegroupFrameLogicBlocks> FrameBlocks
        {
            get
            {
                return FMakeTrees.Select(t => t.Runtimegroup.FrameLogicBlocks);
            }
        }

        /// <summary>
        /// Derived tasks decide which library block to fetch, its name, where the function and
        /// instance data blocks are stored, and whether blocks are needed at all;
        /// BlocksMustBeAvailable defaults to true.
        /// </summary>
        protected abstract SystemBlockInformation GetSystemBlockInformation(
            int blockNumber);

        protected abstract string BlockName { get; }

        protected abstract bool HasFunctionBlock { get; }

        protected abstract IFFunctionBlock FunctionBlock { get; set; }

        protected virtual bool BlocksMustBeAvailable { get { return true; } }

        protected abstract bool TryGetInstanceDataBlock(IFRuntimegroup fRuntimegroup, out IFInstanceDataBlock instanceDataBlock);

        protected abstract void SetInstanceDataBlock(IFRuntimegroup fRuntimegroup, IFInstanceDataBlock instanceDataBlock);

        protected abstract IEnumerable<IFInstanceDataBlock> InstanceDataBlocks { get; }
        #endregion
    }
}
