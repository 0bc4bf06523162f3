using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl
{
	/// <summary>
	/// A control that hosts the type editors of a value: it is their editor service, dropping their
	/// controls down under itself (until the editor closes the drop-down) and showing their dialogs.
	/// </summary>
	public class UITypeEditorHost : Siemens.Welrator.Hmi.Utah.Common.UI.Controls.UserControl, IWindowsFormsEditorService, IServiceProvider
	{
		/// <summary>The type descriptor context of the value edited (its objects, property, converter and editor).</summary>
		protected readonly Siemens.Welrator.Hmi.Utah.Common.UI.UITypeAdapter.UITypeAdapter uiTypeAdapter;

		private ToolStripDropDown dropDown;

		public UITypeEditorHost()
		{
			this.uiTypeAdapter = new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeAdapter.UITypeAdapter(this);
		}

		/// <summary>A drop-down of this host opened.</summary>
		public event EventHandler DropDownHolderOpened;

		/// <summary>The drop-down of this host closed.</summary>
		public event EventHandler DropDownHolderClosed;

		/// <summary>A drop-down of an editor inside this host (a grid cell's) opened: reported as this host's.</summary>
		public void HandleDropDownHolderOpened()
		{
			this.DropDownHolderOpened?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>The drop-down of an editor inside this host closed.</summary>
		public void HandleDropDownHolderClosed()
		{
			this.DropDownHolderClosed?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>True while a drop-down of this host is open.</summary>
		public bool IsDroppedDown
		{
			get { return this.dropDown != null && this.dropDown.Visible; }
		}

		public new virtual object GetService(Type serviceType)
		{
			if (serviceType == typeof(IWindowsFormsEditorService))
			{
				return this;
			}
			return base.GetService(serviceType);
		}

		object IServiceProvider.GetService(Type serviceType)
		{
			return this.GetService(serviceType);
		}

		/// <summary>Drops the control down under this host and returns once it is closed.</summary>
		public void DropDownControl(Control control)
		{
			this.DropDownControl(control, this.FindForm());
		}

		/// <summary>Drops the control down under this host over the owner form; returns once it is closed.</summary>
		public void DropDownControl(Control control, Form ownerForm)
		{
			this.CloseDropDown();
			ToolStripControlHost host = new ToolStripControlHost(control) { AutoSize = false, Size = control.Size, Margin = Padding.Empty, Padding = Padding.Empty };
			this.dropDown = new ToolStripDropDown { AutoSize = true, Padding = Padding.Empty };
			this.dropDown.Items.Add(host);
			Point location = this.Parent != null ? this.Parent.PointToScreen(new Point(this.Left, this.Top + this.Height))
				: new Point(this.Left, this.Top + this.Height);
			this.dropDown.Show(location);
			this.DropDownHolderOpened?.Invoke(this, EventArgs.Empty);
			control.Focus();
			while (this.dropDown != null && this.dropDown.Visible && (ownerForm == null || !ownerForm.IsDisposed))
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(10);
			}
			if (this.dropDown != null)
			{
				this.dropDown.Items.Clear();
				this.dropDown.Dispose();
				this.dropDown = null;
			}
			this.DropDownHolderClosed?.Invoke(this, EventArgs.Empty);
		}

		public void CloseDropDown()
		{
			if (this.dropDown != null)
			{
				this.dropDown.Close();
			}
		}

		public DialogResult ShowDialog(Form dialog)
		{
			return dialog.ShowDialog(this.FindForm());
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.CloseDropDown();
			}
			base.Dispose(disposing);
		}
	}
}
