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
        System = 6,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        AdHoc = 7,
        AllBlocks = 8,
        Block = 9,
        DefaultUnit = 10,
        Entire = 11,
        ExternalMemory = 12,
        Folder = 13,
        Module = 14,
        PLC = 15,
        Plc = 16,
        Program = 17,
        Project = 18,
        SelectedObjects = 19,
        Selection = 20,
        SingleBlock = 21,
        Software = 22,
        TransmitCodeStage = 23,
        Unit = 24,
        // The scope the make's data collection names "File": the narrowest one that compiles consistently (a
        // selection's IsConsistentCompile: Folder and wider).
        File = Folder,
    }
}
