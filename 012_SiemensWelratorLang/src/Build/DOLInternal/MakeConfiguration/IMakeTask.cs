namespace Siemens.Welrator.Lang.Build.DOLInternal.MakeConfiguration
{
    /// <summary>
    /// The make task, as its users call it.
    /// </summary>
    public interface IMakeTask
    {
    }
}
