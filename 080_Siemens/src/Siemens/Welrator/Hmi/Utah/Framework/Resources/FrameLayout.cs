/*
 * Provides an options page with a single button that requests resetting the frame layout to its
 * defaults. Clicking only records the request; the reset runs when the options dialog is confirmed
 * through OnOptionsOK, and OnOptionsCancel discards it. The reset itself goes through the
 * IActiveResources service found in the application's manager context.
 */
using System;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Framework.Interfaces;
using Siemens.Welrator.Hmi.Utah.Framework.InterfacesUI.ItemAttributes;

namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
    /// <summary>
    /// Summary description for FrameLayout.
    /// </summary>
    [UtahGlobal]
    public class FrameLayout : TemplateLayout, IToolsOptions
    {           
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button Reset;
        private GroupPanel groupPanel1;
        private HeadLineBar headLineBar1;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Pending reset request, set by the Reset button and cleared by OK or Cancel.
        /// </summary>
        bool clicked;

        public FrameLayout()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            this.SetAutoTestID();
        }
        private void SetAutoTestID()
        {
            this.Reset.SetAutotestId(@"56D9EB3D-D9A2-4bb7-AC91-3A5C12849E02");
           
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if( components != null )
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Reset = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button();
            this.headLineBar1 = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.HeadLineBar();
            this.groupPanel1 = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.GroupPanel();
            this.groupPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // Reset
            // 
            this.Reset.Location = new System.Drawing.Point(215, 75);
            this.Reset.Name = "Reset";
            this.Reset.Size = new System.Drawing.Size(135, 32);
            this.Reset.TabIndex = 9;
            System.Resources.ResourceManager manager = new System.Resources.ResourceManager(typeof(FrameLayout));
            if (manager != null)
                this.Reset.Text = manager.GetString("ResetLayoutButton.Text");
            else
                this.Reset.Text = "ResetLayout(missing localizable)";
            this.Reset.Click += new System.EventHandler(this.Reset_Click);
            // 
            // headLineBar1
            // 
            this.headLineBar1.AccessibleDescription = "";
            this.headLineBar1.AccessibleName = "";
            this.headLineBar1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
            this.headLineBar1.AutoScroll = false;
            this.headLineBar1.Dock = System.Windows.Forms.DockStyle.None;
            this.headLineBar1.Enabled = true;
            this.headLineBar1.HeadlineAlignment = HeadLineBar.Alignment.Right;
            this.headLineBar1.HeadLineText = manager.GetString("HeadLineBar1.HeadLineText");
            this.headLineBar1.Level = 1;
            this.headLineBar1.Name = "headLineBar1";
            this.headLineBar1.Size = new System.Drawing.Size(500, 22);
            this.headLineBar1.Visible = true;
            // 
            // groupPanel1
            // 
            this.groupPanel1.AccessibleDescription = "";
            this.groupPanel1.AccessibleName = "";
            this.groupPanel1.AutoHeight = false;
            this.groupPanel1.AutoScroll = false;
            this.groupPanel1.BorderStyleFlat = System.Windows.Forms.BorderStyle.None;
            this.groupPanel1.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.Reset});
            this.groupPanel1.Dock = System.Windows.Forms.DockStyle.None;
            this.groupPanel1.DrawStyle = GroupPanel.Style.HideBorder;
            this.groupPanel1.Location = new System.Drawing.Point(10, 30);
            this.groupPanel1.Name = "groupPanel1";
            this.groupPanel1.Size = new System.Drawing.Size(480, 152);
            this.groupPanel1.Text = "Not set";
            this.groupPanel1.Title = manager.GetString("GroupPanel1.Title");
            this.groupPanel1.TitleAlignment = GroupPanel.Alignment.Left;
            this.groupPanel1.TitleVisible = true;
            this.groupPanel1.Visible = true;
            // 
            // FrameLayout
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.groupPanel1,
            this.headLineBar1});
            this.Name = "FrameLayout";
            this.Size = new System.Drawing.Size(500, 336);
            this.Tag = "";
            this.ResumeLayout(false);
        }
        #endregion
        /// <summary>
        /// Nothing is reset here, so closing the dialog with Cancel leaves the layout untouched.
        /// </summary>
        private void Reset_Click(object sender, System.EventArgs e)
        {
            clicked = true;
        }


        /// <summary>
        /// Reset the forms layout to the default
        /// </summary>
        public static void ResetFrameLayout()
        {
            // If the manager context is null or the service is not an IActiveResources, res is
            // null and the call does nothing.
            IActiveResources res = UtahApplication.ManagerContext?.GetService(typeof(IResourceManager)) as IActiveResources;
            if (res != null)
                res.ResetDefaultLayout();
        }
        #region IToolsOptions Members

        public void OnOptionsBegin()
        {
           
        }


        public void OnOptionsOK()
        {
            // Several clicks before OK still trigger only one reset.
            if (clicked)
            {
                ResetFrameLayout();
                clicked = false;
            }
        }

        public void OnOptionsCancel()
        {
            // Clearing the flag keeps a later OK from applying a click made in a cancelled
            // session.
            clicked = false;
        }

        #endregion
    }
}
