namespace Siemens.Welrator.PlcLanguages.TisServer {
    /// <summary>
    /// Interface to the TiS Server data address object.
    /// Corresponds to the TiS_CDataAddress c++ class.
    /// </summary>
    public interface ITisDataAddress {

        /// <summary>
        /// Gets or sets the range ID.
        /// </summary>
        /// <value>The range ID.</value>
        Range Range { get; set; }

        /// <summary>
        /// Gets or sets the partnumber (from OP if not 0).
        /// </summary>
        /// <value>The partnumber.</value>
        uint PartNumberRegister { get; set; }

        /// <summary>
        /// Gets or sets the byte address.
        /// </summary>
        /// <value>The byte address.</value>
        uint Byte { get; set;}

        /// <summary>
        /// Gets or sets the bit address.
        /// </summary>
        /// <value>The bit address.</value>
        uint Bit { get; set; }

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        /// <value>The width.</value>
        Width Width { get; set;}

        /// <summary>
        /// Gets or sets the count/cycle.
        /// </summary>
        /// <value>The count.</value>
        uint Count { get; set; }
    }
}
