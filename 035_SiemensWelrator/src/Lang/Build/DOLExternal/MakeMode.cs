using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Build.DOLExternal
{
    /// <summary>
    ///     defines the mode of the build process.
    /// </summary>
    /// <remarks>
    /// Please add in the same /rollering update also the converting from S7XML-XML-mode-element to
    /// the 'MakeMode' flag-enumeration. see <c>MakeHelper.GetMakeMode(XML.MakeProject modes)</c> or <c>#.SaveS7XMLAction.ComplexModeAppendElement</c>
    /// </remarks>
    [PublicUse]
    [Flags]
    public enum MakeMode : byte
    {
        /// <summary>
        /// The 'None' flags has the meaning, that none of the 'non-essential'-checks(execution, bock and interface checks)
        /// should be performed.
        /// </summary>
        None = 0x0,

        /// <summary>
        /// UpdateDependencies.
        /// </summary>
        UpdateDependencies = 0x1,

        /// <summary>
        /// Compile is consistent.
        /// </summary>
        IsConsistentCompile = 0x2,

        /// <summary>
        /// Rebuild.
        /// </summary>
        Rebuild = 0x4,

        /// <summary>
        /// Force general recheck.
        /// </summary>
        GeneralRebuild = 0x8,

        /// <summary>
        /// Reset extension memory.
        /// </summary>
        ResetExtensionMemory = 0x10,

        /// <summary>
        /// The full update build consists of those flags.
        /// </summary>
        RebuildAll = Rebuild | IsConsistentCompile | UpdateDependencies,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Build = 17,
        CBlock = 18,
        COMPILE = 19,
        CheckTemporaryInterface = 20,
        Compile = 21,
        ForceRecalculateRelevantOffsets = 22,
        LIBRARY = 23,
        Library = 24,
        MakeCRC = 25,
        Normal = 26,
        RepairMode = 27,
        // Members the callers name that this copy lacked.
        Consistency = 32,
        ForcedRebuild = 64,
        InterfaceOnly = 128,
        RecalculateExtensionMemory = 28,
        RecalculateOffsets = 29, 
    }
}
