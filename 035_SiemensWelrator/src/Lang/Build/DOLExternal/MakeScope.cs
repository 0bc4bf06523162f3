using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Build.DOLExternal
{
    /// <summary>
    /// Scope of a make, from a single editor compile up to the whole PLC. Undef is zero, the
    /// default of an uninitialized value. Values are set explicitly, so they stay stable even if
    /// members are added.
    /// </summary>
    [PublicUse]
    public enum MakeScope
    {
        /// <summary>
        /// The undef
        /// </summary>
        Undef = 0,
        
        /// <summary>
        /// The editor compile
        /// </summary>
        EditorCompile = 1,

        /// <summary>
        /// The selected block
        /// </summary>
        Blocks = 2,

        /// <summary>
        /// The selected unit
        /// </summary>
        Units = 3,

        /// <summary>
        /// The project
        /// </summary>
        BuildInUnit = 4,
        
        /// <summary>
        /// Compile everything.
        /// </summary>
        WholePLC = 5,
        // Members the PLC languages name that this copy lacked. The make compares scopes by their order (a rebuild is
        // dropped up to Module, Folder and wider compile consistently, dependencies are updated above Block), so each
        // takes the member above that it stands for; those with no counterpart keep a value of their own.
        System = WholePLC, // the controller selected, or no selection given
        AdHoc = 7, // no counterpart; no make selection creates it
        AllBlocks = WholePLC,
        Block = EditorCompile, // a single object compiled from its editor
        DefaultUnit = BuildInUnit, // the default unit is the controller's built-in unit
        Entire = 11, // no counterpart; no make selection creates it
        ExternalMemory = WholePLC, // the parallel make refreshes the global software checksum after a whole-PLC make
        Folder = Units, // the narrowest consistent scope: the block compile's consistency checks begin at Units
        Module = Blocks, // a selection with no folder, unit or controller
        PLC = WholePLC,
        Plc = WholePLC,
        Program = 17, // no counterpart; no make selection creates it
        Project = WholePLC,
        SelectedObjects = Blocks,
        Selection = Blocks,
        SingleBlock = EditorCompile,
        Software = WholePLC,
        TransmitCodeStage = 23, // no counterpart; no make selection creates it
        Unit = Units,
        // The scope the make's data collection names "File": the narrowest one that compiles consistently (a
        // selection's IsConsistentCompile: Folder and wider).
        File = Folder,
    }
}
