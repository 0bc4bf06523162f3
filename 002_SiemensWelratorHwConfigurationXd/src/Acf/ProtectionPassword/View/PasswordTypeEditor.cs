/*
 * Hosts PasswordUserControl as a drop-down property editor and returns the entered password as the
 * edited value. HostedControl builds a new control with a new view model and subscribes to
 * OnCompleted. On completion the password is stored (null after a cancel) and the editor is
 * closed. Value exposes that password until PerformCleanUp unsubscribes, disposes the control, and
 * disposes and clears the stored password.
 */
using System.Drawing.Design;
using System.Security;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel;
using System;
using System.ComponentModel;
using System.Windows.Forms;


namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.View
{
    internal class PasswordTypeEditor : UITypeEditorBase
    {
        private PasswordUserControl m_PasswordUserControl;
        private SecureString m_Password;
        private readonly IWorkingContext m_WorkingContext;

        internal PasswordTypeEditor(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;
        }

        protected override Control HostedControl(object value)
        {
            // A new view model is created for each hosting, so no validation state carries over
            // from an earlier edit.
            m_PasswordUserControl = new PasswordUserControl(new PasswordConfigurationViewModel(m_WorkingContext));
            m_PasswordUserControl.OnCompleted += PasswordUserControl_OnCompleted;

            return m_PasswordUserControl;
        }

        void PasswordUserControl_OnCompleted(object sender, PasswordEventArgs e)
        {
            m_Password = e.Password;
            // The password is stored before CloseEditor runs, so Value already holds the result
            // when the editor closes.
            CloseEditor(sender, e);
        }

        protected override bool HasAcknowledgeArea
        {
            get { return true; }
        }

        protected override void PerformCleanUp()
        {
            if (m_PasswordUserControl != null)
            {
                m_PasswordUserControl.OnCompleted -= PasswordUserControl_OnCompleted;
                m_PasswordUserControl.Dispose();
                m_PasswordUserControl = null;
            }
            // Because the SecureString is disposed here, anything that needs the returned Value
            // must copy it before cleanup runs.
            if (m_Password != null)
            {
                m_Password.Dispose();
                m_Password = null;
            }
        }

        protected override Object Value
        {
            get { return m_Password; }
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }
    }
}
