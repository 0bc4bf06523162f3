namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification
{
    /// <summary>
    /// The spl editor notification arranger, as its users call it.
    /// </summary>
    public interface ISplEditorNotificationArranger
    {
    }
}
