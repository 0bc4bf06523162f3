namespace Siemens.Welrator.Lang.Build
{
    /// <summary>
    /// The make compile context base, as its users call it.
    /// </summary>
    public interface IMakeCompileContextBase
    {
    }
}
