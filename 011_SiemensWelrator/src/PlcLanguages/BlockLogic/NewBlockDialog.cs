/*
 * Hosts a NewBlockControl that fills the dialog and is built from settings derived from the
 * command and parent object, plus an optional call-handling extension found through the DLC
 * manager. The control resizes the dialog through its ChangeDialogHeight event. When the dialog
 * closes with OK, the FormClosed handler has the control generate its command, which callers then
 * read through NewBlockCommand.
 */
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic.Service;

namespace Siemens.Welrator.PlcLanguages.BlockLogic;

internal class NewBlockDialog : DialogWindow
{
	private IContainer components;

	/// <summary>
	/// Set to null in Dispose, so reading NewBlockCommand after disposal throws.
	/// </summary>
	private NewBlockControl NewBlockControl { get; set; }

	public ICommand NewBlockCommand => NewBlockControl.NewBlockCommand;

	public NewBlockDialog(IWorkingContext workingContext, ICoreObject parent, ICommand command)
	{
		InitializeComponent();
		SuspendLayout();
		// Set after InitializeComponent, so DPI scaling at 96 dpi replaces whatever scaling the
		// resources applied.
		base.AutoScaleMode = AutoScaleMode.Dpi;
		base.AutoScaleDimensions = new SizeF(96f, 96f);
		NewBlockSettings settings = NewBlockSettings.Create(command, parent);
		ICallHandlingExtension callHandlingExtension = LoadCallHandlingExtension(workingContext.DlcManager);
		NewBlockControl = new NewBlockControl(workingContext, parent, settings, callHandlingExtension);
		base.Controls.Add(NewBlockControl);
		NewBlockControl.AllowDrop = true;
		NewBlockControl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		NewBlockControl.Dock = DockStyle.Fill;
		// Subscribed first, so a height change raised during FixHeightForExtendedTopPanel already
		// resizes the dialog.
		NewBlockControl.ChangeDialogHeight += NewBlockControl_ChangeDialogHeight;
		NewBlockControl.FixHeightForExtendedTopPanel();
		ResumeLayout(performLayout: false);
	}

	private void NewBlockControl_ChangeDialogHeight(int height)
	{
		// Only the height follows the control; the width stays as it is.
		base.ClientSize = new Size(base.ClientSize.Width, height);
	}

	/// <summary>
	/// Any result other than OK closes without generating a command.
	/// </summary>
	private void NewBlockDialog_FormClosed(object sender, FormClosedEventArgs e)
	{
		if (base.DialogResult == DialogResult.OK)
		{
			NewBlockControl.GenerateCommand();
		}
	}

	/// <summary>
	/// Loads every DLC registered for the ICallHandlingExtension interface and keeps the first;
	/// with none loaded the control receives null.
	/// </summary>
	private static ICallHandlingExtension LoadCallHandlingExtension(IDlcManager dlcManager)
	{
		DlcLoadFilter filter = new DlcLoadFilter
		{
			InterfaceIds = new string[1] { typeof(ICallHandlingExtension).FullName }
		};
		IDlc[] source = dlcManager.Load(filter, false);
		return source.OfType<ICallHandlingExtension>().FirstOrDefault();
	}

	protected override void Dispose(bool disposing)
	{
		if (NewBlockControl != null)
		{
			NewBlockControl.Dispose();
			NewBlockControl = null;
		}
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(Siemens.Welrator.PlcLanguages.BlockLogic.NewBlockDialog));
		SuspendLayout();
		componentResourceManager.ApplyResources(this, "$this");
		base.Name = "NewBlockDialog";
		base.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
		FormClosed += new System.Windows.Forms.FormClosedEventHandler(NewBlockDialog_FormClosed);
		ResumeLayout(performLayout: false);
	}
}
