namespace Siemens.Welrator.Lang.Build.DOLExternal
{
    /// <summary>
    /// The compile data, as its users call it.
    /// </summary>
    public interface ICompileData
    {
    }
}
