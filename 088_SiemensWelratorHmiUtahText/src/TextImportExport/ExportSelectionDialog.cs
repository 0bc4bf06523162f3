using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Text.TextImportExport
{
	/// <summary>
	/// Lets the user choose which of the text types to export (all are checked at first); OK is
	/// taken with at least the empty choice, which the export dialog then refuses.
	/// </summary>
	public class ExportSelectionDialog : Common.UI.Controls.Dialog.SimpleDialog
	{
		private readonly CheckedListBox typeList = new CheckedListBox { CheckOnClick = true, Dock = DockStyle.Fill };
		private readonly StringCollection typeCollection;

		public ExportSelectionDialog(string projectName, StringCollection typeCollection)
		{
			this.typeCollection = typeCollection ?? new StringCollection();
			this.Text = projectName;
			this.ClientSize = new Size(300, 260);
			foreach (string type in this.typeCollection)
			{
				this.typeList.Items.Add(type, true);
			}
			Common.UI.Controls.Button ok = new Common.UI.Controls.Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
			Common.UI.Controls.Button cancel = new Common.UI.Controls.Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
			Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
			buttons.Controls.Add(ok);
			buttons.Controls.Add(cancel);
			this.Controls.Add(this.typeList);
			this.Controls.Add(buttons);
			this.AcceptButton = ok;
			this.CancelButton = cancel;
			this.SelectedTextTypes = new StringCollection();
		}

		/// <summary>The text types checked when the dialog was closed with OK.</summary>
		public StringCollection SelectedTextTypes { get; private set; }

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			if (this.DialogResult == DialogResult.OK)
			{
				StringCollection selected = new StringCollection();
				foreach (object item in this.typeList.CheckedItems)
				{
					selected.Add((string)item);
				}
				this.SelectedTextTypes = selected;
			}
			base.OnFormClosed(e);
		}
	}
}
