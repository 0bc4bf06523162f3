using System;
using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Text.TextImportExport
{
	/// <summary>
	/// Asks how the export treats the files that are there already: replace them (the first
	/// choice) or add the new texts to them. OK takes the choice, Cancel stops the export.
	/// </summary>
	public class ExportDialog : Common.UI.Controls.Dialog.SimpleDialog
	{
		private readonly RadioButton overwrite = new RadioButton { Text = WriteType.Overwrite.ToString(), Checked = true, Dock = DockStyle.Top };
		private readonly RadioButton add = new RadioButton { Text = WriteType.Add.ToString(), Dock = DockStyle.Top };

		public ExportDialog(string projectName)
		{
			this.Text = projectName;
			this.ClientSize = new Size(260, 110);
			Common.UI.Controls.Button ok = new Common.UI.Controls.Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
			Common.UI.Controls.Button cancel = new Common.UI.Controls.Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
			Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
			buttons.Controls.Add(ok);
			buttons.Controls.Add(cancel);
			this.Controls.Add(this.add);
			this.Controls.Add(this.overwrite);
			this.Controls.Add(buttons);
			this.AcceptButton = ok;
			this.CancelButton = cancel;
		}

		/// <summary>How the existing files are written: the choice taken.</summary>
		public WriteType WriteType
		{
			get { return this.add.Checked ? WriteType.Add : WriteType.Overwrite; }
		}
	}
}
