namespace Siemens.Welrator.Lang.BlockLogic.Notification
{
    /// <summary>
    /// The compile unit notification callback target, as its users call it.
    /// </summary>
    public interface ICompileUnitNotificationCallbackTarget
    {
    }
}
