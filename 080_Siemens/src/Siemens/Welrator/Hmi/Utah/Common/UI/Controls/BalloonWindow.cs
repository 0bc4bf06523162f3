using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
	/// <summary>
	/// A small borderless window with a message, shown under the control it belongs to (e.g. an
	/// up-down box whose typed value is out of range).
	/// </summary>
	public class BalloonWindow : Form
	{
		private readonly Label label = new Label { AutoSize = true, Padding = new Padding(4) };

		public BalloonWindow()
		{
			this.FormBorderStyle = FormBorderStyle.None;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.Manual;
			this.BackColor = SystemColors.Info;
			this.AutoSize = true;
			this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.Controls.Add(this.label);
		}

		public override string Text
		{
			get { return this.label.Text; }
			set { this.label.Text = value; }
		}

		protected override bool ShowWithoutActivation
		{
			get { return true; }
		}

		/// <summary>Shows the window under the control.</summary>
		public void Show(Control control)
		{
			this.Location = control.PointToScreen(new Point(0, control.Height));
			this.Show(control.FindForm());
		}
	}
}
