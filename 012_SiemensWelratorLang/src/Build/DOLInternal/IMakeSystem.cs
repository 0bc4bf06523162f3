namespace Siemens.Welrator.Lang.Build.DOLInternal
{
    /// <summary>
    /// The make system, as its users call it.
    /// </summary>
    public interface IMakeSystem
    {
    }
}
