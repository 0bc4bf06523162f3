namespace Siemens.Welrator.Safety.FPlugin.Forms
{
    partial class BSignatureFinderForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer m_Components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (m_Components != null))
            {
                m_Components.Dispose();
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
            this.m_Panel1 = new System.Windows.Forms.Panel();
            this.m_TableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.m_Panel3 = new System.Windows.Forms.Panel();
            this.m_Label2 = new System.Windows.Forms.Label();
            this.m_Panel2 = new System.Windows.Forms.Panel();
            this.m_Label1 = new System.Windows.Forms.Label();
            this.m_PatternBox = new System.Windows.Forms.TextBox();
            this.m_Button1 = new System.Windows.Forms.Button();
            this.m_FindMethod = new System.Windows.Forms.ComboBox();
            this.m_SaveButton = new System.Windows.Forms.Button();
            this.m_ResultView = new System.Windows.Forms.ListView();
            this.m_ColumnName = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.m_ColumnValue = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.m_ColumnBlock = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.m_ColumnBelonging = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.m_ColumnFunctionBlock = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.m_ColumnModuleInfo = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.m_ColumnChannel = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.m_ColumnTI = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.m_ColumnArray = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.m_ColumnType = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.m_ColumnPCT = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.m_ColumnPCNs = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.m_ColumnUserConstantName = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.m_ColumnCallNumber = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.m_SaveCSVDialog = ((System.Windows.Forms.SaveFileDialog)(new System.Windows.Forms.SaveFileDialog()));
            this.m_Panel1.SuspendLayout();
            this.m_TableLayoutPanel1.SuspendLayout();
            this.m_Panel3.SuspendLayout();
            this.m_Panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_Panel1
            // 
            this.m_Panel1.Controls.Add(this.m_TableLayoutPanel1);
            this.m_Panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_Panel1.Location = new System.Drawing.Point(0, 0);
            this.m_Panel1.Name = "m_Panel1";
            this.m_Panel1.Size = new System.Drawing.Size(1290, 110);
            this.m_Panel1.TabIndex = 0;
            // 
            // m_TableLayoutPanel1
            // 
            this.m_TableLayoutPanel1.ColumnCount = 2;
            this.m_TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 150F));
            this.m_TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_TableLayoutPanel1.Controls.Add(this.m_Panel3, 0, 1);
            this.m_TableLayoutPanel1.Controls.Add(this.m_Panel2, 0, 0);
            this.m_TableLayoutPanel1.Controls.Add(this.m_PatternBox, 1, 0);
            this.m_TableLayoutPanel1.Controls.Add(this.m_Button1, 1, 2);
            this.m_TableLayoutPanel1.Controls.Add(this.m_FindMethod, 1, 1);
            this.m_TableLayoutPanel1.Controls.Add(this.m_SaveButton, 0, 2);
            this.m_TableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_TableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.m_TableLayoutPanel1.Name = "m_TableLayoutPanel1";
            this.m_TableLayoutPanel1.RowCount = 3;
            this.m_TableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.m_TableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.m_TableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_TableLayoutPanel1.Size = new System.Drawing.Size(1290, 110);
            this.m_TableLayoutPanel1.TabIndex = 0;
            // 
            // m_Panel3
            // 
            this.m_Panel3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_Panel3.Controls.Add(this.m_Label2);
            this.m_Panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_Panel3.Location = new System.Drawing.Point(3, 33);
            this.m_Panel3.Name = "m_Panel3";
            this.m_Panel3.Size = new System.Drawing.Size(144, 24);
            this.m_Panel3.TabIndex = 2;
            // 
            // m_Label2
            // 
            this.m_Label2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_Label2.Font = new System.Drawing.Font("Consolas", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_Label2.Location = new System.Drawing.Point(0, 0);
            this.m_Label2.Name = "m_Label2";
            this.m_Label2.Size = new System.Drawing.Size(140, 20);
            this.m_Label2.TabIndex = 0;
            this.m_Label2.Text = "Find Method";
            this.m_Label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_Panel2
            // 
            this.m_Panel2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_Panel2.Controls.Add(this.m_Label1);
            this.m_Panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_Panel2.Location = new System.Drawing.Point(3, 3);
            this.m_Panel2.Name = "m_Panel2";
            this.m_Panel2.Size = new System.Drawing.Size(144, 24);
            this.m_Panel2.TabIndex = 1;
            // 
            // m_Label1
            // 
            this.m_Label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_Label1.Font = new System.Drawing.Font("Consolas", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_Label1.Location = new System.Drawing.Point(0, 0);
            this.m_Label1.Name = "m_Label1";
            this.m_Label1.Size = new System.Drawing.Size(140, 20);
            this.m_Label1.TabIndex = 0;
            this.m_Label1.Text = "Find What";
            this.m_Label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_PatternBox
            // 
            this.m_PatternBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_PatternBox.Font = new System.Drawing.Font("Consolas", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_PatternBox.Location = new System.Drawing.Point(153, 3);
            this.m_PatternBox.Name = "m_PatternBox";
            this.m_PatternBox.Size = new System.Drawing.Size(1134, 20);
            this.m_PatternBox.TabIndex = 0;
            this.m_PatternBox.Text = "_B$";
            this.m_PatternBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.PatternBoxKeyDown);
            // 
            // m_Button1
            // 
            this.m_Button1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_Button1.Location = new System.Drawing.Point(153, 63);
            this.m_Button1.Name = "m_Button1";
            this.m_Button1.Size = new System.Drawing.Size(1134, 44);
            this.m_Button1.TabIndex = 2;
            this.m_Button1.Text = "Go!";
            this.m_Button1.UseVisualStyleBackColor = true;
            this.m_Button1.Click += new System.EventHandler(this.GoClick);
            // 
            // m_FindMethod
            // 
            this.m_FindMethod.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_FindMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_FindMethod.Font = new System.Drawing.Font("Consolas", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_FindMethod.FormattingEnabled = true;
            this.m_FindMethod.Location = new System.Drawing.Point(153, 33);
            this.m_FindMethod.Name = "m_FindMethod";
            this.m_FindMethod.Size = new System.Drawing.Size(1134, 21);
            this.m_FindMethod.TabIndex = 1;
            // 
            // m_SaveButton
            // 
            this.m_SaveButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_SaveButton.Location = new System.Drawing.Point(3, 63);
            this.m_SaveButton.Name = "m_SaveButton";
            this.m_SaveButton.Size = new System.Drawing.Size(144, 44);
            this.m_SaveButton.TabIndex = 3;
            this.m_SaveButton.Text = "&Save";
            this.m_SaveButton.UseVisualStyleBackColor = true;
            this.m_SaveButton.Click += new System.EventHandler(this.SaveClick);
            // 
            // m_ResultView
            // 
            this.m_ResultView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_ColumnName,
            this.m_ColumnValue,
            this.m_ColumnBlock,
            this.m_ColumnBelonging,
            this.m_ColumnFunctionBlock,
            this.m_ColumnModuleInfo,
            this.m_ColumnChannel,
            this.m_ColumnTI,
            this.m_ColumnArray,
            this.m_ColumnType,
            this.m_ColumnPCT,
            this.m_ColumnPCNs,
            this.m_ColumnUserConstantName,
            this.m_ColumnCallNumber});
            this.m_ResultView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_ResultView.Font = new System.Drawing.Font("Consolas", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_ResultView.FullRowSelect = true;
            this.m_ResultView.GridLines = true;
            this.m_ResultView.Location = new System.Drawing.Point(0, 110);
            this.m_ResultView.Name = "m_ResultView";
            this.m_ResultView.Size = new System.Drawing.Size(1290, 445);
            this.m_ResultView.TabIndex = 0;
            this.m_ResultView.UseCompatibleStateImageBehavior = false;
            this.m_ResultView.View = System.Windows.Forms.View.Details;
            // 
            // m_ColumnName
            // 
            this.m_ColumnName.Text = "Name";
            this.m_ColumnName.Width = 230;
            // 
            // m_ColumnValue
            // 
            this.m_ColumnValue.DisplayIndex = 2;
            this.m_ColumnValue.Text = "B-Signature";
            this.m_ColumnValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_ColumnValue.Width = 100;
            // 
            // m_ColumnBlock
            // 
            this.m_ColumnBlock.DisplayIndex = 3;
            this.m_ColumnBlock.Text = "Block";
            this.m_ColumnBlock.Width = 100;
            // 
            // m_ColumnBelonging
            // 
            this.m_ColumnBelonging.DisplayIndex = 4;
            this.m_ColumnBelonging.Text = "Belonging";
            this.m_ColumnBelonging.Width = 120;
            // 
            // m_ColumnFunctionBlock
            // 
            this.m_ColumnFunctionBlock.DisplayIndex = 5;
            this.m_ColumnFunctionBlock.Text = "Function Block";
            this.m_ColumnFunctionBlock.Width = 100;
            // 
            // m_ColumnModuleInfo
            // 
            this.m_ColumnModuleInfo.DisplayIndex = 6;
            this.m_ColumnModuleInfo.Text = "Module";
            this.m_ColumnModuleInfo.Width = 90;
            // 
            // m_ColumnChannel
            // 
            this.m_ColumnChannel.DisplayIndex = 7;
            this.m_ColumnChannel.Text = "CH";
            this.m_ColumnChannel.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_ColumnChannel.Width = 30;
            // 
            // m_ColumnTI
            // 
            this.m_ColumnTI.DisplayIndex = 8;
            this.m_ColumnTI.Text = "TI";
            this.m_ColumnTI.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_ColumnTI.Width = 30;
            // 
            // m_ColumnArray
            // 
            this.m_ColumnArray.DisplayIndex = 10;
            this.m_ColumnArray.Text = "[...]";
            this.m_ColumnArray.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // m_ColumnType
            // 
            this.m_ColumnType.DisplayIndex = 11;
            this.m_ColumnType.Text = "Type";
            this.m_ColumnType.Width = 165;
            // 
            // m_ColumnPCT
            // 
            this.m_ColumnPCT.DisplayIndex = 12;
            this.m_ColumnPCT.Text = "Parent Container Type";
            this.m_ColumnPCT.Width = 140;
            // 
            // m_ColumnPCNs
            // 
            this.m_ColumnPCNs.DisplayIndex = 13;
            this.m_ColumnPCNs.Text = "Parent Containers";
            // 
            // m_ColumnUserConstantName
            // 
            this.m_ColumnUserConstantName.DisplayIndex = 1;
            this.m_ColumnUserConstantName.Text = "UCN";
            this.m_ColumnUserConstantName.Width = 30;
            // 
            // m_ColumnCallNumber
            // 
            this.m_ColumnCallNumber.DisplayIndex = 9;
            this.m_ColumnCallNumber.Text = "CN";
            this.m_ColumnCallNumber.Width = 30;
            // 
            // m_SaveCSVDialog
            // 
            this.m_SaveCSVDialog.DefaultExt = "csv";
            this.m_SaveCSVDialog.FileName = "signatures.csv";
            this.m_SaveCSVDialog.Filter = "Comma Separated Values|*.csv";
            this.m_SaveCSVDialog.Title = "Store CSV";
            // 
            // BSignatureFinderForm
            // 
            Siemens.Automation.UI.Dpi.DpiAwarenessHelper.ApplyAutoScaleDimension(this, new System.Drawing.SizeF(6F, 13F));
            Siemens.Automation.UI.Dpi.DpiAwarenessHelper.ApplyAutoScaleMode(this, System.Windows.Forms.AutoScaleMode.Font);
            this.ClientSize = new System.Drawing.Size(1290, 555);
            this.Controls.Add(this.m_ResultView);
            this.Controls.Add(this.m_Panel1);
            this.Name = "BSignatureFinderForm";
            this.Text = "B Signature Finder";
            this.m_Panel1.ResumeLayout(false);
            this.m_TableLayoutPanel1.ResumeLayout(false);
            this.m_TableLayoutPanel1.PerformLayout();
            this.m_Panel3.ResumeLayout(false);
            this.m_Panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel m_Panel1;
        private System.Windows.Forms.TableLayoutPanel m_TableLayoutPanel1;
        private System.Windows.Forms.Panel m_Panel3;
        private System.Windows.Forms.Label m_Label2;
        private System.Windows.Forms.Panel m_Panel2;
        private System.Windows.Forms.Label m_Label1;
        private System.Windows.Forms.TextBox m_PatternBox;
        private System.Windows.Forms.Button m_Button1;
        private System.Windows.Forms.ComboBox m_FindMethod;
        private System.Windows.Forms.ListView m_ResultView;
        private System.Windows.Forms.ColumnHeader m_ColumnName;
        private System.Windows.Forms.ColumnHeader m_ColumnValue;
        private System.Windows.Forms.ColumnHeader m_ColumnBlock;
        private System.Windows.Forms.ColumnHeader m_ColumnBelonging;
        private System.Windows.Forms.ColumnHeader m_ColumnModuleInfo;
        private System.Windows.Forms.ColumnHeader m_ColumnChannel;
        private System.Windows.Forms.ColumnHeader m_ColumnFunctionBlock;
        private System.Windows.Forms.ColumnHeader m_ColumnTI;
        private System.Windows.Forms.ColumnHeader m_ColumnArray;
        private System.Windows.Forms.ColumnHeader m_ColumnType;
        private System.Windows.Forms.ColumnHeader m_ColumnPCT;
        private System.Windows.Forms.ColumnHeader m_ColumnPCNs;
        private System.Windows.Forms.Button m_SaveButton;
        private System.Windows.Forms.SaveFileDialog m_SaveCSVDialog;
        private System.Windows.Forms.ColumnHeader m_ColumnUserConstantName;
        private System.Windows.Forms.ColumnHeader m_ColumnCallNumber;
    }
}
