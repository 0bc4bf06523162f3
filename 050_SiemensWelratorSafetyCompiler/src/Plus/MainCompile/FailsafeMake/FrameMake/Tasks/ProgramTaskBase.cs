/*
 * Shared base for failsafe make tasks, holding the safety program, block service and make trees
 * that derived tasks read. It provides a task name and helpers that pick free system block numbers
 * and move a block's number into the F-CPU's allowed range. Both numbering helpers go through the
 * block numbers finder that the program builds from the block service.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.Extensions;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;
    using Siemens.Welrator.Safety.Interface.TreeBuilder;

    using DOLExternal = Siemens.Welrator.Lang.Types.DOLExternal;

    /// <summary>
    ///     Base class for all failsafe make tasks.
    /// </summary>
    [DebuggerDisplay("{DebugString(),nq}")]
    internal abstract class ProgramTaskBase : ITaskName
    {
        /// <summary>
        /// Used only to obtain the program's block numbers finder.
        /// </summary>
        private readonly Siemens.Welrator.PlcLanguages.BlockLogic.IBlockService m_BlockService;

        #region Implementation

        /// <summary>
        /// Invoked through the DebuggerDisplay attribute by reflection, which is why it is marked
        /// as implicitly used.
        /// </summary>
        [UsedImplicitly]
        protected virtual string DebugString()
        {
            return this.GetType().GetCompactName() + " Task=" + this.Name;
        }

        protected ProgramTaskBase(
            Siemens.Welrator.Safety.Interface.FOM.IFProgram fProgram,
            Siemens.Welrator.PlcLanguages.BlockLogic.IBlockService blockService,
            IEnumerable<IPlainTree> fMakeTrees)
        {
            // All three dependencies are required; a null argument fails construction with an
            // ArgumentNullException naming that parameter.
            this.FProgram = fProgram ?? throw new ArgumentNullException(nameof(fProgram));
            this.m_BlockService = blockService ?? throw new ArgumentNullException(nameof(blockService));
            this.FMakeTrees = fMakeTrees ?? throw new ArgumentNullException(nameof(fMakeTrees));
        }

        /// <inheritdoc />
        public virtual string Name
        {
            get
            {
                // Defaults to the full type name, so each concrete task class has a distinct name
                // unless it overrides this.
                return this.GetType().FullName;
            }
        }

        /// <summary>
        /// Gets the safety program.
        /// </summary>
        protected IFProgram FProgram { get; }

        /// <summary>
        /// Gets the Failsafe make trees.
        /// </summary>
        protected IEnumerable<IPlainTree> FMakeTrees { get; }

        /// <summary>
        ///     Gets the next free system block number of the specified Blockclass.
        /// </summary>
        /// <param name="blockType">Type of the block.</param>
        /// <param name="name">The name of the block.</param>
        /// <returns>
        ///     The recommended block number.
        /// </returns>
        [Obsolete("TODO: The Library or BlockGenService should handle the block numbering ONLY!")]
        protected int GetNextFreeSystemBlockNumber(DOLExternal.TypeSystem.BlockClass blockType, string name)
        {
            // The finder is requested from the program on every call rather than kept in a field;
            // the result depends on both the block class and the name.
            return this.FProgram.GetBlockNumbersFinder(this.m_BlockService).GetNextFreeSystemBlockNumber(blockType, name);
        }

        /// <summary>
        ///     Ensures that the passed libraryBlock's block number is valid in the fCpu blocknumber areas
        /// </summary>
        protected void AdaptBlockNumber(Siemens.Welrator.Safety.Interface.FOM.IFBlock fBlock, DOLExternal.TypeSystem.BlockClass blockType, string blockName)
        {
            BlockRange range;
            // Only data blocks, functions and function blocks have a configured range here; any
            // other block class throws InvalidOperationException.
            switch (blockType)
            {
                case DOLExternal.TypeSystem.BlockClass.DATA_BLOCK:
                    {
                        range = this.FProgram.FCpu.FProgramSettings.BlockRanges.DataBlocks;
                        break;
                    }
                case DOLExternal.TypeSystem.BlockClass.FUNCTION:
                    {
                        range = this.FProgram.FCpu.FProgramSettings.BlockRanges.Functions;
                        break;
                    }
                case DOLExternal.TypeSystem.BlockClass.FUNCTION_BLOCK:
                    {
                        range = this.FProgram.FCpu.FProgramSettings.BlockRanges.FunctionBlocks;
                        break;
                    }
                default:
                    throw new InvalidOperationException(string.Format(
                        "BlockType {0} is not supported for block number adaption.",
                        blockType));
            }

            // A number already inside the range is kept. For example, with a function block range
            // of 1 to 100, number 50 stays, while 150 falls outside and is replaced by the next
            // free system number for blockName.
            if (!range.Contains(fBlock.BlockNumber))
            {
                fBlock.BlockNumber = this.GetNextFreeSystemBlockNumber(blockType, blockName);
            }
        }

        #endregion
    }
}
