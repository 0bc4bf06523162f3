namespace Siemens.Welrator.Lang.Build.DOLExternal
{
    /// <summary>
    /// The compile common data, as its users call it.
    /// </summary>
    public interface ICompileCommonData
    {
    }
}
