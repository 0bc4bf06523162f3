/*
 * Lays out three label and editor pairs, tagged Name, FileName and ColorPickerNET, inside a
 * TemplateUIEditorHost. The edited object goes through Value, which stores it as this control's
 * SelectedObject and passes it to the host. CountLabel resizes its InfoControl to its own size
 * whenever it is resized.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	using System.Drawing;
	using System.Drawing.Design;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;
	using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
	using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
	using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
	using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl;
	using Label = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label;

	public class ContainerControl : TemplateUIEditorControl
	{
		private TemplateUIEditorHost templateUIEditorHost1;
		private UITypeControl uiTypeControl3;
		private Label label3;
		private UITypeControl uiTypeControl2;
		private Label label2;
		private Label label1;
		private UITypeControl uiTypeControl1;
		private object oldSelectedObject;

		public ContainerControl()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.templateUIEditorHost1 = new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.TemplateUIEditorHost();
			this.uiTypeControl3 = new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl.UITypeControl();
			this.label3 = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
			this.uiTypeControl2 = new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl.UITypeControl();
			this.label2 = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
			this.label1 = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
			this.uiTypeControl1 = new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl.UITypeControl();
			this.templateUIEditorHost1.SuspendLayout();
			this.SuspendLayout();
			// 
			// templateUIEditorHost1
			// 
			this.templateUIEditorHost1.AnimationIndex = 0;
			this.templateUIEditorHost1.AutoScroll = true;
			this.templateUIEditorHost1.BackColor = System.Drawing.SystemColors.Control;
			this.templateUIEditorHost1.SnapInContext = null;
			this.templateUIEditorHost1.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.uiTypeControl3,
			this.label3,
			this.uiTypeControl2,
			this.label2,
			this.label1,
			this.uiTypeControl1});
			this.templateUIEditorHost1.Location = new System.Drawing.Point(40, 16);
			this.templateUIEditorHost1.Name = "templateUIEditorHost1";
			this.templateUIEditorHost1.Size = new System.Drawing.Size(320, 112);
			this.templateUIEditorHost1.TabIndex = 6;
			// 
			// uiTypeControl3
			// 
			this.uiTypeControl3.CustomUITypeEditor = "";
			this.uiTypeControl3.EditEnabled = true;
			this.uiTypeControl3.Location = new System.Drawing.Point(128, 80);
			this.uiTypeControl3.Name = "uiTypeControl3";
			this.uiTypeControl3.ShowValue = true;
			this.uiTypeControl3.Size = new System.Drawing.Size(40, 20);
			this.uiTypeControl3.TabIndex = 11;
			this.uiTypeControl3.Tag = "ColorPickerNET";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(16, 80);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(96, 24);
			this.label3.TabIndex = 10;
			this.label3.Tag = "ColorPickerNET";
			this.label3.Text = "ColorPickerNET";
			// 
			// uiTypeControl2
			// 
			this.uiTypeControl2.CustomUITypeEditor = "";
			this.uiTypeControl2.EditEnabled = true;
			this.uiTypeControl2.Location = new System.Drawing.Point(128, 48);
			this.uiTypeControl2.Name = "uiTypeControl2";
			this.uiTypeControl2.ShowValue = true;
			this.uiTypeControl2.Size = new System.Drawing.Size(112, 20);
			this.uiTypeControl2.TabIndex = 9;
			this.uiTypeControl2.Tag = "FileName";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(24, 48);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(80, 24);
			this.label2.TabIndex = 8;
			this.label2.Tag = "FileName";
			this.label2.Text = "FileName";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(24, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(80, 24);
			this.label1.TabIndex = 7;
			this.label1.Tag = "Name";
			this.label1.Text = "Name";
			// 
			// uiTypeControl1
			// 
			this.uiTypeControl1.CustomUITypeEditor = "";
			this.uiTypeControl1.EditEnabled = true;
			this.uiTypeControl1.Location = new System.Drawing.Point(128, 16);
			this.uiTypeControl1.Name = "uiTypeControl1";
			this.uiTypeControl1.ShowValue = true;
			this.uiTypeControl1.Size = new System.Drawing.Size(112, 20);
			this.uiTypeControl1.TabIndex = 6;
			this.uiTypeControl1.Tag = "Name";
			// 
			// ContainerControl
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.templateUIEditorHost1});
			this.Name = "ContainerControl";
			this.Size = new System.Drawing.Size(416, 192);
			this.templateUIEditorHost1.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		public override object Value
		{
			get
			{
				return SelectedObject;
			}

			set
			{
				SelectedObject = value;
				this.templateUIEditorHost1.SelectedObject = value;
			}
		}

		private void RaiseEvent()
		{
			try
			{
				// Both sides are object, so this is a reference comparison; oldSelectedObject
				// starts null, so the first call with a non-null Value raises the event.
				if (oldSelectedObject != Value)
				{
					RaiseValueChangedEvent(this, new System.EventArgs());
				}
			}
			catch
			{
			}

			// Runs even when raising the event throws, because the empty catch lets execution
			// continue here.
			oldSelectedObject = Value;
		}
	}

	public class CountLabel : System.Windows.Forms.Label
	{
		private InfoControl infoControl;

		public CountLabel(InfoControl infoControl)
		{
			this.infoControl = infoControl;
		}

		protected override void OnResize(System.EventArgs e)
		{
			base.OnResize(e);
			infoControl.Size = Size;
		}
	}
}
