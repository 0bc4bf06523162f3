/*
 * Control names for the timer dialog, grouped as the window, a main panel with confirm warning and
 * message labels, and a footer with Yes and No buttons.
 */
namespace Siemens.Welrator.Safety.Hwcn.UI.UserControls.TimerDialog
{
	internal static class TimerDialogControlNames
	{
		public const string TimerDialogWindowName = "TimerDialogWindow";

		public const string PanelMain = "m_PanelMain";
		public const string LabelConfirmWarning = "m_LabelConfirmWarning";
		public const string LabelConfirmMessage = "m_LabelConfirmMessage";

		public const string PanelFooterName = "m_PanelFooter";
		public const string ButtonYesName = "m_ButtonYes";
		public const string ButtonNoName = "m_ButtonNo";
	}
}
