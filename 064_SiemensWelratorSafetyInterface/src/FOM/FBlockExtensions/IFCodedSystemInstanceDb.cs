namespace Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions
{
    /// <summary>
    /// The coded view of a system instance data block, whose plain view is a source instance data block.
    /// </summary>
    public interface IFCodedSystemInstanceDb : IFCodedBlock<IFPlainSourceInstanceDb>, IFHasDataBlock
    {
    }
}
