namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Notification
{
    using Siemens.Automation.Basics;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

    /// <summary>
    /// The undo notification manager the global notification manager creates: the shared undo
    /// subscriptions of <see cref="GlobalUndoNotificationManagerImpl"/> for one working context.
    /// </summary>
    internal class GlobalUndoNotificationManager : GlobalUndoNotificationManagerImpl, IGlobalUndoNotificationManager
    {
        private GlobalUndoNotificationManager(IWorkingContext workingContext)
        {
            m_Context = workingContext.GetProjectContext();
        }

        internal static GlobalUndoNotificationManager CreateInstance(IWorkingContext workingContext)
        {
            return new GlobalUndoNotificationManager(workingContext);
        }
    }
}
