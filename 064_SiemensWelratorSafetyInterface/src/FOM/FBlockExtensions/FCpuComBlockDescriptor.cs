namespace Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions
{
    /// <summary>
    /// Special descriptor to identify standard blocks that have the same CreatorApplicationId but not the same behaviour as the generic STUBS.
    /// </summary>
    public enum FCpuComBlockDescriptor
    {
        /// <summary>
        /// The invalid undefined descriptor.
        /// </summary>
        Undefined,

        /// <summary>
        /// Represents a SDP standard block FB
        /// </summary>
        SendDp,

        /// <summary>
        /// Represents a RDP standard block FB
        /// </summary>
        RcvDp,

        /// <summary>
        /// Represents a SDDT standard block FB
        /// </summary>
        SendS7,

        /// <summary>
        /// Represents a RDDT standard block FB
        /// </summary>
        RcvS7,
    }
}
