using System;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using System.Windows.Forms;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionPasswordValidator;
using Siemens.Welrator.HwConfiguration.EditorSupport.PvcUI;
using Siemens.Automation.Features;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionGrid
{
    /// <summary>
    /// Drop-down editor that hosts a password setup control and keeps the entered password in
    /// SecurePassword.
    /// </summary>
    internal class PasswordConfigurationTypeEditor : UITypeEditorBase, IDisposable, IPasswordConfigurationTypeEditor
    {
        #region fields

        IPasswordConfigurationControl m_PasswordConfigurationControl;
        private readonly IWorkingContext m_WorkingContext;
        #endregion

        #region custom interface

        /// <summary>
        /// Get the password from the configuration control.
        /// </summary>
        public object SecurePassword { get; set; }

        System.Security.SecureString IPasswordConfigurationTypeEditor.UserEnteredPassword => SecurePassword as System.Security.SecureString;

        #endregion

        #region constructor

        public PasswordConfigurationTypeEditor(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;
        }

        #endregion

        #region UITypeEditorBase

        // the used hosting-frame
        protected override System.Windows.Forms.Control HostedControl(object value)
        {
            IPasswordConfigurationControlFactory factory = m_WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.ModulesFramework.UI.PasswordConfigurationControl.View.PasswordConfigurationControlFactory")
                                                            as IPasswordConfigurationControlFactory;
            // The factory is null if the load fails or returns another type; the control and the
            // hosted control are then null.
            m_PasswordConfigurationControl = factory?.Create(PasswordPolicyType.DeviceUse);
            // the end User activated the button "Ok" or "Cancel"
            m_PasswordConfigurationControl?.NotificationOnClose(ClosePasswordConfigurationTypeEditor);
            return m_PasswordConfigurationControl as System.Windows.Forms.Control;
        }

        /// <summary>
        /// Determine whether the hosted control wants to/can handle acknowledge .
        /// </summary>
        protected override bool HasAcknowledgeArea
        {
            // Ok and Cancel belong to the hosted control, which ends editing through the close
            // callback.
            get { return true; }
        }

        // should clean the reference of IPasswordConfigurationControl.
        protected override void PerformCleanUp()
        {
            if (m_PasswordConfigurationControl != null)
            {
                (m_PasswordConfigurationControl as IDisposable)?.Dispose();
                // Nulling lets the next HostedControl call create a fresh control and makes Value
                // return empty.
                m_PasswordConfigurationControl = null;
            }
        }


        protected override object Value
        {
            get
            {
                // Empty when no control exists, which includes the time after cleanup.
                if (m_PasswordConfigurationControl != null)
                {
                    // return "" if the reference is null
                    if (m_PasswordConfigurationControl.Password == null)
                    {
                        return string.Empty;
                    }
                    // Display text of SecurePassword
                    return "********";
                }
                return string.Empty;
            }
        }

        #endregion

        #region member functions

        #region Overriden Member Functions

        /// <summary>
        /// The type of edit style which can be displayed.
        /// </summary>
        /// <param name="context"></param>
        /// <returns>
        /// the type of dropdown
        /// </returns>
        public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return System.Drawing.Design.UITypeEditorEditStyle.DropDown;
        }

        #endregion

        #region Close IPasswordConfigurationControl

        /// <summary>
        /// Called when the current edit session should be ended
        /// (for instance: tab out or lose focus of a property grid).
        /// A callback function of IPasswordConfigurationControl.NotificationOnClose(Action closeAction)
        /// </summary>
        public void ClosePasswordConfigurationTypeEditor()
        {
            // Read the password before closing, because cleanup disposes the control and nulls
            // this field, after which it cannot be read. The control must be set here; this is
            // only registered as its close callback.
            SecurePassword = m_PasswordConfigurationControl.Password;
            base.CloseEditor(null, null);
        }


        #endregion

        #region IDisposable Members

        // Dispose(bool disposing) executes in two distinct scenarios.
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_PasswordConfigurationControl != null)
                {
                    (m_PasswordConfigurationControl as IDisposable)?.Dispose();
                    m_PasswordConfigurationControl = null;
                }

                // Drops the kept password so this editor no longer holds it after disposal.
                if (SecurePassword != null)
                {
                    SecurePassword = null;
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
        #endregion
    }
}
