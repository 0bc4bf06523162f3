using System;
using System.Drawing;
using System.Windows.Forms;

namespace GarbageCollectorTest
{
	/// <summary>
	/// The developers' garbage collector test form (opened from the project tree with Ctrl+Alt): it
	/// shows the managed memory in use and runs a full collection on request.
	/// </summary>
	public class Form1 : Form
	{
		private readonly Label memoryLabel = new Label();
		private readonly Button collectButton = new Button();

		public Form1()
		{
			this.Text = "Garbage Collector Test";
			this.ClientSize = new Size(320, 80);
			this.memoryLabel.SetBounds(12, 12, 296, 20);
			this.collectButton.SetBounds(12, 40, 100, 26);
			this.collectButton.Text = "Collect";
			this.collectButton.Click += this.CollectButton_Click;
			this.Controls.Add(this.memoryLabel);
			this.Controls.Add(this.collectButton);
			this.ShowMemory();
		}

		private void CollectButton_Click(object sender, EventArgs e)
		{
			GC.Collect();
			GC.WaitForPendingFinalizers();
			GC.Collect();
			this.ShowMemory();
		}

		private void ShowMemory()
		{
			this.memoryLabel.Text = string.Format("Managed memory in use: {0:N0} bytes", GC.GetTotalMemory(false));
		}
	}
}
