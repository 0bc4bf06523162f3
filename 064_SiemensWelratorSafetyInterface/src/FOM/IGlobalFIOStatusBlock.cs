namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Interface for failsafe global f-io status block element
    /// </summary>
    public interface IGlobalFIOStatusBlock : IStandardBlock, ICodeBlockBase // its block (073's GlobalFIOStatusBlock) is a standard code block, whose code the F-compiler writes
    {
        /// <summary>
        /// Gets or sets the hardware signature during generation
        /// </summary>
        uint HardwareSignatureDuringGeneration { get; set; }

        /// <summary>
        /// Gets or sets the hardware signature type used during generation
        /// </summary>
        HardwareSignatureTypes HardwareSignatureType { get; set; }
    }
}
