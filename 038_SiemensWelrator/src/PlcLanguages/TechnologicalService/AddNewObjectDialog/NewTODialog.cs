/*
 * Hosts a NewTOControl inside a centered dialog window whose height the control can change at run
 * time. Init must run before the dialog is shown: it first asks Helper.GetEnvironmentStatus about
 * the parent object and, on any non-empty message, returns ButtonXmlFileNotFound without building
 * any controls. Otherwise it lays out the form, adds the control to fill it and returns whatever
 * the control's own Init reports. Closing the form drops the context and parent references, and
 * Dispose unhooks both event handlers before releasing the control.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Feedback;
using Siemens.Automation.CommonServices.ReleaseManagement;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.ControlCommandRouting;
using Siemens.Automation.FrameApplication.Portal;
using Siemens.Automation.FrameApplication.ViewManager;
using Siemens.Automation.FrameApplication.WizardManager;
using Siemens.Automation.FrameApplication.WizardManager.PageTemplates;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Localization;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.Hwcn.Itf;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Common.Interfaces;
using Siemens.Welrator.Lang.Types.Interfaces;
using Siemens.Welrator.Lang.BlockHandling.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using Siemens.Welrator.PlcLanguages.CommonControl;
using Siemens.Welrator.PlcLanguages.Entities;
using Siemens.Welrator.PlcLanguages.Utilities;


namespace Siemens.Welrator.PlcLanguages.TechnologicalService.AddNewObjectDialog
{
	public class NewTODialog : DialogWindow
	{
		ICoreObject m_Parent;
		IWorkingContext m_WorkingContext;
		private System.ComponentModel.IContainer components;

		NewTOControl NewTOControl { get; set; }

		/// <summary>
		/// Null arguments are not rejected; the fields simply stay null and are still passed on by
		/// Init.
		/// </summary>
		public NewTODialog(IWorkingContext workingContext, ICoreObject parent)
		{
			if (workingContext != null)
				m_WorkingContext = workingContext;
			if (parent != null)
				m_Parent = parent;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Removes the handler attached in InitializeComponent; if Init returned early that
				// handler was never attached, and removing it is then harmless.
				FormClosed -= NewTODialog_FormClosed;
				// NewTOControl is null when Init stopped at the environment check, so this guard
				// is required.
				if (NewTOControl != null)
				{
					NewTOControl.ChangeDialogHeight -= NewTOControl_ChangeDialogHeight;
					NewTOControl.Dispose();
					NewTOControl = null;
				}

				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		public NewToInfo Init(ref string msg)
		{
			// The message is written to the caller's variable in every case, so an empty string
			// signals success and the caller can show a non-empty one.
			msg = Helper.GetEnvironmentStatus(m_Parent);
			if (msg.Length > 0)
				return NewToInfo.ButtonXmlFileNotFound;

			InitializeComponent();
			DpiAwarenessHelper.ApplyAutoScaleDimension(this);
			DpiAwarenessHelper.ApplyAutoScaleMode(this);

			// The control is created only after the form's own DPI scaling, so it is scaled inside
			// an already scaled parent.
			AddNewToControl(m_WorkingContext, m_Parent);
			return NewTOControl.Init();
		}

		/// <summary>
		/// Inits the control and put it to the dialog
		/// </summary>
		/// <param name="workingContext"></param>
		/// <param name="parent"></param>
		private void AddNewToControl(IWorkingContext workingContext, ICoreObject parent)
		{
			SuspendLayout();
			// The dialog passes itself as the third argument, whereas the portal view passes null
			// there.
			NewTOControl = new NewTOControl(workingContext, parent, this)
			{
				AllowDrop = true,
				AutoScrollMinSize = new Size(0, 0),
				Dock = DockStyle.Fill,
				Location = new Point(0, 0),
				Name = "m_NewTOControl",
				TabIndex = 0
			};
			DpiAwarenessHelper.ApplyAutoScaleDimension(NewTOControl);
			DpiAwarenessHelper.ApplyAutoScaleMode(NewTOControl);
			Controls.Add(NewTOControl);
			// Subscribed after the control joins Controls; Dispose removes this subscription.
			NewTOControl.ChangeDialogHeight += NewTOControl_ChangeDialogHeight;
			ResumeLayout(false);
		}

		/// <summary>
		/// Keeps the current width; for example a 700x500 client area with height 300 becomes
		/// 700x300.
		/// </summary>
		void NewTOControl_ChangeDialogHeight(int height)
		{
			// we change only the height
			ClientSize = new System.Drawing.Size(ClientSize.Width, height);
		}

		private void NewTODialog_FormClosed(object sender, FormClosedEventArgs e)
		{
			// Only the references are cleared here; disposing the hosted control is left to
			// Dispose.
			m_WorkingContext = null;
			m_Parent = null;
		}

		/// <summary>
		/// The fixed size is set after the resources are applied, so it overrides any size stored
		/// under "$this".
		/// </summary>
		void InitializeComponent()
		{
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(NewTODialog));
			SuspendLayout();
			DpiAwarenessHelper.ApplyAutoScaleDimension(this);
			DpiAwarenessHelper.ApplyAutoScaleMode(this);
			resources.ApplyResources(this, "$this");
			StartPosition = FormStartPosition.CenterParent;
			Name = "NewTODialog";
			SizeGripStyle = SizeGripStyle.Hide;
			FormClosed += NewTODialog_FormClosed;
			Size = new System.Drawing.Size(709, 601);
			ResumeLayout(false);
		}
	}
}
