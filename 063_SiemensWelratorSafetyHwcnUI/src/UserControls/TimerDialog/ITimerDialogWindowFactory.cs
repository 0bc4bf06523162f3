/*
 * Factory that hands callers an ITimerDialogWindow instead of building one directly.
 */
namespace Siemens.Welrator.Safety.Hwcn.UI.UserControls.TimerDialog
{
	internal interface ITimerDialogWindowFactory
	{
		ITimerDialogWindow GeTimerDialogWindow();		
	}
}
