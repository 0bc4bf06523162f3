/*
 * Shows a fixed-size about box whose product, version and build labels are filled once, in the
 * constructor. The constructor fetches the configuration service from the context.
 * SetVersionInformation then puts the product name into the caption and prefers three values from
 * a machine-wide registry key, falling back to the configuration's version info. The second button
 * opens a detailed version dialog built from the same stored context.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dialog;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Button = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button;
using Label = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label;
using PictureBox = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.PictureBox;

namespace Siemens.Welrator.Hmi.Utah.Framework;

public class AboutDialog : Form
{
	private Button button1;

	private PictureBox pictureBox1;

	private Label labelProduct;

	private Label label2;

	private Label label4;

	private Label labelVersion;

	private Label label6;

	private Label labelBuild;

	private Button button2;

	private Label label9;

	private System.ComponentModel.Container components;

	/// <summary>
	/// May be null; it is also passed to the detailed version control when the second button is
	/// clicked.
	/// </summary>
	private IContext context;

	private const string FallbackProductName = "NortaVel flexible";

	public AboutDialog(IContext context)
	{
		InitializeComponent();
		this.context = context;
		SuspendLayout();
		base.Icon = null;
		base.ControlBox = false;
		base.ShowInTaskbar = false;
		base.StartPosition = FormStartPosition.CenterParent;
		// With a null context this stays null, so SetVersionInformation returns at once and the
		// labels keep their resource texts.
		IConfiguration configurationService = null;
		if (context != null)
		{
			configurationService = context.GetService(typeof(IConfiguration)) as IConfiguration;
		}
		SetVersionInformation(configurationService);
		ResumeLayout(performLayout: true);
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
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutDialog));
		button1 = new Button();
		pictureBox1 = new PictureBox();
		labelProduct = new Label();
		label2 = new Label();
		label4 = new Label();
		labelVersion = new Label();
		label6 = new Label();
		labelBuild = new Label();
		button2 = new Button();
		label9 = new Label();
		((System.ComponentModel.ISupportInitialize)pictureBox1).BeginInit();
		SuspendLayout();
		button1.DialogResult = DialogResult.OK;
		resources.ApplyResources(button1, "button1");
		button1.Name = "button1";
		resources.ApplyResources(pictureBox1, "pictureBox1");
		pictureBox1.Name = "pictureBox1";
		pictureBox1.TabStop = false;
		resources.ApplyResources(labelProduct, "labelProduct");
		labelProduct.Name = "labelProduct";
		labelProduct.TextAlign = ContentAlignment.MiddleLeft;
		resources.ApplyResources(label2, "label2");
		label2.Name = "label2";
		resources.ApplyResources(label4, "label4");
		label4.Name = "label4";
		resources.ApplyResources(labelVersion, "labelVersion");
		labelVersion.Name = "labelVersion";
		resources.ApplyResources(label6, "label6");
		label6.Name = "label6";
		resources.ApplyResources(labelBuild, "labelBuild");
		labelBuild.Name = "labelBuild";
		resources.ApplyResources(button2, "button2");
		button2.Name = "button2";
		button2.Click += new System.EventHandler(button2_Click);
		resources.ApplyResources(label9, "label9");
		label9.Name = "label9";
		resources.ApplyResources(this, "$this");
		BackColor = System.Drawing.SystemColors.Control;
		base.ControlBox = false;
		base.Controls.Add(labelProduct);
		base.Controls.Add(pictureBox1);
		base.Controls.Add(button1);
		base.Controls.Add(label2);
		base.Controls.Add(label4);
		base.Controls.Add(labelVersion);
		base.Controls.Add(label6);
		base.Controls.Add(labelBuild);
		base.Controls.Add(button2);
		base.Controls.Add(label9);
		base.FormBorderStyle = FormBorderStyle.FixedDialog;
		base.MaximizeBox = false;
		base.MinimizeBox = false;
		base.Name = "AboutDialog";
		base.ShowInTaskbar = false;
		((System.ComponentModel.ISupportInitialize)pictureBox1).EndInit();
		ResumeLayout(false);
		PerformLayout();
	}

	private void button2_Click(object sender, System.EventArgs e)
	{
		VersionStoreDialog dialog = new VersionStoreDialog(new FullVersionInfoControl(context));
		((IDialogBase)dialog).Show(this);
		// The dialog is disposed as soon as Show returns.
		dialog.Dispose();
	}

	private void SetDialogCaption(IVersionInfo info)
	{
		string productName = FallbackProductName;
		if (info != null)
		{
			productName = info.ProductName;
		}
		// Every "{0}" in the caption is replaced; a caption without it is left as it is.
		if (base.Text != null && base.Text.IndexOf("{0}") >= 0)
		{
			base.Text = base.Text.Replace("{0}", productName);
		}
	}

	private void SetVersionInformation(IConfiguration configurationService)
	{
		if (configurationService == null)
		{
			return;
		}
		bool versionInformationSet = false;
		IVersionInfo versionInfo = configurationService.VersionInfo;
		SetDialogCaption(versionInfo);
		try
		{
			string keySoftwareNortaVelFlexible = GetEditionSpecificProductRegKey(configurationService);
			label2.Text = NortaVelConfiguration.CopyRightForOSS;
			using RegistryKey versionKey = Registry.LocalMachine.OpenSubKey(keySoftwareNortaVelFlexible);
			// The registry values are used only when all three are present, so a partly filled key
			// still leads to the fallback below.
			if (versionKey != null)
			{
				string productName = (string)versionKey.GetValue("ProdName");
				string versionString = (string)versionKey.GetValue("VersionString");
				string release = (string)versionKey.GetValue("Release");
				if (productName != null && versionString != null && release != null)
				{
					labelProduct.Text = productName;
					labelVersion.Text = versionString;
					labelBuild.Text = release;
					versionInformationSet = true;
				}
			}
		}
		catch (System.Security.SecurityException ex)
		{
			// A security error is logged and the method goes on to the fallback; other exceptions,
			// such as a value that is not a string, are not caught here.
			ErrorService.AddMessageToLogFile(this, ex);
		}
		if (!versionInformationSet && versionInfo != null)
		{
			labelProduct.Text = versionInfo.ProductName;
			labelVersion.Text = versionInfo.VersionString(true);
			labelBuild.Text = versionInfo.VersionStringInternal(true);
		}
	}

	private string GetEditionSpecificProductRegKey(IConfiguration configurationService)
	{
		string productName = null;
		if (configurationService != null)
		{
			_ = configurationService.VersionInfo;
			// Any non-null configuration gives this name, so the key becomes
			// "SOFTWARE\SIEMENS\NortaVel flexible SMART V5"; the fallback name is used only for a
			// null configuration.
			productName = "NortaVel flexible SMART V5";
		}
		if (productName == null)
		{
			productName = FallbackProductName;
		}
		return "SOFTWARE\\SIEMENS\\" + productName;
	}
}
