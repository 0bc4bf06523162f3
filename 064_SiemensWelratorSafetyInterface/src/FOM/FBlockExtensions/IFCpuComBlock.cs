namespace Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions
{
    /// <summary>
    /// Defines the standard block FB types for F-program.
    /// </summary>
    public interface IFCpuComBlock : IFPlainBlock, IFCodedBlock, IFLibraryBlock
    {
        /// <summary>
        /// For com bocks - to differentiate them. The Creator Application ID is the same for send and receive blocks.
        /// </summary>
        FCpuComBlockDescriptor CpuComBlockDescriptor { get; set; }
    }
}
