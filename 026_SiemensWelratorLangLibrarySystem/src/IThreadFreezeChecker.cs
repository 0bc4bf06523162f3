namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
    /// <summary>
    /// Checks whether the thread that creates the system library is frozen (blocked too long).
    /// </summary>
    public interface IThreadFreezeChecker
    {
    }
}
