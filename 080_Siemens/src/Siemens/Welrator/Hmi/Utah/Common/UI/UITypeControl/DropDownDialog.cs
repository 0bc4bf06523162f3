/*
 * Hosts one caller-supplied control in a fixed-size dialog that has an OK button, and docks that
 * control at the top. The parameterless constructor builds the OK button through
 * InitializeComponent, while the Form constructor only stores the form. ShowDialog and the
 * explicit IModalDialog members hand off to the Form's own ShowDialog, Show, Close and Location.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl
{
	/// <summary>
	/// Summary description for DropDownDialog.
	/// </summary>
	public class DropDownDialog : Form, IModalDialog
	{
		#region Controls

		private Form form;
		private System.Windows.Forms.Button buttonOk;
		private Control control;

		#endregion
		#region Initialization

		private void InitializeComponent()
		{
			this.buttonOk = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// buttonOk
			// 
			this.buttonOk.Location = new System.Drawing.Point(104, 304);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.TabIndex = 16;
			this.buttonOk.Text = "OK";
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// DropDownDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(346, 334);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.buttonOk});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DropDownDialog";
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Constructor
		/// </summary>
		public DropDownDialog()
		{
			//
			// InitializeComponent
			//
			IntializeClass();
			InitializeComponent();
		}

		/// <summary>
		/// IntializeClass
		/// </summary>
		private void IntializeClass()
		{

		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="form">Associated form</param>
		public DropDownDialog(Form form)
		{
			//
			// Set class variables
			//
			this.form = form;
			IntializeClass();
		}
		#endregion
		#region Initialization of specific Controls

		/// <summary>
		/// ShowDialog
		/// </summary>
		public void ShowDialog()
		{
			// The DialogResult returned by Form.ShowDialog is dropped because this method returns
			// void.
			base.ShowDialog();
		}
		private void buttonOk_Click(object sender, System.EventArgs e)
		{
			base.Dispose();
			this.Close();
		}
		#endregion

		public Control Control
		{
			get
			{
				return control;
			}
			set
			{
				control = value;
				// The getter already returns the new value at this point, so a control that is
				// already a child is not added a second time.
				if (!this.Controls.Contains(Control))
				{
					this.Controls.Add(control);
				}
				control.Dock = DockStyle.Top;
			}
		}

		#region IModalDialog Members

		void IModalDialog.Show()
		{
			this.Show();
		}

		void IModalDialog.Close()
		{
			this.Close();
		}

		Point IModalDialog.Location
		{
			get
			{
				return Location;
			}
			set
			{
				Location = value;
			}
		}

		#endregion

	}
}
