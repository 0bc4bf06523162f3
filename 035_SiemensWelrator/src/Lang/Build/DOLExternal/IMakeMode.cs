using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Build.DOLExternal
{
    /// <summary>
    /// Read-only settings of a make run. Several of these bool properties mirror flags of the
    /// MakeMode enum: UpdateDependencies, IsConsistentCompile, Rebuild and ResetExtensionMemory.
    /// IgnoreSafetyBlocks and DeepCheckAll have no matching MakeMode flag. Scope tells how much is
    /// built, and Reason tells why the make was started.
    /// </summary>
    [PublicUse]
    public interface IMakeMode
    {
        /// <summary>
        /// Gets the PLC.
        /// </summary>
        /// <value>The PLC.</value>
        VELVOTROInfo PLC { get; }

        /// <summary>
        /// Gets the scope.
        /// </summary>
        /// <value>The scope.</value>
        MakeScope Scope { get; }

        /// <summary>
        /// Gets a value indicating whether [update dependencies].
        /// </summary>
        /// <value>
        /// <c>true</c> if [update dependencies]; otherwise, <c>false</c>.
        /// </value>
        bool UpdateDependencies { get; }

        /// <summary>
        /// Gets a value indicating whether [make all].
        /// </summary>
        /// <value>
        /// <c>true</c> if [make all]; otherwise, <c>false</c>.
        /// </value>
        bool Rebuild { get; }

        /// <summary>
        /// Gets a value indicating whether [compile is consistent].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [compile is consistent]; otherwise, <c>false</c>.
        /// </value>
        bool IsConsistentCompile { get; }

        /// <summary>
        /// Gets the reason for this make action.
        /// </summary>
        /// <value>
        ///   The reason for this make operation
        /// </value>
        MakeReason Reason { get; }

        /// <summary>
        /// Gets or sets a value indicating whether [reset internal memory].
        /// </summary>
        /// <value>
        /// <c>true</c> if [reset internal memory]; otherwise, <c>false</c>.
        /// </value>
        bool ResetExtensionMemory { get;  }

        /// <summary>
        /// Gets a value indicating whether [ignore safety blocks].
        /// </summary>
        /// <value>
        /// <c>true</c> if [ignore safety blocks]; otherwise, <c>false</c>.
        /// </value>
        bool IgnoreSafetyBlocks { get;  }

        /// <summary>
        /// Gets a value indicating whether [deep check all].
        /// </summary>
        /// <value>
        /// <c>true</c> if [deep check all]; otherwise, <c>false</c>.
        /// </value>
        bool DeepCheckAll { get;  }

        /// <summary>
        /// Gets the mode of the make.
        /// </summary>
        /// <value>The mode of the make.</value>
        MakeMode MakeMode { get; }

    }
}
