namespace Siemens.Welrator.Lang.Blocks.DOLExternal
{
    /// <summary>
    /// The loadable binary, as its users call it.
    /// </summary>
    public interface ILoadableBinary
    {
    }
}
