/*
 * Shows read-only information text in a titled group panel beside one action button.
 * InitializeComponent builds the child controls and loads their layout and text from the control's
 * resources. The properties expose the child controls themselves, so callers can change them
 * directly.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;

namespace Siemens.Welrator.Hmi.Utah.Transfer
{
    public class OnlineSettingInfoBlock : Common.UI.Controls.UserControl
    {
        #region " Constructors "

        public OnlineSettingInfoBlock() : base()
        {
            InitializeComponent();
        }

        #endregion

        #region " Properties "

        public Siemens.Welrator.Hmi.Utah.Common.UI.Controls.GroupPanel InformationPanel
        {
            get { return grpInfo; }
        }

        public Siemens.Welrator.Hmi.Utah.Common.UI.Controls.TextBox InformationText
        {
            get { return txtInfo; }
        }

        public Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button InformationAction
        {
            get { return btnStart; }
        }

        #endregion

        #region " Events "

        public event System.EventHandler InformationActionClicked
        {
            // Handlers are added to the button itself, so subscribers receive the button as sender
            // rather than this control.
            add	{ this.btnStart.Click += value; }
            remove { this.btnStart.Click -= value; }
        }

        #endregion

        #region " Methods "

        public override void ResetText()
        {
            // Only the inner text box is cleared; the text of this control itself is not reset by
            // the base method.
            this.InformationText.ResetText();
        }

        #endregion

        #region " NonPublic Methods "

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OnlineSettingInfoBlock));
            grpInfo = new Welrator.Hmi.Utah.Common.UI.Controls.GroupPanel();
            txtInfo = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.TextBox();
            btnStart = new Welrator.Hmi.Utah.Common.UI.Controls.Button();
            grpInfo.SuspendLayout();
            SuspendLayout();
            // 
            // grpInfo
            // 
            resources.ApplyResources(grpInfo, "grpInfo");
            grpInfo.AutoHeight = false;
            grpInfo.BorderStyleFlat = System.Windows.Forms.BorderStyle.None;
            grpInfo.Controls.Add(txtInfo);
            grpInfo.DrawStyle = Welrator.Hmi.Utah.Common.UI.Controls.GroupPanel.Style.CustomBorder;
            grpInfo.Name = "grpInfo";
            grpInfo.TitleAlignment = Welrator.Hmi.Utah.Common.UI.Controls.GroupPanel.Alignment.Top;
            grpInfo.TitleVisible = true;
            // 
            // txtInfo
            // 
            resources.ApplyResources(txtInfo, "txtInfo");
            txtInfo.FinishProvider = null;
            txtInfo.Name = "txtInfo";
            txtInfo.ReadOnly = true;
            txtInfo.SolutionProvider = null;
            txtInfo.UserInputConstraints = null;
            // 
            // btnStart
            // 
            resources.ApplyResources(btnStart, "btnStart");
            btnStart.IsSelectable = true;
            btnStart.Name = "btnStart";
            btnStart.UseVisualStyleBackColor = true;
            // 
            // OnlineSettingInfoBlock
            // 
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            Controls.Add(grpInfo);
            Controls.Add(btnStart);
            Name = "OnlineSettingInfoBlock";
            resources.ApplyResources(this, "$this");
            grpInfo.ResumeLayout(false);
            grpInfo.PerformLayout();
            ResumeLayout(false);
            PerformLayout();

        }
        #endregion

        private System.ComponentModel.IContainer components;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.GroupPanel grpInfo;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.TextBox txtInfo;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button btnStart;

    }
}
