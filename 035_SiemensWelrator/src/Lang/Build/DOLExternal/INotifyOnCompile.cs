using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Build.DOLExternal
{
    /// <summary>
    /// Notified that state of compile process has changed.
    /// </summary>
    [PublicUse]
    public interface INotifyOnCompile
    {
        /// <summary>
        /// Gets the ordering.
        /// </summary>
        /// <value>The ordering.</value>
        ClientCompileOrder Ordering { get; }

        /// <summary>
        /// Called when Make starts.
        /// </summary>
        /// <param name="startArguments">The start arguments.</param>
        void OnStartingCompile(StartingCompileArguments startArguments);

        /// <summary>
        /// Called when Make ends
        /// </summary>
        /// <param name="finishedArguments">Compile result.</param>
        void OnCompileFinished(FinishedCompileArguments finishedArguments);

        /// <summary>
        /// Called before compile itself starts.
        /// </summary>
        /// <param name="eventArguments">The event arguments.</param>
        void OnPreparationDone(CompileEventArguments eventArguments);

        /// <summary>
        /// Called after all interfaces have been compiles.
        /// </summary>
        /// <param name="eventArguments">The event arguments.</param>
        void OnInterfacesCompiled(InterfaceCompiledEventArguments eventArguments);

        /// <summary>
        /// Called after all call updates have been finished.
        /// </summary>
        /// <param name="eventArguments">The event arguments.</param>
        void OnCallsUpdated(CallsUpdatedEventArguments eventArguments);

        /// <summary>
        /// Called before a block is going to be compiled.
        /// </summary>
        /// <param name="eventArguments">The event arguments.</param>
        /// <param name="block">The block.</param>
        void OnStartingBlockCompile(CompileEventArguments eventArguments,  IBlock block);

        /// <summary>
        /// Called after a block has been compiled.
        /// </summary>
        /// <param name="eventArguments">The event arguments.</param>
        /// <param name="block">The block.</param>
        /// <param name="blockCompileResult">The block compile result.</param>
        void OnFinishedBlockCompile(CompileEventArguments eventArguments,  IBlock block, MakeState blockCompileResult);

        /// <summary>
        /// Runs the general post compile checks.
        /// </summary>
        /// <param name="postCompileArguments">The post compile arguments.</param>
        /// <returns>general post compile result</returns>
        MakeState RunGeneralPostCompileChecks(PostCompileChecksArguments postCompileArguments);

        /// <summary>
        /// Runs the post compile checks.
        /// </summary>
        /// <param name="postCompileArguments">The post compile arguments.</param>
        /// <returns>post result </returns>
        MakeState RunConsistencyPostCompileChecks(PostCompileChecksArguments postCompileArguments);

      
    }
}
