/*
 * Implements a non-modal progress window that holds a progress bar, an activity label and a cancel
 * button, and can also be handled as a dialog resource with an ID. The constructor keeps the form
 * hidden, and Show(IWin32Window) lays it out, centres it, keeps it inside the monitor's working
 * area, picks an owner and then makes it visible. ProgressValue and CurrentActivity repaint at
 * once on each change. A click on the cancel button disables the button and raises OnCancel. The
 * owner passed to Show is stored and read back through OwnerWindow.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.Resources;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Decorator;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;
using Siemens.Welrator.Hmi.Utah.Project;
using Sie = Siemens.Welrator.Hmi.Utah;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dialog
{
	/// <summary>
	/// Summary description for ProgressDialog.
	/// </summary>
	public class ProgressDialog : DialogBase, IProgressDialog, Siemens.Welrator.Hmi.Utah.Framework.Resources.IResource
	{
		/// <summary>
		/// Holds the internalName given to the constructor and is returned unchanged by ID.
		/// </summary>
		private string id = string.Empty;
		#region c'tor
		public ProgressDialog(string internalName) : this(internalName, null)
		{
		}

		public ProgressDialog(string internalName, NativeWindow wndParent)
			: base(wndParent)
		{
			// Show(IWin32Window) does layout and positioning only while the form is not visible,
			// so the form must start hidden for the first Show to run those steps.
			Visible = false;		// suppress direct display !!!
			id = internalName;
			Initialize();			// simple, local initialisation
		}
		#endregion c'tor

		#region Dispose
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion Dispose

		#region Initialize
		private void Initialize()
		{
			// The owner is cleared here and chosen later in Show, based on the window passed in or
			// on the active form.
			Owner = null;
			InitializeComponent();
		}
		#endregion Initialize

		#region Event-Handling
		public event CancelEventHandler OnCancel;
		#endregion Event-Handling

		#region Public API
		public string Title
		{
			// Goes through base.Text because this class's own Text property always returns an
			// empty string and ignores assignments.
			get { return base.Text; }
			set { base.Text = value; }
		}

		public void SetRange(int minValue, int maxValue)
		{
			progressBar.SetRange(minValue, maxValue);
		}

		public int ProgressValue
		{
			get { return progressBar.Value; }
			set 
			{ 
				// Update() repaints right away, so each step shows even while the caller keeps the
				// UI thread busy.
				progressBar.Value = value;
				Update();
			}
		}

		public string CurrentActivity
		{
			set 
			{
				this.activityDescription.Text = value;
				this.Update();
			}
		}

		public Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dialog.DialogStyle  Style
		{
			get { return DialogStyle; }
			set { DialogStyle = value; }
		}

		public string CancelButtonText
		{
			get { return this.cancelButton.Text; }
			set { this.cancelButton.Text = value; }
		}

		public bool AllowCancel
		{
			get { return cancelButton.Visible; }
			set { cancelButton.Visible = value; }
		}

		public bool EnableCancel
		{
			get { return cancelButton.Enabled; }
			set { this.cancelButton.Enabled = value; }
		}

		public DialogResult Show()
		{
			return Show(null);
		}
		#endregion Public API

		#region Private Helpers
		/// <summary>
		/// Returns the window passed to the last Show call. If none was passed and the snap-in
		/// context offers a workbench frame with a main window, it returns Owner, but only when
		/// Owner is not that main window. Otherwise it returns null, and the helper then treats the
		/// main window as the one to disable and re-enable.
		/// </summary>
		IWin32Window IProgressDialog.OwnerWindow
		{
			get { 
				IWin32Window ownerWindow = this.ownerWindow;
				if (ownerWindow == null && UtahApplication.SnapinContext != null) {
					IWorkbenchFrame frame = UtahApplication.SnapinContext.GetService(typeof(IWorkbenchFrame)) as IWorkbenchFrame;
					if (frame != null && frame.MainWindow != null) {
						if (Owner != frame.MainWindow) {
							ownerWindow = Owner;
						}
					}
				}
				return ownerWindow;
			}
		}

		/// <summary>
		/// Shows the dialog without blocking. The result is always DialogResult.None. If the dialog
		/// is already visible, only the stored owner window changes.
		/// </summary>
		public DialogResult Show(IWin32Window ownerWindow)
		{
			this.ownerWindow = ownerWindow;
			if ( !Visible )
			{
				LayoutDialog();			// layout the text area and buttons

				// center the dialog in the parent
				Rectangle  parentBounds = ParentRectangle();
				Point dlgLocation = parentBounds.Location;
				// Centres the dialog on the parent rectangle: with a parent at (0,0) of size
				// 800x600 and a 300x100 dialog, the location is (250,250).
				dlgLocation.Offset( (parentBounds.Width - Width) / 2,
					(parentBounds.Height - Height) / 2 );

				// Translate the passed location to stay within the current monitor (if multiple monitors are present)
				int centerOffset = 10;
				Rectangle monitorBounds = System.Windows.Forms.Screen.FromRectangle(parentBounds).WorkingArea;
				// Keeps a 10-pixel margin inside the working area: in an area with X=0 and
				// Right=1920, a computed X of 5 becomes 10, and a 300-wide dialog at X=1700 moves
				// to 1920-300-10=1610.
				if (dlgLocation.X < monitorBounds.X + centerOffset)
					dlgLocation.X = monitorBounds.X + centerOffset;
				else if (dlgLocation.X + Width > monitorBounds.Right - centerOffset)
					dlgLocation.X = monitorBounds.Right - Width - centerOffset;

				if (dlgLocation.Y < monitorBounds.Y + centerOffset)
					dlgLocation.Y = monitorBounds.Y + centerOffset;
				else if (dlgLocation.Y + Height > monitorBounds.Bottom - centerOffset)
					dlgLocation.Y = monitorBounds.Bottom - Height - centerOffset;

				Location = dlgLocation;

				Form frame = null;
				// With no owner given, the workbench main frame is tried first, and the active
				// form, if there is one, replaces it as Owner.
				if (ownerWindow == null)
				{
					if (UtahApplication.SnapinContext != null)
					{
						IWorkbenchFrame mainFrame = UtahApplication.SnapinContext.GetService(typeof(IWorkbenchFrame)) as IWorkbenchFrame;
						if (mainFrame != null && mainFrame.MainWindow != null)
						{
							frame = mainFrame.MainFrame;
						}
					}
					if (frame != null)
					{
						Owner = frame;
					}
					Form activeForm = Form.ActiveForm;
					if (activeForm != null)
					{
						Owner = activeForm;
					}
					if(Owner != null)
						StartPosition = FormStartPosition.Manual;
				}
				else
				{
					// A Form is used as owner directly. For any other Control, its containing form
					// becomes the owner and the dialog is centred on that form and shown with it
					// as owner.
					if(ownerWindow is Form)
						Owner = (Form)ownerWindow;
					else
					{
						Control c = ownerWindow as Control;
						if (c != null)
						{
							Form form = c.FindForm();
							if (form != null)
							{
								Owner = form;
								StartPosition = FormStartPosition.Manual;
								//Get the new location in the middle of the owner form
								int locX = Owner.Bounds.Location.X + Owner.Bounds.Width/2 - Width/2;
								int locY = Owner.Bounds.Location.Y + Owner.Bounds.Height/2 - Height/2;
								Location = new Point(locX, locY);
								base.Show(Owner);
							}
						}
					}
					// If no Form owner could be found, the dialog is re-parented by window handle.
					// If either handle is zero, it becomes topmost instead.
					if (Owner == null)
					{
						IntPtr hWndThis = Handle;
						IntPtr hWndOwner = ownerWindow.Handle;
						if (IntPtr.Zero != hWndThis && IntPtr.Zero != hWndOwner)
							Siemens.Welrator.Hmi.Utah.Common.Utils.Win32.User32.SetParent(hWndThis, hWndOwner);
						else
							TopMost = true; // ultimate fallback on failures: topmost window
					}
				}
				Visible = true;			// show the message dialog
				this.Refresh();
			}

			return DialogResult.None;
		}

		DialogResult IProgressDialog.Hide()
		{
			if ( Visible )
                Visible = false;
			return DialogResult.None;
		}
		
		protected override void LayoutDialog()
		{
			// Moves the cancel button to the front of the z-order (child index 0) so the other
			// controls don't cover it. The base layout is not called.
			Controls.SetChildIndex(cancelButton, 0);
		}

		private void CancelClicked(object sender, EventArgs e)
		{
			// Disabling the button first keeps further clicks from raising OnCancel again while
			// the cancel request is being handled.
			cancelButton.Enabled = false;
			// Replaces the activity text with the localized "QueryCancel" string before the
			// handlers run.
			CurrentActivity = UtahApplication.CachedResourceManager(typeof(ProgressDialog)).GetString("QueryCancel");
			if (OnCancel != null)
				OnCancel(this, new CancelEventArgs(true));
		}
		#endregion Private Helpers


		private ProgressBar progressBar;
		private Label activityDescription;
		private Button cancelButton;
		private IWin32Window ownerWindow;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Type snapInType = null;

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressDialog));
			this.progressBar = new ProgressBar();
			this.activityDescription = new Label();
			this.cancelButton = new Button();
			((System.ComponentModel.ISupportInitialize)(this.progressBar)).BeginInit();
			this.SuspendLayout();
			// 
			// progressBar
			// 
			resources.ApplyResources(this.progressBar, "progressBar");
			this.progressBar.BackColor = System.Drawing.Color.WhiteSmoke;
			this.progressBar.ForeColor = System.Drawing.SystemColors.ControlDark;
			this.progressBar.Name = "progressBar";
			this.progressBar.Value = 0;

			// 
			// activityDescription
			// 
			resources.ApplyResources(this.activityDescription, "activityDescription");
			this.activityDescription.Name = "activityDescription";
			this.activityDescription.TextAlign = System.Drawing.ContentAlignment.TopLeft;

			// 
			// cancelButton
			// 
			resources.ApplyResources(this.cancelButton, "cancelButton");
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.IsSelectable = true;
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.SizeChanged += new System.EventHandler(this.cancelButton_SizeChanged);
			this.cancelButton.Click += new System.EventHandler(this.CancelClicked);

			// 
			// ProgressDialog
			// 
			resources.ApplyResources(this, "$this");
			this.CancelButton = this.cancelButton;
			this.ControlBox = false;
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.activityDescription);
			this.Controls.Add(this.cancelButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "ProgressDialog";
			((System.ComponentModel.ISupportInitialize)(this.progressBar)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#region IResource Members

		public string ID
		{
			get { return id; }
		}

		public Siemens.Welrator.Hmi.Utah.Framework.Resources.ResourceType Type
		{
			// Always reports the dialog resource type.
			get { return Siemens.Welrator.Hmi.Utah.Framework.Resources.ResourceType.Dialog; }
		}

		/// <summary>
		/// Hides the inherited form Text. It always reads as empty and drops writes, which is why
		/// Title uses base.Text.
		/// </summary>
		public string Text
		{
			get { return string.Empty; }
			set { }
		}

		public bool Enabled
		{
			get
			{
				// Always reports enabled and ignores writes. The cancel button's state is
				// controlled through EnableCancel instead.
				return true;
			}
			set
			{
			}
		}

		public void Release()
		{
			// Releasing the resource disposes the form and its controls.
			Dispose(true);
		}

		public Type SnapInType
		{
			get
			{
				return snapInType;
			}
			set
			{
				// The field is assigned only when the new type differs from the current one.
				if (value != snapInType)
					snapInType = value;
			}
		}

		#endregion



		private void cancelButton_SizeChanged(object sender, System.EventArgs e)
		{
			SuspendLayout();
			try
			{
				// Centres the button horizontally and places it 20 pixels above the bottom edge:
				// with a client width of 400 and a button 80 wide, X is (400-80)/2=160.
				cancelButton.Location = new Point((ClientSize.Width - cancelButton.Width) / 2,
					ClientSize.Height - cancelButton.Height - 20);
			}
			finally
			{
				ResumeLayout(true);
			}
		}
	}
}
