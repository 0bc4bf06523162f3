namespace Siemens.Welrator.PlcLanguages.TisServer {

    /// <summary>
    /// Describes how a value within a buffer is to be interpreted.
    /// </summary>
    public interface IInterpretationHint {

        /// <summary>
        /// NameLength is stored beside Name; keep the two consistent when setting the name.
        /// </summary>
        uint NameLength { get; set; }

        string Name { get; set; }

        uint TypeRID { get; set; }

        /// <summary>
        /// Locates the value in the buffer by offset and length.
        /// </summary>
        IBufferSegment ValueLocation { get; set; }

        /// <summary>
        /// Buffer offsets of the validity information for the value.
        /// </summary>
        uint ValidityOffset { get; set; }

        uint ValidityCountOffset { get; set; }
    }
}
