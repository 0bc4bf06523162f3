namespace Siemens.Welrator.Lang.BlockInterface.DOLInternal
{
    /// <summary>
    /// The block interface factory that a block interface factory session (and the environment and compile session
    /// over it) hands out.
    /// </summary>
    public interface IBlockInterfaceFactory
    {
    }
}
