using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface for the result of PreParsePlusCodeBlock.
    /// </summary>
    [PublicUse]
    public interface IPreParseResultBlock
    {
        /// <summary>
        /// Gets or sets the name of the block.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the header of the block.
        /// </summary>
        string Header { get; set; }

        /// <summary>
        /// Gets or sets the BRIVOBEX-Text for all varsections (e.g. VAR_Input etc), including "(* Interface *)".
        /// </summary>
        string VarSections { get; set; }

        /// <summary>
        /// Gets or sets the Body of the block.
        /// </summary>
        string Body { get; set; }

        /// <summary>
        /// Gets or sets a flag set to true if an error occurred in the interface editor
        /// </summary>
        bool IsInterfaceParserError { get; set; }
    }
}
