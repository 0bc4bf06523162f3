using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
	/// <summary>
	/// A list with a caption and a text box above it, as the font dialogs show family, style and size:
	/// choosing an entry puts its text into the box, and typing an entry's text chooses that entry.
	/// </summary>
	[DesignerCategory("None")]
	public class TextListBox : System.Windows.Forms.UserControl
	{
		private readonly System.Windows.Forms.Label label;
		private readonly TextBox textBox;
		private readonly ListBox listBox;
		private bool updating;

		public TextListBox()
		{
			this.label = new System.Windows.Forms.Label { Dock = DockStyle.Top, AutoSize = false, Height = 16 };
			this.textBox = new TextBox { Dock = DockStyle.Top };
			this.listBox = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
			this.Controls.Add(this.listBox);
			this.Controls.Add(this.textBox);
			this.Controls.Add(this.label);
			this.listBox.SelectedValueChanged += this.OnListSelectionChanged;
			this.textBox.TextChanged += this.OnTextChanged;
		}

		public string LabelText
		{
			get { return this.label.Text; }
			set { this.label.Text = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TextBox TextBox
		{
			get { return this.textBox; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ListBox ListBox
		{
			get { return this.listBox; }
		}

		private void OnListSelectionChanged(object sender, EventArgs e)
		{
			if (this.updating || this.listBox.SelectedIndex < 0)
			{
				return;
			}
			this.updating = true;
			try
			{
				this.textBox.Text = this.listBox.GetItemText(this.listBox.SelectedItem);
			}
			finally
			{
				this.updating = false;
			}
		}

		private void OnTextChanged(object sender, EventArgs e)
		{
			if (this.updating)
			{
				return;
			}
			int index = this.listBox.FindStringExact(this.textBox.Text);
			if (index >= 0)
			{
				this.updating = true;
				try
				{
					this.listBox.SelectedIndex = index;
				}
				finally
				{
					this.updating = false;
				}
			}
		}
	}
}
