/*
 * Shows a masked password field for the read access level of a CPU. Reading returns an empty
 * SecureString or a fixed mask, based on the linked is-read-password-configured adapter. Writing
 * saves the type editor's password at ReadAccess through the protection command handler, then
 * raises a full refresh. The field is enabled only when three things hold: supplementary runtime
 * protection, legacy access-level control, and HmiAccess or NoAccess as the selected access level.
 * A change in any of the four dependent adapters re-raises this adapter's PropertyChanged, so
 * views evaluate the field again.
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
    internal class ReadAccessUiPasswordAdapter : PropertyAdapterBase, IPropertyValidateValue
    {
        private readonly IPropertyAdapter m_IsReadAccessConfiguredPasswordAdapter;
        private const string ReadPasswordText = "********";
        private readonly ICoreObject m_CpuCommon;

        private readonly IPropertyAdapter m_AccessControlReadAdapter;
        private readonly IPropertyAdapter m_LegacyAccessControlReadAdapter;
        private readonly IPropertyAdapter m_AccessLevelAdapter;

        /// <summary>
        /// The access-control adapters are taken from the view model once, here, and kept for the
        /// adapter's lifetime.
        /// </summary>
        internal ReadAccessUiPasswordAdapter(string propertyName, ICoreObject cpuCommon, IPropertyAdapter readAccessConfiguredPasswordAdapter,
            IAccessProtectionViewModel accessProtectionViewModel, IPropertyAdapter accessLevelBlAdapter)
            : base(true, null, null, true, propertyName, null, typeof(string), (object)string.Empty, null, false, null, null)
        {
            m_CpuCommon = cpuCommon;
            m_IsReadAccessConfiguredPasswordAdapter = readAccessConfiguredPasswordAdapter;
            m_AccessControlReadAdapter = accessProtectionViewModel.AccessControlAtRuntime;
            m_LegacyAccessControlReadAdapter = accessProtectionViewModel.LegacyAccessControlViaAccessLevel;
            m_AccessLevelAdapter = accessLevelBlAdapter;
        }

        /// <summary>
        /// Accepts any input and sets no error state, so an unset read password is not flagged by
        /// this adapter.
        /// </summary>
        bool IPropertyValidateValue.ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            return true;
        }

        /// <summary>
        /// Needs the linked configured-password adapter to be enabled and CheckAccessEnablement to
        /// pass.
        /// </summary>
        public override bool Enable => m_IsReadAccessConfiguredPasswordAdapter.Enable && CheckAccessEnablement();

        public override event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            // Each added handler also subscribes to all four dependent adapters, and each remove
            // takes away one such set, so the two calls should be paired.
            add
            {
                m_IsReadAccessConfiguredPasswordAdapter.PropertyChanged += OnDependentAdapterChanged;
                m_AccessControlReadAdapter.PropertyChanged += OnDependentAdapterChanged;
                m_LegacyAccessControlReadAdapter.PropertyChanged += OnDependentAdapterChanged;
                m_AccessLevelAdapter.PropertyChanged += OnDependentAdapterChanged;
                base.PropertyChanged += value;
            }
            remove
            {
                m_IsReadAccessConfiguredPasswordAdapter.PropertyChanged -= OnDependentAdapterChanged;
                m_AccessControlReadAdapter.PropertyChanged -= OnDependentAdapterChanged;
                m_LegacyAccessControlReadAdapter.PropertyChanged -= OnDependentAdapterChanged;
                m_AccessLevelAdapter.PropertyChanged -= OnDependentAdapterChanged;
                base.PropertyChanged -= value;
            }
        }
        /// <summary>
        /// Short-circuits in this order: runtime control must be ProtectionLevelSupplement, then
        /// the legacy flag must be true, then the access-level rule must pass.
        /// </summary>
        private bool CheckAccessEnablement()
        {
            if ((ControlAccess)m_AccessControlReadAdapter.PropertyValue == ControlAccess.ProtectionLevelSupplement  &&
                (bool)m_LegacyAccessControlReadAdapter.PropertyValue &&
                CheckAccessLevel())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// For example, a CPU set to ReadAccess or FullAccess disables the field, while HmiAccess
        /// enables it. The access-level adapter must hold a uint for the casts.
        /// </summary>
        private bool CheckAccessLevel()
        {
            
            // Only HmiAccess and NoAccess (complete protection) enable this field. All other levels disable
            // it.
            if ((uint)m_AccessLevelAdapter.PropertyValue == (uint)ProtectionAccessLevel.HmiAccess ||
                (uint)m_AccessLevelAdapter.PropertyValue == (uint)ProtectionAccessLevel.NoAccess)
            {
                return true;
            }
            return false;

        }
        /// <summary>
        /// The field is editable exactly when the CPU object is not read-only.
        /// </summary>
        public override bool ReadOnly => m_CpuCommon.IsReadOnly;

        public override object PropertyValue
        {
            get
            {
                var isReadAccessConfiguredPassword = (bool)m_IsReadAccessConfiguredPasswordAdapter.PropertyValue;
                return GetReadPasswordString(isReadAccessConfiguredPassword);
            }
            set
            {
                SetReadAccessLevelPassword(value as string);
            }
        }

        /// <summary>
        /// Returning itself lets the framework find ValidateValue.
        /// </summary>
        public override object GetService(Type serviceType)
        {
            if (serviceType == typeof(IPropertyValidateValue))
            {
                return this;
            }
            return base.GetService(serviceType);
        }

        /// <summary>
        /// Raises PropertyChanged with the given reason and error info, without re-reading values.
        /// </summary>
        public override void Refresh(PropertyChangedReason reason, bool updateVisualProperties, IErrorInfo errorInfo)
        {
            var args = new PropertyAdapterUpdateEventArgs(errorInfo, reason, updateVisualProperties);
            OnPropertyChanged(args);
        }

        /// <summary>
        /// Every dependent change becomes a full refresh that includes visual properties.
        /// </summary>
        private void OnDependentAdapterChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            Refresh(PropertyChangedReason.All, true);
        }

        /// <summary>
        /// Gives an empty SecureString when no password is set and the mask otherwise. The real
        /// password is not read here.
        /// </summary>
        private SecureString GetReadPasswordString(bool isPasswordConfigured)
        {
            if (!isPasswordConfigured)
            {
                return new SecureString();
            }
            return SecUtilities.StringToSecureString(ReadPasswordText);
        }

        /// <summary>
        /// Null or empty input is ignored. The string only triggers the save, and the editor's
        /// UserEnteredPassword is what gets stored.
        /// </summary>
        private void SetReadAccessLevelPassword(string password)
        {
            if (password == null || password.Length == 0)
            {
                return;
            }
            IPasswordConfigurationTypeEditor pwdEditor = TypeEditor as IPasswordConfigurationTypeEditor;
            // The cast keeps the numeric value of ReadAccess when converting it to the Plus enum.
            var readAccessLevel = (PlusProtectionAccessLevel)ProtectionAccessLevel.ReadAccess;
            var configObject = m_CpuCommon.GetConfigObject();
            var cmdHandler = configObject.GetWorkingContext()
                .DlcResolver.Get<IProtectionAccessCommandHandler>();
            cmdHandler.SaveProtectionAccessPassword(configObject.CoreObject,
                readAccessLevel, pwdEditor.UserEnteredPassword);
            // The refresh makes bound views re-read the configured flag after saving.
            Refresh(PropertyChangedReason.All, true);
        }
    }
}
