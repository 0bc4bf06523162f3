namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Undef is zero and the match kinds are plain sequential values, not flags, so they must not
    /// be combined.
    /// </summary>
    public enum GetNewParaNumMatchType
    {
        Undef = 0,

        /// <summary>
        /// Match in error block
        /// </summary>
        Error = 0x1,

        /// <summary>
        /// Match in new parameter sequence
        /// </summary>
        Section = 0x2,

        /// <summary>
        /// Match in name of the old id
        /// </summary>
        Name = 0x3,

        /// <summary>
        /// Match in full id path of the old id
        /// </summary>
        IdPath = 0x4,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Destroyed = 5,
        Reordered = 6,
    }
}
