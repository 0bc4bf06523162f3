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
        None
    }
}
