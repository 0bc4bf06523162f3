/*
 * Provides the UI adapter for one access-level password field, and it never exposes a real
 * password. Its getter returns either an empty SecureString or an eight-character placeholder,
 * depending on a boolean "password configured" adapter and on whether the selected access level is
 * the one this field belongs to. The setter passes a non-empty SecureString to a set-password
 * command created from a command factory loaded through the CPU object's working context. Enable,
 * ReadOnly, validation and the displayed value all depend on IsFullAccess, and changes of either
 * dependent adapter refresh this one.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Security;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel.PropertyAdapters
{
    /// <summary>
    /// Access password for all levels focus adapter implementation
    /// </summary>
    internal class AccessUiPasswordAdapter : PropertyAdapterBase, IPropertyValidateValue
    {
        /// <summary>
        /// Boolean adapter saying whether a password is already configured; its value is cast to
        /// bool, so it must hold a boxed bool.
        /// </summary>
        readonly IPropertyAdapter m_IsFullAccessConfiguredPasswordAdapter;

        /// <summary>
        /// Placeholder shown in place of a stored password, so the UI gets a fixed length of eight
        /// no matter what was set.
        /// </summary>
        const string PasswordText = "********";
        /// <summary>
        /// CPU object whose read-only flag limits editing and which is the target of the
        /// set-password command.
        /// </summary>
        readonly ICoreObject m_CpuCommon;

        /// <summary>
        /// Access-level adapter whose current value decides whether this field's own level is the
        /// one selected.
        /// </summary>
        readonly IPropertyAdapter m_AccessLevelAdapter;

        /// <summary>
        /// The base call declares the property as SecureString, with a new empty SecureString as
        /// its default.
        /// </summary>
        internal AccessUiPasswordAdapter(string propertyName, IPropertyAdapter isFullAccessConfiguredPasswordAdapter, ICoreObject cpuCommon, IPropertyAdapter accessLevelAdapter)
            : base(true, null, null, true, propertyName, null, typeof(SecureString), new SecureString(), null)
        {
            m_IsFullAccessConfiguredPasswordAdapter = isFullAccessConfiguredPasswordAdapter;
            m_CpuCommon = cpuCommon;
            m_AccessLevelAdapter = accessLevelAdapter;
        }

        #region IPropertyValidater Implementation 
        /// <summary>
        /// The method returns true in every case, and the result is written to errorInfo. With no
        /// errorInfo it returns straight away.
        /// </summary>
        bool IPropertyValidateValue.ValidateValue(object inputValue, System.ComponentModel.ITypeDescriptorContext typeContext, System.Globalization.CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            if (errorInfo == null)
            {
                return true;
            }

            // For example, the full-access field with level FullAccess selected is Ok even with no
            // password configured, but with ReadAccess selected and no password it reports an
            // empty password.
            if ((bool)m_IsFullAccessConfiguredPasswordAdapter.PropertyValue || IsFullAccess())
            {
                errorInfo.ErrorDescription = string.Empty;
                errorInfo.ErrorState = ErrorState.Ok;
            }
            else
            {
                errorInfo.ErrorDescription = new MultiLanguageString(DialogResource.MsgPasswordIsEmpty).ToString();
                errorInfo.ErrorState = ErrorState.InvalidError;
            }

            return true;
        }
        #endregion

        #region IPropertyAdapter - Overridden (Alphabetical)
        public override bool Enable
        {
            get
            {
                // The field is disabled when its own level is selected; otherwise it follows the
                // enable state of the configured-flag adapter.
                return !IsFullAccess() && m_IsFullAccessConfiguredPasswordAdapter.Enable;
            }
        }

        /// <summary>
        /// Raises a refresh when dependent adapter change
        /// </summary>
        public override event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            // Both dependencies get the refresh handler on every add and lose it on every remove,
            // so a change of the flag or of the level updates this field.
            add
            {
                m_IsFullAccessConfiguredPasswordAdapter.PropertyChanged += OnDependentAdapterChanged;
                m_AccessLevelAdapter.PropertyChanged += OnDependentAdapterChanged;
                base.PropertyChanged += value;
            }
            remove
            {
                m_IsFullAccessConfiguredPasswordAdapter.PropertyChanged -= OnDependentAdapterChanged;
                m_AccessLevelAdapter.PropertyChanged -= OnDependentAdapterChanged;
                base.PropertyChanged -= value;
            }
        }

        public override bool ReadOnly
        {
            get
            {
                // The field is read-only when its own level is selected or when the CPU object
                // itself is read-only.
                return IsFullAccess() || m_CpuCommon.IsReadOnly;

            }
        }

        /// <summary> 
        /// Returns an empty secure string if no password is configured or full access applies, otherwise
        /// a secure string of 8 characters
        /// The new value can be set only if secure string with more than 0 chars is passed
        /// </summary>
        public override object PropertyValue
        {
            get
            {
                // The configured flag decides between the placeholder and an empty string, and
                // GetPasswordString checks the access level as well.
                return GetPasswordString((bool)m_IsFullAccessConfiguredPasswordAdapter.PropertyValue);
            }
            set
            {
                // A value that is not a SecureString becomes null through the as cast, and the
                // setter then ignores it.
                SetAccessLevelPassword(value as SecureString);
            }
        }

        public override object GetService(Type serviceType)
        {
            if (serviceType == typeof(IPropertyValidateValue))
            {
                return this;
            }

            return base.GetService(serviceType);
        }

        /// <summary>
        /// Is invoked by the UI to refresh modifies properties
        /// </summary>
        public override void Refresh(PropertyChangedReason reason, bool updateVisualProperties, IErrorInfo errorInfo)
        {
            // Fire property changed event to update UI related properties as enable/disable etc. 
            var updateEventArgs = new PropertyAdapterUpdateEventArgs(errorInfo, reason, updateVisualProperties);
            // Raises PropertyChanged directly with the given reason, visual flag and errorInfo, so
            // subscribers re-read Enable, ReadOnly and the value.
            OnPropertyChanged(updateEventArgs);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Any change of the flag or access-level adapter triggers a full refresh with visual
        /// properties.
        /// </summary>
        void OnDependentAdapterChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            //Refresh UI option
            Refresh(PropertyChangedReason.All, true);
        }

        /// <param name="isPasswordConfigured"> True if a password is configured </param>
        /// <returns> if password is set return password obfuscate string else return empty secure string.
        /// returns empty if logged in with full access level
        /// </returns>
        private SecureString GetPasswordString(bool isPasswordConfigured)
        {
            var isitFullAccessLevel = IsFullAccess();

            // Trace: not configured gives an empty value; configured while the field's own level
            // is selected also gives an empty value; configured under any other level gives the
            // eight asterisks.
            if (!isPasswordConfigured || isitFullAccessLevel)
            {
                return new SecureString();
            }

            return SecUtilities.StringToSecureString(PasswordText);
        }

        /// <summary>
        /// Set Access level
        /// </summary>
        private void SetAccessLevelPassword(SecureString password)
        {
            // A null or empty value leaves the stored password unchanged and runs no command, so
            // clearing the field does not remove a password.
            if (password == null || password.Length == 0)
            {
                return;
            }

            // Loads the common command factory by its type name through the working context's
            // DlcManager and creates the set-password command from it.
            var setCommand = (m_CpuCommon.GetWorkingContext().DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.CommonInterface.HwcnCommonCommandFactory", true) as IHwcnCommonCommandFactory).CreateCommand<ISetAccessLevelProtectionPasswordCommand>();

            // The command receives the CPU object and the new password, and Execute applies it.
            setCommand.AddAccessLevelProtectionPasswordCommandItem(m_CpuCommon, password);
            setCommand.Execute();
        }

        /// <summary>
        /// Returns true only for two pairs: the full-access password field with FullAccess
        /// selected, and the failsafe password field with FailsafeAccess selected. Any other
        /// property name always gives false.
        /// </summary>
        bool IsFullAccess()
        {
            var currentAccessLevel = (ProtectionAccessLevel)m_AccessLevelAdapter.PropertyValue;
            if ((PropertyName.Equals(ProtectionPasswordAdapterConstants.FullAccessPasswordUi) && currentAccessLevel == ProtectionAccessLevel.FullAccess) ||
            (PropertyName.Equals(ProtectionPasswordAdapterConstants.FailsafeAccessPasswordUi) && currentAccessLevel == ProtectionAccessLevel.FailsafeAccess))
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
