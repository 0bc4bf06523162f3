namespace Siemens.Welrator.PlcLanguages.TisServer {

    /// <summary>
    /// A segment within a buffer.
    /// </summary>
    public interface IBufferSegment {

        /// <summary>
        /// Gets or sets the offset of the segment.
        /// </summary>
        uint Offset { get; set; }

        /// <summary>
        /// Gets or sets the length of the segment.
        /// </summary>
        uint Length { get; set; }
    }
}
