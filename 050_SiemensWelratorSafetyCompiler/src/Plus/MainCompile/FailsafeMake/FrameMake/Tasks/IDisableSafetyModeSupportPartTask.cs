using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{

    /// <summary>
    /// Functions for generating resources for support in order to enable disabling of safety mode on F-Device
    /// </summary>
    internal interface IDisableSafetyModeSupportPartTask
    {
        /// <summary>
        /// Tries to get the support block.
        /// </summary>
        /// <param name="supportBlock">The support block.</param>
        /// <returns></returns>
        bool TryGetSupportBlock(out IFBlock supportBlock);

        /// <summary>
        /// Gets a value indicating whether [safety mode can be disabled].
        /// </summary>
        /// <returns></returns>
        bool SafetyModeCanBeDisabled { get; }

        /// <summary>
        /// Gets a value indicating whether [needs coded block].
        /// </summary>
        /// <returns></returns>
        bool NeedsCodedBlock { get; }

        /// <summary>
        /// Gets the support block.
        /// </summary>
        /// <returns></returns>
        IFBlock LoadSupportBlock();

        /// <summary>
        /// Gets the instance data block for F coordinator c harmony block after creating if it is needed.
        /// </summary>
        /// <param name="runtimegroup">The runtimegroup.</param>
        /// <param name="functionBlock"></param>
        /// <returns>
        /// The F coordinator c harmony instance db.
        /// </returns>
        IFInstanceDataBlock GetOrCreateSupportBlockIdb(IFRuntimegroup runtimegroup, IFBlock functionBlock);

        /// <summary>
        /// Removes the support block instance data block of the given runtime group; pairs with
        /// GetOrCreateSupportBlockIdb, which may have created it for that group.
        /// </summary>
        void CleanUpIdb(IFRuntimegroup runtimegroup);
    }
}
