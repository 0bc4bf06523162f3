namespace Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions
{
    /// <summary>
    /// Marker interface states the existence of data block attached to block.
    /// </summary>
    public interface IFHasDataBlock
    {
        /// <summary>
        /// Returing the data block of the class.
        /// </summary>
        IFDataBlock DataBlock { get; }
    }
}
