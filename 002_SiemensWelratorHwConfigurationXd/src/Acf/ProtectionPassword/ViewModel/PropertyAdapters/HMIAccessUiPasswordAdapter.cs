/*
 * Shows a masked password field for the HMI access level of a CPU. The getter returns an empty
 * SecureString or a fixed mask, depending on the linked is-HMI-password-configured adapter. The
 * setter saves the type editor's password at HmiAccess through the protection command handler,
 * then raises a full refresh. The field is enabled only when three things hold: supplementary
 * runtime protection, legacy access-level control, and NoAccess as the selected access level. A
 * change in any of the four dependent adapters re-raises this adapter's PropertyChanged.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.ModulesFramework;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.PlcProtection;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Security;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionPasswordValidator;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel.PropertyAdapters
{

    internal class HMIAccessUiPasswordAdapter : PropertyAdapterBase, IPropertyValidateValue
    {
        private readonly IPropertyAdapter m_IsHMIAccessConfiguredPasswordAdapter;
        private const string HmiPasswordText = "********";
        private readonly ICoreObject m_CpuCommon;

        private readonly IPropertyAdapter m_AccessControlCheckAdapter;
        private readonly IPropertyAdapter m_LegacyAccessControlCheckAdapter;
        private readonly IPropertyAdapter m_AccessLevelAdapter;

        /// <summary>
        /// The property name comes from the configured-password adapter, so that argument is
        /// dereferenced before the base constructor runs.
        /// </summary>
        internal HMIAccessUiPasswordAdapter(ICoreObject cpuCommon, IPropertyAdapter hmiAccessConfiguredPasswordAdapter,
            IAccessProtectionViewModel accessProtectionViewModel, IPropertyAdapter accessLevelBlAdapter)
            : base(true, null, null, true, hmiAccessConfiguredPasswordAdapter.PropertyName, null, typeof(string), (object)string.Empty, null, false, null, null)
        {
            m_CpuCommon = cpuCommon;
            m_IsHMIAccessConfiguredPasswordAdapter = hmiAccessConfiguredPasswordAdapter;
            m_AccessControlCheckAdapter = accessProtectionViewModel.AccessControlAtRuntime;
            m_LegacyAccessControlCheckAdapter = accessProtectionViewModel.LegacyAccessControlViaAccessLevel;
            m_AccessLevelAdapter = accessLevelBlAdapter;
        }

        /// <summary>
        /// Accepts any input and leaves errorInfo untouched, so this field never shows an
        /// empty-password error.
        /// </summary>
        bool IPropertyValidateValue.ValidateValue(object inputValue, ITypeDescriptorContext typeContext,
            CultureInfo cultureInfo, IErrorInfo errorInfo)
        {

            return true;
        }

        /// <summary>
        /// Needs the linked configured-password adapter to be enabled and CheckEnablement to pass.
        /// </summary>
        public override bool Enable => m_IsHMIAccessConfiguredPasswordAdapter.Enable && CheckEnablement();

        /// <summary>
        /// Checks in short-circuit order: runtime control must be ProtectionLevelSupplement, then
        /// the legacy flag must be true, then the access-level rule must pass.
        /// </summary>
        private bool CheckEnablement()
        {
            if ((ControlAccess)m_AccessControlCheckAdapter.PropertyValue == ControlAccess.ProtectionLevelSupplement &&
                (bool)m_LegacyAccessControlCheckAdapter.PropertyValue &&
                CheckAccessLevel())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each cast unboxes the stored value directly, so the access-level adapter must hold a
        /// uint.
        /// </summary>
        private bool CheckAccessLevel()
        {
                // Only NoAccess (complete protection) enables this field. Every other level disables it.
                if ( (uint)m_AccessLevelAdapter.PropertyValue == (uint)ProtectionAccessLevel.NoAccess )
                {
                    return true;
                }
            return false;

        }

        public override event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            // Each added handler also hooks all four dependent adapters, and each remove unhooks
            // one such set.
            add
            {
                m_IsHMIAccessConfiguredPasswordAdapter.PropertyChanged += OnDependentAdapterChanged;
                m_AccessControlCheckAdapter.PropertyChanged += OnDependentAdapterChanged;
                m_LegacyAccessControlCheckAdapter.PropertyChanged += OnDependentAdapterChanged;
                m_AccessLevelAdapter.PropertyChanged += OnDependentAdapterChanged;
                base.PropertyChanged += value;
            }
            remove
            {
                m_IsHMIAccessConfiguredPasswordAdapter.PropertyChanged -= OnDependentAdapterChanged;
                m_AccessControlCheckAdapter.PropertyChanged -= OnDependentAdapterChanged;
                m_LegacyAccessControlCheckAdapter.PropertyChanged -= OnDependentAdapterChanged;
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
                var isHmiPasswordConfigured = (bool)m_IsHMIAccessConfiguredPasswordAdapter.PropertyValue;
                return GetHmiPasswordString(isHmiPasswordConfigured);

            }
            set
            {
                SetHmiAccessLevelPassword(value as string);
            }
        }

        /// <summary>
        /// Exposes this adapter as its own validator, so ValidateValue is reached through
        /// GetService.
        /// </summary>
        public override object GetService(Type serviceType)
        {
            if (serviceType == typeof(IPropertyValidateValue))
            {
                return this;
            }
            return base.GetService(serviceType);
        }

        public override void Refresh(PropertyChangedReason reason, bool updateVisualProperties, IErrorInfo errorInfo)
        {
            var args = new PropertyAdapterUpdateEventArgs(errorInfo, reason, updateVisualProperties);
            OnPropertyChanged(args);
        }

        /// <summary>
        /// Any dependent change becomes a full refresh that includes visual properties.
        /// </summary>
        private void OnDependentAdapterChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            Refresh(PropertyChangedReason.All, true);
        }


        /// <summary>
        /// The mask stands in for a stored password. The real one is never returned.
        /// </summary>
        private SecureString GetHmiPasswordString(bool isPasswordConfigured)
        {
            if (!isPasswordConfigured)
            {
                return new SecureString();
            }
            return SecUtilities.StringToSecureString(HmiPasswordText);
        }

        /// <summary>
        /// Null or empty input does nothing. Otherwise the string only triggers the save, and the
        /// stored value is the editor's UserEnteredPassword.
        /// </summary>
        private void SetHmiAccessLevelPassword(string password)
        {
            if (password == null || password.Length == 0)
            {
                return;
            }
            IPasswordConfigurationTypeEditor pwdEditor = TypeEditor as IPasswordConfigurationTypeEditor;
            // The cast keeps the numeric value, so the level saved is the
            // PlusProtectionAccessLevel member with the same number as HmiAccess.
            var hmiAccessLevel = (PlusProtectionAccessLevel)ProtectionAccessLevel.HmiAccess;
            var configObject = m_CpuCommon.GetConfigObject();
            var cmdHandler = configObject.GetWorkingContext()
                .DlcResolver.Get<IProtectionAccessCommandHandler>();
            cmdHandler.SaveProtectionAccessPassword(configObject.CoreObject,
                hmiAccessLevel, pwdEditor.UserEnteredPassword);
            // The refresh makes views re-read the configured flag after the save.
            Refresh(PropertyChangedReason.All, true);
        }
    }
}
