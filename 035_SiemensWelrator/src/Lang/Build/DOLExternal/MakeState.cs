using System;

using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Build.DOLExternal
{
    /// <summary>
    /// Used in OnStartingBlockBuild to tell what to do
    /// </summary>
    /// <remarks>
    /// This flag-enum also use in checks to force rebuild, e.g.
    /// (state == MakeState.Continue || (state &amp;  MakeState.RestartCompile) != 0)
    /// </remarks>
    [PublicUse]
    [Flags]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1008:EnumsShouldHaveZeroValue")]
    public enum MakeState
    {
        /// <summary>
        /// Noting to do.
        /// </summary>
        Continue = 0,
        
        /// <summary>
        /// Ok.
        /// </summary>
        OK = 0x01,
        
        /// <summary>
        /// Warning.
        /// </summary>
        Warning = 0x02 | OK,

        /// <summary>
        /// Explicit request to restart the compilation
        /// </summary>
        RestartCompile = 0x04 | Warning,
        
        /// <summary>
        /// Error.
        /// </summary>
        Error = 0x08 | RestartCompile,
        
        /// <summary>
        /// build not possible since some needed packages are missing.
        /// </summary>
        PackageMissing = 0x10 | Error,

        /// <summary>
        /// Cancel with error.
        /// </summary>
        Cancel = 0x20 | PackageMissing,
        
        /// <summary>
        /// Make program broken.
        /// </summary>
        Exception = 0xC0 | Cancel 
    }
}
