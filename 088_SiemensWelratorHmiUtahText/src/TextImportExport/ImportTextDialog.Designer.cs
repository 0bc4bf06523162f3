namespace Siemens.Welrator.Hmi.Utah.Text.TextImportExport
{
	partial class ImportTextDialog
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.groupBox1 = new Common.UI.Controls.GroupPanel();
			this.cbx_format = new Common.UI.Controls.ComboBox();
			this.btn_Browse = new Common.UI.Controls.Button();
			this.cbx_Location = new Common.UI.Controls.ComboBox();
			this.lbl_format = new Common.UI.Controls.Label();
			this.lbl_location = new Common.UI.Controls.Label();
			this.panel1 = new Common.UI.Controls.Panel();
			this.btn_OK = new Common.UI.Controls.Button();
			this.btn_Cancel = new Common.UI.Controls.Button();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.cbx_format);
			this.groupBox1.Controls.Add(this.btn_Browse);
			this.groupBox1.Controls.Add(this.cbx_Location);
			this.groupBox1.Controls.Add(this.lbl_format);
			this.groupBox1.Controls.Add(this.lbl_location);
			this.groupBox1.Location = new System.Drawing.Point(10, 12);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(537, 147);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			// 
			// lbl_format
			// 
			this.lbl_format.AutoSize = true;
			this.lbl_format.Location = new System.Drawing.Point(24, 86);
			this.lbl_format.Name = "lbl_format";
			this.lbl_format.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lbl_format.TabIndex = 1;
			// 
			// cbx_format
			// 
			this.cbx_format.FormattingEnabled = true;
			this.cbx_format.Location = new System.Drawing.Point(25, 111);
			this.cbx_format.Name = "cbx_format";
			this.cbx_format.Size = new System.Drawing.Size(278, 25);
			this.cbx_format.TabIndex = 2;
			this.cbx_format.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			// 
			// lbl_location
			// 
			this.lbl_location.AutoSize = true;
			this.lbl_location.Location = new System.Drawing.Point(24, 29);
			this.lbl_location.Name = "lbl_location";
			this.lbl_location.TabIndex = 3;
			this.lbl_location.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			
			// 
			// cbx_Location
			// 
			this.cbx_Location.FormattingEnabled = true;
			this.cbx_Location.Location = new System.Drawing.Point(24, 54);
			this.cbx_Location.Name = "cbx_Location";
			this.cbx_Location.Size = new System.Drawing.Size(376, 25);
			this.cbx_Location.TabIndex = 4;
			// 
			// btn_Browse
			// 
			this.btn_Browse.Location = new System.Drawing.Point(441, 54);
			this.btn_Browse.Name = "btn_Browse";
			this.btn_Browse.Size = new System.Drawing.Size(75, 23);
			this.btn_Browse.TabIndex = 5;
			this.btn_Browse.UseVisualStyleBackColor = true;
			this.btn_Browse.Click += new System.EventHandler(this.ButtonBrowseClick);
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.SystemColors.ControlLight;
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel1.Location = new System.Drawing.Point(-1, 177);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(565, 1);
			this.panel1.TabIndex = 6;
			// 
			// btn_OK
			// 
			this.btn_OK.Location = new System.Drawing.Point(25, 192);
			this.btn_OK.Name = "btn_OK";
			this.btn_OK.Size = new System.Drawing.Size(75, 23);
			this.btn_OK.TabIndex = 7;
			this.btn_OK.UseVisualStyleBackColor = true;
			this.btn_OK.Click += new System.EventHandler(this.ButtonOkClick);
			// 
			// btn_Cancel
			// 
			this.btn_Cancel.Location = new System.Drawing.Point(472, 192);
			this.btn_Cancel.Name = "btn_Cancel";
			this.btn_Cancel.Size = new System.Drawing.Size(75, 23);
			this.btn_Cancel.TabIndex = 8;
			this.btn_Cancel.UseVisualStyleBackColor = true;
			this.btn_Cancel.Click += new System.EventHandler(this.ButtonCancelClick);
			// 
			// ImportTextDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(562, 224);
			this.Controls.Add(this.btn_Cancel);
			this.Controls.Add(this.btn_OK);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.groupBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ImportText";
			this.ShowIcon = false;
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion

		private Common.UI.Controls.GroupPanel groupBox1;
		private Common.UI.Controls.Label lbl_format;
		private Common.UI.Controls.Label lbl_location;
		private Common.UI.Controls.ComboBox cbx_format;
		private Common.UI.Controls.Button btn_Browse;
		private Common.UI.Controls.ComboBox cbx_Location;
		private Common.UI.Controls.Panel panel1;
		private Common.UI.Controls.Button btn_OK;
		private Common.UI.Controls.Button btn_Cancel;
	}
}
