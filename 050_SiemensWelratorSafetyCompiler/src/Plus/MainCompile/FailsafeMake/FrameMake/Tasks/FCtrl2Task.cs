/*
 * Binds the overridable members of FrameBlockTaskBase to the F_CTRL_2 block. The function block
 * lives in the program's control blocks as Control2Schema, and each runtime group keeps its own
 * instance in Control2Instance. System block information is built from the CPU and the requested
 * block number.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.Control;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    internal class FCtrl2Task : FrameBlockTaskBase
    {
        public FCtrl2Task(IFProgram fProgram, IBlockService blockService, IEnumerable<IPlainTree> fMakeTrees,
                                         IFailsafeLibraryService failsafeLibraryService, IBlockGenerationService blockGenerationService)
            : base(fProgram, blockService, fMakeTrees, failsafeLibraryService, blockGenerationService)
        {
        }
        protected override SystemBlockInformation GetSystemBlockInformation(int blockNumber)
        { 
            return SystemBlockInformation.CreateCtrl2SystemBlockInformation(FProgram.FCpu, blockNumber);
        }
       
        protected override string BlockName { get { return "F_CTRL_2"; } }
        /// <summary>
        /// Checks the same program slot that the FunctionBlock getter reads and its setter writes.
        /// </summary>
        protected override bool HasFunctionBlock { get { return FProgram.ControlBlocks.HasControl2Schema; } }
        protected override IFFunctionBlock FunctionBlock
        {
            get { return FProgram.ControlBlocks.Control2Schema; }
            set { FProgram.ControlBlocks.Control2Schema = value; }
        }
        /// <summary>
        /// Returns true only when the group reports an instance and that instance is non-null;
        /// otherwise the out value stays null.
        /// </summary>
        protected override bool TryGetInstanceDataBlock(IFRuntimegroup fRuntimegroup, out IFInstanceDataBlock instanceDataBlock)
        {
            instanceDataBlock = null;
            if (fRuntimegroup.ControlBlocks.HasControl2Instance)
                instanceDataBlock = fRuntimegroup.ControlBlocks.Control2Instance;
            return (instanceDataBlock != null);
        }
        /// <summary>
        /// Besides storing the instance, copies its block number to Ctrl2IdbNrStore, so the
        /// argument must be non-null.
        /// </summary>
        protected override void SetInstanceDataBlock(IFRuntimegroup fRuntimegroup, IFInstanceDataBlock instanceDataBlock)
        {
            fRuntimegroup.ControlBlocks.Control2Instance = instanceDataBlock;
            fRuntimegroup.ControlBlocks.Ctrl2IdbNrStore = instanceDataBlock.BlockNumber;
        }
        protected override IEnumerable<IFInstanceDataBlock> InstanceDataBlocks
        {
            // Yields one instance per control-blocks entry that has an F_CTRL_2 instance and skips
            // the rest.
            get { return ControlBlocks.Where(t => t.HasControl2Instance).Select(t => t.Control2Instance); }
        }
    }
}
