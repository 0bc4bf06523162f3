namespace Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions
{
    /// <summary>
    /// Represents the group a block belongs to.
    /// </summary>
    public enum BlockGroup
    {
        /// <summary>
        /// There is no valid group of the block.
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// The block belongs to the I/O handling.
        /// </summary>
        IO = 1,

        /// <summary>
        /// The block belongs to the CPU communication.
        /// </summary>
        CommunicationCpu = 2,

        /// <summary>
        /// The block belongs to the runtime group communication.
        /// </summary>
        CommunicationRtg = 3,

        /// <summary>
        /// The block belongs to the source group.
        /// </summary>
        Source = 4,

        /// <summary>
        /// The block belongs to the FOB split group.
        /// </summary>
        FobSplit = 5,

        /// <summary>
        /// The block belongs to the global F-program context.
        /// </summary>
        GlobalFProgramContext = 6,

        /// <summary>
        /// The block belongs to the communication cover.
        /// </summary>
        CommunicationCover = 7,

        /// <summary>
        /// The block belongs to the provider.
        /// </summary>
        OpcProvider = 8,

        /// <summary>
        /// The block belongs to the consumer.
        /// </summary>
        OpcConsumer = 9,

        /// <summary>
        /// The block belongs to the provider diagnostic.
        /// </summary>
        OpcProviderDiagnostic = 10,
    }
}
