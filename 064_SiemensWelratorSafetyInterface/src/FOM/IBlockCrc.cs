namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Interface to use the same logic for update compile values for plc and failsafe blocks
    /// </summary>
    public interface IBlockCrc
    {
        /// <summary>
        /// Holds a crc, e.g.: offline CRC of a F-Block or the number of bytes in the block buffer of the Block
        /// </summary>
        uint Crc { get; set; }

        /// <summary>
        /// The number of bytes of the <see cref="Crc"/>.
        /// </summary>
        int BufferLenForCrcCalculation { get; set; }
    }
}
