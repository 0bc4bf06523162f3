using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Blocks.DOLExternal
{
    /// <summary>
    /// Holds information about the block build state.
    /// </summary>
    [PublicUse]
    public interface IBuildInfo
    {
        /// <summary>
        /// Gets or sets  if IECPLObject is OutOfDate.
        /// </summary>
        bool IsUpToDate { get; set; }

        /// <summary>
        /// Gets a value indicating whether IECPLObject is consistent.
        /// </summary>
        bool IsConsistent { get; }

        /// <summary>
        /// Gets or sets the State of Components.
        /// </summary>
        CompileArtefacts CompileState { get; set; }

        /// <summary>
        /// Compiles the block.
        /// </summary>
        /// <param name="feedbackContextForCompileErrors">feedback context for errors, can be null, than default feedback is used</param>
        /// <param name="updateDependencies">if set to true the artefacts are updated.</param>
        /// <returns>true, if compilation was OK, false if the compilation failed.</returns>
        bool Compile(IFeedbackContext feedbackContextForCompileErrors = null, bool updateDependencies = true);
        
        /// <summary>
        /// Marks this instance, that it should build the interface and the body.
        /// </summary>
        /// <param name="deepCheck">if set to true a deep check is executed afterwards.</param>
        /// <param name="make">false clears the mark instead (the block is left out of make).</param>
        void SetMakeBlock(bool deepCheck = false, bool make = true);

        /// <summary>
        /// Marks this instance that it should build the body.
        /// </summary>
        /// <param name="deepCheck">if set to true a deep check is executed afterwards.</param>
        void SetMakeBody(bool deepCheck = false);

        /// <summary>
        /// Marks this instance that it should build the interface.
        /// </summary>
        /// <param name="includeIdentCheck">if set to true check the identification.</param>
        void SetMakeInterface(bool includeIdentCheck = false);

        /// <summary>
        /// Gets a value indicating whether the block body should be recompiled.
        /// </summary>
        /// <value>
        ///     <c>true</c> if block body should be recompiled; otherwise, skip the build of block body because the binary is
        ///     pretty up to date in <c>false</c>.
        /// </value>
        bool ShouldMakeBody { get; }

        /// <summary>
        /// Gets or sets the make responsibility according the caller works in IMakeContext
        /// see: FB_2438.
        /// </summary>
        string MakeResponsibility { get; set; }
        
        /// <summary>
        /// Validate block if it fits to all restrictions on the plc the block will be being used for.
        /// </summary>
        /// <param name="feedback">feedback context used to log validation related messages</param>
        /// <param name="plusCodeBlockReduced">" true if block is meant to be flashed to a plcs flash memory (reduced code block - "LaefferByte"")</param>
        /// <returns>true if the block is compatible to the plc</returns>
        bool ValidateOnCompile(IFeedbackContext feedback = null, bool plusCodeBlockReduced = false);
    }
}
