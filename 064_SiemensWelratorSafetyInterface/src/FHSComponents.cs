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
        IOStructureDescCRC = 7,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Crc1 = 8,
        FDestinationAddress = 9,
        FMonitoringTime = 10,
        FSourceAddress = 11,
        IParCRC = 12,
        IStartAddress = 13,
        InputStartAddress = 14,
        IoStructureDescCrc = IOStructureDescCRC,
        IoStructureDescVersion = IOStructureDescVersion,
        IoStructureDescriptionCrc7 = 15,
        IoStructureDescriptionVersion = 16,
        LStructCRC = 17,
        OStartAddress = 18,
        OutputStartAddress = 19,
        PassivationKind = 20,
        StartInputAddress = 21,
        StartOutputAddress = 22,
        UniqueId = 23,
    }
}
