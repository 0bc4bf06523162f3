/*
 * A disposable dialog whose ShowDialog returns the WinForms DialogResult the user chose.
 */
using System;
using System.Windows.Forms;

namespace Siemens.Welrator.Safety.Hwcn.UI.UserControls.TimerDialog
{
	public interface ITimerDialogWindow : IDisposable
	{
		DialogResult ShowDialog();
	}
}
