namespace Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions
{
    /// <summary>
    /// A block extension (all its implementers are: they derive from the F-frame logic block, an FBlockExtension),
    /// so IFBlock.GetFBlockExtension gives it.
    /// </summary>
    public interface ICoverInstance : IFBlockExtension
    {
    }
}
