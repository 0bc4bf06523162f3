namespace Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions
{
    /// <summary>
    /// The plain source view of an instance data block, paired with a coded system instance data block.
    /// </summary>
    public interface IFPlainSourceInstanceDb : IFPlainBlock<IFCodedSystemInstanceDb>, IFHasDataBlock
    {
    }
}
