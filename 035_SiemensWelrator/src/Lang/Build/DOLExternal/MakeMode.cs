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
    public enum MakeMode : ushort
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
        // Tested alone by the storage manager (no make selection sets it): a bit of its own.
        CBlock = 0x200,
        COMPILE = Compile,
        // Tested alone by the offset calculation (no make selection sets it): a bit of its own.
        CheckTemporaryInterface = 0x100,
        // 009 sets Compile when it rebuilds all; its tests (COMPILE, Compile) mean that mode.
        Compile = RebuildAll,
        // The offset repair sets ForceRecalculateRelevantOffsets and the interface compile tests it as RecalculateOffsets.
        ForceRecalculateRelevantOffsets = 0x40,
        // The library make, as Library (COMPILE and Compile likewise).
        LIBRARY = Library,
        // Tested alone by the storage manager (no make selection sets it): a bit of its own.
        Library = 0x400,
        // Tested alone by the offset storage (no make selection sets it): a bit of its own.
        MakeCRC = 0x800,
        // The offset repair sets Normal back after the forced recalculation: no mode flag.
        Normal = None,
        // Tested alone by the offset calculation (no make selection sets it): a bit of its own.
        RepairMode = 0x1000,
        // Members the callers name that this copy lacked.
        Consistency = 32,
        // The make selection sets ForcedRebuild in GeneralRebuild's place (between Rebuild and ResetExtensionMemory).
        ForcedRebuild = GeneralRebuild,
        InterfaceOnly = 128,
        // Tested to reset the extension memory (ExtensionMemoryReset), which the selection sets as ResetExtensionMemory.
        RecalculateExtensionMemory = ResetExtensionMemory,
        RecalculateOffsets = ForceRecalculateRelevantOffsets,
    }
}
