/*
 * Binds FrameBlockTaskBase to the F_CTRL_D block. The function block sits in the program's control
 * blocks as ControlDSchema, and each runtime group keeps its instance in ControlDInstance. It
 * matches the F_CTRL_2 task except that storing an instance records no block number.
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
    internal class FCtrlDTask : FrameBlockTaskBase
    {
        public FCtrlDTask(IFProgram fProgram, IBlockService blockService, IEnumerable<IPlainTree> fMakeTrees,
                                         IFailsafeLibraryService failsafeLibraryService, IBlockGenerationService blockGenerationService)
            : base(fProgram, blockService, fMakeTrees, failsafeLibraryService, blockGenerationService)
        {
        }
        protected override SystemBlockInformation GetSystemBlockInformation(int blockNumber)
        { 
            return SystemBlockInformation.CreateCtrlDSystemBlockInformation(FProgram.FCpu, blockNumber);
        }
       
        protected override string BlockName { get { return "F_CTRL_D"; } }
        /// <summary>
        /// Checks the same slot that the FunctionBlock getter reads and its setter writes.
        /// </summary>
        protected override bool HasFunctionBlock { get { return FProgram.ControlBlocks.HasControlDSchema; } }
        protected override IFFunctionBlock FunctionBlock
        {
            get { return FProgram.ControlBlocks.ControlDSchema; }
            set { FProgram.ControlBlocks.ControlDSchema = value; }
        }
        protected override bool TryGetInstanceDataBlock(IFRuntimegroup fRuntimegroup, out IFInstanceDataBlock instanceDataBlock)
        {
            // Returns true only if the group flags an instance and that instance is non-null;
            // otherwise the out value stays null.
            instanceDataBlock = null;
            if (fRuntimegroup.ControlBlocks.HasControlDInstance)
                instanceDataBlock = fRuntimegroup.ControlBlocks.ControlDInstance;
            return (instanceDataBlock != null);
        }
        protected override void SetInstanceDataBlock(IFRuntimegroup fRuntimegroup, IFInstanceDataBlock instanceDataBlock)
        {
            // Stores only the instance, so a null argument is accepted here without any member
            // access.
            fRuntimegroup.ControlBlocks.ControlDInstance = instanceDataBlock;
        }
        protected override IEnumerable<IFInstanceDataBlock> InstanceDataBlocks
        {
            // Yields one instance per control-blocks entry that has an F_CTRL_D instance and skips
            // entries without one.
            get { return ControlBlocks.Where(t => t.HasControlDInstance).Select(t => t.ControlDInstance); }
        }
    }
}
