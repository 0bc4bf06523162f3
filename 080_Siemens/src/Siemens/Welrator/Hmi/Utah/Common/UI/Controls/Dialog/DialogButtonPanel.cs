/*
 * Shows a row of dialog buttons picked by a DialogButtons flag set and reports their clicks as
 * flag values. The constructor drops the buttons built by InitializeComponent. Layout, called
 * after Style is set, then builds the OK, Cancel and Close buttons whose flags are set and places
 * them at fixed spots on a 300 by 40 panel. OK and Close clicks raise DialogButtonClickedEvent,
 * while Cancel goes to the virtual OnCancelClicked hook. EnableDisableButton toggles buttons by
 * flag. Calling Layout again after Style changes takes off the panel any of those three buttons
 * whose flag was cleared.
 */
using System;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dialog
{
	public class DialogButtonPanel: System.Windows.Forms.UserControl
	{
		#region Foo
		/// <summary>
		/// Subscribers receive the flag of the clicked button: only OK_Click and Close_Click raise
		/// it here, with DialogButtons.OK or DialogButtons.Close.
		/// </summary>
		internal event DialogButtonClicked DialogButtonClickedEvent;
		internal virtual void OnDialogButtonClicked(DialogButtons btnClicked)
		{
			// Invoking a delegate with no subscribers would throw a NullReferenceException, so the
			// event is raised only when at least one handler is attached.
			if(null != DialogButtonClickedEvent)
			{
				DialogButtonClickedEvent(btnClicked);
			}
		}


		#endregion

		#region Foo

		/// <summary>
		/// Cancel clicks arrive here through Cancel_Click rather than through the event. The base
		/// body does nothing, so only an override reacts to Cancel.
		/// </summary>
		protected virtual void OnCancelClicked(object sender, EventArgs e)
		{
		}
		protected virtual void OnOKClicked(object sender, EventArgs e)
		{
		}

		#endregion


		#region Constructor and Dispose
		public DialogButtonPanel()
		{
			InitializeComponent();
			// Buttons are created by Layout according to Style.
			Controls.Clear();
			// Nulling these fields makes CreateButtons build fresh buttons with DialogResult and
			// Click handlers, instead of reusing the designer buttons, which have neither.
			btnOK = null;
			btnCancel = null;
			btnClose = null;
		}

		protected override void Dispose( bool disposing )
		{

			if ( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}


		#endregion

		#region Properties

		public DialogButtons Style
		{
			get{return style;}
			set{style = value;}
		}
		
		#endregion


		#region Implements functions

		private void CreateButtons()
		{
			// Masked flag test: with Style = OK | Cancel, (style & OK) equals OK, so an OK button
			// is made, while the Close test fails.
			if(DialogButtons.OK == (style & DialogButtons.OK))
			{
				// An existing button is kept, so repeated Layout calls don't attach a second Click
				// handler.
				if(null == btnOK)
				{
					btnOK = new Button();
					// With DialogResult set, a click also sets the containing form's DialogResult.
					btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
					btnOK.TabIndex = 0;
					btnOK.Text = "OK";
					btnOK.Click += new System.EventHandler(OK_Click);
				}
			}
			else
			{
				if(null != btnOK)
				{
					// The button is taken off the panel before the field is cleared.
					Controls.Remove(btnOK);
					btnOK = null;
				}
			}


			if(DialogButtons.Cancel == (style & DialogButtons.Cancel))
			{
				if(null == btnCancel)
				{
					btnCancel = new Button();
					btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
					btnCancel.TabIndex = 0;
					btnCancel.Text = "Cancel";
					btnCancel.Click += new System.EventHandler(Cancel_Click);

				}
			}
			else
			{
				if(null != btnCancel)
				{
					Controls.Remove(btnCancel);
					btnCancel = null;
				}
			}


			if(DialogButtons.Close == (style & DialogButtons.Close))
			{
				if(null == btnClose)
				{
					// Unlike OK and Cancel, no DialogResult is set, so a click only raises the
					// event.
					btnClose = new Button();
					btnClose.TabIndex = 0;
					btnClose.Text = "OK";
					btnClose.Click += new System.EventHandler(Close_Click);
				}
			}
			else
			{
				if(null != btnClose)
				{
					Controls.Remove(btnClose);
					btnClose = null;
				}	
			}
		}


		internal System.Drawing.Size Layout()
		{
			CreateButtons();
			// Each button is placed at y = 40 - 35 = 5 and is 25 high. The columns start at x 10,
			// 80 and 150, each 60 wide with a 10-pixel gap, and a slot stays empty when its button
			// is absent.
			System.Drawing.Size sizePanel = new System.Drawing.Size(300, 40);
			this.Size = sizePanel;

			if(null != btnOK)
			{
				btnOK.Visible = true;
				btnOK.Location = new System.Drawing.Point(10, Height-35);
				btnOK.Size = new System.Drawing.Size(60, 25);				
				Controls.Add(btnOK);
			}

		
			if(null != btnCancel)
			{
				btnCancel.Visible = true;
				btnCancel.Location = new System.Drawing.Point(80, Height-35);
				btnCancel.Size = new System.Drawing.Size(60, 25);
				Controls.Add(btnCancel);
			}

			if(null != btnClose)
			{
				btnClose.Visible = true;
				btnClose.Location = new System.Drawing.Point(150, Height-35);
				btnClose.Size = new System.Drawing.Size(60, 25);
				Controls.Add(btnClose);
			}

			return Size;
		}


		internal void EnableDisableButton(DialogButtons btnID, bool bEnable)
		{	
			// btnID may combine flags, so OK | Cancel toggles both in one call; a null field is
			// skipped.
			if(DialogButtons.OK == (btnID & DialogButtons.OK) && null != btnOK)
			{
				btnOK.Enabled = bEnable;
			}
			if(DialogButtons.Close == (btnID & DialogButtons.Close) && null != btnClose)
			{
				btnClose.Enabled = bEnable;
			}
			if(DialogButtons.Cancel == (btnID & DialogButtons.Cancel) && null != btnCancel)
			{
				btnCancel.Enabled = bEnable;
			}
			if(DialogButtons.Abort == (btnID & DialogButtons.Abort) && null != btnAbort)
			{
				btnAbort.Enabled = bEnable;
			}
			if(DialogButtons.Retry == (btnID & DialogButtons.Retry) && null != btnRetry)
			{
				btnRetry.Enabled = bEnable;
			}
			if(DialogButtons.Next == (btnID & DialogButtons.Next) && null != btnNext)
			{
				btnNext.Enabled = bEnable;
			}
			if(DialogButtons.Previous == (btnID & DialogButtons.Previous) && null != btnPrevious)
			{
				btnPrevious.Enabled = bEnable;
			}
		}
		

		private void Cancel_Click(object sender, System.EventArgs e)
		{	
			OnCancelClicked(sender,e);
		}

		private void OK_Click(object sender, System.EventArgs e)
		{
			OnDialogButtonClicked(DialogButtons.OK);
		}
		private void Close_Click(object sender, System.EventArgs e)
		{	
			OnDialogButtonClicked(DialogButtons.Close);
		}
		private void Retry_Click(object sender, System.EventArgs e)
		{	
			OnDialogButtonClicked(DialogButtons.Retry);
		}
		private void Next_Click(object sender, System.EventArgs e)
		{	
			OnDialogButtonClicked(DialogButtons.Next);
		}
		private void Previous_Click(object sender, System.EventArgs e)
		{	
			OnDialogButtonClicked(DialogButtons.Previous);
		}


		#endregion

		#region Attributes
		protected System.Windows.Forms.Button btnOK;
		protected System.Windows.Forms.Button btnCancel;
		protected System.Windows.Forms.Button btnRetry;
		protected System.Windows.Forms.Button btnClose;
		protected System.Windows.Forms.Button btnYes;
		protected System.Windows.Forms.Button btnNo;
		protected System.Windows.Forms.Button btnPrevious;
		protected System.Windows.Forms.Button btnNext;
		protected System.Windows.Forms.Button btnAbort;
		protected System.Windows.Forms.Button btnHelp;


		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components=null;
		/// <summary>
		/// Read by CreateButtons on each Layout call, so a change to Style only takes effect at the
		/// next Layout.
		/// </summary>
		private DialogButtons style;
		#endregion
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			SuspendLayout();
			btnOK = new Button();
			btnCancel = new Button();
			btnRetry = new Button();
			btnClose = new Button();
			btnYes = new Button();
			btnNo = new Button();
			btnPrevious = new Button();
			btnNext = new Button();
			btnAbort = new Button();
			btnHelp = new Button();
			//
			// btnOK
			//
			btnOK.Location = new System.Drawing.Point(5, 5);
			btnOK.Name = "OK";
			btnOK.Text = "OK";
			btnOK.Size = new System.Drawing.Size(30, 25);
			//
			// btnCancel
			//
			btnCancel.Location = new System.Drawing.Point(5, 5);
			btnCancel.Name = "OK";
			btnCancel.Text = "OK";
			btnCancel.Size = new System.Drawing.Size(30, 25);
			//
			// btnRetry
			//
			btnRetry.Location = new System.Drawing.Point(5, 5);
			btnRetry.Name = "OK";
			btnRetry.Text = "OK";
			btnRetry.Size = new System.Drawing.Size(30, 25);

			//
			// btnClose
			//
			btnClose.Location = new System.Drawing.Point(5, 5);
			btnClose.Name = "OK";
			btnClose.Text = "OK";
			btnClose.Size = new System.Drawing.Size(30, 25);
			//
			// btnYes
			//
			btnYes.Location = new System.Drawing.Point(5, 5);
			btnYes.Name = "OK";
			btnYes.Text = "OK";
			btnYes.Size = new System.Drawing.Size(30, 25);
			//
			// btnNo
			//
			btnNo.Location = new System.Drawing.Point(5, 5);
			btnNo.Name = "OK";
			btnNo.Text = "OK";
			btnNo.Size = new System.Drawing.Size(30, 25);
			//
			// btnPrevious
			//
			btnPrevious.Location = new System.Drawing.Point(5, 5);
			btnPrevious.Name = "OK";
			btnPrevious.Text = "OK";
			btnPrevious.Size = new System.Drawing.Size(30, 25);
			//
			// btnNext
			//
			btnNext.Location = new System.Drawing.Point(5, 5);
			btnNext.Name = "OK";
			btnNext.Text = "OK";
			btnNext.Size = new System.Drawing.Size(30, 25);

			//
			// btnAbort
			//
			btnAbort.Location = new System.Drawing.Point(5, 5);
			btnAbort.Name = "OK";
			btnAbort.Text = "OK";
			btnAbort.Size = new System.Drawing.Size(30, 25);
			//
			// btnHelp
			//
			btnHelp.Location = new System.Drawing.Point(5, 5);
			btnHelp.Name = "OK";
			btnHelp.Text = "OK";
			btnHelp.Size = new System.Drawing.Size(30, 25);
			Controls.AddRange(new System.Windows.Forms.Control[]
				{
					btnOK,
					btnCancel,
					btnRetry,
					btnClose,
					btnYes,
					btnNo,
					btnPrevious,
					btnNext,
					btnAbort,
					btnHelp
				});
			Name = "DialogButtonPanel";
			Size = new System.Drawing.Size(488, 272);
			ResumeLayout(false);
		}
		#endregion
	}
}
