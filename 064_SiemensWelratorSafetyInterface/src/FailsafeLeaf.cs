namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// The failsafe leaf
    /// </summary>
    public enum FailsafeLeaf
    {
        /// <summary>
        /// general
        /// </summary>
        General,

        /// <summary>
        /// add runtime group
        /// </summary>
        AddRuntimeGroup,

        /// <summary>
        /// failsafe blocks
        /// </summary>
        FailsafeBlocks,

        /// <summary>
        /// UDTs
        /// </summary>
        FailsafeUdts,

        /// <summary>
        /// failsafe web users
        /// </summary>
        FailsafeWebUsers,

        /// <summary>
        /// protection
        /// </summary>
        Protection,

        /// <summary>
        /// settings
        /// </summary>
        Settings,

        /// <summary>
        /// runtime group
        /// </summary>
        RuntimeGroup,

        /// <summary>
        /// F-Communications
        /// </summary>
        FCommunications,

        /// <summary>
        /// none
        /// </summary>
        None,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Block = 10,
        Blocks = 11,
        CPUProperties = 12,
        Cpu = 13,
        Default = 14,
        FAILSAFE_RUNTIMEGROUP = 15,
        FAILSAFE_RUNTIMEGROUPS = 16,
        FCpu = 17,
        FDataBlocks = 18,
        FProgram = 19,
        F_ProgTree = 20,
        FailsafeCpuProtection = 22,
        FailsafeRuntimeGroup = 23,
        GeneralPropertiesConfigNotMatchingEsd = 24,
        IFailsafeInfo = 25,
        Interface = 26,
        LocalData = 27,
        NONE = None,
        PROGRAM_SETTINGS_STORED_SAFETY_SYSTEM_VERSION = 28,
        ProjectProperties = 29,
        SafetyProgram = 31,
        SafetySystemVersion = 32,
        SourceExpert = 33,
        // The runtime group leaves' spelling of RuntimeGroup and AddRuntimeGroup; the editor's container finds the leaf
        // that holds the runtime groups' nodes, the add runtime group leaf, as RuntimeGroups.
        Runtimegroup = RuntimeGroup,
        AddRuntimegroup = AddRuntimeGroup,
        RuntimeGroups = AddRuntimeGroup,
        // The editor opens on the F-CPU's leaf, the general leaf, as FailsafeCpu.
        FailsafeCpu = General,
    }
}
