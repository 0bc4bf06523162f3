namespace Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions
{
    /// <summary>
    /// The coded view of a system data block, whose plain view is a source data block.
    /// </summary>
    public interface IFCodedSystemDb : IFCodedBlock<IFPlainSourceDb>, IFHasDataBlock
    {
    }
}
