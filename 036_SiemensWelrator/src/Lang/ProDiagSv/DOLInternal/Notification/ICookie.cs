namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Notification
{
    /// <summary>
    /// The cookie, as its users call it.
    /// </summary>
    public interface ICookie
    {
    }
}
