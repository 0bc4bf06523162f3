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
        Exception = 0xC0 | Cancel,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        AbortedByUser = 256,
        AdditionalSequenceNecessary = 257,
        AllRequiredBlocksAreCreated = 258,
        BlocksAdapted = 259,
        BlocksAreMissing = 260,
        ChangesWasCancelled = 261,
        ChangesWithCriticalErrors = 262,
        ChangesWithErrors = 263,
        ChangesWithWarnings = 264,
        CheckError = 265,
        CheckException = 266,
        CheckSuccess = 267,
        CompileFailed = 268,
        CompileSuccessful = 269,
        ContextDisposing = 270,
        Fail = Error, // the make ORs it into its results and tests ">= Fail" for an error, as Error is meant
        HasErrors = 272,
        IdbReferenceError = 273,
        MakeCanceled_WaitForTestSet = 274,
        NewPreferablyRenumberedBlockAndNoReinitializationAllowed = 275,
        None = 276,
        Nothing = 277,
        NumberOfBlocksRemovedDueToConflicts = 278,
        Ok = OK,
        Succeeded = OK, // the logger returns Error or Succeeded; success is "<= Succeeded"
        Success = OK,
        SuccessWithWarnings = Warning, // IsSuccess: every state up to the one with warnings
        Successful = OK,
        Unused = 284,
        abortedForUsedVersions = 285,
        ok = OK,
        NewHigh = 512,
    }
}
