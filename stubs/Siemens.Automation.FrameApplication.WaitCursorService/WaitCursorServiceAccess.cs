// Stands in for the host framework's Siemens.Automation.FrameApplication.WaitCursorService class WaitCursorServiceAccess:
// the wait cursor service of a working context (the one the context holds; else one that sets the wait cursor of
// Windows Forms while the action runs).
using System;
using Siemens.Automation.Basics;

namespace Siemens.Automation.FrameApplication.WaitCursorService
{
    public static class WaitCursorServiceAccess
    {
        public static IWaitCursorService LoadFromWorkingContext(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }

            return workingContext.GetService(typeof(IWaitCursorService)) as IWaitCursorService ?? new FormsWaitCursorService();
        }

        private sealed class FormsWaitCursorService : IWaitCursorService
        {
            public void ExecutePossiblyLongRunningAction(Action action)
            {
                System.Windows.Forms.Cursor previous = System.Windows.Forms.Cursor.Current;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                try
                {
                    action();
                }
                finally
                {
                    System.Windows.Forms.Cursor.Current = previous;
                }
            }
        }
    }
}
