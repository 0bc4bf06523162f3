/*
 * Hosts an F-address assignment user control in a fixed-size dialog. The constructor stores the
 * object collection, service factory and job id, then builds the form. It creates the user
 * control, sizes the form to it, sets the localized title, and initializes the control with the
 * collection, this window and the job id before adding it. Closing the form disposes the user
 * control, and Dispose releases the designer components and clears the service factory. The
 * explicit interface members forward the wait cursor, theme and Close to the base form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.Safety.Hwcn.UI.DataTableConverters;
using Siemens.Welrator.Safety.Hwcn.UI.Interfaces;
using Siemens.Welrator.Safety.Hwcn.UI.Services;
using Siemens.Automation.BaseControlLibrary.Highlighting;
using Siemens.Automation.UI;  
using Siemens.Automation.UI.Dpi;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.Basics;
using Siemens.Automation.UI.Theming;
using Siemens.Welrator.Safety.Hwcn.UI.General;

namespace Siemens.Welrator.Safety.Hwcn.UI.UserControls
{
    public class AssignFAddressDialogWindow : DialogWindow, Siemens.Welrator.Safety.Hwcn.UI.Interfaces.IAssignFAddressDialogWindow
    {
        #region private members

        /// <summary>
        /// Created once by StartDialog in the constructor and disposed by the FormClosing handler,
        /// not by Dispose.
        /// </summary>
        private readonly IAssignFAddressUserControl m_AssignFAddressUserControl;

        private readonly IConfigObjectCollection m_ObjectColl;

        private IServiceFactory m_ServiceFactory;

        private readonly int m_SynchronizeJobId;

        private System.ComponentModel.IContainer m_Components;
        private Siemens.Automation.UI.Controls.Panel m_PanelFStyle;

        #endregion

        #region public members

        public AssignFAddressDialogWindow(IConfigObjectCollection objectColl, IServiceFactory serviceFactory, int synchronizeJobId)
        {
            m_ObjectColl = objectColl;
            m_ServiceFactory = serviceFactory;
            m_SynchronizeJobId = synchronizeJobId;

            // StartDialog reads m_ObjectColl, m_ServiceFactory and m_SynchronizeJobId, so these
            // must be assigned before this call.
            m_AssignFAddressUserControl = StartDialog();
        }

        #endregion
        
        #region Private methods

        private IAssignFAddressUserControl StartDialog()
        {
            // This must run first because PrepareFAddressDialog resizes m_PanelFStyle, which is
            // created here.
            InitializeComponent();

            //setup AssignFAddressUserControl
            var userControl = new AssignFAddressUserControl(m_ServiceFactory);

            //prepare the dialog base depending on the userControl
            PrepareFAddressDialog(userControl);

            //update UI language
            UpdateUiLanguage();

            //initialize interface and dialog
            userControl.InitControl(m_ObjectColl, this, m_SynchronizeJobId);
            
            // Filling the dock makes the control track the client area, whose size
            // PrepareFAddressDialog took from this control.
            userControl.Dock = DockStyle.Fill;
            userControl.TabIndex = 0;
            userControl.Location = new Point(0, 0); 

            //Add the userControl to the dialog - AFA
            SuspendLayout();
            SizeGripStyle = SizeGripStyle.Hide;
            ResumeLayout(false);
            Controls.Add(userControl);
            // Raises a resize so the form lays out again once the docked control has been added.
            OnResize(EventArgs.Empty);
            TabIndex = 0;

            return userControl;
        }

        /// <summary>
        /// Prepare/update FAfressDialog depending on the choosen userControl
        /// </summary>
        /// <param name="assignFAddressUserControl"></param>
        private void PrepareFAddressDialog(AssignFAddressUserControl assignFAddressUserControl)
        {
            Dock = DockStyle.Fill;
            // The client area takes the control's size, so the outer Size read below also includes
            // the borders and title bar.
            ClientSize = assignFAddressUserControl.Size;
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.Sizable;
            // Setting both limits to the current outer size fixes the window size, even though the
            // border style is Sizable.
            MinimumSize = Size;
            MaximumSize = Size;
            //set panelF style width to new size
            m_PanelFStyle.Size = new System.Drawing.Size(Size.Width, m_PanelFStyle.Size.Height);
        }

        private void UpdateUiLanguage()
        {
            Text = new MultiLanguageString("Label_AFA_TitleAssign", typeof(Siemens.Welrator.Safety.Hwcn.UI.Resources.Resources)).ToString();
        }

        private void AssignFAddressForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Guards against disposing the user control twice if it was already disposed.
            if (!m_AssignFAddressUserControl.IsDisposed)
            {
                m_AssignFAddressUserControl.Dispose();
            }

            // Detaches the handler after its first run, so it does not fire again for this form.
            FormClosing -=  AssignFAddressForm_FormClosing;
        }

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
            // Cleared on every call, including the finalizer path where disposing is false.
            m_Components = null;

            base.Dispose(disposing);

            // Cleared after base.Dispose has run, so the service factory is still set during the
            // base cleanup.
            m_ServiceFactory = null;
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_PanelFStyle = new Siemens.Automation.UI.Controls.Panel();
            this.SuspendLayout();        
           
            //
            // m_PanelFStyle
            // 
            this.m_PanelFStyle.BackColor = System.Drawing.Color.Yellow;
            this.m_PanelFStyle.Location = new System.Drawing.Point(0, 0);
            this.m_PanelFStyle.Name = "m_PanelFStyle";
            this.m_PanelFStyle.Size = new System.Drawing.Size(300, 4);
            this.m_PanelFStyle.TabIndex = 0;
            DpiAwarenessHelper.ApplyAutoScaleDimension(this, new SizeF(6F, 14F));
            DpiAwarenessHelper.ApplyAutoScaleMode(this, AutoScaleMode.Font);
            ClientSize = new System.Drawing.Size(296, 268);
            
            Controls.Add(this.m_PanelFStyle);
            Name = "AssignFAddressForm";
            Text = "Assign failsafe address";
            FormClosing += AssignFAddressForm_FormClosing;
            ResumeLayout(false);
        }        

        #endregion

        #region IAssignFAddressDialogWindow

        /// <summary>
        /// Explicit interface members pass straight through to the base form's own properties.
        /// </summary>
        bool IAssignFAddressDialogWindow.UseWaitCursor
        {
            get
            {
                return base.UseWaitCursor;
            }
            set
            {
                base.UseWaitCursor = value;
            }
        }

        Theme IAssignFAddressDialogWindow.Theme
        {
            get
            {
                return base.Theme;
            }
        }

        void IAssignFAddressDialogWindow.Close()
        {
            // Calls the form's own Close, which raises FormClosing and so disposes the user
            // control.
            this.Close();
        }

        #endregion
    }
}
