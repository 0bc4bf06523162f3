/*
 * Shows a modal Yes/No question about deleting blocks, exposed to callers through
 * IDeleteObjectsDialog, with two radio buttons choosing between removal from the project and
 * removal from the device. Both constructors build the controls from resources and then theme
 * label2 and the button panel. The counting constructor also rewrites the resource texts: it picks
 * one of two '|'-separated variants for label2 and fills the block counts into the radio button
 * texts. After ShowDialog returns, callers read FromProject and FromDevice to learn which option
 * was chosen.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Theming;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic._Resource;
using Siemens.Welrator.PlcLanguages.BlockLogic._Resource.Core.CommandParameters;
using Siemens.Welrator.PlcLanguages.BlockLogic.BaseControls;
using Siemens.Welrator.PlcLanguages.BlockLogic.Service;
using PictureBox = System.Windows.Forms.PictureBox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic;

internal class DeleteObjectsDialog : DialogWindow, IDeleteObjectsDialog
{
	private IContainer components;

	private Siemens.Automation.UI.Controls.Panel panel1;

	private Siemens.Automation.UI.Controls.Button buttonNo;

	private Siemens.Automation.UI.Controls.Button buttonYes;

	private Siemens.Automation.UI.Controls.Label label1;

	private Siemens.Automation.UI.Controls.RadioButton radioButtonFromProject;

	private Siemens.Automation.UI.Controls.RadioButton radioButtonFromPLC;

	private PictureBox pictureBox1;

	private Siemens.Automation.UI.Controls.Label label2;

	private Siemens.Automation.UI.Controls.Label label3;

	/// <summary>
	/// True by default, because InitializeComponent checks the project option; both radio buttons
	/// have the form as parent, so checking one clears the other.
	/// </summary>
	public bool FromProject => radioButtonFromProject.Checked;

	public bool FromDevice => radioButtonFromPLC.Checked;

	/// <summary>
	/// Leaves label2 and the radio button texts exactly as loaded from resources, without the
	/// variant choice and the count formatting done by the other constructor.
	/// </summary>
	public DeleteObjectsDialog()
	{
		InitializeComponent();
		UIHelper.ApplyFix(base.Controls);
		base.MultiLanguageText = new MultiLanguageString("BL_BLOCK_DELETE_TITLE", "Siemens.Simatic.Lang.BlockLogic", "Siemens.Simatic.PlcLanguages.BlockLogic.FeedbackBlocklogic");
		label2.Font = ThemeManager.Instance.GetTheme().Font.MsgCore;
		panel1.BackColor = ThemeManager.Instance.GetTheme().Color.DialogDark;
	}

	public DeleteObjectsDialog(int offlineBlocks, int onlineBlocks, bool plusCpuDB)
	{
		InitializeComponent();
		UIHelper.ApplyFix(base.Controls);
		base.MultiLanguageText = new MultiLanguageString("BL_BLOCK_DELETE_TITLE", "Siemens.Simatic.Lang.BlockLogic", "Siemens.Simatic.PlcLanguages.BlockLogic.FeedbackBlocklogic");
		// label2's resource text holds two variants separated by '|', with index 0 used without
		// the CPU DB and index 1 with it; when plusCpuDB is true the text must contain a '|', or
		// index 1 is out of range.
		string[] textVariants = label2.Text.Split(Convert.ToChar("|"));
		if (plusCpuDB)
		{
			label2.Text = textVariants[1];
		}
		else
		{
			label2.Text = textVariants[0];
		}
		label2.Font = ThemeManager.Instance.GetTheme().Font.MsgCore;
		panel1.BackColor = ThemeManager.Instance.GetTheme().Color.DialogDark;
		// The resource text is a composite format string, so its {0} placeholder receives the
		// count; with onlineBlocks 3, '{0}' becomes '3'.
		radioButtonFromPLC.Text = string.Format(radioButtonFromPLC.Text, onlineBlocks);
		radioButtonFromPLC.Height = 18;
		radioButtonFromProject.Text = string.Format(radioButtonFromProject.Text, offlineBlocks);
		radioButtonFromProject.Height = 18;
	}

	private void buttonYes_Click(object sender, EventArgs e)
	{
		base.DialogResult = DialogResult.Yes;
		Close();
	}

	/// <summary>
	/// buttonNo's own DialogResult of Cancel is applied before this Click handler runs, so clicking
	/// it or pressing Escape (it is the CancelButton) ends with No; closing the window by other
	/// means leaves Cancel.
	/// </summary>
	private void buttonNo_Click(object sender, EventArgs e)
	{
		base.DialogResult = DialogResult.No;
		Close();
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(DeleteObjectsDialog));
		panel1 = new Siemens.Automation.UI.Controls.Panel();
		buttonNo = new Siemens.Automation.UI.Controls.Button();
		buttonYes = new Siemens.Automation.UI.Controls.Button();
		label1 = new Siemens.Automation.UI.Controls.Label();
		radioButtonFromProject = new Siemens.Automation.UI.Controls.RadioButton();
		radioButtonFromPLC = new Siemens.Automation.UI.Controls.RadioButton();
		pictureBox1 = new PictureBox();
		label2 = new Siemens.Automation.UI.Controls.Label();
		label3 = new Siemens.Automation.UI.Controls.Label();
		panel1.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)pictureBox1).BeginInit();
		SuspendLayout();
		componentResourceManager.ApplyResources(panel1, "panel1");
		panel1.Controls.Add(buttonNo);
		panel1.Controls.Add(buttonYes);
		panel1.Name = "panel1";
		componentResourceManager.ApplyResources(buttonNo, "buttonNo");
		buttonNo.DialogResult = DialogResult.Cancel;
		buttonNo.Name = "buttonNo";
		buttonNo.Click += new System.EventHandler(buttonNo_Click);
		componentResourceManager.ApplyResources(buttonYes, "buttonYes");
		buttonYes.Name = "buttonYes";
		buttonYes.Click += new System.EventHandler(buttonYes_Click);
		componentResourceManager.ApplyResources(label1, "label1");
		label1.Name = "label1";
		componentResourceManager.ApplyResources(radioButtonFromProject, "radioButtonFromProject");
		radioButtonFromProject.Name = "radioButtonFromProject";
		radioButtonFromProject.Checked = true;
		componentResourceManager.ApplyResources(radioButtonFromPLC, "radioButtonFromPLC");
		radioButtonFromPLC.Name = "radioButtonFromPLC";
		componentResourceManager.ApplyResources(pictureBox1, "pictureBox1");
		pictureBox1.Name = "pictureBox1";
		pictureBox1.TabStop = false;
		componentResourceManager.ApplyResources(label2, "label2");
		label2.Name = "label2";
		componentResourceManager.ApplyResources(label3, "label3");
		label3.Name = "label3";
		AcceptButton = buttonYes;
		CancelButton = buttonNo;
		componentResourceManager.ApplyResources(this, "$this");
		Controls.Add(label3);
		Controls.Add(label2);
		Controls.Add(pictureBox1);
		Controls.Add(radioButtonFromPLC);
		Controls.Add(radioButtonFromProject);
		Controls.Add(label1);
		Controls.Add(panel1);
		MaximizeBox = false;
		MinimizeBox = false;
		Name = "DeleteObjectsDialog";
		ShowIcon = false;
		SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
		panel1.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)pictureBox1).EndInit();
		ResumeLayout(false);
	}

	/// <summary>
	/// Blocks until the dialog closes and returns the result set by the button handlers.
	/// </summary>
	DialogResult IDeleteObjectsDialog.ShowDialog()
	{
		return ShowDialog();
	}
}
