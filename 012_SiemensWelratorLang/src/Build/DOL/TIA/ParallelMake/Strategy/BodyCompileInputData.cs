using System;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.PlcLanguages.BlockLogic;


namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Strategy
{
    /// <summary>
    /// Carries a block into the body compile step, together with the outcome of its interface
    /// compile.
    /// </summary>
    class BodyCompileInputData
    {
        public IBlockInfo BlockInfo { get; }

        /// <summary>
        /// Entity and IecplObject are read from BlockInfo on each access and are not cached.
        /// </summary>
        public ICompileEntity Entity => BlockInfo.CompileEntity;

        public IIECPLObject IecplObject => BlockInfo.IECPLObject;

        /// <summary>
        /// Inilicates if the step 'interface compile' was successful or skipped. If false, the step 'interface compile' was executes and failed.
        /// When 'interface compile' is skipped then we can expect that originally the block was already in state 'compiled'.
        /// </summary>
        public bool InterfaceCompileWasSuccessful { get; }

        public BodyCompileInputData(IBlockInfo block, bool interfaceCompileWasSuccessful)
        {
            BlockInfo = block ?? throw new ArgumentNullException("block");
            InterfaceCompileWasSuccessful = interfaceCompileWasSuccessful;
        }
    }
}
