/*
 * Shows a masked password field for one protection access level of a CPU and passes edits on to
 * the protection command handler. A read never returns a real password. The getter checks the
 * linked is-configured adapter and returns either an empty SecureString or a fixed mask. A write
 * saves the password that the type editor collected, then raises a full refresh. Enablement
 * combines four things: the linked adapter's Enable, the runtime access control mode, the legacy
 * access-level flag and the selected access level. A change in any of these dependent adapters
 * re-raises this adapter's PropertyChanged, so bound views evaluate the field again.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.ModulesFramework;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.PlcProtection;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Security;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionPasswordValidator;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel.PropertyAdapters
{
    internal class AccessUiPasswordLegacyAccessControlAdapter : PropertyAdapterBase, IPropertyValidateValue
    {
        /// <summary>
        /// Source of the is-password-configured flag. Its PropertyValue must unbox to bool, and its
        /// Enable gates this adapter's Enable.
        /// </summary>
        private readonly IPropertyAdapter m_IsFullAccessConfiguredPasswordAdapter;
        /// <summary>
        /// Mask shown in place of a stored password. Its length says nothing about the real
        /// password.
        /// </summary>
        private const string PasswordText = "********";
        /// <summary>
        /// CPU object: this adapter mirrors its read-only state, and its config object supplies the
        /// command handler used for saving.
        /// </summary>
        private readonly ICoreObject m_CpuCommon;

        private readonly IPropertyAdapter m_AccessControlAdapter;
        private readonly IPropertyAdapter m_LegacyAccessControlAdapter;
        /// <summary>
        /// Selects which access-level rule CheckAccessLevel applies. Together with the property
        /// name, it can also skip validation.
        /// </summary>
        private readonly bool m_IsFailsafeSupported;
        private readonly IPropertyAdapter m_AccessLevelAdapter;

        /// <summary>
        /// The two access-control adapters are read from the view model once, here. Later changes
        /// to those view-model properties are not seen by this instance.
        /// </summary>
        internal AccessUiPasswordLegacyAccessControlAdapter(string propertyName, IPropertyAdapter isFullAccessConfiguredPasswordAdapter,ICoreObject cpuCommon,
            IAccessProtectionViewModel accessProtectionViewModel, bool isFailSafeSupported, IPropertyAdapter accessLevelBlAdapter)
            : base(true, null, null, true, propertyName, null, typeof(string), (object)string.Empty, null, false, null, null)
        {
            m_IsFullAccessConfiguredPasswordAdapter = isFullAccessConfiguredPasswordAdapter;
            m_CpuCommon = cpuCommon;
            m_AccessControlAdapter = accessProtectionViewModel.AccessControlAtRuntime;
            m_LegacyAccessControlAdapter = accessProtectionViewModel.LegacyAccessControlViaAccessLevel;
            m_AccessLevelAdapter = accessLevelBlAdapter;
            m_IsFailsafeSupported = isFailSafeSupported;
        }

        /// <summary>
        /// Always returns true, so the result reaches the caller only through errorInfo. With no
        /// errorInfo, nothing is checked. A fail-safe CPU skips the check when this adapter is
        /// bound to IsFullAccessConfigured. Otherwise, an unset configured flag gives an Error
        /// state with the empty-password message, and a set flag clears both fields.
        /// </summary>
        bool IPropertyValidateValue.ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            if (errorInfo == null) return true;
            if (m_IsFailsafeSupported && PropertyName == ProtectionPasswordAdapterConstants.IsFullAccessConfigured)
            {
                return true;
            }
            if ((bool)m_IsFullAccessConfiguredPasswordAdapter.PropertyValue)
            {
                errorInfo.ErrorDescription = string.Empty;
                errorInfo.ErrorState = ErrorState.OK;
            }
            else
            {
                // The message is rendered with the invariant culture, not with the cultureInfo
                // passed in.
                errorInfo.ErrorDescription = new MultiLanguageString(DialogResource.MsgPasswordIsEmpty).ToString(CultureInfo.InvariantCulture);
                errorInfo.ErrorState = ErrorState.Error;
            }
            return true;
        }

        public override bool Enable
        {
            get
            {
                // True only if the linked configured-password adapter is enabled and
                // CheckEnablement also passes.
                return m_IsFullAccessConfiguredPasswordAdapter.Enable && CheckEnablement();
            }
        }

        public override event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            // Each added handler also subscribes OnDependentAdapterChanged to all four dependent
            // adapters, so a change in any of them raises this adapter's event. Each remove takes
            // away one such set of subscriptions.
            add
            {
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
        
        /// <summary>
        /// The field is editable exactly when the CPU object is not read-only.
        /// </summary>
        public override bool ReadOnly => m_CpuCommon.IsReadOnly;

        public override object PropertyValue
        {
            get
            {
                var isFullAccessConfiguredPassword = (bool)m_IsFullAccessConfiguredPasswordAdapter.PropertyValue;
                return GetPasswordString(isFullAccessConfiguredPassword);
            }
            set
            {
                SetAccessLevelPassword(value as string);
            }
        }

        /// <summary>
        /// Returning itself lets framework code that asks for IPropertyValidateValue reach
        /// ValidateValue.
        /// </summary>
        public override object GetService(Type serviceType)
        {
            if (serviceType == typeof (IPropertyValidateValue))
            {
                return this;
            }
            return base.GetService(serviceType);
        }

        /// <summary>
        /// Raises PropertyChanged with the given reason and error info without re-reading any
        /// value.
        /// </summary>
        public override void Refresh(PropertyChangedReason reason, bool updateVisualProperties, IErrorInfo errorInfo)
        {
            var args = new PropertyAdapterUpdateEventArgs(errorInfo, reason, updateVisualProperties);
            OnPropertyChanged(args);
        }

        /// <summary>
        /// Any dependent change becomes a full refresh that includes visual properties, whatever
        /// the sender or reason.
        /// </summary>
        private void OnDependentAdapterChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            Refresh(PropertyChangedReason.All, true);
        }
        /// <summary>
        /// Passes only if runtime access control is ProtectionLevelSupplement, the legacy flag is
        /// true and CheckAccessLevel passes. The checks short-circuit in that order.
        /// </summary>
        private bool CheckEnablement()
        {
            if ((ControlAccess)m_AccessControlAdapter.PropertyValue == ControlAccess.ProtectionLevelSupplement
                && (bool)m_LegacyAccessControlAdapter.PropertyValue
                && CheckAccessLevel() )
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// On fail-safe CPUs the field is disabled only at FailsafeAccess. On other CPUs it is
        /// disabled at FullAccess or FailsafeAccess. For example, FullAccess returns true on a
        /// fail-safe CPU and false on a standard one.
        /// </summary>
        private bool CheckAccessLevel()
        {
            if (m_IsFailsafeSupported)
            {
                if ((uint)m_AccessLevelAdapter.PropertyValue == (uint)ProtectionAccessLevel.FailsafeAccess)
                {
                    return false;
                }
            }
            else if (((uint)m_AccessLevelAdapter.PropertyValue == (uint)ProtectionAccessLevel.FullAccess) ||
               ((uint)m_AccessLevelAdapter.PropertyValue == (uint)ProtectionAccessLevel.FailsafeAccess))
            {
                return false;
            }
            return true;

        }

        /// <summary>
        /// Returns a new empty SecureString when nothing is configured and the mask otherwise, so
        /// the real password is never read back here.
        /// </summary>
        private SecureString GetPasswordString(bool isPasswordConfigured)
        {
            if (!isPasswordConfigured)
            {
                return new SecureString();
            }
            return SecUtilities.StringToSecureString(PasswordText);
        }

        /// <summary>
        /// The incoming string only triggers the save. Null or empty input is ignored, and the
        /// value stored is the editor's UserEnteredPassword, not this string.
        /// </summary>
        private void SetAccessLevelPassword(string password)
        {
            if (password == null || password.Length == 0)
            {
                return;
              }
            IPasswordConfigurationTypeEditor pwdEditor = TypeEditor as IPasswordConfigurationTypeEditor;
            var plusAccessLevel = (PlusProtectionAccessLevel)1;
            // The command handler is resolved from the working context of the CPU's config object
            // on every save.
            var configObject = m_CpuCommon.GetConfigObject();
            var cmdHandler = configObject.GetWorkingContext()
                .DlcResolver.Get<IProtectionAccessCommandHandler>();
            cmdHandler.SaveProtectionAccessPassword(configObject.CoreObject,
                plusAccessLevel, pwdEditor.UserEnteredPassword);
            // The refresh makes bound views re-read the configured flag and the mask after the
            // save.
            Refresh(PropertyChangedReason.All, true);
        }
    }
}
