using System;
using System.ComponentModel;
using System.Windows.Forms;


namespace Siemens.Welrator.Hmi.Utah.Project
{
	/// <summary>
	/// A progress bar status sent through the "ProgressBarStatus" event to the progress dialog:
	/// which dialog (resource id), what to do, the title, steps and current activity.
	/// </summary>
	public class ProgressBarStatusEventArgs : EventArgs
	{
		/// <summary>
		/// Starts a dialog with the title, shown over the owner window.
		/// </summary>
		public ProgressBarStatusEventArgs(string title, ProgressBarStatus status, IWin32Window ownerWindow)
		{
			this.ProgressDialogTitel = title;
			this.ProgressBarStatus = status;
			this.OwnerWindow = ownerWindow;
		}

		/// <summary>
		/// A status with the text of the current activity.
		/// </summary>
		public ProgressBarStatusEventArgs(ProgressBarStatus status, string currentActivity)
		{
			this.ProgressBarStatus = status;
			this.SaveMessage = currentActivity;
		}

		public ProgressBarStatus ProgressBarStatus { get; set; }
		public string ResourceID { get; set; }
		public string ProgressDialogTitel { get; set; }
		public int AllSteps { get; set; }
		public int CurrentStep { get; set; }
		/// <summary>The text of the current activity.</summary>
		public string SaveMessage { get; set; }
		public bool ShowDialogOnInit { get; set; }
		public CancelEventHandler OnCancel { get; set; }
		public string CancelButtonText { get; set; }
		public IWin32Window OwnerWindow { get; set; }
	}
}
