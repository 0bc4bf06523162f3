using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Framework;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.ToolTips
{
	/// <summary>
	/// The tool tip window of the help provider: a borderless window beside the cursor with the tip
	/// text, and, once expanded, the longer help text of the help topic or file.
	/// </summary>
	public class ToolTip : Form
	{
		private readonly HmiHelpProvider helpProvider;
		private readonly Label label;
		private bool hasExtended;

		public ToolTip(HmiHelpProvider helpProvider)
		{
			this.helpProvider = helpProvider;
			this.FormBorderStyle = FormBorderStyle.None;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.Manual;
			this.BackColor = SystemColors.Info;
			this.label = new Label { AutoSize = true, Padding = new Padding(3), ForeColor = SystemColors.InfoText };
			this.Controls.Add(this.label);
			this.AutoSize = true;
			this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		}

		/// <summary>The text shown now.</summary>
		public string CurrentText
		{
			get { return this.label.Text; }
		}

		/// <summary>Whether the tip can be expanded to the help topic.</summary>
		public bool HasExtended
		{
			get { return this.hasExtended; }
		}

		protected override bool ShowWithoutActivation
		{
			get { return true; }
		}

		public void SetWindowParent(Form parent)
		{
			this.Owner = parent;
		}

		public void SetText(string text, bool hasExtended)
		{
			this.label.Text = text ?? string.Empty;
			this.hasExtended = hasExtended;
		}

		/// <summary>Shows the help topic of the id; false where the help file is not there.</summary>
		public bool DisplayHelpId(int helpId, string helpFile)
		{
			if (helpId < 0 || string.IsNullOrEmpty(helpFile) || !File.Exists(helpFile))
			{
				return false;
			}
			Help.ShowHelp(this.Owner ?? (Control)this, helpFile, HelpNavigator.TopicId, helpId.ToString());
			return true;
		}

		/// <summary>Shows the text of the file (the expanded tip) under the tip text.</summary>
		public void DisplayText(string file)
		{
			if (File.Exists(file))
			{
				this.label.Text = this.label.Text + Environment.NewLine + File.ReadAllText(file);
			}
		}

		public bool IsMouseInside()
		{
			return this.Visible && this.Bounds.Contains(Control.MousePosition);
		}

		/// <summary>Hides the expanded part: the tip goes back to its text.</summary>
		public void HideMe()
		{
			this.Hide();
		}
	}
}
