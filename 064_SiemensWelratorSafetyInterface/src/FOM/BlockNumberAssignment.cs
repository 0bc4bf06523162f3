namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Tells whether a block number comes from the system or from a manual change; with Manual, the
    /// manual number is the one returned.
    /// </summary>
    public enum BlockNumberAssignment
    {
        /// <summary>
        /// The number of the block is assugned by the system. The number can be get by PLCNumber.
        /// </summary>
        System,

        /// <summary>
        /// The Number of the block was manually changed. Manual number is stored in PLCNumber and is returned by number. 
        /// </summary>
        Manual,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Automatic = 2,
        ExternallyManaged = 3,
        FixRangeByUser = 4,
        InternallyManaged = 5,
        Selectable = 6,
        SystemBlockRanges = 7,
    }
}
