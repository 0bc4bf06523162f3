namespace Siemens.Welrator.Lang.IPI.Target.Notification
{
    /// <summary>
    /// The target changes, as its users call it.
    /// </summary>
    public interface ITargetChanges
    {
    }
}
