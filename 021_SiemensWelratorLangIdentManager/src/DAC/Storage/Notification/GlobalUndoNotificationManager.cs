namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Notification
{
    using Siemens.Automation.ObjectFrame;

    /// <summary>
    /// The undo notification manager the global notification manager creates: the shared undo
    /// subscriptions of <see cref="GlobalUndoNotificationManagerImpl"/> for one working context.
    /// </summary>
    internal class GlobalUndoNotificationManager : GlobalUndoNotificationManagerImpl, IGlobalUndoNotificationManager
    {
        private GlobalUndoNotificationManager(ICoreContext context)
        {
            m_Context = context;
        }

        internal static GlobalUndoNotificationManager CreateInstance(ICoreContext context)
        {
            return new GlobalUndoNotificationManager(context);
        }
    }
}
