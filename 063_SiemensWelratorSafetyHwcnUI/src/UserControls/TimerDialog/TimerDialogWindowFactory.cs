/*
 * Builds a new timer confirmation dialog on each call, always with a sixty-second countdown.
 */
namespace Siemens.Welrator.Safety.Hwcn.UI.UserControls.TimerDialog
{
    internal class TimerDialogWindowFactory : ITimerDialogWindowFactory
    {
        public ITimerDialogWindow GeTimerDialogWindow()
        {
            return  new TimerDialogWindow(60);
        }
    }
}
