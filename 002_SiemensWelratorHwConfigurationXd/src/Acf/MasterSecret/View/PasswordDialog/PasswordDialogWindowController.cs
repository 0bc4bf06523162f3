/*
 * Holds the property adapters behind the password dialog, creating each one on first use, and
 * decides which of them count for the current mode. SetDialogMode stores the mode and rebuilds the
 * active adapter list. The OK button's adapter receives that list as its dependents when it is
 * first created. IsDialogValid asks each active adapter's owner to validate, and
 * GenerateDialogResult reads the SecureString values of the new and old password adapters.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Umac.BL.UserManagement.Administration.ProjectLocal.PasswordManagement;


namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View.PasswordDialog
{
    /// <summary>
    /// Represents the Controller Logic for the Password Dialog
    /// </summary>
    internal class PasswordDialogWindowController : IPasswordDialogWindowController
    {   
        private IPropertyAdapter m_OldPassword;
        private IPropertyAdapter m_NewPassword;
        private IPropertyAdapter m_ConfirmPassword;

        private IPropertyAdapter m_OkButtonAdapter;

        private readonly IPasswordDialogPropertyAdapterFactory m_PasswordDialogPropertyAdapterFactory;
        private MasterSecretDialogMode m_DialogMode;
        /// <summary>
        /// Null until SetDialogMode runs, so IsDialogValid and the first OkButtonAdapter read both
        /// require that call first.
        /// </summary>
        private List<IPropertyAdapter> m_ActivePropertyAdapters;
        private readonly IPasswordPolicyService m_PasswordPolicyService;
        internal PasswordDialogWindowController(IPasswordDialogPropertyAdapterFactory propertyAdapterFactory, IPasswordPolicyService passwordPolicyService)
        {
            m_PasswordDialogPropertyAdapterFactory = propertyAdapterFactory;
            m_PasswordPolicyService = passwordPolicyService;
        }

        /// <summary>
        /// Property adaptor for old password.
        /// </summary>
        public IPropertyAdapter OldPasswordAdapter
        {
            get
            {
                // Created once by the factory and reused afterwards; it gets no dependent adapter
                // and no policy service.
                if (m_OldPassword == null)
                    m_OldPassword = m_PasswordDialogPropertyAdapterFactory.CreatePropertyAdapter(propertyName: "OldPassword", dependentPropertyAdapter: null, passwordPolicyService: null);
                return m_OldPassword;
            }
        }

        /// <summary>
        /// Property adaptor for New password.
        /// </summary>
        public IPropertyAdapter NewPasswordAdapter
        {
            get
            {
                // The only password adapter created with the policy service.
                if (m_NewPassword == null)
                    m_NewPassword = m_PasswordDialogPropertyAdapterFactory.CreatePropertyAdapter(propertyName: "NewPassword", dependentPropertyAdapter:null , passwordPolicyService: m_PasswordPolicyService);
                return m_NewPassword;
            }
        }

        /// <summary>
        /// Property adaptor for Confirm password.
        /// </summary>
        public IPropertyAdapter ConfirmPasswordAdapter
        {
            get
            {
                // The confirm adapter gets the new-password adapter as its dependent, and reading
                // NewPasswordAdapter here creates that adapter first if needed.
                if (m_ConfirmPassword == null)
                    m_ConfirmPassword = m_PasswordDialogPropertyAdapterFactory.CreatePropertyAdapter(propertyName: "ConfirmPassword", dependentPropertyAdapter:NewPasswordAdapter, passwordPolicyService:null);
                return m_ConfirmPassword;
            }
        }

        /// <summary>
        /// Property adaptor for OK Button.
        /// </summary>
        public IPropertyAdapter OkButtonAdapter
        {
            get
            {
                // The active list is handed over only at creation, so later SetDialogMode calls
                // replace m_ActivePropertyAdapters with a list this adapter does not receive.
                if (m_OkButtonAdapter == null)
                {
                    m_OkButtonAdapter = m_PasswordDialogPropertyAdapterFactory.CreatePropertyAdapter(propertyName: "OkButtonAdapter", dependentPropertyAdapter:null, passwordPolicyService:m_PasswordPolicyService);
                    (m_OkButtonAdapter.PropertyOwner as IPasswordDialogDepedentAdapter)?.DependentPropertyAdapters(dependentAdapters:m_ActivePropertyAdapters);
                }
                return m_OkButtonAdapter;
            }
        }

        /// <summary>
        /// Returns the dialog result of the password dialog window which will have the old and new secure string.
        /// </summary>
        /// <returns></returns>
        PasswordDialogWindowResult IPasswordDialogWindowController.GenerateDialogResult()
        {
            PasswordDialogWindowResult passwordDialogWindowResult = null;
            // NewPassword and ChangePassword return both values. In NewPassword mode the old value
            // is null unless the old-password adapter was created earlier on this controller, and
            // "as SecureString" yields null for a value of another type.
            if (m_DialogMode == MasterSecretDialogMode.ChangePassword || m_DialogMode == MasterSecretDialogMode.NewPassword)
            {
                passwordDialogWindowResult = new PasswordDialogWindowResult(m_NewPassword?.PropertyValue as SecureString, m_OldPassword?.PropertyValue as SecureString);
            }
            else
            {
                // ResetPassword, ProtectAllPlcConfigDataMode and any other mode return only the
                // old password.
                passwordDialogWindowResult = new PasswordDialogWindowResult(newPassword: null, oldPassword:m_OldPassword?.PropertyValue as SecureString);
            }
            return passwordDialogWindowResult;
        }
        bool IPasswordDialogWindowController.IsDialogValid()
        {
            // True only when every active adapter's owner, cast to IPasswordDialogPropertyAdapter,
            // reports valid.
            return m_ActivePropertyAdapters.All(p => (p.PropertyOwner as IPasswordDialogPropertyAdapter).IsValid());
        }

        /// <summary>
        /// Based on the password mode, it will return the active property adapters.
        /// </summary>
        /// <param name="dialogMode"></param>
        void IPasswordDialogWindowController.SetDialogMode(MasterSecretDialogMode dialogMode)
        {
            m_DialogMode = dialogMode;
            GetActiveAdapter();
        }
        private void GetActiveAdapter()
        {
            // A new list on each call, in display order, e.g. ChangePassword gives old, new,
            // confirm. Any mode other than NewPassword and ChangePassword gets only the
            // old-password adapter.
            m_ActivePropertyAdapters = new List<IPropertyAdapter>();
            if (m_DialogMode == MasterSecretDialogMode.NewPassword)
            {
                // The null-coalescing form returns the same adapter the getter alone would,
                // creating it if needed.
                m_ActivePropertyAdapters.Add(m_NewPassword ?? NewPasswordAdapter);
                m_ActivePropertyAdapters.Add(m_ConfirmPassword ?? ConfirmPasswordAdapter);
            }
            else if (m_DialogMode == MasterSecretDialogMode.ChangePassword)
            {
                m_ActivePropertyAdapters.Add(m_OldPassword ?? OldPasswordAdapter);
                m_ActivePropertyAdapters.Add(m_NewPassword ?? NewPasswordAdapter);
                m_ActivePropertyAdapters.Add(m_ConfirmPassword ?? ConfirmPasswordAdapter);
            }
            else
            {
                m_ActivePropertyAdapters.Add(m_OldPassword ?? OldPasswordAdapter);
            }
        }
    }
}
