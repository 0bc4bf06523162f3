namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Notification
{
    /// <summary>
    /// The supervision, as its users call it.
    /// </summary>
    public interface ISupervision
    {
    }
}
