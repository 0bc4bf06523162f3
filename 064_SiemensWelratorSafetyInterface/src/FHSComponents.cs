namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Components of the F-hardware signature
    /// </summary>
    public enum FHSComponents
    {
        /// <summary>
        /// F-parameter CRC
        /// </summary>
        FParCRC = 0,
        /// <summary>
        /// Passivation
        /// </summary>
        SQPassivation = 1,
        /// <summary>
        /// Input start address
        /// </summary>
        InputStartAdress = 2,
        /// <summary>
        /// Output start address
        /// </summary>
        OutputStartAdress = 3,
        /// <summary>
        /// Slot number
        /// </summary>
        SlotNumber = 4,
        /// <summary>
        /// Subslot number
        /// </summary>
        SubSlotNumber = 5,
        /// <summary>
        /// Version of the IO structure description
        /// </summary>
        IOStructureDescVersion = 6,
        /// <summary>
        /// CRC of the IO structure description
        /// </summary>
        IOStructureDescCRC = 7
    }
}
