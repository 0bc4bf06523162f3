/*
 * Hosts a NewMethodBlockControl that fills the dialog and receives the command directly, rather
 * than settings derived from it. The control sets the dialog height through ChangeDialogHeight.
 * When the dialog closes with OK, the handler wired in InitializeComponent has the control
 * generate the command that callers read through NewBlockCommand.
 */
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.PlcLanguages.BlockLogic.Service;

namespace Siemens.Welrator.PlcLanguages.BlockLogic;

public class NewMethodDialog : DialogWindow
{
	private IContainer components;

	/// <summary>
	/// Assigned once in the constructor and added to Controls, so the form's own disposal takes
	/// care of it.
	/// </summary>
	private NewMethodBlockControl NewBlockControl { get; }

	public ICommand NewBlockCommand => NewBlockControl.NewBlockCommand;

	public NewMethodDialog(IWorkingContext workingContext, ICoreObject parent, ICommand command)
	{
		InitializeComponent();
		SuspendLayout();
		NewBlockControl = new NewMethodBlockControl(workingContext, parent, command);
		base.Controls.Add(NewBlockControl);
		NewBlockControl.AllowDrop = true;
		NewBlockControl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		NewBlockControl.Dock = DockStyle.Fill;
		NewBlockControl.ChangeDialogHeight += NewBlockControl_ChangeDialogHeight;
		ResumeLayout(performLayout: false);
	}

	/// <summary>
	/// Keeps the width and applies the height the control asks for.
	/// </summary>
	private void NewBlockControl_ChangeDialogHeight(int height)
	{
		base.ClientSize = new Size(base.ClientSize.Width, height);
	}

	private void NewBlockDialog_FormClosed(object sender, FormClosedEventArgs e)
	{
		if (base.DialogResult == DialogResult.OK)
		{
			NewBlockControl.GenerateCommand();
		}
	}

	/// <summary>
	/// The FormClosed handler wired in InitializeComponent; a result other than OK leaves the
	/// command ungenerated.
	/// </summary>
	private void NewMethodDialog_FormClosed(object sender, FormClosedEventArgs e)
	{
		if (base.DialogResult == DialogResult.OK)
		{
			NewBlockControl.GenerateCommand();
		}
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Resources are looked up through GetType(), so a derived dialog loads them under its own type
	/// rather than NewMethodDialog.
	/// </summary>
	private void InitializeComponent()
	{
		System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(GetType());
		SuspendLayout();
		componentResourceManager.ApplyResources(this, "$this");
		base.Name = "NewMethodBlockDialog";
		base.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
		FormClosed += new System.Windows.Forms.FormClosedEventHandler(NewMethodDialog_FormClosed);
		ResumeLayout(performLayout: false);
	}
}
