using System;
using System.Drawing;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	/// <summary>
	/// The Tools/Options dialog: the tree of option pages on the left, the page of the selected
	/// node on the right. A node's page is made from its control type when it is first shown and
	/// kept on the node (CurrentControl), so its settings stay while the dialog is open.
	/// </summary>
	public class ToolsOptionsForm : Form
	{
		private readonly OptionsManager manager;
		private readonly SplitContainer split;
		private readonly Button okButton;
		private OptionsTree tree;

		public ToolsOptionsForm(OptionsManager manager)
		{
			this.manager = manager;
			this.Text = "Options";
			this.StartPosition = FormStartPosition.CenterParent;
			this.FormBorderStyle = FormBorderStyle.Sizable;
			this.MinimizeBox = false;
			this.MaximizeBox = false;
			this.ShowInTaskbar = false;
			this.Size = new Size(720, 520);

			this.split = new SplitContainer();
			this.split.Dock = DockStyle.Fill;
			this.split.SplitterDistance = 220;

			Panel buttons = new Panel();
			buttons.Dock = DockStyle.Bottom;
			buttons.Height = 40;
			this.okButton = new Button();
			this.okButton.Text = "OK";
			this.okButton.DialogResult = DialogResult.OK;
			this.okButton.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
			this.okButton.Size = new Size(88, 26);
			this.okButton.Location = new Point(buttons.Width - 100, 7);
			buttons.Controls.Add(this.okButton);

			this.Controls.Add(this.split);
			this.Controls.Add(buttons);
			this.AcceptButton = this.okButton;
			this.CancelButton = this.okButton;
		}

		/// <summary>The manager the dialog shows the options of.</summary>
		public OptionsManager Manager
		{
			get { return this.manager; }
		}

		/// <summary>Shows the tree of option pages; the first page is selected.</summary>
		public void AssignTree(OptionsTree optionsTree)
		{
			if (this.tree != null)
			{
				this.tree.AfterSelect -= this.OnAfterSelect;
				this.split.Panel1.Controls.Remove(this.tree);
			}
			this.tree = optionsTree;
			if (this.tree == null)
			{
				return;
			}
			this.tree.Dock = DockStyle.Fill;
			this.split.Panel1.Controls.Add(this.tree);
			this.tree.AfterSelect += this.OnAfterSelect;
			if (this.tree.Nodes.Count > 0)
			{
				this.tree.SelectedNode = this.tree.Nodes[0];
			}
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			// The pages stay on their nodes; they are taken out of the dialog so they are not
			// disposed with it.
			this.split.Panel2.Controls.Clear();
			if (this.tree != null)
			{
				this.tree.AfterSelect -= this.OnAfterSelect;
			}
			base.OnFormClosed(e);
		}

		private void OnAfterSelect(object sender, TreeViewEventArgs e)
		{
			OptionsTreeNode node = e.Node as OptionsTreeNode;
			this.split.Panel2.Controls.Clear();
			if (node == null)
			{
				return;
			}
			try
			{
				if (node.CurrentControl == null && node.ControlType != null && typeof(Control).IsAssignableFrom(node.ControlType))
				{
					node.CurrentControl = (Control)Activator.CreateInstance(node.ControlType);
				}
			}
			catch (Exception ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
			}
			// A folder node (no page) shows the pages under it in the tree only.
			if (node.CurrentControl != null)
			{
				node.CurrentControl.Dock = DockStyle.Fill;
				this.split.Panel2.Controls.Add(node.CurrentControl);
			}
		}
	}
}
