namespace Siemens.Welrator.Lang.FLDiagram
{
    /// <summary>
    /// Indicates the directions of pins. Equivalent with the directions in VB/BRIVOBEX-Blocks and DataBlocks.
    /// </summary>
    [Siemens.Welrator.Lang.Infrastructure.ComponentContracts.PublicUse()]
    public enum PinDirection
    {
        /// <summary>
        /// The direction is not known.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// The direction is TEMP.
        /// </summary>
        Operand = 1,
        /// <summary>
        /// The direction is INPUT.
        /// </summary>
        Input = 2,
        /// <summary>
        /// The direction is OUTPUT.
        /// </summary>
        Output = 3,
        /// <summary>
        /// The direction is IN_OUT.
        /// </summary>
        InOut = 4,
    }
}
