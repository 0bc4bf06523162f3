using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Logging;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Progress;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Sequencing;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.BlockInterface.Services;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.Services;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.Workflow
{
    internal class InterfaceCompilePhase
    {
        private readonly ISequencer m_Sequencer;

        public InterfaceCompilePhase(ISequencer sequencer)
        {
            m_Sequencer = sequencer ?? throw new ArgumentNullException(nameof(sequencer));
        }

        /// <summary>
        /// Compiles interfaces of blocks that need it in sequencer order and returns every relevant
        /// block for the body compile, including those whose interface failed.
        /// </summary>
        public bool Execute(IEnumerable<BlockInfo> objectsRelevantForMake, IParallelMakeLogger parallelMakeLogger, IProgress progress, out IReadOnlyList<Result> objectsForBodyCompile)
        {
            if (progress == null)
            {
                throw new ArgumentNullException(nameof(progress));
            }

            bool success = true;

            // Preparation must run before the loop: it registers blocks with the sequencer and
            // sets the global variable make level before any interface is compiled.
            PrepareBlocksForInterfaceAndBodyCompile(m_Sequencer, objectsRelevantForMake, out IReadOnlyList<BlockInfo> objectForInterfaceCompile,
                out objectsForBodyCompile);

            using (progress.NextPhase("Adapt interface"))
            {
                foreach (BlockInfo blockInfo in objectForInterfaceCompile)
                {
                    IEnumerable<ICompileMessage> compileMessages = CompileInterface(blockInfo);
                    // A block with an interface error keeps its interface make level, which
                    // Result.HasInterfaceError reports to the body compile phase; the loop still
                    // continues with the remaining blocks.
                    if (LogBlockInterfaceMessages(blockInfo.IECPLObject.Name, compileMessages, parallelMakeLogger))
                    {
                        success = false;
                        continue;
                    }

                    // Clearing the make level only after a clean compile is what marks the
                    // interface as done.
                    ResetInterfaceRelevantMakeLevels(blockInfo);
                }
            }

            return success;
        }

        private static void ResetInterfaceRelevantMakeLevels(BlockInfo blockInfo)
        {
            MakeUtilities.SetMakeLevel(blockInfo.IECPLObject.CoreObject, MakeLevel.InterfaceRelevant, false);
        }

        private static IEnumerable<ICompileMessage> CompileInterface(BlockInfo blockInfo)
        {
            return ((IBlockInterfaceParallelCompileSupport) blockInfo.IECPLObject.BlockInterface).CompileInterface(false, false);
        }

        private static void PrepareBlocksForInterfaceAndBodyCompile(
            ISequencer sequencer,
            IEnumerable<BlockInfo> objectsRelevantForMake,
            out IReadOnlyList<BlockInfo> objectsForInterfaceCompile,
            out IReadOnlyList<Result> objectsForBodyCompile)
        {
            var objectsForBodyCompileBuilder = new List<Result>();
            foreach (BlockInfo blockInfo in objectsRelevantForMake)
            {
                // Every block goes to the body compile list, but only blocks with an interface
                // relevant make level are sequenced for interface compile.
                if (blockInfo.HasMakeLevelRelevantForInterfaceCompile())
                {
                    sequencer.AddBlock(blockInfo);
                }

                objectsForBodyCompileBuilder.Add(new Result(blockInfo));

                // Setting the global variables has to be done even before the interface compile. Because otherwise cached
                // links between blocks pointing to a specific global variable version (only a write happened) will be adjusted
                // during the interface compile which will create new actions. The compile order and so on is already mixed up at this point
                // which makes it difficult to understand which iteration we have to deal with. So the idea is to always have the current
                // variable content (including potential actions) in the global store when compiling an interface to avoid that much corner cases.
                MakeUtilities.SetMakeLevel(blockInfo.IECPLObject.CoreObject, MakeLevel.GlobalVariableUpdated, true);
            }

            objectsForBodyCompile = objectsForBodyCompileBuilder;
            // The sequencer decides the order, so blocks added here may come back reordered
            // according to their dependencies.
            objectsForInterfaceCompile = sequencer.GetBlocksInSeq(false).Cast<BlockInfo>().ToList();
        }

        private bool LogBlockInterfaceMessages(string blockName, IEnumerable<ICompileMessage> compileMessages, IParallelMakeLogger parallelMakeLogger)
        {
            // An empty message list returns early so no compile logger is created for blocks
            // without messages.
            if (!compileMessages.Any())
            {
                return false;
            }

            bool error = false;
            var compileLogger = parallelMakeLogger.GetOrCreateCompileLogger(blockName);

            foreach (ICompileMessage message in compileMessages)
            {
                // All messages are still forwarded after the first error; the flag only decides
                // whether the failed result is logged once at the end.
                if (!error && message.Error)
                {
                    error = true;
                }

                message.AddTo((IFeedbackContext) compileLogger, null);
            }

            if (error)
            {
                compileLogger.LogResult("BL_COMPILE_FAILED", null);
            }

            return error;
        }

        /// <summary>
        ///   Result of the interface compile phase for one block. Contains the <see cref="BlockInfo"/> of the block and
        ///   whether the block has an interface error.
        /// </summary>
        internal class Result
        {
            public BlockInfo Block { get; }
            /// <summary>
            /// Computed live from the make level, so it turns false once the interface level has
            /// been reset.
            /// </summary>
            public bool HasInterfaceError => Block.HasMakeLevelRelevantForInterfaceCompile();

            public Result(BlockInfo block)
            {
                Block = block ?? throw new ArgumentNullException(nameof(block));
            }
        }
    }
}
