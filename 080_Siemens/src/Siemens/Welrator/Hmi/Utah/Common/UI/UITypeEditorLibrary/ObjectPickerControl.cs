/*
 * Builds a fixed-size editor holding one toolbar with two buttons, the first one checked; the
 * constructor only runs InitializeComponent.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    public class ObjectPickerControl : TemplateUIEditorControl
    {
        ToolStrip toolBar1;
        private ToolStripButton toolBarButton1;
        private ToolStripButton toolBarButton2;

        private void InitializeComponent()
        {
            this.toolBar1 = new ToolStrip();
            this.toolBarButton1 = new ToolStripButton();
            this.toolBarButton2 = new ToolStripButton();
            this.SuspendLayout();
            // 
            // toolBar1
            // 
            this.toolBar1.Items.AddRange(new ToolStripItem[] {
														  this.toolBarButton1,
														  this.toolBarButton2});
            this.toolBar1.Name = "toolBar1";
            this.toolBar1.ShowItemToolTips = true;
            this.toolBar1.Size = new System.Drawing.Size(536, 25);
            this.toolBar1.TabIndex = 0;
            // 
            // toolBarButton1
            // 
            this.toolBarButton1.Checked = true;
            // 
            // ObjectPickerControl
            // 
            this.BackColor = System.Drawing.SystemColors.Desktop;
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
														   this.toolBar1});
            this.Name = "ObjectPickerControl";
            this.Size = new System.Drawing.Size(536, 216);
            this.ResumeLayout(false);

        }

        public ObjectPickerControl()
        {
            this.InitializeComponent();
        }
    }
}
