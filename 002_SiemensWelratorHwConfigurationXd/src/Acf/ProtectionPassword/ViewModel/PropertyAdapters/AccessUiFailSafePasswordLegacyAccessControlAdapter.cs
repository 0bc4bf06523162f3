/*
 * Backs the UI field for the fail-safe connection password in legacy access control. The getter
 * never returns the stored password: it yields a fixed mask when the full-access password adapter
 * reports a configured password, and an empty SecureString otherwise. Setting a non-empty string
 * saves the password held by the type editor through the protection-access command handler. The
 * field is enabled only when the runtime access-control, legacy-access and access-level adapters
 * allow it. Subscribing to PropertyChanged hooks all four dependent adapters, so any change in one
 * of them refreshes this one.
 */
#region Usings

using System;
using System.ComponentModel;
using System.Globalization;
using System.Security;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.ModulesFramework;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.PlcProtection;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionPasswordValidator;

#endregion

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel.PropertyAdapters
{
    internal class AccessUiFailSafePasswordLegacyAccessControlAdapter : PropertyAdapterBase, IPropertyValidateValue
    {
        private readonly IPropertyAdapter m_IsFullAccessConfiguredPasswordAdapter;

        /// <summary>
        /// Mask shown in place of a configured password; its content carries no password data.
        /// </summary>
        private const string PasswordText = "********";
        private readonly ICoreObject m_CpuCommon;
        private readonly IPropertyAdapter m_AccessControlAdapter;
        private readonly IPropertyAdapter m_LegacyAccessControlAdapter;
        private readonly IPropertyAdapter m_AccessLevelAdapter;

        #region constructor

        internal AccessUiFailSafePasswordLegacyAccessControlAdapter(string propertyName,
            IPropertyAdapter isFullAccessConfiguredPasswordAdapter,
            ICoreObject cpuCommon,
            IAccessProtectionViewModel accessProtectionViewModel,
            IPropertyAdapter accessLevelBlAdapter)
            : base(true, null, null, true, propertyName, null, typeof(string), string.Empty, null, false, null, null)
        {
            
            m_IsFullAccessConfiguredPasswordAdapter = isFullAccessConfiguredPasswordAdapter;
            m_CpuCommon = cpuCommon;
            // Both adapters are read from the access-protection view model once, at construction,
            // and kept in readonly fields.
            m_AccessControlAdapter = accessProtectionViewModel.AccessControlAtRuntime;
            m_LegacyAccessControlAdapter = accessProtectionViewModel.LegacyAccessControlViaAccessLevel;
            m_AccessLevelAdapter = accessLevelBlAdapter;
        }

        #endregion
        #region IPropertyValidateValue 

        /// <summary>
        /// Always returns true. The outcome is reported only through errorInfo, which is set to no
        /// error when a full-access password is configured and to the empty-password message
        /// otherwise.
        /// </summary>
        bool IPropertyValidateValue.ValidateValue(object inputValue, 
            ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // With no errorInfo there is nowhere to report a result, so nothing is checked.
            if (errorInfo == null)
            {
                return true;
            }
            if ((bool)m_IsFullAccessConfiguredPasswordAdapter.PropertyValue)
            {
                errorInfo.ErrorDescription = string.Empty;
                errorInfo.ErrorState = ErrorState.NoError;
            }
            else
            {
                errorInfo.ErrorDescription = new MultiLanguageString(DialogResource.MsgPasswordIsEmpty).ToString(CultureInfo.InvariantCulture);
                errorInfo.ErrorState = ErrorState.NotSpecified;
            }

            return true;
        }

        #endregion

        #region IProperty Implementation

        public override bool Enable
        {
            get
            {
                // Both the full-access password adapter's own enablement and the access-control
                // rules in CheckEnablement must hold.
                return (m_IsFullAccessConfiguredPasswordAdapter.Enable && CheckEnablement());
            }
        }

        /// <summary>
        /// event to notify about chnage of attrbutes on Properties
        /// </summary>
        public override event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add
            {
                // Each of the four dependent adapters gets one forwarding handler per add and
                // loses one per remove.
                m_IsFullAccessConfiguredPasswordAdapter.PropertyChanged += OnDependentAdapterChanged;
                m_AccessControlAdapter.PropertyChanged += OnDependentAdapterChanged;
                m_LegacyAccessControlAdapter.PropertyChanged += OnDependentAdapterChanged;
                m_AccessLevelAdapter.PropertyChanged += OnDependentAdapterChanged;
                base.PropertyChanged += value;
            }
            remove
            { 
                m_IsFullAccessConfiguredPasswordAdapter.PropertyChanged -= OnDependentAdapterChanged;
                m_AccessControlAdapter.PropertyChanged -= OnDependentAdapterChanged;
                m_LegacyAccessControlAdapter.PropertyChanged -= OnDependentAdapterChanged;
                m_AccessLevelAdapter.PropertyChanged -= OnDependentAdapterChanged;

                base.PropertyChanged -= value;
            }

        }

        public override bool ReadOnly
        {
            get { return m_CpuCommon.IsReadOnly; }
        }
        
        public override object PropertyValue
        {
            get
            {
                // Returns a SecureString although the base property is declared as string. The
                // unboxing cast throws if the adapter's value is not a bool.
                var pwdString = GetPasswordString((bool)m_IsFullAccessConfiguredPasswordAdapter.PropertyValue);
                return  pwdString;
            }
            set {
                // A value that is not a string becomes null here and is then ignored by
                // SetAccessLevelPassword.
                SetAccessLevelPassword(value as string);
            }
        }

        public override object GetService(Type serviceType)
        {
            return serviceType == typeof(IPropertyValidateValue) ? (this) : base.GetService(serviceType);
        }

        public override void Refresh(PropertyChangedReason reason, bool updateVisualProperties, IErrorInfo errorInfo)
        {
            // The errorInfo from the caller travels in the event arguments, so listeners receive
            // any validation result along with the change.
            PropertyAdapterUpdateEventArgs e = new PropertyAdapterUpdateEventArgs(errorInfo,
                reason, updateVisualProperties, false);
            OnPropertyChanged(e);
        }

        private void OnDependentAdapterChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {

            this.Refresh(PropertyChangedReason.Unspecified, true);
        }
        
        private bool CheckEnablement()
        {
            // Example: AccessControlAtRuntime 1, legacy access true and access level 3 give true.
            // Any other runtime value, legacy access false, or access level 5 give false. The
            // unboxing casts throw if the values are not an int and a bool.
            var autoOrActive = (int)m_AccessControlAdapter.PropertyValue == 1;
            var access = (bool)m_LegacyAccessControlAdapter.PropertyValue;
            if (autoOrActive && access && CheckAccessLevel())
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private bool CheckAccessLevel()
        {
            // Unboxing requires the adapter to hold a uint; an int or ushort value throws
            // InvalidCastException.
            var accessLevel = (uint)m_AccessLevelAdapter.PropertyValue;
            if (accessLevel == 5u)
            {
               return false;
            }
            else
            {
                return true;
            }
        }
        
        #endregion IProperty Implementation

        private SecureString GetPasswordString(bool isPasswordConfigured)
        {
            if (!isPasswordConfigured)
            {
                return new SecureString();
            }
            return SecUtilities.StringToSecureString(PasswordText); 
        }
        private void SetAccessLevelPassword(string password)
        {
            // Null or empty input saves nothing and raises no refresh.
            if (password == null || password.Length == 0)
            {
                return;
            }

            // The text passed in only decides whether to save; the password actually stored is the
            // type editor's UserEnteredPassword.
            var passwordConfiguration = TypeEditor as IPasswordConfigurationTypeEditor;
            PlusProtectionAccessLevel level = PlusProtectionAccessLevel.FailsafeConnectionPassword;

            m_CpuCommon.GetConfigObject().GetWorkingContext().DlcResolver.Get<IProtectionAccessCommandHandler>()
                .SaveProtectionAccessPassword(m_CpuCommon.GetConfigObject().CoreObject, level, passwordConfiguration.UserEnteredPassword);
            // The refresh lets bound views re-read the masked value and the enablement after the
            // save.
            Refresh(PropertyChangedReason.Unspecified, true);
        }
    }
}
