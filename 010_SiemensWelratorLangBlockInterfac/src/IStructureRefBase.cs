namespace Siemens.Welrator.Lang.BlockInterface
{
    /// <summary>
    /// The structure ref base, as its users call it.
    /// </summary>
    public interface IStructureRefBase
    {
    }
}
