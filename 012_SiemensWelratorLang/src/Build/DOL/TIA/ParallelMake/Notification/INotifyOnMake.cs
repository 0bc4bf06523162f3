using System.Collections.Generic;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Selection;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Notification
{
    /// <summary>
    /// Adapter Interface
    /// </summary>
    internal interface INotifyOnMake
    {
        /// <summary>
        /// Called after preparation done. If abortMakeWorkflow is set, there is nothing more to do.
        /// </summary>
        void OnPreparationDone(bool abortMakeWorkflow);

        /// <summary>
        /// Called after interfaces are compiled. If abortMakeWorkflow is set, there is nothing more to do.
        /// </summary>
        void OnInterfacesCompiled(bool abortMakeWorkflow);

        /// <summary>
        /// Informs when Target.Make on interface and body of a block is done.
        /// </summary>
        void OnFinishedBlockCompile(IIECPLObject block,
            bool compileResult);

        /// <summary>
        /// Notification which informs about the whole compile result.
        /// <remarks>This notification is not fired if a critical error happened during preparation
        /// (exception containing MessageBox)</remarks>
        /// </summary>
        /// <param name="overallCompileResult">Compiled (might have errors or warnings)</param>
        /// <param name="compiledBlocks">All block infos during make</param>
        /// <param name="isFinalPhase">If one make loop is done (could be a loop with foreground mode disabled),
        /// IsFinalPhase is true. In case of foregroundmode Enabled, IsFinalPhase is true too</param>
        void OnCompileFinished(bool overallCompileResult, IEnumerable<IBlockInfo> compiledBlocks, bool isFinalPhase);
    }
}
