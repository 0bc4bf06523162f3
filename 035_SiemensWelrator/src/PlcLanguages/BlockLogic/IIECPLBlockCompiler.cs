using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface for a block compiler.
    /// </summary>
    [PublicUse]
    public interface IIECPLBlockCompiler
    {
        /// <summary>
        /// Attaches the compiler to a block.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <returns>True if attached, false otherwise.</returns>
        bool Attach(IBlock block);

        /// <summary>
        /// Detaches the compiler from the block.
        /// </summary>
        void Detach();

        /// <summary>
        /// Updates the dependencies of the block.
        /// </summary>
        /// <param name="updateCalls">Whether calls are updated too.</param>
        /// <returns>True if succeeded, false otherwise.</returns>
        bool UpdateDependencies(bool updateCalls);

        /// <summary>
        /// Runs the pre compile step.
        /// </summary>
        /// <returns>True if succeeded, false otherwise.</returns>
        bool PreCompile();

        /// <summary>
        /// Runs the compile step.
        /// </summary>
        /// <returns>True if succeeded, false otherwise.</returns>
        bool Compile();

        /// <summary>
        /// Runs the post compile step.
        /// </summary>
        /// <returns>True if succeeded, false otherwise.</returns>
        bool PostCompile();

        /// <summary>
        /// Checks the target of the block.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <returns>True if succeeded, false otherwise.</returns>
        bool CheckTarget(IBlock block);

        /// <summary>
        /// Updates the compiler settings of the block.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <returns>True if succeeded, false otherwise.</returns>
        bool UpdateCompilerSettings(IBlock block);
    }
}
