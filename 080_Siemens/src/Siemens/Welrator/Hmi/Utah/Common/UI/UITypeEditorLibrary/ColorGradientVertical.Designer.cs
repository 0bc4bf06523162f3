namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary {
    partial class ColorGradientVertical {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
            picGradient = new DevExpress.XtraEditors.PictureEdit();
            layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            picIndicator = new DevExpress.XtraEditors.PictureEdit();
            Root = new DevExpress.XtraLayout.LayoutControlGroup();
            layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            emptySpaceItem1 = new DevExpress.XtraLayout.EmptySpaceItem();
            emptySpaceItem2 = new DevExpress.XtraLayout.EmptySpaceItem();
            ((System.ComponentModel.ISupportInitialize)(picGradient.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControl1)).BeginInit();
            layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(picIndicator.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(Root)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(emptySpaceItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(emptySpaceItem2)).BeginInit();
            SuspendLayout();
            // 
            // picGradient
            // 
            picGradient.Location = new System.Drawing.Point(30, 12);
            picGradient.Name = "picGradient";
            picGradient.Properties.AllowFocused = false;
            picGradient.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            picGradient.Properties.Appearance.Options.UseBackColor = true;
            picGradient.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            picGradient.Properties.NullText = " ";
            picGradient.Properties.ShowMenu = false;
            picGradient.Size = new System.Drawing.Size(20, 238);
            picGradient.StyleController = layoutControl1;
            picGradient.TabIndex = 0;
            // 
            // layoutControl1
            // 
            layoutControl1.Controls.Add(picIndicator);
            layoutControl1.Controls.Add(picGradient);
            layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            layoutControl1.Location = new System.Drawing.Point(0, 0);
            layoutControl1.Name = "layoutControl1";
            layoutControl1.Root = Root;
            layoutControl1.Size = new System.Drawing.Size(50, 262);
            layoutControl1.TabIndex = 1;
            layoutControl1.Text = "layoutControl1";
            // 
            // picIndicator
            // 
            picIndicator.Location = new System.Drawing.Point(0, 0);
            picIndicator.Name = "picIndicator";
            picIndicator.Properties.AllowFocused = false;
            picIndicator.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            picIndicator.Properties.Appearance.Options.UseBackColor = true;
            picIndicator.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            picIndicator.Properties.NullText = " ";
            picIndicator.Properties.ShowMenu = false;
            picIndicator.Size = new System.Drawing.Size(30, 262);
            picIndicator.StyleController = layoutControl1;
            picIndicator.TabIndex = 4;
            picIndicator.Paint += picIndicator_Paint;
            picIndicator.KeyDown += picIndicator_KeyDown;
            picIndicator.MouseDown += picIndicator_MouseDown;
            picIndicator.MouseMove += picIndicator_MouseMove;
            picIndicator.MouseUp += picIndicator_MouseUp;
            // 
            // Root
            // 
            Root.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            Root.GroupBordersVisible = false;
            Root.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] { layoutControlItem1, layoutControlItem2, emptySpaceItem1, emptySpaceItem2 });
            Root.Name = "Root";
            Root.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            Root.Size = new System.Drawing.Size(50, 262);
            Root.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            layoutControlItem1.Control = picGradient;
            layoutControlItem1.Location = new System.Drawing.Point(30, 12);
            layoutControlItem1.Name = "layoutControlItem1";
            layoutControlItem1.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            layoutControlItem1.Size = new System.Drawing.Size(20, 238);
            layoutControlItem1.TextSize = new System.Drawing.Size(0, 0);
            layoutControlItem1.TextVisible = false;
            // 
            // layoutControlItem2
            // 
            layoutControlItem2.Control = picIndicator;
            layoutControlItem2.Location = new System.Drawing.Point(0, 0);
            layoutControlItem2.Name = "layoutControlItem2";
            layoutControlItem2.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            layoutControlItem2.Size = new System.Drawing.Size(30, 262);
            layoutControlItem2.TextSize = new System.Drawing.Size(0, 0);
            layoutControlItem2.TextVisible = false;
            // 
            // emptySpaceItem1
            // 
            emptySpaceItem1.AllowHotTrack = false;
            emptySpaceItem1.Location = new System.Drawing.Point(30, 0);
            emptySpaceItem1.Name = "emptySpaceItem1";
            emptySpaceItem1.Size = new System.Drawing.Size(20, 12);
            emptySpaceItem1.TextSize = new System.Drawing.Size(0, 0);
            // 
            // emptySpaceItem2
            // 
            emptySpaceItem2.AllowHotTrack = false;
            emptySpaceItem2.Location = new System.Drawing.Point(30, 250);
            emptySpaceItem2.Name = "emptySpaceItem2";
            emptySpaceItem2.Size = new System.Drawing.Size(20, 12);
            emptySpaceItem2.TextSize = new System.Drawing.Size(0, 0);
            // 
            // ColorGradientVertical
            // 
            Controls.Add(layoutControl1);
            MaximumSize = new System.Drawing.Size(50, 262);
            MinimumSize = new System.Drawing.Size(50, 262);
            Name = "ColorGradientVertical";
            Size = new System.Drawing.Size(50, 262);
            ((System.ComponentModel.ISupportInitialize)(picGradient.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControl1)).EndInit();
            layoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(picIndicator.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(Root)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(emptySpaceItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(emptySpaceItem2)).EndInit();
            ResumeLayout(false);
        }
        #endregion
        private DevExpress.XtraEditors.PictureEdit picGradient;
        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        private DevExpress.XtraLayout.LayoutControlGroup Root;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraEditors.PictureEdit picIndicator;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem1;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem2;
    }
}
