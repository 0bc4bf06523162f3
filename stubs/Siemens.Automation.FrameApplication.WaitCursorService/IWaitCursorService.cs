// Stands in for the host framework's Siemens.Automation.FrameApplication.WaitCursorService interface IWaitCursorService:
// runs an action that may take long under the wait cursor.
using System;

namespace Siemens.Automation.FrameApplication.WaitCursorService
{
    public interface IWaitCursorService
    {
        /// <summary>Runs the action now, showing the wait cursor until it returns.</summary>
        void ExecutePossiblyLongRunningAction(Action action);
    }
}
