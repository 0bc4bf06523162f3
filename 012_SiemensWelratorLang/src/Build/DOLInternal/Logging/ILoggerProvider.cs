namespace Siemens.Welrator.Lang.Build.DOLInternal.Logging
{
    /// <summary>
    /// The logger provider, as its users call it.
    /// </summary>
    public interface ILoggerProvider
    {
    }
}
