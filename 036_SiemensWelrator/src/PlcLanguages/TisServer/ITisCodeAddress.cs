namespace Siemens.Welrator.PlcLanguages.TisServer {
    /// <summary>
    /// Interface to the TiS Server code address object.
    /// Corresponds to the TiS_CCodeAddress c++ class.
    /// </summary>
    public interface ITisCodeAddress {

        /// <summary>
        /// Gets or sets the block type.
        /// </summary>
        /// <value>The block type.</value>
        Block Block { get; set; }

        /// <summary>
        /// Gets or sets the block number.
        /// </summary>
        /// <value>The block number.</value>
        int Number { get; set; }

        /// <summary>
        /// Gets or sets the code range start instruction address.
        /// </summary>
        /// <value>The code range start instruction address.</value>
        long Instruction {get;set;}

        /// <summary>
        /// Gets or sets the code range instruction length.
        /// </summary>
        /// <value>The code range instruction length.</value>
        int Length { get; set; }
    }
}
