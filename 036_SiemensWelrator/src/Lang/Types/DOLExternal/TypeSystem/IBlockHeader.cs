namespace Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem
{
    /// <summary>
    /// The block header, as its users call it.
    /// </summary>
    public interface IBlockHeader
    {
    }
}
