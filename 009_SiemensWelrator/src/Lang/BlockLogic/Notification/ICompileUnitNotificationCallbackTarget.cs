namespace Siemens.Welrator.Lang.BlockLogic.Notification
{
    /// <summary>
    /// The compile unit notification callback target, as its users call it.
    /// </summary>
    internal interface ICompileUnitNotificationCallbackTarget
    {
        /// <summary>What is called with the changes the notification collected (null once unsubscribed).</summary>
        System.Action<ICompileUnitChanges> Callback { get; }
    }
}
